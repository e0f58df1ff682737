// Replacement of the framework's Nucleus_GateWay namespace: the service gateway classes (cDocument, cFileManager,
// CNucleusTools, cWorkBreakdownStructure) and the file-service proxy Nucleus_FileManager.FileManager
// (the sign-in gateway cAccessControl is in AccessControl.cs). Only the members GarraVo calls. cDocument's
// check-out, check-in and undo (in-place edits on the shared drive) work on the database and the vault
// through Shared.Vault; the other members come with the issues that give their work.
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
            // Empty INPUT_MAIN table with the columns the operation reads, one row per file.
            string[] asCols;
            switch (veOperation)
            {
                case NucleusEnumerators.Document.Operations.CheckOut: asCols = new[] { "PROCESS_ID", "FILE_ID", "MAC_ID", "COUT_PATH", "COUT_COMMENT" }; break;
                case NucleusEnumerators.Document.Operations.CheckIn: asCols = new[] { "PROCESS_ID", "FILE_ID", "TEMP_FILE_URL", "COMMENTS", "SOURCE_LOCATION", "FILE_COMPOSITION",
                    "ORIGINAL_F_NAME", "FILE_TYPE", "FILE_LAST_MODIFIED_ON", "IS_ENCRYPTED", "IS_PUBLISHED", "MANAGE_PRESERVED_FILE" }; break;
                case NucleusEnumerators.Document.Operations.UndoCheckOut: asCols = new[] { "PROCESS_ID", "FILE_ID" }; break;
                default: rsErr = "No schema for " + veOperation; return NucleusEnumerators.ReturnCode_Nucleus.Failed;
            }
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
            foreach (string sCol in asCols) oDt.Columns.Add(sCol);
            return NucleusEnumerators.ReturnCode_Nucleus.Success;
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
            // Records the check-out of each file at its COUT_PATH; the file is not copied (an in-place edit).
            return Each(roDsInput, ref rsErr, (iDocID, oRow) => Vault.CheckOut(oTools, iDocID, oRow["COUT_PATH"].ToString(), oRow["COUT_COMMENT"].ToString(), false));
        }

        public NucleusEnumerators.ReturnCode_Nucleus CheckIn(ref DataSet roDsInput, bool vbFlag, ref string rsErr)
        {
            // Stores SOURCE_LOCATION as each file's next version and clears the check-out.
            return Each(roDsInput, ref rsErr, (iDocID, oRow) => Vault.CheckIn(oTools, iDocID, oRow["SOURCE_LOCATION"].ToString(), oRow["COMMENTS"].ToString()));
        }

        public NucleusEnumerators.ReturnCode_Nucleus UndoCheckOut(ref DataSet roDsInput, ref string rsErr)
        {
            return Each(roDsInput, ref rsErr, (iDocID, oRow) => Vault.UndoCheckOut(oTools, iDocID));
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

        // Runs the operation for each INPUT_MAIN row's document (found by FILE_ID).
        private NucleusEnumerators.ReturnCode_Nucleus Each(DataSet voDsInput, ref string rsErr, Action<int, DataRow> vOperation)
        {
            try
            {
                foreach (DataRow oRow in voDsInput.Tables["INPUT_MAIN"].Rows)
                {
                    DataTable oDt = Vault.Query(oTools, "SELECT IDOC_ID FROM DOC_INFO WHERE FILE_ID = @p0", Convert.ToInt32(oRow["FILE_ID"]));
                    if (oDt.Rows.Count == 0) throw new ApplicationException("No document has the file " + oRow["FILE_ID"] + ".");
                    vOperation(Convert.ToInt32(oDt.Rows[0][0]), oRow);
                }
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.Failed;
            }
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
