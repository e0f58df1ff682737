// Replacement of the framework's Nucleus_GateWay namespace: the service gateway classes (cDocument, cFileManager,
// CNucleusTools, cWorkBreakdownStructure) and the file-service proxy Nucleus_FileManager.FileManager
// (the sign-in gateway cAccessControl is in AccessControl.cs). Only the members GarraVo calls; a later issue gives their work.
using System;
using System.ComponentModel;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public class cDocument
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public cDocument(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Schemas
        /// <summary>Empty input schema (table "INPUT_MAIN" first) for the operation.</summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetSchema_Document(NucleusEnumerators.Document.Operations veOperation, ref DataSet roDs, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaAddAssoDocument(ref DataSet roDs, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaCreateReplicationRequest(ref DataSet roDs, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Operations
        public NucleusEnumerators.ReturnCode_Nucleus CheckOut(ref DataSet roDsInput, ref DataSet roDsResult, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public NucleusEnumerators.ReturnCode_Nucleus CheckIn(ref DataSet roDsInput, bool vbFlag, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public NucleusEnumerators.ReturnCode_Nucleus UndoCheckOut(ref DataSet roDsInput, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public NucleusEnumerators.ReturnCode_Nucleus AddAssoDocument(ref DataSet roDsInput, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public NucleusEnumerators.ReturnCode_Nucleus CreateReplicationRequest(ref DataSet roDsInput, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public NucleusEnumerators.ReturnCode_Nucleus CopyDocument(ref DataSet roDsInput, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    public class cWorkBreakdownStructure
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public cWorkBreakdownStructure(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Workspace
        public NucleusEnumerators.ReturnCode_Nucleus GetTaskWorkspace(string vsLoginName, int viFlag, string vsFilter, string vsCondition, ref DataSet roDs, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    public class cFileManager
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public cFileManager(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region File transfer
        /// <summary>Uploads a file to the server's TEMP folder; rsFileURL names it. 1 = ok.</summary>
        public int UploadFile(string vsFilePath, ref string rsFileURL, ref int riEncrypted, ref string rsErr, int viGenoKey, BackgroundWorker oWorker)
        {
            throw new NotImplementedException();
        }

        /// <summary>The server-side TEMP folder.</summary>
        public string GetTempFilePath(ref string rsErr)
        {
            throw new NotImplementedException();
        }

        /// <summary>Server-side copy. 1 = ok.</summary>
        public int CopyFile(string vsSourcePath, string vsTargetPath, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    public static class CNucleusTools
    {
        /// <summary>Joins the service messages without their tags ("" for none).</summary>
        public static string RemoveMessageTag(string[] vsMessages)
        {
            throw new NotImplementedException();
        }
    }
}

namespace Nucleus_GateWay.Nucleus_FileManager
{
    /// <summary>Proxy of the file service (FileManager.asmx). Creating it does not connect.</summary>
    public class FileManager
    {
        public string Url { get; set; } = "";

        public string GetTempFilePath(ref string rsToken, ref string[] rsErrs)
        {
            throw new NotImplementedException();
        }

        public int PutFile(ref string rsToken, string vsTargetPath, byte[] vbChunk, bool vbIsLastChunk, long vlTotalLength, ref string[] rsErrs)
        {
            throw new NotImplementedException();
        }

        public int CopyFile(ref string rsToken, string vsSourcePath, string vsTargetPath, ref string[] rsErrs)
        {
            throw new NotImplementedException();
        }
    }
}
