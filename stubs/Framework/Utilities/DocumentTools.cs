// Replacement of the framework's Utilities.DocumentTools (file add, in-use check, copies of associated/referenced
// documents, external links, PDF viewer, client-comment numbering): the members GarraVo calls, with the call forms
// it uses. The files, copies, external links (list, obsolete check, copy beside the main file), client comments and
// the shared drive's check-out list (TEMP/Checkout.xml in the product drive) work on the database, the vault and the
// drive; the PDF viewer is a plain stand-in screen (Viewers.cs); ClearXrefPath drives AutoCAD through COM (Windows
// only: under Mono it fails).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Shared;

namespace Utilities
{
    public class DocumentTools
    {
        private Tools oTools;

        public DocumentTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        #region Files

        /// <summary>Copies vsFilePath into the vault as a file of its own (FILE_INDEX, no document); riFileID is its FILE_ID.
        /// eDocType None is the only kind the callers hand. 1, or -1 with the reason.</summary>
        public int Add_File(ref int riFileID, string vsFilePath, ref string rsErr, NucleusEnumerators.Document.DocumentType eDocType)
        {
            try
            {
                riFileID = Vault.AddFile(oTools, vsFilePath);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>true when another holds the file open (it cannot be opened for exclusive use); false when it is free or not there.</summary>
        public bool FileInUse(string vsPath)
        {
            if (!File.Exists(vsPath)) return false;
            try
            {
                using (new FileStream(vsPath, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                return false;
            }
            catch (IOException) { return true; }
        }

        /// <summary>Copies the vault file viFileID read-only into the viewing folder (temp\WRENCHTEMP) and, when
        /// vbShowViewer, opens it in the PDF viewer (frmPDFViewer). vbFlag is accepted (the caller passes true). 1, or -1 with the reason.</summary>
        public int ViewinPDFViewer(int viFileID, bool vbFlag, bool vbShowViewer, ref string rsErr)
        {
            try
            {
                string sLocal = CopyOut(viFileID, Path.Combine(Path.GetTempPath(), "WRENCHTEMP"), true);
                if (vbShowViewer) new frmPDFViewer(ref oTools, viFileID, sLocal).Show();
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        #endregion

        #region Copies

        /// <summary>Copies the associated file viAssociatedDocID (FILE_ID of DOC_ASSOCIATED_FILES) into the user's
        /// check-out folder; with viCheckRight 1 only when the user may copy its document (CAN_COPY). 1, or -1 with the reason.</summary>
        public int Copy_Associated(int viAssociatedDocID, int viCheckRight, ref string rsErr)
        {
            try
            {
                DataTable oDt = ServerSql.Table(oTools, "SELECT IDOC_ID FROM DOC_ASSOCIATED_FILES WHERE FILE_ID = @p0", viAssociatedDocID);
                if (oDt.Rows.Count == 0) { rsErr = "The associated document " + viAssociatedDocID + " does not exist."; return -1; }
                if (viCheckRight == 1 && !new WSecurity.CSecurity(ref oTools).SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOC, Convert.ToInt32(oDt.Rows[0][0]),
                    oTools.LoginName, WSecurity.CSecurity.SecurityAccess.eCopy, ref rsErr)) return -1;
                CopyOut(viAssociatedDocID, Vault.CheckOutFolder(oTools), false);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Copies the file of the referenced document viReferencedDocID at revision viReferencedDocRevNo (its
        /// DOC_INFO_REV file when that is not the current revision) into the folder rsTargetPath (the user's check-out
        /// folder when empty); rsTargetPath is then the copy. 1, or -1 with the reason.</summary>
        public int Copy_Referenced(int viReferencedDocID, int viReferencedDocRevNo, ref string rsTargetPath, ref string rsErr)
        {
            try
            {
                DataTable oDt = ServerSql.Table(oTools, @"SELECT COALESCE(DIR.FILE_ID, DI.FILE_ID) FROM DOC_INFO DI
                    LEFT JOIN DOC_INFO_REV DIR ON DIR.IDOC_ID = DI.IDOC_ID AND DIR.INT_REV_NO = @p1 AND DI.INT_REV_NO <> @p1 WHERE DI.IDOC_ID = @p0",
                    viReferencedDocID, viReferencedDocRevNo);
                if (oDt.Rows.Count == 0 || oDt.Rows[0][0] == DBNull.Value) { rsErr = "The referenced document " + viReferencedDocID + " has no file in the vault."; return -1; }
                rsTargetPath = CopyOut(Convert.ToInt32(oDt.Rows[0][0]), string.IsNullOrWhiteSpace(rsTargetPath) ? Vault.CheckOutFolder(oTools) : rsTargetPath, false);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Copies the vault file viFileID into vsFolder under its ORIGINAL_F_NAME (read-only when asked); the copy's path.</summary>
        private string CopyOut(int viFileID, string vsFolder, bool vbReadOnly)
        {
            DataTable oDt = ServerSql.Table(oTools, "SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = @p0", viFileID);
            if (oDt.Rows.Count == 0) throw new ApplicationException("The file " + viFileID + " is not in the vault.");
            return Vault.CopyOut(oTools, viFileID, Path.Combine(vsFolder, oDt.Rows[0][0].ToString()), vbReadOnly);
        }

        #endregion

        #region External links (xrefs)

        public int Get_Published_ExternalLinks(int viDocID, int viRevNo, int viVerNo, ref DataSet roDsXrefFiles, ref DataSet roDsExternalLinks
            , ref DataSet roDsLinkedDocs, ref string rsErr)
        {
            // The documents that viDocID (at viRevNo, -1 = its current revision) links in DOC_INFO_LINKS: the xref
            // files and the external links are all of them (an undo check-out asks about every checked-out one, an
            // open copies them); the linked documents are those still unpublished (the open screen lists them).
            try
            {
                DataTable oDt = ServerSql.Table(oTools, "SELECT X.IDOC_ID, X.DOC_NO, G.GENEALOGY_STRING, X.FILE_ID, FI.ORIGINAL_F_NAME, " +
                    "X.INT_REV_NO, X.IS_PUBLISHED FROM DOC_INFO D INNER JOIN DOC_INFO_LINKS L ON L.IDOC_ID = D.IDOC_ID " +
                    "AND L.INT_REV_NO = (CASE WHEN @p1 < 0 THEN D.INT_REV_NO ELSE @p1 END) INNER JOIN DOC_INFO X ON X.IDOC_ID = L.X_IDOC_ID " +
                    "LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = X.FILE_ID LEFT JOIN GENEALOGY G ON G.GENO_KEY = X.GENO_KEY WHERE D.IDOC_ID = @p0", viDocID, viRevNo);
                roDsExternalLinks = new DataSet();
                roDsExternalLinks.Tables.Add(oDt);
                roDsXrefFiles = new DataSet();
                roDsXrefFiles.Tables.Add(oDt.Copy());
                roDsLinkedDocs = new DataSet();
                roDsLinkedDocs.Tables.Add(oDt.Clone());
                foreach (DataRow oRow in oDt.Select("IS_PUBLISHED <> 1")) roDsLinkedDocs.Tables[0].ImportRow(oRow);
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>1; rsMsg names the linked documents (IDOC_ID of the table) that are obsolete (DOC_STATUS 4), "" when none. -1 on failure.</summary>
        public int CheckObsoleteDocuments(DataSet voDsXrefFiles, ref string rsMsg)
        {
            try
            {
                List<int> lIDs = new List<int>();
                foreach (DataRow oRow in voDsXrefFiles.Tables[0].Rows) lIDs.Add(Convert.ToInt32(oRow["IDOC_ID"]));
                DataTable oDt = ServerSql.Table(oTools, "SELECT DOC_NO FROM DOC_INFO WHERE DOC_STATUS = 4 AND IDOC_ID = ANY(@p0) ORDER BY DOC_NO", lIDs.ToArray());
                rsMsg = "";
                foreach (DataRow oRow in oDt.Rows) rsMsg += Environment.NewLine + oRow["DOC_NO"];
                if (rsMsg != "") rsMsg = "The following linked documents are obsolete:" + rsMsg;
                return 1;
            }
            catch (Exception eX) { rsMsg = eX.Message; return -1; }
        }

        /// <summary>Gives every linked file (row) its TARGET_PATH: vsTargetFolder followed by its ORIGINAL_F_NAME. 1 or -1.</summary>
        public int SetTargetPathTocopy(ref DataTable roDtFiles, string vsTargetFolder, ref string rsErr)
        {
            try
            {
                if (!roDtFiles.Columns.Contains("TARGET_PATH")) roDtFiles.Columns.Add("TARGET_PATH", typeof(string));
                foreach (DataRow oRow in roDtFiles.Rows) oRow["TARGET_PATH"] = vsTargetFolder + oRow["ORIGINAL_F_NAME"];
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Copies the vault file (FILE_ID) of every row to its TARGET_PATH. 1, or -1 with the reason.</summary>
        public int DownloadFile(DataTable voDtFiles, ref string rsErr)
        {
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            foreach (DataRow oRow in voDtFiles.Rows)
                if (oFileManager.Copy(Convert.ToInt32(oRow["FILE_ID"]), oRow["TARGET_PATH"].ToString(), ref rsErr, 0) < 1) return -1;
            return 1;
        }

        /// <summary>1 when every linked file whose path the main file is to lose is at its TARGET_PATH; -1 names one that is not.</summary>
        public int GetListofXrefsToClearPath(DataTable voDtFiles, ref string rsErr)
        {
            foreach (DataRow oRow in voDtFiles.Rows)
                if (!File.Exists(oRow["TARGET_PATH"].ToString())) { rsErr = "The linked file " + oRow["TARGET_PATH"] + " is not there."; return -1; }
            return 1;
        }

        /// <summary>
        /// Makes the drawing vsLocalFile find its external references beside it: AutoCAD (reached through COM) opens
        /// it, every xref block keeps only its file name as its path, and the drawing is saved. 1, or -1 (Mono has no COM).
        /// Other files keep no xref paths: 1.
        /// </summary>
        public int ClearXrefPath(string vsLocalFile, int viDocID)
        {
            object oApp = null;
            if (!string.Equals(Path.GetExtension(vsLocalFile), ".DWG", StringComparison.OrdinalIgnoreCase)) return 1;
            try
            {
                oApp = Activator.CreateInstance(Type.GetTypeFromProgID("AutoCAD.Application"));
                object oDocs = Get(oApp, "Documents");
                object oDoc = oDocs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, oDocs, new object[] { vsLocalFile });
                foreach (object oBlock in (System.Collections.IEnumerable)Get(oDoc, "Blocks"))
                    if ((bool)Get(oBlock, "IsXRef"))
                        oBlock.GetType().InvokeMember("Path", BindingFlags.SetProperty, null, oBlock, new object[] { Path.GetFileName(Get(oBlock, "Path").ToString()) });
                oDoc.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, oDoc, new object[] { true });
                return 1;
            }
            catch (Exception eX)
            {
                oTools.ErrorLog(eX.ToString(), eX.Message, "ClearXrefPath", "DocumentTools", "Utilities");
                return -1;
            }
            finally
            {
                try { if (oApp != null) oApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, oApp, null); } catch { }
            }
        }

        private static object Get(object voCom, string vsProperty)
        {
            return voCom.GetType().InvokeMember(vsProperty, BindingFlags.GetProperty, null, voCom, null);
        }

        #endregion

        #region In-place edit state

        public int saveCheckOutDetToSharedXML(int viDocID, string vsFilePath, string vsLoginName)
        {
            return SaveSharedCheckout(viDocID, vsFilePath, vsLoginName, true);
        }

        public int saveCheckInDetToSharedXML(int viDocID, string vsFilePath, string vsLoginName)
        {
            return SaveSharedCheckout(viDocID, vsFilePath, vsLoginName, false);
        }

        // The product drive's list of files checked out for an in-place edit (the shell extension shows them
        // with its overlay icon): one row per document, added at check-out and removed at check-in. 1 or -1.
        private int SaveSharedCheckout(int viDocID, string vsFilePath, string vsLoginName, bool vbCheckedOut)
        {
            try
            {
                string sXml = Path.Combine(oTools.GetSharedDrivePath(), "TEMP", "Checkout.xml");
                DataSet oDs = new DataSet("CHECKOUTS");
                if (File.Exists(sXml)) oDs.ReadXml(sXml);
                if (oDs.Tables.Count == 0)
                {
                    DataTable oNew = oDs.Tables.Add("CHECKOUT");
                    foreach (string sCol in new[] { "IDOC_ID", "FILE_PATH", "LOGIN_NAME", "COUT_ON" }) oNew.Columns.Add(sCol);
                }
                DataTable oDt = oDs.Tables[0];
                foreach (DataRow oRow in oDt.Select("IDOC_ID = '" + viDocID + "'")) oRow.Delete();
                if (vbCheckedOut) oDt.Rows.Add(viDocID.ToString(), vsFilePath, vsLoginName, DateTime.Now.ToString("yyyy/MM/dd HH:mm"));
                Directory.CreateDirectory(Path.GetDirectoryName(sXml));
                oDs.WriteXml(sXml, XmlWriteMode.WriteSchema);
                return 1;
            }
            catch (Exception eX)
            {
                oTools.ErrorLog(eX.ToString(), eX.Message, "SaveSharedCheckout", "DocumentTools", "Utilities");
                return -1;
            }
        }

        #endregion

        #region Client comments

        /// <summary>riClientGenoKey: the level that takes the client comments of documents of level viGenoKey
        /// (DP_LEVEL_DOC.GENO_CLIENT_COMMENT), 0 when it has none. 1, or -1 on failure.</summary>
        public int GetClientCommentGenealogy(int viGenoKey, ref int riClientGenoKey)
        {
            try
            {
                DataTable oDt = ServerSql.Table(oTools, "SELECT COALESCE(GENO_CLIENT_COMMENT, 0) FROM DP_LEVEL_DOC WHERE GENO_KEY = @p0", viGenoKey);
                riClientGenoKey = oDt.Rows.Count > 0 ? Convert.ToInt32(oDt.Rows[0][0]) : 0;
                return 1;
            }
            catch (Exception eX)
            {
                oTools.ErrorLog(eX.ToString(), eX.Message, "GetClientCommentGenealogy", "DocumentTools", "Utilities");
                return -1;
            }
        }

        /// <summary>
        /// The number and description of the next client-comment document on client reference vsClientRef:
        /// "[order no-]client ref-CC-n", n being riAttachmentCount or the first number after it that no document
        /// has yet; riAttachmentCount is then n. 1, or -1 with the reason (no client reference).
        /// </summary>
        public int GetClientCommentDocNo(string vsClientRef, string vsOrderNo, ref int riAttachmentCount, ref string rsAssoDocNo
            , ref string rsDocDesc, ref string rsErr)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(vsClientRef)) { rsErr = "The document has no client reference."; return -1; }
                string sPrefix = (string.IsNullOrWhiteSpace(vsOrderNo) ? "" : vsOrderNo.Trim() + "-") + vsClientRef.Trim() + "-CC-";
                HashSet<string> lTaken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataRow oRow in ServerSql.Table(oTools, "SELECT DOC_NO FROM DOC_INFO WHERE strpos(lower(DOC_NO::text), lower(@p0)) = 1", sPrefix).Rows)
                    lTaken.Add(oRow[0].ToString());
                int iNo = Math.Max(riAttachmentCount, 1);
                while (lTaken.Contains(sPrefix + iNo)) iNo++;
                riAttachmentCount = iNo;
                rsAssoDocNo = sPrefix + iNo;
                rsDocDesc = "Client comment " + iNo + " on " + vsClientRef.Trim();
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        #endregion
    }
}
