// Replacement of the framework's Utilities.DocumentTools (file add, copies of associated/referenced
// documents, external links, viewer): the members GarraVo calls, with the call forms it uses. The bodies
// come with the issues that give their behaviour.
using System;
using System.Data;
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
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public int saveCheckInDetToSharedXML(int viDocID, string vsFilePath, string vsLoginName)
        {
            throw new NotImplementedException();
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
