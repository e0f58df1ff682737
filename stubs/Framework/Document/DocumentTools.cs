// Replacement of the framework's Document.DocumentTools (document add, check-in/out, replace, copy, previews
// and views of vault files, document pickers, transmittal and link checks, workspace rows, associations and
// references on the database and the vault): the members GarraVo calls, with the call forms it uses. The vault
// members work on the database and the vault folder through Shared.Vault; the framework's own screens they open
// (details, viewer, preview, associated files, markup viewer, document picker) are the plain stand-ins of
// Document/Forms.cs and Document/Viewers.cs. Adds (Add, Add_InWBS, the correspondence adds, Addin_Doc_Asso)
// register the file in the vault through Shared.Vault (the add screen frmNewDocument of Document/Associations.cs
// when no file is handed); correspondence threads live in DOC_CORRESPONDENCE_MAIL; associations, xref delinks
// and references work on DOC_ASSOCIATED_FILES, DOC_INFO_LINKS and DOC_REF_DOC. Checkout uses Tools.checkoutPath /
// CheckoutToOriginal once and clears them; AddAssociatedDocument asks for the file when SReplacePath is empty.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Shared;

namespace Document
{
    public class DocumentTools
    {
        #region Nested types

        /// <summary>Predefined revision handed to Add_InWBS (cInterfaceImpl.cs:1380): the internal revision (none below 0)
        /// and the user revision (none when empty); the major and minor numbers are not kept.</summary>
        public struct DocumentTaskRevsionData
        {
            public int RevisionNo;
            public string UserRevisionNumber;

            public DocumentTaskRevsionData(int viRevisionNo, int viMajorNumber, int viMinorNumber, string vsUserRevisionNumber)
            {
                RevisionNo = viRevisionNo;
                UserRevisionNumber = vsUserRevisionNumber;
            }
        }

        /// <summary>Kind of reference AddReference makes; cInterfaceImpl.cs:4471 casts it from an int.</summary>
        public enum ReferenceAddType
        {
            /// <summary>The user picks existing documents to refer to.</summary>
            ExistingDocument = 0,
            /// <summary>The user adds the new document to refer to.</summary>
            NewDocument = 1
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

        /// <summary>
        /// Adds a document through the add screen (frmNewDocument): the user names the file (the first of vscFileList
        /// offered), number (vsDocNo offered), description and genealogy level (viGenoKey offered); it is registered in
        /// the vault in project viOrderID (none when not above 0). A correspondence (vbIsCorrespondence, direction
        /// viMailDirection) also takes its place in a thread (AddMail): under mail viParentCorMailId in group
        /// viGroupCorMailId, else a new thread captioned rsGroupCaption; riMailID, rsGroupCaption and roDsCorDet (its
        /// DOC_CORRESPONDENCE row) are set. No workflow is started: riWorkflowStarted 0. 1 = added, 0 = cancelled, -1.
        /// </summary>
        public int Add(int viOrderID, ref int riDocID, ref int riWorkflowStarted, bool vbIsCorrespondence, ref DataSet roDsCorDet
            , int viGroupCorMailId, int viParentCorMailId, ref string rsGroupCaption, int viMailDirection, int viGenoKey, ref int riMailID
            , int viParentDocId, string vsDocNo, ref string rsErr, StringCollection vscFileList)
        {
            riWorkflowStarted = 0;
            DataRow oParent = null;
            if (vbIsCorrespondence && viParentCorMailId > 0 && (oParent = Mail(viParentCorMailId, ref rsErr)) == null) return -1;
            int iRet = AddThroughScreen(vbIsCorrespondence ? "Add Correspondence" : "Add Document", viOrderID, viGenoKey, vsDocNo, ""
                , vscFileList != null && vscFileList.Count > 0 ? vscFileList[0] : "", ref riDocID, ref rsErr
                , "Project", viOrderID, "Parent document", viParentDocId, "Correspondence", vbIsCorrespondence, "Mail direction", viMailDirection
                , "Thread", viGroupCorMailId, "Reply to mail", viParentCorMailId);
            if (iRet != 1 || !vbIsCorrespondence) return iRet;
            if (AddMail(riDocID, viMailDirection, oParent, viGroupCorMailId, ref rsGroupCaption, viParentDocId, 0, 0, 0, ref riMailID, ref rsErr) != 1) return -1;
            DataTable oDt = Query("SELECT * FROM DOC_CORRESPONDENCE WHERE IDOC_ID = @p0", ref rsErr, riDocID);
            if (oDt == null) return -1;
            roDsCorDet = new DataSet();
            roDsCorDet.Tables.Add(oDt);
            return 1;
        }

        /// <summary>
        /// Adds the file vsFilePath as a document of task viTaskID without a screen: number vsDocumentNo, genealogy viGeno
        /// and the client/vendor numbers and sheet, each the task's own (WBS_DETAILS) when not given; project viOrderID.
        /// The document is linked to the task (WBS_OBJECTS) and, unless viPreventWF is set, the task's workflow team
        /// starts its run on it. A correspondence is marked as one (FILE_INDEX.DOC_TYPE 2, DOC_CORRESPONDENCE).
        /// vRevisionData and viSelectedIndex are not used. 1, or -1 with the reason.
        /// </summary>
        public int Add_InWBS(int viTaskID, int viOrderID, ref int riDocID, Enumerators.DocumentTaskRevsionData vRevisionData, int viSelectedIndex
            , int viGeno, string vsDocumentNo, string vsClientDocNo, string vsVendorDocNo, string vsSheetNumber, bool vbIsCorrespondence
            , int viPreventWF, string vsFilePath, ref string rsErr)
        {
            DataRow oTask = Task(viTaskID, ref rsErr);
            if (oTask == null) return -1;
            try
            {
                string sDocNo = Given(vsDocumentNo, oTask["DOC_NO"]);
                int iGeno = viGeno > 0 ? viGeno : oTask["DOC_GENO_KEY"] == DBNull.Value ? -1 : Convert.ToInt32(oTask["DOC_GENO_KEY"]);
                if (sDocNo == "" || iGeno <= 0) throw new ApplicationException("Give the document number and the genealogy of the task's document.");
                Vault.AddDocument(oTools, vsFilePath, sDocNo, "", iGeno, viOrderID > 0 ? (object)viOrderID : null, ref riDocID);
                ServerSql.Execute(oTools, "UPDATE DOC_INFO SET CLIENT_DOC_NO = NULLIF(@p1, ''), VENDOR_DOC_NO = NULLIF(@p2, ''), SHEET_NO = NULLIF(@p3, '') WHERE IDOC_ID = @p0", riDocID
                    , Given(vsClientDocNo, oTask["CLIENT_DOC_NO"]), Given(vsVendorDocNo, oTask["VENDOR_DOC_NO"]), Given(vsSheetNumber, oTask["SHEET_NO"]));
                if (vbIsCorrespondence)
                    ServerSql.Execute(oTools, @"UPDATE FILE_INDEX SET DOC_TYPE = 2 WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = @p0);
                        INSERT INTO DOC_CORRESPONDENCE (IDOC_ID) VALUES (@p0)", riDocID);
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
            return LinkToTask(riDocID, oTask, viPreventWF, ref rsErr);
        }

        /// <summary>
        /// Adds a document of task viTaskID through the add screen, as Add does (the task's number and genealogy offered
        /// when vsDocNo / viGenoKey are not given), at the task's predefined revision (vRevisionData: the internal
        /// revision and its value in the document's series, the user revision); then links it to the task and starts
        /// the task's workflow unless viPreventWF is set. viTaskRevNo is not used. 1 = added, 0 = cancelled, -1.
        /// </summary>
        public int Add_InWBS(int viTaskID, int viTaskRevNo, int viOrderID, ref int riDocID, DocumentTaskRevsionData vRevisionData
            , bool vbIsCorrespondence, int viPreventWF, ref DataSet roDsCorDet, int viGroupCorMailId, int viParentCorMailId
            , ref string rsGroupCaption, int viMailDirection, int viGenoKey, ref int riMailID, int viParentDocId, string vsDocNo, ref string rsErr)
        {
            DataRow oTask = Task(viTaskID, ref rsErr);
            if (oTask == null) return -1;
            int iWorkflowStarted = 0;
            int iRet = Add(viOrderID, ref riDocID, ref iWorkflowStarted, vbIsCorrespondence, ref roDsCorDet, viGroupCorMailId, viParentCorMailId, ref rsGroupCaption
                , viMailDirection, viGenoKey > 0 || oTask["DOC_GENO_KEY"] == DBNull.Value ? viGenoKey : Convert.ToInt32(oTask["DOC_GENO_KEY"]), ref riMailID
                , viParentDocId, Given(vsDocNo, oTask["DOC_NO"]), ref rsErr, null);
            if (iRet != 1) return iRet;
            try
            {
                if (vRevisionData.RevisionNo >= 0)
                    ServerSql.Execute(oTools, @"UPDATE DOC_INFO DI SET INT_REV_NO = @p1, REV_NO_VALUE = COALESCE((SELECT EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR
                        WHERE REV_SERIES_ID = DI.REV_SERIES_ID AND INTERNAL_REV_NO = @p1), @p1::text) WHERE IDOC_ID = @p0", riDocID, vRevisionData.RevisionNo);
                if (!string.IsNullOrEmpty(vRevisionData.UserRevisionNumber))
                    ServerSql.Execute(oTools, "UPDATE DOC_INFO SET USER_REV_NO_VALUE = @p1 WHERE IDOC_ID = @p0", riDocID, vRevisionData.UserRevisionNumber);
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
            return LinkToTask(riDocID, oTask, viPreventWF, ref rsErr);
        }

        /// <summary>The task's row (WBS_DETAILS); null with the reason when there is no such task.</summary>
        private DataRow Task(int viTaskID, ref string rsErr)
        {
            DataTable oDt = Query("SELECT TASK_ID, WF_TEAM_ID, DOC_NO, DOC_GENO_KEY, CLIENT_DOC_NO, VENDOR_DOC_NO, SHEET_NO FROM WBS_DETAILS WHERE TASK_ID = @p0", ref rsErr, viTaskID);
            if (oDt == null) return null;
            if (oDt.Rows.Count == 0) { rsErr = "The task " + viTaskID + " does not exist."; return null; }
            return oDt.Rows[0];
        }

        /// <summary>Links the document to the task and, unless viPreventWF is set, starts the task's workflow team on it. 1 or -1.</summary>
        private int LinkToTask(int viDocID, DataRow voTask, int viPreventWF, ref string rsErr)
        {
            try
            {
                ServerSql.Execute(oTools, "INSERT INTO WBS_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (@p0, @p1, 0, 0)", voTask["TASK_ID"], viDocID);
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
            if (viPreventWF != 0 || voTask["WF_TEAM_ID"] == DBNull.Value) return 1;
            return Workflow.cWorkFlow.StartRun(oTools, viDocID, "DOC", Convert.ToInt32(voTask["WF_TEAM_ID"]), ref rsErr);
        }

        /// <summary>The value given, else the other's text (DBNull: "").</summary>
        private static string Given(string vsValue, object voElse)
        {
            return string.IsNullOrWhiteSpace(vsValue) ? (voElse == DBNull.Value ? "" : voElse.ToString()) : vsValue.Trim();
        }

        /// <summary>
        /// The add screen (frmNewDocument, showing the values handed as name/value pairs) and the add: the file the user
        /// names is registered in the vault under the number, description and genealogy level given there, in project
        /// viOrderID (none when not above 0). 1 = added (riDocID), 0 = cancelled, -1 with the reason.
        /// </summary>
        private int AddThroughScreen(string vsTitle, int viOrderID, int viGenoKey, string vsDocNo, string vsDescription, string vsFilePath
            , ref int riDocID, ref string rsErr, params object[] voHanded)
        {
            string sHanded = "";
            for (int i = 0; i + 1 < voHanded.Length; i += 2) sHanded += (sHanded == "" ? "" : ", ") + voHanded[i] + ": " + voHanded[i + 1];
            try
            {
                using (frmNewDocument oFrm = new frmNewDocument(ref oTools, vsTitle, viGenoKey, vsDocNo ?? "", vsDescription ?? "", vsFilePath ?? "", sHanded))
                {
                    if (oFrm.ShowDialog() != DialogResult.OK) { rsErr = "Operation cancelled by the user"; return 0; }
                    if (oFrm.DocNo == "" || oFrm.GenoKey <= 0) throw new ApplicationException("Give the document number and the genealogy.");
                    Vault.AddDocument(oTools, oFrm.FilePath, oFrm.DocNo, oFrm.Description, oFrm.GenoKey, viOrderID > 0 ? (object)viOrderID : null, ref riDocID);
                    return 1;
                }
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        public int CheckCurrentUserHaveaddpermissionInanyOfGenealogy(string vsLoginName, bool vbFlag, ref string rsErr)
        {
            // 1 when the user may add documents (CAN_ADD) on some document level, 0 when not, -1 on failure.
            try
            {
                if (ServerSql.Table(oTools, "SELECT 1 FROM SEC_GENEALOGY_USER WHERE LOGIN_NAME = @p0 AND OBJECT_TYPE = 0 AND CAN_ADD = 1", vsLoginName).Rows.Count > 0) return 1;
                rsErr = "You have no permission to add documents in any genealogy.";
                return 0;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>The file types that may not be added to the object (DOC_RESTRICTED_FILE_TYPES; for documents the object is
        /// their genealogy level) in table 0, column FILE_TYPE. 1, or -1 with the reason.</summary>
        public int GetRestrictedFileTypes(ref DataSet roDsFileTypes, int viObjectId, NucleusEnumerators.Document.Objects eObjectType
            , NucleusEnumerators.Document.ObjectSubType eObjectSubType, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT FILE_TYPE FROM DOC_RESTRICTED_FILE_TYPES WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = @p1 AND OBJECT_SUB_TYPE = @p2
                ORDER BY FILE_TYPE", ref rsErr, viObjectId, (int)eObjectType, (int)eObjectSubType);
            if (oDt == null) return -1;
            roDsFileTypes = new DataSet();
            roDsFileTypes.Tables.Add(oDt);
            return 1;
        }

        /// <summary>The revision numbers of series viSeriesId (DESCR, EXTERNAL_REV_NO, INTERNAL_REV_NO, REV_SERIES_ID). 1 or -1.</summary>
        public int GetRevisionSeriesDetailsForDocument(int viSeriesId, ref DataSet roDsRevision, ref string rsErr)
        {
            try
            {
                roDsRevision = new DataSet();
                roDsRevision.Tables.Add(ServerSql.Table(oTools, @"SELECT H.DESCR, D.EXTERNAL_REV_NO, D.INTERNAL_REV_NO, D.REV_SERIES_ID FROM REV_SERIES_HDR_MST H
                    INNER JOIN REV_SERIES_DTL_MSTR D ON H.REV_SERIES_ID = D.REV_SERIES_ID WHERE H.REV_SERIES_ID = @p0 ORDER BY D.INTERNAL_REV_NO", viSeriesId));
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>The series set on the genealogy level (DP_LEVEL_DOC.REV_SERIES_ID) and its revision numbers. 1 or -1.</summary>
        public int GetGenealogyRevisionSeries(int viGenoKey, ref int riSeriesId, ref DataSet roDsRevision, ref string rsErr)
        {
            try
            {
                object oSeries = ServerSql.Scalar(oTools, "SELECT REV_SERIES_ID FROM DP_LEVEL_DOC WHERE GENO_KEY = @p0", viGenoKey);
                if (oSeries == null) { roDsRevision = new DataSet(); return 1; }
                riSeriesId = Convert.ToInt32(oSeries);
                return GetRevisionSeriesDetailsForDocument(riSeriesId, ref roDsRevision, ref rsErr);
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>The revision numbers of the server's first series. 1 or -1.</summary>
        public int DefaultRevisionSeries(ref DataSet roDsRevision)
        {
            string sErr = "";
            object oSeries = ServerSql.Scalar(oTools, "SELECT MIN(REV_SERIES_ID) FROM REV_SERIES_HDR_MST");
            if (oSeries == null) return -1;
            return GetRevisionSeriesDetailsForDocument(Convert.ToInt32(oSeries), ref roDsRevision, ref sErr);
        }

        #endregion

        #region Correspondence

        /// <summary>
        /// The user picks (frmDocumentPick; the only one is taken without asking) the correspondence that the existing
        /// documents vsDocIds (ids separated by commas) reply to, among the correspondence mails in the vault (those of the documents listed by IDOC_ID in
        /// voDsCorrId's first table, when handed); each document then takes its place in that thread as a reply
        /// (AddMail). 1, 0 when nothing was picked, -1 with the reason.
        /// </summary>
        public int AddExisitingCorrespondenceReply(string vsDocIds, ref string rsErr, DataSet voDsCorrId)
        {
            List<int> lDocs = new List<int>(), lOnly = new List<int>();
            try
            {
                foreach (string sID in (vsDocIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    lDocs.Add(int.Parse(sID.Trim()));
                    Vault.Required(oTools, lDocs[lDocs.Count - 1]);
                }
                if (voDsCorrId != null && voDsCorrId.Tables.Count > 0)
                    foreach (DataRow oRow in voDsCorrId.Tables[0].Rows) lOnly.Add(Convert.ToInt32(oRow["IDOC_ID"]));
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
            if (lDocs.Count == 0) { rsErr = "No document to add as a reply."; return -1; }
            DataTable oDt = Query(MailSelect + "WHERE NOT M.IDOC_ID = ANY(@p0) AND (@p1 OR M.IDOC_ID = ANY(@p2)) ORDER BY M.MAIL_ID", ref rsErr
                , lDocs.ToArray(), voDsCorrId == null || voDsCorrId.Tables.Count == 0, lOnly.ToArray());
            return oDt == null ? -1 : AddReplies(lDocs, oDt, "", 0, 0, 0, ref rsErr);
        }

        /// <summary>
        /// The existing document viDocID is added as a reply in the thread of mail viMailID (group viGroupMailId when
        /// given): when the thread has several latest correspondences (mails no other replies to), the user picks the
        /// one it replies to. roDsReply gets the reply's DOC_CORRESPONDENCE_MAIL row. viParentMailId is not used.
        /// 1, 0 when nothing was picked, -1 with the reason.
        /// </summary>
        public int AddExisitingCorrespondenceReply(int viDocID, int viMailID, int viParentMailId, int viGroupMailId, string vsGroupCaption
            , int viObjectType, int viObjectID, ref DataSet roDsReply, ref string rsErr)
        {
            DataRow oMail = viGroupMailId > 0 ? null : Mail(viMailID, ref rsErr);
            if (viGroupMailId <= 0 && oMail == null) return -1;
            DataTable oDt = Query(MailSelect + @"WHERE M.GROUP_MAIL_ID = @p0 AND M.IDOC_ID <> @p1
                AND NOT EXISTS (SELECT 1 FROM DOC_CORRESPONDENCE_MAIL R WHERE R.PARENT_MAIL_ID = M.MAIL_ID) ORDER BY M.MAIL_ID", ref rsErr
                , viGroupMailId > 0 ? viGroupMailId : oMail["GROUP_MAIL_ID"], viDocID);
            if (oDt == null) return -1;
            int iRet = AddReplies(new List<int> { viDocID }, oDt, vsGroupCaption, viObjectType, viObjectID, 0, ref rsErr);
            if (iRet != 1) return iRet;
            roDsReply = new DataSet();
            roDsReply.Tables.Add(Query("SELECT * FROM DOC_CORRESPONDENCE_MAIL WHERE IDOC_ID = @p0", ref rsErr, viDocID));
            return 1;
        }

        /// <summary>
        /// Adds a new correspondence document (through the add screen, in the project and genealogy of the replied
        /// correspondence) that replies to mail viMailID of correspondence viDocID: in its thread (group viGroupMailId
        /// when given), in the other direction (a reply to an incoming mail goes out, else comes in), linked to the
        /// object viObjectType/viObjectID at revision viObjRevNo. viParentMailId is not used. 1 = added, 0 = cancelled, -1.
        /// </summary>
        public int AddCorrespondenceReply(int viDocID, int viMailID, int viParentMailId, int viGroupMailId, string vsGroupCaption
            , int viObjectType, int viObjectID, int viObjRevNo, ref string rsErr)
        {
            DataRow oMail = Mail(viMailID, ref rsErr);
            if (oMail == null) return -1;
            if (Convert.ToInt32(oMail["IDOC_ID"]) != viDocID) { rsErr = "The mail " + viMailID + " is not of the correspondence " + viDocID + "."; return -1; }
            int iDocID = 0, iMailID = 0;
            string sCaption = vsGroupCaption ?? "";
            int iRet = AddThroughScreen("Reply to " + oMail["DOC_NO"], oMail["ORDER_ID"] == DBNull.Value ? -1 : Convert.ToInt32(oMail["ORDER_ID"])
                , Convert.ToInt32(oMail["GENO_KEY"]), "", "", "", ref iDocID, ref rsErr, "Reply to", oMail["DOC_NO"], "Thread", oMail["GROUP_CAPTION"]);
            if (iRet != 1) return iRet;
            return AddMail(iDocID, ReplyDirection(oMail), oMail, viGroupMailId, ref sCaption, viDocID, viObjectType, viObjectID, viObjRevNo, ref iMailID, ref rsErr);
        }

        /// <summary>
        /// Adds a new correspondence document at the genealogy level viGenoKey through the add screen, attached to the
        /// existing correspondence thread (mail viParentMailId, group viGroupMailId): Add as a correspondence. 1 = added,
        /// 0 = cancelled, -1.
        /// </summary>
        public int AddCorrespondenceLevel(int viOrderId, ref int riDocID, int viParentMailId, int viGroupMailId, string vsGroupCaption
            , int viMailDirection, int viGenoKey, ref int riMailID, int viParentId, string vsDocNo, ref string rsErr)
        {
            int iWorkflowStarted = 0;
            DataSet oDsCorDet = null;
            return Add(viOrderId, ref riDocID, ref iWorkflowStarted, true, ref oDsCorDet, viGroupMailId, viParentMailId, ref vsGroupCaption, viMailDirection
                , viGenoKey, ref riMailID, viParentId, vsDocNo, ref rsErr, null);
        }

        // A correspondence mail with its document: MAIL_ID, IDOC_ID, DOC_NO, DOC_DESCRIPTION, GROUP_MAIL_ID, GROUP_CAPTION,
        // MAIL_DIRECTION, ORDER_ID, GENO_KEY.
        private const string MailSelect = @"SELECT M.MAIL_ID, M.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, M.GROUP_MAIL_ID, M.GROUP_CAPTION, DC.MAIL_DIRECTION,
            DI.ORDER_ID, DI.GENO_KEY FROM DOC_CORRESPONDENCE_MAIL M INNER JOIN DOC_INFO DI ON DI.IDOC_ID = M.IDOC_ID
            LEFT JOIN DOC_CORRESPONDENCE DC ON DC.IDOC_ID = M.IDOC_ID ";

        /// <summary>The mail's row (MailSelect); null with the reason when there is no such mail.</summary>
        private DataRow Mail(int viMailID, ref string rsErr)
        {
            DataTable oDt = Query(MailSelect + "WHERE M.MAIL_ID = @p0", ref rsErr, viMailID);
            if (oDt == null) return null;
            if (oDt.Rows.Count == 0) { rsErr = "The correspondence mail " + viMailID + " does not exist."; return null; }
            return oDt.Rows[0];
        }

        /// <summary>A reply to an incoming mail (0) goes out (1); any other reply comes in (0).</summary>
        private static int ReplyDirection(DataRow voMail)
        {
            return voMail["MAIL_DIRECTION"] != DBNull.Value && Convert.ToInt32(voMail["MAIL_DIRECTION"]) == 0 ? 1 : 0;
        }

        /// <summary>The user picks one of the mails voMails (the only one is taken without asking); each document then replies to it (AddMail). 1, 0 when none picked, -1.</summary>
        private int AddReplies(List<int> vlDocs, DataTable voMails, string vsGroupCaption, int viObjectType, int viObjectID, int viObjRevNo, ref string rsErr)
        {
            DataTable oPicked = voMails.Rows.Count == 1 ? voMails : Pick("Correspondence replied to", voMails, false);
            if (oPicked == null) { rsErr = voMails.Rows.Count == 0 ? "There is no correspondence to reply to." : "Operation cancelled by the user"; return voMails.Rows.Count == 0 ? -1 : 0; }
            foreach (int iDocID in vlDocs)
            {
                int iMailID = 0;
                string sCaption = vsGroupCaption ?? "";
                if (AddMail(iDocID, ReplyDirection(oPicked.Rows[0]), oPicked.Rows[0], 0, ref sCaption, Convert.ToInt32(oPicked.Rows[0]["IDOC_ID"])
                    , viObjectType, viObjectID, viObjRevNo, ref iMailID, ref rsErr) != 1) return -1;
            }
            return 1;
        }

        /// <summary>
        /// Puts the correspondence document viDocID in a thread: its file is marked a correspondence (DOC_TYPE 2), it
        /// gets a DOC_CORRESPONDENCE row in direction viMailDirection (an existing one is kept) and a
        /// DOC_CORRESPONDENCE_MAIL row replying to voParentMail (none: the start of a thread) in group viGroupMailId (else
        /// the parent's group, else a new group of its own, captioned rsGroupCaption or its document number). A document
        /// already in a thread is refused. riMailID and rsGroupCaption are set. 1, or -1 with the reason.
        /// </summary>
        private int AddMail(int viDocID, int viMailDirection, DataRow voParentMail, int viGroupMailId, ref string rsGroupCaption, int viParentDocId
            , int viObjectType, int viObjectID, int viObjRevNo, ref int riMailID, ref string rsErr)
        {
            object oGroup = viGroupMailId > 0 ? viGroupMailId : voParentMail != null ? voParentMail["GROUP_MAIL_ID"] : DBNull.Value;
            try
            {
                using (Npgsql.NpgsqlConnection oCon = oTools.OpenConnection())
                using (Npgsql.NpgsqlTransaction oTrn = oCon.BeginTransaction())
                {
                    if (ServerSql.Command(oCon, oTrn, "SELECT 1 FROM DOC_CORRESPONDENCE_MAIL WHERE IDOC_ID = @p0", viDocID).ExecuteScalar() != null)
                        throw new ApplicationException("The document " + viDocID + " is already in a correspondence thread.");
                    ServerSql.Command(oCon, oTrn, @"UPDATE FILE_INDEX SET DOC_TYPE = 2 WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = @p0);
                        INSERT INTO DOC_CORRESPONDENCE (IDOC_ID, MAIL_DIRECTION) VALUES (@p0, @p1) ON CONFLICT (IDOC_ID) DO NOTHING", viDocID, viMailDirection).ExecuteNonQuery();
                    riMailID = Convert.ToInt32(ServerSql.Command(oCon, oTrn, @"INSERT INTO DOC_CORRESPONDENCE_MAIL (IDOC_ID, PARENT_MAIL_ID, PARENT_IDOC_ID,
                        GROUP_MAIL_ID, GROUP_CAPTION, OBJECT_TYPE, OBJECT_ID, OBJ_REV_NO, CREATED_BY, CREATED_ON)
                        SELECT @p0, @p1, @p2, @p3, COALESCE(NULLIF(@p4, ''), (SELECT GROUP_CAPTION FROM DOC_CORRESPONDENCE_MAIL WHERE MAIL_ID = @p3), DI.DOC_NO),
                        @p5, @p6, @p7, @p8, LOCALTIMESTAMP FROM DOC_INFO DI WHERE DI.IDOC_ID = @p0 RETURNING MAIL_ID", viDocID
                        , voParentMail == null ? DBNull.Value : voParentMail["MAIL_ID"], voParentMail != null ? voParentMail["IDOC_ID"] : viParentDocId > 0 ? (object)viParentDocId : DBNull.Value
                        , oGroup, rsGroupCaption ?? "", viObjectID > 0 ? (object)viObjectType : DBNull.Value, viObjectID > 0 ? (object)viObjectID : DBNull.Value
                        , viObjectID > 0 ? (object)viObjRevNo : DBNull.Value, oTools.LoginName).ExecuteScalar());
                    rsGroupCaption = ServerSql.Command(oCon, oTrn, "UPDATE DOC_CORRESPONDENCE_MAIL SET GROUP_MAIL_ID = COALESCE(GROUP_MAIL_ID, MAIL_ID) WHERE MAIL_ID = @p0 RETURNING GROUP_CAPTION"
                        , riMailID).ExecuteScalar().ToString();
                    oTrn.Commit();
                }
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>The rows the user picks among voRows (frmDocumentPick, by DOC_NO); null when none is picked.</summary>
        private DataTable Pick(string vsTitle, DataTable voRows, bool vbMultiple)
        {
            using (frmDocumentPick oFrm = new frmDocumentPick(vsTitle, voRows, vbMultiple))
                return oFrm.ShowDialog() == DialogResult.OK ? oFrm.Picked() : null;
        }

        #endregion

        #region Lookup and status

        /// <summary>The user picks documents (several when vbAllowMultiSelection) from all documents; roDs gets the rows
        /// picked. 1 = picked, 0 = cancelled (roDs untouched), -1 with the reason.</summary>
        public int Get_Documents(ref DataSet roDs, ref string rsErr, bool vbAllowMultiSelection)
        {
            return PickDocuments("", vbAllowMultiSelection, ref roDs, ref rsErr);
        }

        /// <summary>The user picks one document of the project vsOrderNumber (of any project when empty), as for a
        /// timesheet entry; roDsDoc gets its row. 1 = picked, 0 = cancelled, -1 with the reason (no such project).</summary>
        public int Get_Documents(bool vbIsCalledFromTimesheet, string vsOrderNumber, ref DataSet roDsDoc, ref string rsErr)
        {
            vsOrderNumber = (vsOrderNumber ?? "").Trim();
            DataTable oDt = Query("SELECT 1 FROM ORDER_MASTER WHERE ORDER_NO = CAST(@p0 AS citext)", ref rsErr, vsOrderNumber);
            if (oDt == null) return -1;
            if (vsOrderNumber != "" && oDt.Rows.Count == 0) { rsErr = "The project " + vsOrderNumber + " does not exist."; return -1; }
            return PickDocuments(vsOrderNumber, false, ref roDsDoc, ref rsErr);
        }

        /// <summary>As the three-argument form (one row a document of table 0's IDOC_ID); riRet is its result too.</summary>
        public int Get_DocumentDetails(DataSet voDsInput, ref DataSet roDsDocDetails, ref int riRet, ref string rsErr)
        {
            riRet = Get_DocumentDetails(voDsInput, ref roDsDocDetails, ref rsErr);
            return riRet;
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
                roDsDocDetails.Tables.Add(ServerSql.Table(oTools, @"SELECT DI.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.INT_REV_NO, DI.VERSION_NO, DI.DOC_STATUS,
                    FI.ORIGINAL_F_NAME, FI.FILE_TYPE, FI.COUT_BY, FI.COUT_PATH, FI.COUT_ON FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID
                    WHERE DI.IDOC_ID = ANY(@p0) ORDER BY DI.IDOC_ID", lIDs.ToArray()));
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>The DOC_INFO row of the document in table 0, with its file's name, type and vault file (SOURCE_LOCATION).
        /// 1, or -1 when it fails or there is no such document.</summary>
        public int Get_DocumentDetails(int viDocID, ref DataSet roDsDocDetails, ref string rsErr)
        {
            try
            {
                roDsDocDetails = new DataSet();
                roDsDocDetails.Tables.Add(ServerSql.Table(oTools, @"SELECT DI.*, FI.ORIGINAL_F_NAME, FI.FILE_TYPE, FI.VAULT_PATH AS SOURCE_LOCATION
                    FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = @p0", viDocID));
                if (roDsDocDetails.Tables[0].Rows.Count > 0) return 1;
                rsErr = "The document " + viDocID + " does not exist.";
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
            }
            return -1;
        }

        public int IsDocumentExists(int viDocID, ref bool rbExists, ref string rsErr)
        {
            try
            {
                rbExists = ServerSql.Table(oTools, "SELECT 1 FROM DOC_INFO WHERE IDOC_ID = @p0", viDocID).Rows.Count > 0;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>The document's DOC_STATUS (0 work in progress .. 4 obsolete); -1 with the reason when there is no such document.</summary>
        public int GetDocStatus(int viDocID, ref string rsErr)
        {
            DataTable oDt = Query("SELECT DOC_STATUS FROM DOC_INFO WHERE IDOC_ID = @p0", ref rsErr, viDocID);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The document " + viDocID + " does not exist."; return -1; }
            return Convert.ToInt32(oDt.Rows[0]["DOC_STATUS"]);
        }

        /// <summary>1 when the document is on a transmittal that is not deleted (TRANS_STATUS 3); rsErr then names
        /// them. 0 when it is on none, -1 with the reason on failure.</summary>
        public int IsDocLinkedToOtherTransmittal(int viDocID, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT DISTINCT TM.TRANS_ID, COALESCE(TM.TRANS_REF_NO, CAST(TM.TRANS_ID AS text)) AS TRANS_REF_NO FROM TRANS_DOC_DET TD
                INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TD.TRANS_ID WHERE TD.IDOC_ID = @p0 AND TM.TRANS_STATUS <> 3 ORDER BY TM.TRANS_ID", ref rsErr, viDocID);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) return 0;
            List<string> lRefs = new List<string>();
            foreach (DataRow oRow in oDt.Rows) lRefs.Add(oRow["TRANS_REF_NO"].ToString());
            rsErr = "The document is on transmittal " + string.Join(", ", lRefs) + ".";
            return 1;
        }

        /// <summary>True when a task, part, change request, change note or live transmittal holds the document;
        /// rsErr then names which. False when none does, or on failure with the reason.</summary>
        public bool IsDocLinkedToOtherObjects(int viDocID, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT 'task' AS OBJ FROM WBS_OBJECTS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 0
                UNION SELECT 'part' FROM PART_DOCUMENTS WHERE IDOC_ID = @p0
                UNION SELECT 'change request' FROM CR_OBJECTS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 0
                UNION SELECT 'change note' FROM DCN_OBJECTS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 0
                UNION SELECT 'transmittal' FROM TRANS_DOC_DET TD INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TD.TRANS_ID WHERE TD.IDOC_ID = @p0 AND TM.TRANS_STATUS <> 3
                ORDER BY 1", ref rsErr, viDocID);
            if (oDt == null || oDt.Rows.Count == 0) return false;
            List<string> lObjects = new List<string>();
            foreach (DataRow oRow in oDt.Rows) lObjects.Add(oRow["OBJ"].ToString());
            rsErr = "The document is linked to a " + string.Join(", a ", lObjects) + ".";
            return true;
        }

        /// <summary>Checks the documents of a transmittal to be released (roDtDocs, column IDOC_ID): each must exist, be
        /// checked in and not be obsolete. Column REMARKS (added when missing) gets each refusal. 1 when all pass, else
        /// -1 with the refused documents in rsErr.</summary>
        public int ValidateReleaseTransDocs(ref DataTable roDtDocs, ref string rsErr)
        {
            try
            {
                if (!roDtDocs.Columns.Contains("REMARKS")) roDtDocs.Columns.Add("REMARKS", typeof(string));
                List<string> lRefused = new List<string>();
                foreach (DataRow oRow in roDtDocs.Rows)
                {
                    DataRow oDoc = Vault.Document(oTools, Convert.ToInt32(oRow["IDOC_ID"]));
                    string sRemark = oDoc == null ? "The document does not exist."
                        : oDoc["COUT_BY"] != DBNull.Value ? "The document is checked out by " + oDoc["COUT_BY"] + "."
                        : Convert.ToInt32(oDoc["DOC_STATUS"]) == 4 ? "The document is obsolete." : "";
                    oRow["REMARKS"] = sRemark;
                    if (sRemark != "") lRefused.Add((oDoc == null ? oRow["IDOC_ID"] : oDoc["DOC_NO"]) + ": " + sRemark);
                }
                if (lRefused.Count == 0) return 1;
                rsErr = string.Join(Environment.NewLine, lRefused);
            }
            catch (Exception eX) { rsErr = eX.Message; }
            return -1;
        }

        public bool IsLinkingEnabled(string vsExtension, int viFlag)
        {
            // True when documents of the file type keep external links (CONFIG_LINK_FILE_TYPES); viFlag is not used.
            return ServerSql.Table(oTools, "SELECT 1 FROM CONFIG_LINK_FILE_TYPES WHERE UPPER(FILE_TYPE) = UPPER(@p0)", vsExtension ?? "").Rows.Count > 0;
        }

        /// <summary>The current user's workspace rows of the document: its open routings sent to the user (OBJECT_ID, RUN_ID,
        /// ROUTING_ID, ROUTING_SUB_ID, SENT_TO_STAGE_ID, DOC_NO, and OBJECT_GUID_UNGUIDED, the run's GUIDED_UNGUIDED) in
        /// table 0, no rows when there is none. 1, or -1 with the reason.</summary>
        public int GetDocumentWorkspaceData(int viDocID, ref DataSet roDsWorkspace, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT WAR.OBJECT_ID, WAR.OBJECT_TYPE, WAR.RUN_ID, WAR.ROUTING_ID, WAR.ROUTING_SUB_ID, WAR.SENT_TO_STAGE_ID, DI.DOC_NO,
                WR.GUIDED_UNGUIDED AS OBJECT_GUID_UNGUIDED FROM WF_ACTIVE_ROUTING_HISTORY WAR INNER JOIN WF_RUN WR ON WR.RUN_ID = WAR.RUN_ID
                INNER JOIN DOC_INFO DI ON DI.IDOC_ID = WAR.OBJECT_ID WHERE WAR.OBJECT_TYPE = 'DOC' AND WAR.OBJECT_ID = @p0 AND WAR.SENT_TO = @p1
                ORDER BY WAR.ROUTING_ID DESC, WAR.ROUTING_SUB_ID", ref rsErr, viDocID, oTools.LoginName ?? "");
            if (oDt == null) return -1;
            roDsWorkspace = new DataSet();
            roDsWorkspace.Tables.Add(oDt);
            return 1;
        }

        /// <summary>The current user's workspace rows of documents: each open routing of a document's run sent to
        /// the user (OBJECT_ID, RUN_ID, ROUTING_ID, ROUTING_SUB_ID, SENT_TO_STAGE_ID, DOC_NO), narrowed by the
        /// caller's condition on those columns (rsCondition, e.g. " AND OBJECT_ID IN(1,2)"). 1, or -1 with the reason.</summary>
        public int GetDocumentWorkspaceData(ref DataSet roDsWorkspace, ref string rsErr, ref string rsFieldList, ref string rsJoin, int viFlag
            , bool vbFlag, ref string rsCondition, ref string[] rsSQL, string vsExtra)
        {
            DataTable oDt = Query(@"SELECT * FROM (SELECT WAR.OBJECT_ID, WAR.OBJECT_TYPE, WAR.RUN_ID, WAR.ROUTING_ID, WAR.ROUTING_SUB_ID, WAR.SENT_TO_STAGE_ID, DI.DOC_NO
                FROM WF_ACTIVE_ROUTING_HISTORY WAR INNER JOIN DOC_INFO DI ON DI.IDOC_ID = WAR.OBJECT_ID
                WHERE WAR.OBJECT_TYPE = 'DOC' AND WAR.SENT_TO = @p0) WS WHERE 1 = 1 " + rsCondition + " ORDER BY OBJECT_ID, ROUTING_ID, ROUTING_SUB_ID", ref rsErr, oTools.LoginName ?? "");
            if (oDt == null) return -1;
            roDsWorkspace = new DataSet();
            roDsWorkspace.Tables.Add(oDt);
            return 1;
        }

        /// <summary>Settles the earlier transfer of the document's file (FILE_INDEX.UPLOAD_STATUS, 2 = in the vault) before a
        /// check-in or check-out: 1 = settled, go on; a pending transfer whose file has reached the vault is marked done
        /// (1); one whose file is missing gives -1 with the reason, as does a failure.</summary>
        public int HandlePrevFileTransportStatus(int viDocID, DataSet voDsDocDetails, Enumerators.FileOperationType eFileOperationType, ref string rsErr)
        {
            try
            {
                int iFileID = Convert.ToInt32(voDsDocDetails.Tables[0].Rows[0]["FILE_ID"]);
                object oStatus = ServerSql.Scalar(oTools, "SELECT UPLOAD_STATUS FROM FILE_INDEX WHERE FILE_ID = @p0", iFileID);
                if (oStatus == null) throw new ApplicationException("The file " + iFileID + " of the document is not in the vault.");
                if (Convert.ToInt32(oStatus) == 2) return 1;
                if (!File.Exists(Vault.FilePath(oTools, iFileID)))
                    throw new ApplicationException("The earlier transfer of the document's file has not completed; the " + eFileOperationType + " has to wait for it.");
                ServerSql.Execute(oTools, "UPDATE FILE_INDEX SET UPLOAD_STATUS = 2 WHERE FILE_ID = @p0", iFileID);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Keeps the newest DP_LEVEL_DOC.NUMBER_OF_VERSIONS versions of the document (DOC_INFO_VER) and drops the older ones.</summary>
        public void HandleVersions(int viDocID)
        {
            ServerSql.Execute(oTools, @"DELETE FROM DOC_INFO_VER V USING DOC_INFO DI INNER JOIN DP_LEVEL_DOC DP ON DP.GENO_KEY = DI.GENO_KEY
                WHERE DI.IDOC_ID = V.IDOC_ID AND V.IDOC_ID = @p0 AND DP.NUMBER_OF_VERSIONS > 0
                AND V.VERSION_NO <= (SELECT MAX(VERSION_NO) FROM DOC_INFO_VER WHERE IDOC_ID = V.IDOC_ID) - DP.NUMBER_OF_VERSIONS", viDocID);
        }

        #endregion

        #region Show and view

        /// <summary>Opens the document's details screen; -1 with the reason when there is no such document.</summary>
        public int Show(int viDocID, ref string rsErr)
        {
            return ShowDetails(viDocID, -1, null, ref rsErr);
        }

        public int Show(int viDocID, DataSet voDsWorkspace, bool vbCallFromTask, ref string rsErr)
        {
            return ShowDetails(viDocID, -1, voDsWorkspace, ref rsErr);
        }

        /// <summary>The details screen at revision viRevNo (-1 = current); riMoveUpDownStatus stays as handed.</summary>
        public int Show(int viDocID, ref int riMoveUpDownStatus, ref string rsErr, int viRevNo, int viVerNo)
        {
            return ShowDetails(viDocID, viRevNo, null, ref rsErr);
        }

        private int ShowDetails(int viDocID, int viRevNo, DataSet voDsWorkspace, ref string rsErr)
        {
            DataTable oDt = Query("SELECT IDOC_ID FROM DOC_INFO WHERE IDOC_ID = @p0", ref rsErr, viDocID);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The document " + viDocID + " does not exist."; return -1; }
            using (frmDocDetails oDetails = new frmDocDetails(ref oTools, viDocID, viRevNo))
            {
                oDetails.WS_WorkSpaceDetails = voDsWorkspace;
                oDetails.ShowDialog();
            }
            return 1;
        }

        /// <summary>Copies the document's vault file (revision viRevNo, -1 = current) read-only into the viewing
        /// folder (temp\WRENCHTEMP) and opens it in the viewer. 1, or -1 with the reason.</summary>
        public int View(int viDocID, ref string rsErr, int viRevNo, int viVerNo)
        {
            string sLocal = "";
            if (CopyFile(viDocID, viRevNo, ViewFolder(""), true, ref sLocal, ref rsErr) != 1) return -1;
            new frmViewDocument(ref oTools, viDocID, sLocal).Show();
            return 1;
        }

        public int View(int viDocID, int viRevisionNo, ref string rsErr)
        {
            return View(viDocID, ref rsErr, viRevisionNo, -1);
        }

        /// <summary>Copies the document's file at revision viRevNo (-1 = current) read-only into the viewing folder and opens
        /// it in the markup viewer with its comment files (DOC_ASSOCIATED_FILES, ASSO_TYPE 1) of that revision. 1, or -1
        /// with the reason.</summary>
        public int ViewSpecter(int viDocID, int viRevNo, ref string rsErr)
        {
            string sLocal = "";
            DataRow oFile = DocumentFile(viDocID, viRevNo, -1, ref rsErr);
            if (oFile == null || CopyVaultFile(oFile, ViewFolder(""), null, true, ref sLocal, ref rsErr) != 1) return -1;
            DataTable oDt = Query(@"SELECT A.FILE_ID, FI.ORIGINAL_F_NAME, A.CREATED_BY, A.CREATED_ON FROM DOC_ASSOCIATED_FILES A INNER JOIN FILE_INDEX FI ON FI.FILE_ID = A.FILE_ID
                WHERE A.IDOC_ID = @p0 AND A.INT_REV_NO = @p1 AND A.ASSO_TYPE = 1 ORDER BY A.FILE_ID", ref rsErr, viDocID, oFile["INT_REV_NO"]);
            if (oDt == null) return -1;
            new frmSpecterViewer(ref oTools, viDocID, Convert.ToInt32(oFile["INT_REV_NO"]), sLocal, oDt).Show();
            return 1;
        }

        /// <summary>Copies the document's file at revision viRevNo and version viVerNo (-1 = current) read-only into the
        /// preview folder (temp\WRENCHTEMP\PREVIEW) and shows it in the preview; rsPath is the copy. 1, or -1 with the reason
        /// (also in roDsErr: IDOC_ID, ERROR).</summary>
        public int PRevViewDocuments(int viDocID, int viRevNo, int viVerNo, Enumerators.ControlSettings.ViewerSettings eViewerSetting
            , ref string rsPath, ref DataSet roDsErr, ref string rsErr)
        {
            DataRow oFile = DocumentFile(viDocID, viRevNo, viVerNo, ref rsErr);
            if (oFile == null || CopyVaultFile(oFile, ViewFolder("PREVIEW"), null, true, ref rsPath, ref rsErr) != 1)
            {
                roDsErr = new DataSet();
                DataTable oDt = roDsErr.Tables.Add("ERRORS");
                oDt.Columns.Add("IDOC_ID", typeof(int));
                oDt.Columns.Add("ERROR", typeof(string));
                oDt.Rows.Add(viDocID, rsErr);
                return -1;
            }
            new frmPreviewDocument(ref oTools, viDocID, rsPath, eViewerSetting).Show();
            return 1;
        }

        /// <summary>Copies the vault file viFileId to vsTargetPath (a folder takes it under its original name), or read-only
        /// into the viewing folder when no target is given; rsSourcePath is the copy. With viAssoType > 0 the file must be
        /// associated with document viObjId as that type. Without a target the copy is opened: in voPanel when handed, else
        /// in the viewer. 1, or -1 with the reason.</summary>
        public int OpenSaveDocuments(int viFileId, string vsTargetPath, int viObjId, int viAssoType, ref string rsSourcePath, ref string rsErr, Panel voPanel)
        {
            DataTable oDt = Query(@"SELECT FI.FILE_ID, FI.ORIGINAL_F_NAME FROM FILE_INDEX FI WHERE FI.FILE_ID = @p0 AND (@p2 <= 0
                OR EXISTS (SELECT 1 FROM DOC_ASSOCIATED_FILES A WHERE A.FILE_ID = FI.FILE_ID AND A.IDOC_ID = @p1 AND A.ASSO_TYPE = @p2))", ref rsErr, viFileId, viObjId, viAssoType);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The file " + viFileId + " is not in the vault" + (viAssoType > 0 ? " as an associated file of document " + viObjId : "") + "."; return -1; }
            bool bOpen = string.IsNullOrWhiteSpace(vsTargetPath), bFolder = !bOpen && Directory.Exists(vsTargetPath);
            if (CopyVaultFile(oDt.Rows[0], bOpen ? ViewFolder("") : bFolder ? vsTargetPath : Path.GetDirectoryName(Path.GetFullPath(vsTargetPath))
                , bOpen || bFolder ? null : Path.GetFileName(vsTargetPath), bOpen, ref rsSourcePath, ref rsErr) != 1) return -1;
            if (bOpen && voPanel != null) voPanel.Controls.Add(new Label { Text = rsSourcePath, Dock = DockStyle.Fill });
            else if (bOpen) new frmViewDocument(ref oTools, viObjId, rsSourcePath).Show();
            return 1;
        }

        #endregion

        #region Check-in, check-out, replace, copy

        public int Checkout(int viDocID, ref DataSet roDsFileInfo, ref string rsErr)
        {
            // Copies the vault file to the check-out path and records the check-out. The path is Tools.checkoutPath
            // when Tools.CheckoutToOriginal is 1, else the file name in the user's DEFAULT_CHECK_OUT_PATH (or the
            // session's temporary folder); both are cleared once read, so they serve this check-out only.
            // roDsFileInfo gets the document's row after the check-out.
            string sTarget = oTools.checkoutPath;
            bool bToOriginal = oTools.CheckoutToOriginal == 1 && sTarget != "";
            oTools.checkoutPath = "";
            oTools.CheckoutToOriginal = 0;
            // The check-out right comes first: a refusal touches neither the vault nor FILE_INDEX.
            if (!new WSecurity.CSecurity(ref oTools).SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOC, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.CreateCheckOut, ref rsErr))
                return -1;
            try
            {
                DataRow oDoc = Vault.Required(oTools, viDocID);
                if (bToOriginal)
                {
                    string sErr = "";
                    new FileManager.FileManager(ref oTools).replaceDriveLetterWithSharedPath(ref sTarget, ref sErr);
                }
                else
                {
                    DataTable oUser = ServerSql.Table(oTools, "SELECT DEFAULT_CHECK_OUT_PATH FROM USER_MSTR WHERE LOGIN_NAME = @p0", oTools.LoginName);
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

        /// <summary>Checks the document in when the current user has it checked out, else checks it out;
        /// refuses a document checked out by someone else.</summary>
        public int Check_In_Out(int viDocID, ref DataSet roDsDocs, ref string rsErr)
        {
            DataTable oDt = Query("SELECT COALESCE(FI.COUT_BY, '') AS COUT_BY FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = @p0", ref rsErr, viDocID);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The document " + viDocID + " does not exist."; return -1; }
            string sBy = oDt.Rows[0]["COUT_BY"].ToString();
            if (sBy == "") return Checkout(viDocID, ref roDsDocs, ref rsErr);
            if (string.Equals(sBy, oTools.LoginName, StringComparison.OrdinalIgnoreCase)) return Checkin(viDocID, ref roDsDocs, ref rsErr);
            rsErr = "The document is checked out by " + sBy + ".";
            return -1;
        }

        /// <summary>Checks each document in (its checked-out copy becomes the next version). rDocIdList keeps the documents
        /// checked in; rsErr lists the others with the reason. 1 when all were, else -1.</summary>
        public int MultipleCheckIn(ref List<int> rDocIdList, ref string rsErr)
        {
            List<int> lDone = new List<int>();
            List<string> lFailed = new List<string>();
            foreach (int iDocID in rDocIdList)
            {
                try
                {
                    Vault.CheckIn(oTools, iDocID, null, "");
                    lDone.Add(iDocID);
                }
                catch (Exception eX) { lFailed.Add(iDocID + ": " + eX.Message); }
            }
            rDocIdList = lDone;
            if (lFailed.Count == 0) return 1;
            rsErr = string.Join(Environment.NewLine, lFailed);
            return -1;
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
            // roDs gets the document's row after the replace, with its new FILE_ID.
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
                roDs = new DataSet();
                roDs.Tables.Add(Vault.Document(oTools, viDocID).Table);
                bReplaceCancelled = false;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Copies the document's current vault file into the user's check-out folder (USER_MSTR.DEFAULT_CHECK_OUT_PATH,
        /// else the program's folder) without checking it out. 1, or -1 with the reason.</summary>
        public int Copy(int viDocID, ref string rsErr)
        {
            string sLocal = "";
            try
            {
                return CopyFile(viDocID, -1, Vault.CheckOutFolder(oTools), false, ref sLocal, ref rsErr);
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>As Copy, for a document in the current user's workspace (an open routing of it sent to the user);
        /// viCategory, the workspace's category, is not needed. 1, or -1 with the reason.</summary>
        public int CopyOutWorkspace(int viDocID, int viCategory, ref string rsErr)
        {
            DataTable oDt = Query("SELECT 1 FROM WF_ACTIVE_ROUTING_HISTORY WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = @p0 AND SENT_TO = @p1", ref rsErr, viDocID, oTools.LoginName ?? "");
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The document " + viDocID + " is not in your workspace."; return -1; }
            return Copy(viDocID, ref rsErr);
        }

        /// <summary>Drops the comments (ASSO_TYPE 1) that the current user added to the documents at a routing still open for
        /// the user (the review in progress), and their count in DOC_INFO.ASSOCIATION_STATUS.</summary>
        public void CancelCommentingOrReview(List<int> vDocIdList)
        {
            ServerSql.Execute(oTools, @"WITH DROPPED AS (DELETE FROM DOC_ASSOCIATED_FILES A USING WF_RUN_ROUTING_HISTORY RH
                    WHERE A.IDOC_ID = ANY(@p0) AND A.ASSO_TYPE = 1 AND A.CREATED_BY = @p1 AND RH.RUN_ID = A.RUN_ID AND RH.ROUTING_ID = A.ROUTING_ID
                    AND RH.ROUTING_SUB_ID = A.ROUTING_SUB_ID AND RH.STATUS = 0 AND RH.SENT_TO = @p1 RETURNING A.IDOC_ID)
                UPDATE DOC_INFO DI SET ASSOCIATION_STATUS = GREATEST(DI.ASSOCIATION_STATUS - D.N, 0)
                FROM (SELECT IDOC_ID, COUNT(*) AS N FROM DROPPED GROUP BY IDOC_ID) D WHERE DI.IDOC_ID = D.IDOC_ID", (vDocIdList ?? new List<int>()).ToArray(), oTools.LoginName ?? "");
        }

        #endregion

        #region Workflow

        /// <summary>The user picks a workflow team (Workflow.frmAssignWF) and its run starts on the document.
        /// 1 = started, 0 = cancelled, -1; rsErr gives the reason.</summary>
        public int AssignWorkflow(int viDocID, bool vbFlag, ref string rsErr)
        {
            try
            {
                using (Workflow.frmAssignWF oFrm = new Workflow.frmAssignWF(-1, -1, ref oTools) { sObjectType = "DOC" })
                {
                    if (oFrm.ShowDialog() != DialogResult.OK)
                    {
                        rsErr = "Workflow assignment cancelled by the user.";
                        return 0;
                    }
                    return Workflow.cWorkFlow.StartRun(oTools, viDocID, "DOC", oFrm.iWorkFlowTeamID, ref rsErr);
                }
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Sends on the current user's open routings of the document's task (WBS_OBJECTS link), or of the document
        /// itself when it has no task, after asking when vbPrompt. 1 = sent, 0 = nothing to send or the user declined, -1
        /// with the reason.</summary>
        public int PromptAndSentDocTask(int viDocID, bool vbPrompt, ref string rsErr)
        {
            try
            {
                int iTaskID = -1;
                if (new Utilities.WBSPublicTools(ref oTools).Get_Task_ID(viDocID, NucleusEnumerators.Nucleus_Objects.DOC, ref iTaskID, ref rsErr) < 1) return -1;
                string sType = iTaskID > 0 ? "TSK" : "DOC";
                DataSet oDsRoutes = new DataSet();
                oDsRoutes.Tables.Add(ServerSql.Table(oTools, "SELECT RUN_ID, ROUTING_ID, ROUTING_SUB_ID FROM WF_ACTIVE_ROUTING_HISTORY WHERE OBJECT_TYPE = @p0 AND OBJECT_ID = @p1 AND SENT_TO = @p2",
                    sType, iTaskID > 0 ? iTaskID : viDocID, oTools.LoginName ?? ""));
                if (oDsRoutes.Tables[0].Rows.Count == 0) return 0;
                if (vbPrompt && MessageBox.Show("Send the " + (iTaskID > 0 ? "task" : "document") + " to the next stage now?", oTools.ApplicationName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return 0;
                DataSet oDsErrors = null;
                if (new Workflow.CommonSearch(ref oTools).BulkRoute(ref oDsRoutes, sType, ref oDsErrors, ref rsErr) != 2) return -1;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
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
            // Adds SReplacePath to the document as an attachment (6) or comment (1); without one the user names the
            // file (frmReplaceFile), as Replace_Doc does. iPluginAssociatedDoc is 1 when added.
            iPluginAssociatedDoc = 0;
            try
            {
                string sPath = SReplacePath;
                if (string.IsNullOrWhiteSpace(sPath))
                    using (frmReplaceFile oFrm = new frmReplaceFile("Add Associated Document", "File to associate with the document:"))
                    {
                        if (oFrm.ShowDialog() != DialogResult.OK) { rsErr = "Operation cancelled by the user"; return -1; }
                        sPath = oFrm.FilePath;
                    }
                Vault.AddAssociated(oTools, viDocID, viAssoType, sPath, voDsAssociate);
                iPluginAssociatedDoc = 1;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Copies the document's associated file viAssociatedID (DOC_ASSOCIATED_FILES.FILE_ID, of type viAssociatedType)
        /// read-only into the viewing folder and opens it in the viewer; one added at an earlier revision of the document only
        /// when vbCalledForOldRev. 1, or -1 with the reason.</summary>
        public int ViewAssociatedDocument(int viDocID, int viAssociatedID, int viAssociatedType, bool vbCalledForOldRev, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT FI.FILE_ID, FI.ORIGINAL_F_NAME, A.INT_REV_NO, DI.INT_REV_NO AS DOC_REV_NO FROM DOC_ASSOCIATED_FILES A
                INNER JOIN DOC_INFO DI ON DI.IDOC_ID = A.IDOC_ID INNER JOIN FILE_INDEX FI ON FI.FILE_ID = A.FILE_ID
                WHERE A.IDOC_ID = @p0 AND A.FILE_ID = @p1 AND A.ASSO_TYPE = @p2", ref rsErr, viDocID, viAssociatedID, viAssociatedType);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The document " + viDocID + " has no such associated file."; return -1; }
            if (!vbCalledForOldRev && !Equals(oDt.Rows[0]["INT_REV_NO"], oDt.Rows[0]["DOC_REV_NO"])) { rsErr = "The associated file belongs to an earlier revision of the document."; return -1; }
            string sLocal = "";
            if (CopyVaultFile(oDt.Rows[0], ViewFolder(""), null, true, ref sLocal, ref rsErr) != 1) return -1;
            new frmViewDocument(ref oTools, viDocID, sLocal).Show();
            return 1;
        }

        /// <summary>Opens the associated-files screen of the document: its files of type viAssociatedType, all revisions. 1, or
        /// -1 with the reason when there is no such document.</summary>
        public int ShowAssoDetails(int viDocID, int viAssociatedType, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT A.FILE_ID, FI.ORIGINAL_F_NAME, A.INT_REV_NO, A.CREATED_BY, A.CREATED_ON FROM DOC_INFO DI
                LEFT JOIN DOC_ASSOCIATED_FILES A ON A.IDOC_ID = DI.IDOC_ID AND A.ASSO_TYPE = @p1 LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = A.FILE_ID
                WHERE DI.IDOC_ID = @p0 ORDER BY A.INT_REV_NO, A.FILE_ID", ref rsErr, viDocID, viAssociatedType);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The document " + viDocID + " does not exist."; return -1; }
            if (oDt.Rows[0]["FILE_ID"] == DBNull.Value) oDt.Rows.Clear();
            using (frmAssoDetails oFrm = new frmAssoDetails(ref oTools, viDocID, viAssociatedType, oDt)) oFrm.ShowDialog();
            return 1;
        }

        /// <summary>Copies the associated file viAssociatedDocID (DOC_ASSOCIATED_FILES.FILE_ID) read-only into the preview folder
        /// and shows it in the preview; rsTargetPath is the copy. 1, or -1 with the reason.</summary>
        public int PreviewAssoDocument(int viAssociatedDocID, Enumerators.ControlSettings.ViewerSettings eViewerSetting, ref string rsTargetPath, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT FI.FILE_ID, FI.ORIGINAL_F_NAME, A.IDOC_ID FROM DOC_ASSOCIATED_FILES A INNER JOIN FILE_INDEX FI ON FI.FILE_ID = A.FILE_ID
                WHERE A.FILE_ID = @p0 LIMIT 1", ref rsErr, viAssociatedDocID);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "The file " + viAssociatedDocID + " is not associated with a document."; return -1; }
            if (CopyVaultFile(oDt.Rows[0], ViewFolder("PREVIEW"), null, true, ref rsTargetPath, ref rsErr) != 1) return -1;
            new frmPreviewDocument(ref oTools, Convert.ToInt32(oDt.Rows[0]["IDOC_ID"]), rsTargetPath, eViewerSetting).Show();
            return 1;
        }

        /// <summary>Removes the associated file viAssociatedID (its FILE_ID) of type viAssociatedType from the document and
        /// lowers DOC_INFO.ASSOCIATION_STATUS; the vault keeps the file. 1, or -1 with the reason when there is no such association.</summary>
        public int RemoveAssoicatedDocument(int viDocID, int viAssociatedID, int viAssociatedType, ref string rsErr)
        {
            DataTable oDt = Query(@"WITH D AS (DELETE FROM DOC_ASSOCIATED_FILES WHERE IDOC_ID = @p0 AND FILE_ID = @p1 AND ASSO_TYPE = @p2 RETURNING 1)
                UPDATE DOC_INFO SET ASSOCIATION_STATUS = GREATEST(ASSOCIATION_STATUS - (SELECT COUNT(*) FROM D), 0) WHERE IDOC_ID = @p0 AND EXISTS (SELECT 1 FROM D)
                RETURNING IDOC_ID", ref rsErr, viDocID, viAssociatedID, viAssociatedType);
            if (oDt == null) return -1;
            if (oDt.Rows.Count > 0) return 1;
            rsErr = "The document " + viDocID + " has no associated file " + viAssociatedID + " of that type.";
            return -1;
        }

        /// <summary>
        /// Adds one file (SReplacePath, else the one the user names on frmReplaceFile) to each document of
        /// voDtObjectDetails (column IDOC_ID, else OBJECT_ID) as an association of type viAssoType (Vault.AddAssociated).
        /// vsObjectType must be "DOC": the vault keeps associated files of documents only. viLoadFrom is not used.
        /// 1, 0 when cancelled, -1 with the reason (nothing is added when a document does not exist).
        /// </summary>
        public int BulkAttachAssociatedDoc(DataTable voDtObjectDetails, string vsObjectType, int viLoadFrom, int viAssoType, ref string rsErr)
        {
            try
            {
                if (!string.Equals(vsObjectType, "DOC", StringComparison.OrdinalIgnoreCase)) throw new ApplicationException("Files can be attached to documents only, not to " + vsObjectType + ".");
                string sCol = voDtObjectDetails.Columns.Contains("IDOC_ID") ? "IDOC_ID" : "OBJECT_ID";
                List<int> lDocs = new List<int>();
                foreach (DataRow oRow in voDtObjectDetails.Rows) lDocs.Add(Convert.ToInt32(oRow[sCol]));
                foreach (int iDocID in lDocs) Vault.Required(oTools, iDocID);
                string sFile = SReplacePath;
                if (string.IsNullOrWhiteSpace(sFile))
                    using (frmReplaceFile oFrm = new frmReplaceFile("Attach File", "File to attach to the " + lDocs.Count + " documents:"))
                    {
                        if (oFrm.ShowDialog() != DialogResult.OK) { rsErr = "Operation cancelled by the user"; return 0; }
                        sFile = oFrm.FilePath;
                    }
                foreach (int iDocID in lDocs) Vault.AddAssociated(oTools, iDocID, viAssoType, sFile, null);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>The input of Addin_Doc_Asso: one empty table with the columns its callers fill (and FILE_PATH, the new
        /// document's file, asked for when empty). 1.</summary>
        public int CreateDocAssoAddTemplate(ref DataSet roDsTemplate, ref string rsErr)
        {
            roDsTemplate = new DataSet();
            DataTable oDt = roDsTemplate.Tables.Add("DOC_ASSO_TEMPLATE");
            foreach (string sCol in new[] { "GENO_KEY", "ORDER_ID", "PARENT_DOC_ID", "ATTACHMENT_COUNT", "ASSOCATION_TYPE" }) oDt.Columns.Add(sCol, typeof(int));
            foreach (string sCol in new[] { "ORDER_NO", "CLIENT_REF_NO", "PARENT_DOC_NO", "ASSO_DOC_NO", "ASSO_DOC_DESC", "FILE_PATH" }) oDt.Columns.Add(sCol, typeof(string));
            return 1;
        }

        /// <summary>
        /// Adds the document that the template's row (CreateDocAssoAddTemplate) describes, to be associated with its
        /// parent PARENT_DOC_ID (the caller adds the association): number ASSO_DOC_NO, description ASSO_DOC_DESC, level
        /// GENO_KEY, project ORDER_ID (none when not above 0), client reference CLIENT_REF_NO; its file is FILE_PATH, else
        /// the user names it on the add screen. riDocID is the new document. 1 = added, 0 = cancelled, -1 with the reason.
        /// </summary>
        public int Addin_Doc_Asso(DataSet voDsTemplate, ref int riDocID, ref string rsErr)
        {
            try
            {
                DataRow oRow = voDsTemplate.Tables[0].Rows[0];
                DataRow oParent = Vault.Required(oTools, Convert.ToInt32(oRow["PARENT_DOC_ID"]));
                int iOrder = oRow["ORDER_ID"] == DBNull.Value ? -1 : Convert.ToInt32(oRow["ORDER_ID"]);
                int iGeno = oRow["GENO_KEY"] == DBNull.Value ? -1 : Convert.ToInt32(oRow["GENO_KEY"]);
                string sFile = oRow.Table.Columns.Contains("FILE_PATH") ? oRow["FILE_PATH"].ToString() : "";
                if (sFile == "")
                {
                    int iRet = AddThroughScreen("Add Associated Document", iOrder, iGeno, oRow["ASSO_DOC_NO"].ToString(), oRow["ASSO_DOC_DESC"].ToString(), ""
                        , ref riDocID, ref rsErr, "Associated with", oParent["DOC_NO"], "Association type", oRow["ASSOCATION_TYPE"], "Client reference", oRow["CLIENT_REF_NO"]);
                    if (iRet != 1) return iRet;
                }
                else Vault.AddDocument(oTools, sFile, oRow["ASSO_DOC_NO"].ToString(), oRow["ASSO_DOC_DESC"].ToString(), iGeno, iOrder > 0 ? (object)iOrder : null, ref riDocID);
                ServerSql.Execute(oTools, "UPDATE DOC_INFO SET CLIENT_REF = @p1 WHERE IDOC_ID = @p0", riDocID, oRow["CLIENT_REF_NO"]);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Removes the external reference (DOC_INFO_LINKS) of document viParentId at revision viMainIntRevNo to
        /// viChildId at revision viChildIntRevNo. 1, or -1 with the reason when there is no such link.</summary>
        public int DelinkDocument(int viParentId, int viChildId, int viMainIntRevNo, int viChildIntRevNo, ref string rsErr)
        {
            try
            {
                if (ServerSql.Execute(oTools, "DELETE FROM DOC_INFO_LINKS WHERE IDOC_ID = @p0 AND INT_REV_NO = @p1 AND X_IDOC_ID = @p2 AND COALESCE(X_INT_REV_NO, @p3) = @p3",
                    viParentId, viMainIntRevNo, viChildId, viChildIntRevNo) > 0) return 1;
                rsErr = "The document " + viParentId + " does not link document " + viChildId + " at that revision.";
                return -1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>
        /// Makes the documents of voDsDocSelected (first table, IDOC_ID) refer (DOC_REF_DOC, at their current revisions)
        /// to documents the user picks (ExistingDocument: frmDocumentPick lists the others) or to one the user adds
        /// (NewDocument: the add screen, in the first selected document's project and genealogy). A reference that is
        /// already there is not repeated. rbReferenceAdded is true when one was added. 1, 0 when cancelled, -1 with the reason.
        /// </summary>
        public int AddReference(DataSet voDsDocSelected, ReferenceAddType eRefType, ref bool rbReferenceAdded, ref string rsErr)
        {
            rbReferenceAdded = false;
            try
            {
                List<int> lDocs = new List<int>();
                foreach (DataRow oRow in voDsDocSelected.Tables[0].Rows) lDocs.Add(Convert.ToInt32(oRow["IDOC_ID"]));
                if (lDocs.Count == 0) throw new ApplicationException("No document is selected.");
                DataRow oFirst = Vault.Required(oTools, lDocs[0]);
                List<int> lRefs = new List<int>();
                if (eRefType == ReferenceAddType.NewDocument)
                {
                    int iDocID = 0;
                    int iRet = AddThroughScreen("Add Reference Document", oFirst["ORDER_ID"] == DBNull.Value ? -1 : Convert.ToInt32(oFirst["ORDER_ID"])
                        , Convert.ToInt32(oFirst["GENO_KEY"]), "", "", "", ref iDocID, ref rsErr, "Referred to by", oFirst["DOC_NO"]);
                    if (iRet != 1) return iRet;
                    lRefs.Add(iDocID);
                }
                else
                {
                    DataTable oPicked = Pick("Reference documents", ServerSql.Table(oTools, "SELECT IDOC_ID, DOC_NO, DOC_DESCRIPTION, REV_NO_VALUE FROM DOC_INFO WHERE NOT IDOC_ID = ANY(@p0) ORDER BY DOC_NO", lDocs.ToArray()), true);
                    if (oPicked == null) { rsErr = "Operation cancelled by the user"; return 0; }
                    foreach (DataRow oRow in oPicked.Rows) lRefs.Add(Convert.ToInt32(oRow["IDOC_ID"]));
                }
                rbReferenceAdded = ServerSql.Execute(oTools, @"INSERT INTO DOC_REF_DOC (IDOC_ID, DOC_INT_REV_NO, REF_IDOC_ID, REF_INT_REV_NO)
                    SELECT D.IDOC_ID, D.INT_REV_NO, R.IDOC_ID, R.INT_REV_NO FROM DOC_INFO D CROSS JOIN DOC_INFO R WHERE D.IDOC_ID = ANY(@p0) AND R.IDOC_ID = ANY(@p1)
                    AND D.IDOC_ID <> R.IDOC_ID AND NOT EXISTS (SELECT 1 FROM DOC_REF_DOC X WHERE X.IDOC_ID = D.IDOC_ID AND X.DOC_INT_REV_NO = D.INT_REV_NO AND X.REF_IDOC_ID = R.IDOC_ID)",
                    lDocs.ToArray(), lRefs.ToArray()) > 0;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Removes the reference of document viDocID (revision viDocRevNo) to viReferencedDocID (revision
        /// viReferencedDocRevNo) from DOC_REF_DOC. 1, or -1 with the reason when there is no such reference.</summary>
        public int RemoveReferencedDocument(int viReferencedDocID, int viReferencedDocRevNo, int viDocID, int viDocRevNo, ref string rsErr)
        {
            try
            {
                if (ServerSql.Execute(oTools, "DELETE FROM DOC_REF_DOC WHERE IDOC_ID = @p0 AND DOC_INT_REV_NO = @p1 AND REF_IDOC_ID = @p2 AND REF_INT_REV_NO = @p3",
                    viDocID, viDocRevNo, viReferencedDocID, viReferencedDocRevNo) > 0) return 1;
                rsErr = "The document " + viDocID + " does not refer to document " + viReferencedDocID + " at that revision.";
                return -1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>
        /// Reference rows of documents (DOC_REF_DOC: IDOC_ID, DOC_INT_REV_NO, REF_IDOC_ID, REF_INT_REV_NO) by viOperation:
        /// 0 = read (roDsRefDtls gets the references of the documents listed by IDOC_ID in its first table, with the
        /// referenced DOC_NO), 1 = add its rows, 2 = remove its rows. vbReferenceDocOperation is not used. rsErr tells of
        /// a failure (an unknown operation, a row to remove that is not there).
        /// </summary>
        public int ReferenceDocumentOperations(ref DataSet roDsRefDtls, int viOperation, ref string rsErr, bool vbReferenceDocOperation)
        {
            try
            {
                DataTable oIn = roDsRefDtls.Tables[0];
                List<int> lDocs = new List<int>();
                foreach (DataRow oRow in oIn.Rows) lDocs.Add(Convert.ToInt32(oRow["IDOC_ID"]));
                if (viOperation == 0)
                {
                    roDsRefDtls = new DataSet();
                    roDsRefDtls.Tables.Add(ServerSql.Table(oTools, @"SELECT R.IDOC_ID, R.DOC_INT_REV_NO, R.REF_IDOC_ID, R.REF_INT_REV_NO, DI.DOC_NO AS REF_DOC_NO
                        FROM DOC_REF_DOC R INNER JOIN DOC_INFO DI ON DI.IDOC_ID = R.REF_IDOC_ID WHERE R.IDOC_ID = ANY(@p0) ORDER BY R.IDOC_ID, DI.DOC_NO", lDocs.ToArray()));
                    return 1;
                }
                if (viOperation != 1 && viOperation != 2) throw new ApplicationException("Unknown reference operation " + viOperation + ".");
                using (Npgsql.NpgsqlConnection oCon = oTools.OpenConnection())
                using (Npgsql.NpgsqlTransaction oTrn = oCon.BeginTransaction())
                {
                    foreach (DataRow oRow in oIn.Rows)
                    {
                        object oRev = oIn.Columns.Contains("DOC_INT_REV_NO") && oRow["DOC_INT_REV_NO"] != DBNull.Value ? oRow["DOC_INT_REV_NO"] : 0;
                        if (viOperation == 1)
                            ServerSql.Command(oCon, oTrn, "INSERT INTO DOC_REF_DOC (IDOC_ID, DOC_INT_REV_NO, REF_IDOC_ID, REF_INT_REV_NO) VALUES (@p0, @p1, @p2, @p3)"
                                , oRow["IDOC_ID"], oRev, oRow["REF_IDOC_ID"], oIn.Columns.Contains("REF_INT_REV_NO") ? oRow["REF_INT_REV_NO"] : DBNull.Value).ExecuteNonQuery();
                        else if (ServerSql.Command(oCon, oTrn, "DELETE FROM DOC_REF_DOC WHERE IDOC_ID = @p0 AND DOC_INT_REV_NO = @p1 AND REF_IDOC_ID = @p2"
                            , oRow["IDOC_ID"], oRev, oRow["REF_IDOC_ID"]).ExecuteNonQuery() == 0)
                            throw new ApplicationException("The document " + oRow["IDOC_ID"] + " does not refer to document " + oRow["REF_IDOC_ID"] + ".");
                    }
                    oTrn.Commit();
                }
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        #endregion

        #region Database and vault helpers (Show, View, Copy, status)

        /// <summary>Runs one parameterised query (@p0, @p1, ...); null with the reason on failure.</summary>
        private DataTable Query(string vsSql, ref string rsErr, params object[] voValues)
        {
            try
            {
                return ServerSql.Table(oTools, vsSql, voValues);
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return null;
            }
        }

        /// <summary>Copies the vault file of the document at revision viRevNo (-1 = current) into vsFolder under its original
        /// name; rsLocal is the copy.</summary>
        private int CopyFile(int viDocID, int viRevNo, string vsFolder, bool vbReadOnly, ref string rsLocal, ref string rsErr)
        {
            DataRow oFile = DocumentFile(viDocID, viRevNo, -1, ref rsErr);
            return oFile == null ? -1 : CopyVaultFile(oFile, vsFolder, null, vbReadOnly, ref rsLocal, ref rsErr);
        }

        #endregion

        #region Picker, viewer and preview helpers

        /// <summary>The user picks documents (of project vsOrderNo when given) in frmDocumentPick; roDs gets the rows picked.
        /// 1 = picked, 0 = cancelled, -1 with the reason.</summary>
        private int PickDocuments(string vsOrderNo, bool vbMultiple, ref DataSet roDs, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT DI.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.SHEET_NO, DI.INT_REV_NO, DI.REV_NO_VALUE, DI.VERSION_NO, DI.DOC_STATUS,
                DI.FILE_ID, FI.ORIGINAL_F_NAME, DI.GENO_KEY, DI.ORDER_ID, OM.ORDER_NO FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID
                LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = DI.ORDER_ID WHERE @p0 = '' OR OM.ORDER_NO = CAST(@p0 AS citext) ORDER BY DI.DOC_NO, DI.IDOC_ID", ref rsErr, vsOrderNo);
            if (oDt == null) return -1;
            DataTable oPicked = Pick("Select document", oDt, vbMultiple);
            if (oPicked == null) return 0;
            roDs = new DataSet();
            roDs.Tables.Add(oPicked);
            return 1;
        }

        /// <summary>The vault file (FILE_ID, ORIGINAL_F_NAME) of the document at revision viRevNo and version viVerNo
        /// (-1 = current), with that revision's INT_REV_NO; null with the reason when there is no such document, revision
        /// or kept version.</summary>
        private DataRow DocumentFile(int viDocID, int viRevNo, int viVerNo, ref string rsErr)
        {
            DataTable oDt = Query(@"SELECT FI.FILE_ID, FI.ORIGINAL_F_NAME, COALESCE(DIR.INT_REV_NO, DI.INT_REV_NO) AS INT_REV_NO,
                    COALESCE(DIR.VERSION_NO, DI.VERSION_NO) AS LAST_VERSION_NO, DIR.IDOC_ID IS NOT NULL OR @p1 < 0 OR @p1 = DI.INT_REV_NO AS HAS_REV, V.IDOC_ID IS NOT NULL AS HAS_VER
                FROM DOC_INFO DI
                LEFT JOIN DOC_INFO_REV DIR ON DIR.IDOC_ID = DI.IDOC_ID AND DIR.INT_REV_NO = @p1 AND DI.INT_REV_NO <> @p1
                LEFT JOIN DOC_INFO_VER V ON V.IDOC_ID = DI.IDOC_ID AND V.INT_REV_NO = (CASE WHEN @p1 < 0 THEN DI.INT_REV_NO ELSE @p1 END) AND V.VERSION_NO = @p2
                INNER JOIN FILE_INDEX FI ON FI.FILE_ID = COALESCE(V.FILE_ID, DIR.FILE_ID, DI.FILE_ID)
                WHERE DI.IDOC_ID = @p0", ref rsErr, viDocID, viRevNo, viVerNo);
            if (oDt == null) return null;
            DataRow oRow = oDt.Rows.Count == 0 ? null : oDt.Rows[0];
            if (oRow == null) rsErr = "The document " + viDocID + " has no file in the vault.";
            else if (!(bool)oRow["HAS_REV"]) rsErr = "The document " + viDocID + " has no revision " + viRevNo + ".";
            else if (viVerNo >= 0 && !(bool)oRow["HAS_VER"] && Convert.ToInt32(oRow["LAST_VERSION_NO"]) != viVerNo) rsErr = "The document " + viDocID + " keeps no version " + viVerNo + " of that revision.";
            else return oRow;
            return null;
        }

        /// <summary>The viewing folder temp\WRENCHTEMP (vsSub under it when given).</summary>
        private static string ViewFolder(string vsSub)
        {
            return Path.Combine(Path.GetTempPath(), "WRENCHTEMP", vsSub);
        }

        /// <summary>Copies the vault file of voFile (FILE_ID, ORIGINAL_F_NAME) into vsFolder as vsName (null = its original
        /// name), read-only when asked; rsLocal is the copy.</summary>
        private int CopyVaultFile(DataRow voFile, string vsFolder, string vsName, bool vbReadOnly, ref string rsLocal, ref string rsErr)
        {
            try
            {
                rsLocal = Vault.CopyOut(oTools, Convert.ToInt32(voFile["FILE_ID"]), Path.Combine(vsFolder, vsName ?? voFile["ORIGINAL_F_NAME"].ToString()), vbReadOnly);
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        #endregion
    }
}
