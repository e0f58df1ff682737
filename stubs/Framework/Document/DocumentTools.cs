// Replacement of the framework's Document.DocumentTools (document add, check-in/out, replace, copy,
// associations and references on the database and the vault): the members GarraVo calls, with the
// call forms it uses. The vault members (check-out, check-in, undo, replace, associations, details) work
// on the database and the vault folder through Shared.Vault; the others come with the issues that give their behaviour.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Document
{
    public class DocumentTools
    {
        #region Nested types

        /// <summary>Revision numbering handed to Add_InWBS (cInterfaceImpl.cs:1380).</summary>
        public struct DocumentTaskRevsionData
        {
            public int iRevisionNo { get; }
            public int iMajorNumber { get; }
            public int iMinorNumber { get; }
            public string sUserRevisionNumber { get; }

            public DocumentTaskRevsionData(int viRevisionNo, int viMajorNumber, int viMinorNumber, string vsUserRevisionNumber)
            {
                iRevisionNo = viRevisionNo;
                iMajorNumber = viMajorNumber;
                iMinorNumber = viMinorNumber;
                sUserRevisionNumber = vsUserRevisionNumber;
            }
        }

        /// <summary>Kind of reference AddReference makes; cInterfaceImpl.cs:4471 casts it from an int.</summary>
        public enum ReferenceAddType
        {
        }

        #endregion

        #region Fields and properties

        private Tools oTools;

        /// <summary>File that AddAssociatedDocument / Replace_Doc take.</summary>
        public string SReplacePath { get; set; } = "";
        /// <summary>Set by callers before AddAssociatedDocument / Addin_Doc_Asso.</summary>
        public int PromptToSend { get; set; }
        /// <summary>1 when AddAssociatedDocument really added the association.</summary>
        public int iPluginAssociatedDoc { get; set; }
        public bool bCheckOutCancelled { get; set; }
        public bool bReplaceCancelled { get; set; }

        #endregion

        public DocumentTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        #region Add

        public int Add(int viOrderID, ref int riDocID, ref int riWorkflowStarted, bool vbIsCorrespondence, ref DataSet roDsCorDet
            , int viGroupCorMailId, int viParentCorMailId, ref string rsGroupCaption, int viMailDirection, int viGenoKey, ref int riMailID
            , int viParentDocId, string vsDocNo, ref string rsErr, StringCollection vscFileList)
        {
            throw new NotImplementedException();
        }

        public int Add_InWBS(int viTaskID, int viOrderID, ref int riDocID, Enumerators.DocumentTaskRevsionData vRevisionData, int viSelectedIndex
            , int viGeno, string vsDocumentNo, string vsClientDocNo, string vsVendorDocNo, string vsSheetNumber, bool vbIsCorrespondence
            , int viPreventWF, string vsFilePath, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Add_InWBS(int viTaskID, int viTaskRevNo, int viOrderID, ref int riDocID, DocumentTaskRevsionData vRevisionData
            , bool vbIsCorrespondence, int viPreventWF, ref DataSet roDsCorDet, int viGroupCorMailId, int viParentCorMailId
            , ref string rsGroupCaption, int viMailDirection, int viGenoKey, ref int riMailID, int viParentDocId, string vsDocNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int CheckCurrentUserHaveaddpermissionInanyOfGenealogy(string vsLoginName, bool vbFlag, ref string rsErr)
        {
            // 1 when the user may add documents (CAN_ADD) on some document level, 0 when not, -1 on failure.
            try
            {
                if (Vault.Query(oTools, "SELECT 1 FROM SEC_GENEALOGY_USER WHERE LOGIN_NAME = @p0 AND OBJECT_TYPE = 0 AND CAN_ADD = 1", vsLoginName).Rows.Count > 0) return 1;
                rsErr = "You have no permission to add documents in any genealogy.";
                return 0;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int GetRestrictedFileTypes(ref DataSet roDsFileTypes, int viObjectId, NucleusEnumerators.Document.Objects eObjectType
            , NucleusEnumerators.Document.ObjectSubType eObjectSubType, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int GetRevisionSeriesDetailsForDocument(int viSeriesId, ref DataSet roDsRevision, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int GetGenealogyRevisionSeries(int viGenoKey, ref int riSeriesId, ref DataSet roDsRevision, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int DefaultRevisionSeries(ref DataSet roDsRevision)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Correspondence

        public int AddExisitingCorrespondenceReply(string vsDocIds, ref string rsErr, DataSet voDsCorrId)
        {
            throw new NotImplementedException();
        }

        public int AddExisitingCorrespondenceReply(int viDocID, int viMailID, int viParentMailId, int viGroupMailId, string vsGroupCaption
            , int viObjectType, int viObjectID, ref DataSet roDsReply, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int AddCorrespondenceReply(int viDocID, int viMailID, int viParentMailId, int viGroupMailId, string vsGroupCaption
            , int viObjectType, int viObjectID, int viObjRevNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int AddCorrespondenceLevel(int viOrderId, ref int riDocID, int viParentMailId, int viGroupMailId, string vsGroupCaption
            , int viMailDirection, int viGenoKey, ref int riMailID, int viParentId, string vsDocNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Lookup and status

        public int Get_Documents(ref DataSet roDs, ref string rsErr, bool vbAllowMultiSelection)
        {
            throw new NotImplementedException();
        }

        public int Get_Documents(bool vbIsCalledFromTimesheet, string vsOrderNumber, ref DataSet roDsDoc, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Get_DocumentDetails(DataSet voDsInput, ref DataSet roDsDocDetails, ref int riRet, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Get_DocumentDetails(DataSet voDsInput, ref DataSet roDsDocDetails, ref string rsErr)
        {
            // Table 0 of the input names the documents (IDOC_ID); the result has one row each, with the file and check-out.
            try
            {
                List<int> lIDs = new List<int>();
                if (voDsInput != null && voDsInput.Tables.Count > 0)
                    foreach (DataRow oRow in voDsInput.Tables[0].Rows) lIDs.Add(Convert.ToInt32(oRow["IDOC_ID"]));
                roDsDocDetails = new DataSet();
                roDsDocDetails.Tables.Add(Vault.Query(oTools, @"SELECT DI.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.INT_REV_NO, DI.VERSION_NO, DI.DOC_STATUS,
                    FI.ORIGINAL_F_NAME, FI.FILE_TYPE, FI.COUT_BY, FI.COUT_PATH, FI.COUT_ON FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID
                    WHERE DI.IDOC_ID = ANY(@p0) ORDER BY DI.IDOC_ID", lIDs.ToArray()));
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int Get_DocumentDetails(int viDocID, ref DataSet roDsDocDetails, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int IsDocumentExists(int viDocID, ref bool rbExists, ref string rsErr)
        {
            try
            {
                rbExists = Vault.Query(oTools, "SELECT 1 FROM DOC_INFO WHERE IDOC_ID = @p0", viDocID).Rows.Count > 0;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int GetDocStatus(int viDocID, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int IsDocLinkedToOtherTransmittal(int viDocID, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public bool IsDocLinkedToOtherObjects(int viDocID, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int ValidateReleaseTransDocs(ref DataTable roDtDocs, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public bool IsLinkingEnabled(string vsExtension, int viFlag)
        {
            // True when documents of the file type keep external links (CONFIG_LINK_FILE_TYPES); viFlag is not used.
            return Vault.Query(oTools, "SELECT 1 FROM CONFIG_LINK_FILE_TYPES WHERE UPPER(FILE_TYPE) = UPPER(@p0)", vsExtension ?? "").Rows.Count > 0;
        }

        public int GetDocumentWorkspaceData(int viDocID, ref DataSet roDsWorkspace, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int GetDocumentWorkspaceData(ref DataSet roDsWorkspace, ref string rsErr, ref string rsFieldList, ref string rsJoin, int viFlag
            , bool vbFlag, ref string rsCondition, ref string[] rsSQL, string vsExtra)
        {
            throw new NotImplementedException();
        }

        public int HandlePrevFileTransportStatus(int viDocID, DataSet voDsDocDetails, Enumerators.FileOperationType eFileOperationType, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public void HandleVersions(int viDocID)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Show and view

        public int Show(int viDocID, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Show(int viDocID, DataSet voDsWorkspace, bool vbCallFromTask, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Show(int viDocID, ref int riMoveUpDownStatus, ref string rsErr, int viFlag1, int viFlag2)
        {
            throw new NotImplementedException();
        }

        public int View(int viDocID, ref string rsErr, int viRevNo, int viVerNo)
        {
            throw new NotImplementedException();
        }

        public int View(int viDocID, int viRevisionNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int ViewSpecter(int viDocID, int viRevNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int PRevViewDocuments(int viDocID, int viRevNo, int viVerNo, Enumerators.ControlSettings.ViewerSettings eViewerSetting
            , ref string rsPath, ref DataSet roDsErr, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int OpenSaveDocuments(int viFileId, string vsTargetPath, int viObjId, int viAssoType, ref string rsSourcePath, ref string rsErr, Panel voPanel)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Check-in, check-out, replace, copy

        public int Checkout(int viDocID, ref DataSet roDsFileInfo, ref string rsErr)
        {
            // Copies the vault file to the check-out path and records the check-out. The path is Tools.checkoutPath
            // when Tools.CheckoutToOriginal is 1, else the file name in the user's DEFAULT_CHECK_OUT_PATH (or the
            // session's temporary folder). roDsFileInfo gets the document's row after the check-out.
            try
            {
                DataRow oDoc = Vault.Document(oTools, viDocID);
                if (oDoc == null) throw new ApplicationException("The document " + viDocID + " does not exist.");
                string sTarget = oTools.checkoutPath;
                if (oTools.CheckoutToOriginal == 1 && sTarget != "")
                {
                    string sErr = "";
                    new FileManager.FileManager(ref oTools).replaceDriveLetterWithSharedPath(ref sTarget, ref sErr);
                }
                else
                {
                    DataTable oUser = Vault.Query(oTools, "SELECT DEFAULT_CHECK_OUT_PATH FROM USER_MSTR WHERE LOGIN_NAME = @p0", oTools.LoginName);
                    string sFolder = oUser.Rows.Count > 0 && oUser.Rows[0][0].ToString().Trim() != "" ? oUser.Rows[0][0].ToString()
                        : System.IO.Path.Combine(oTools.LocalUserAppDataPath == "" ? System.IO.Path.GetTempPath() : oTools.LocalUserAppDataPath, "CheckOut");
                    sTarget = System.IO.Path.Combine(sFolder, oDoc["ORIGINAL_F_NAME"].ToString());
                }
                Vault.CheckOut(oTools, viDocID, sTarget, "", true);
                roDsFileInfo = new DataSet();
                roDsFileInfo.Tables.Add(Vault.Document(oTools, viDocID).Table);
                bCheckOutCancelled = false;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int Checkin(int viDocID, ref DataSet roDsInput, ref string rsErr)
        {
            // Stores the checked-out copy (FILE_INDEX.COUT_PATH) as the next version and clears the check-out.
            try
            {
                Vault.CheckIn(oTools, viDocID, null, "");
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int Check_In_Out(int viDocID, ref DataSet roDsDocs, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int MultipleCheckIn(ref List<int> rDocIdList, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int UndoCheckout(int viDocID, ref string rsErr)
        {
            try
            {
                Vault.UndoCheckOut(oTools, viDocID);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int Replace_Doc(int viDocID, ref DataSet roDs, ref string rsErr)
        {
            // Stores SReplacePath as the document's next version; without one the user names the file (frmReplaceFile).
            try
            {
                string sPath = SReplacePath;
                if (string.IsNullOrWhiteSpace(sPath))
                    using (frmReplaceFile oFrm = new frmReplaceFile())
                    {
                        bReplaceCancelled = oFrm.ShowDialog() != DialogResult.OK;
                        if (bReplaceCancelled) { rsErr = "Operation cancelled by the user"; return -1; }
                        sPath = oFrm.FilePath;
                    }
                Vault.Replace(oTools, viDocID, sPath);
                bReplaceCancelled = false;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int Copy(int viDocID, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int CopyOutWorkspace(int viDocID, int viCategory, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public void CancelCommentingOrReview(List<int> vDocIdList)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Workflow

        public int AssignWorkflow(int viDocID, bool vbFlag, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int PromptAndSentDocTask(int viDocID, bool vbPrompt, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Associated and referenced documents

        public int GetAssociatedSchema(ref DataSet roDsSchema, ref string rsErr)
        {
            // The workflow step an association is added at: one empty table.
            roDsSchema = new DataSet();
            DataTable oDt = roDsSchema.Tables.Add("ASSOCIATE");
            foreach (string sCol in new[] { "IDOC_ID", "RUN_ID", "ROUTING_ID", "ROUTING_SUB_ID" }) oDt.Columns.Add(sCol, typeof(int));
            return 1;
        }

        public int AddAssociatedDocument(int viDocID, int viAssoType, DataSet voDsAssociate, ref string rsErr)
        {
            // Adds SReplacePath to the document as an attachment (6) or comment (1); iPluginAssociatedDoc is 1 when added.
            iPluginAssociatedDoc = 0;
            try
            {
                Vault.AddAssociated(oTools, viDocID, viAssoType, SReplacePath, voDsAssociate);
                iPluginAssociatedDoc = 1;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int ViewAssociatedDocument(int viDocID, int viAssociatedID, int viAssociatedType, bool vbCalledForOldRev, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int ShowAssoDetails(int viDocID, int viAssociatedType, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int PreviewAssoDocument(int viAssociatedDocID, Enumerators.ControlSettings.ViewerSettings eViewerSetting, ref string rsTargetPath, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int RemoveAssoicatedDocument(int viDocID, int viAssociatedID, int viAssociatedType, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int BulkAttachAssociatedDoc(DataTable voDtObjectDetails, string vsObjectType, int viLoadFrom, int viAssoType, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int CreateDocAssoAddTemplate(ref DataSet roDsTemplate, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Addin_Doc_Asso(DataSet voDsTemplate, ref int riDocID, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int DelinkDocument(int viParentId, int viChildId, int viMainIntRevNo, int viChildIntRevNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int AddReference(DataSet voDsDocSelected, ReferenceAddType eRefType, ref bool rbReferenceAdded, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int RemoveReferencedDocument(int viReferencedDocID, int viReferencedDocRevNo, int viDocID, int viDocRevNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int ReferenceDocumentOperations(ref DataSet roDsRefDtls, int viOperation, ref string rsErr, bool vbReferenceDocOperation)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
