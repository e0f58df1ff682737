// Replacement of the framework's Utilities.DocumentTools (file add, copies of associated/referenced
// documents, external links, viewer): the members GarraVo calls, with the call forms it uses. The external
// links and the shared drive's check-out list (TEMP/Checkout.xml in the product drive) work on the database
// and the drive; the other bodies come with the issues that give their behaviour.
using System;
using System.Data;
using System.IO;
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

        public int Add_File(ref int riFileID, string vsFilePath, ref string rsErr, NucleusEnumerators.Document.DocumentType eDocType)
        {
            throw new NotImplementedException();
        }

        public bool FileInUse(string vsPath)
        {
            throw new NotImplementedException();
        }

        public int ViewinPDFViewer(int viFileID, bool vbFlag, bool vbShowViewer, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Copies

        public int Copy_Associated(int viAssociatedDocID, int viCheckRight, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Copy_Referenced(int viReferencedDocID, int viReferencedDocRevNo, ref string rsTargetPath, ref string rsErr)
        {
            throw new NotImplementedException();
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

        public int CheckObsoleteDocuments(DataSet voDsXrefFiles, ref string rsMsg)
        {
            throw new NotImplementedException();
        }

        public int SetTargetPathTocopy(ref DataTable roDtFiles, string vsTargetFolder, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int DownloadFile(DataTable voDtFiles, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int GetListofXrefsToClearPath(DataTable voDtFiles, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int ClearXrefPath(string vsLocalFile, int viDocID)
        {
            throw new NotImplementedException();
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

        public int GetClientCommentGenealogy(int viGenoKey, ref int riClientGenoKey)
        {
            throw new NotImplementedException();
        }

        public int GetClientCommentDocNo(string vsClientRef, string vsOrderNo, ref int riAttachmentCount, ref string rsAssoDocNo
            , ref string rsDocDesc, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
