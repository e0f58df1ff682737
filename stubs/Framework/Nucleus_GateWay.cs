// Replacement of the framework's Nucleus_GateWay namespace: the service gateway classes (cDocument, cFileManager,
// CNucleusTools, cWorkBreakdownStructure) and the file-service proxy Nucleus_FileManager.FileManager
// (the sign-in gateway cAccessControl is in AccessControl.cs), on the database and the vault folder. cDocument's
// check-out, check-in and undo (in-place edits on the shared drive) work through Shared.Vault; the file service
// keeps its TEMP folder in the vault folder of the signed-in session's server (SERVER_MST); AddAssoDocument
// associates vault files with documents (DOC_ASSOCIATED_FILES). Only the members GarraVo calls.
// cWorkBreakdownStructure reads the task workspace from the workflow tables.
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
                case NucleusEnumerators.Document.Operations.UndoCheckOut:
                case NucleusEnumerators.Document.Operations.Get_Replica_Local: asCols = new[] { "PROCESS_ID", "FILE_ID" }; break;
                default: rsErr = "No schema for " + veOperation; return NucleusEnumerators.ReturnCode_Nucleus.Failed;
            }
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
            foreach (string sCol in asCols) oDt.Columns.Add(sCol);
            return NucleusEnumerators.ReturnCode_Nucleus.Success;
        }

        /// <summary>Empty input of AddAssoDocument: INPUT_MAIN (the documents) and INPUT_DOC_ATTACHMENTS (the vault
        /// files each gets, joined on PROCESS_ID).</summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaAddAssoDocument(ref DataSet roDs, ref string rsErr)
        {
            roDs = Schema("PROCESS_ID", "MAIN_DOC_ID", "MAIN_DOC_REV_NO");
            DataTable oDt = roDs.Tables.Add("INPUT_DOC_ATTACHMENTS");
            foreach (string sCol in new[] { "PROCESS_ID", "ASSO_TYPE", "SHARE_TYPE", "FILE_ID", "RUN_ID", "ROUTING_ID", "ROUTING_SUB_ID" }) oDt.Columns.Add(sCol, typeof(int));
            foreach (string sCol in new[] { "FILE_NAME", "DESCRIPTION", "ASSO_PURPOSE" }) oDt.Columns.Add(sCol);
            return NucleusEnumerators.ReturnCode_Nucleus.Success;
        }

        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaCreateReplicationRequest(ref DataSet roDs, ref string rsErr)
        {
            roDs = Schema("PROCESS_ID", "FILE_ID", "SERVER_ID", "RAISED_FROM_MACHINE");
            roDs.Tables[0].Columns["RAISED_FROM_MACHINE"].DataType = typeof(string);
            return NucleusEnumerators.ReturnCode_Nucleus.Success;
        }

        // An input schema: table INPUT_MAIN with int columns.
        private static DataSet Schema(params string[] vsColumns)
        {
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add("INPUT_MAIN");
            foreach (string sCol in vsColumns) oDt.Columns.Add(sCol, typeof(int));
            return oDs;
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

        /// <summary>Associates each INPUT_DOC_ATTACHMENTS row's vault file (FILE_ID, already in the vault) with the
        /// INPUT_MAIN document of its PROCESS_ID at MAIN_DOC_REV_NO, as ASSO_TYPE, in one transaction.</summary>
        public NucleusEnumerators.ReturnCode_Nucleus AddAssoDocument(ref DataSet roDsInput, ref string rsErr)
        {
            try
            {
                using (Npgsql.NpgsqlConnection oCon = oTools.OpenConnection())
                using (Npgsql.NpgsqlTransaction oTrn = oCon.BeginTransaction())
                {
                    foreach (DataRow oMain in roDsInput.Tables["INPUT_MAIN"].Rows)
                    {
                        int iDocID = Convert.ToInt32(oMain["MAIN_DOC_ID"]);
                        Vault.Required(oTools, iDocID);
                        foreach (DataRow oAsso in roDsInput.Tables["INPUT_DOC_ATTACHMENTS"].Select("PROCESS_ID = " + Convert.ToInt32(oMain["PROCESS_ID"])))
                            Vault.Associate(oTools, oCon, oTrn, iDocID, oMain["MAIN_DOC_REV_NO"], oAsso["ASSO_TYPE"], oAsso["FILE_ID"], oAsso["RUN_ID"], oAsso["ROUTING_ID"], oAsso["ROUTING_SUB_ID"]);
                    }
                    oTrn.Commit();
                }
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.Failed;
            }
        }

        /// <summary>Raises a replication of each row's file to its server: FILE_REPLICA STATUS 1 (to be copied).</summary>
        public NucleusEnumerators.ReturnCode_Nucleus CreateReplicationRequest(ref DataSet roDsInput, ref string rsErr)
        {
            try
            {
                foreach (DataRow oRow in roDsInput.Tables["INPUT_MAIN"].Rows)
                    ServerSql.Execute(oTools, @"INSERT INTO FILE_REPLICA (FILE_ID, SERVER_ID, VAULT_PATH, STATUS, PROCESSED_ON, REMARKS) VALUES (@p0, @p1, NULL, 1, NULL, @p2)
                        ON CONFLICT (FILE_ID, SERVER_ID) DO UPDATE SET VAULT_PATH = NULL, STATUS = 1, PROCESSED_ON = NULL, REMARKS = EXCLUDED.REMARKS",
                        oRow["FILE_ID"], oRow["SERVER_ID"], "Replication Raised from " + oRow["RAISED_FROM_MACHINE"]);
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.Failed;
            }
        }

        /// <summary>Get_Replica_Local: copies each row's file from the server holding it into this server's vault
        /// (FILE_REPLICA STATUS 2); a file held here already needs nothing.</summary>
        public NucleusEnumerators.ReturnCode_Nucleus CopyDocument(ref DataSet roDsInput, ref string rsErr)
        {
            try
            {
                foreach (DataRow oRow in roDsInput.Tables["INPUT_MAIN"].Rows)
                {
                    int iFileID = Convert.ToInt32(oRow["FILE_ID"]);
                    DataTable oDt = ServerSql.Table(oTools, @"SELECT FI.VAULT_PATH, FI.SERVER_ID, SM.SERVER_VAULT_PATH FROM FILE_INDEX FI CROSS JOIN SERVER_MST SM
                        WHERE FI.FILE_ID = @p0 AND SM.SERVER_ID = @p1", iFileID, oTools.ServerID);
                    if (oDt.Rows.Count == 0) throw new ApplicationException("The file " + oRow["FILE_ID"] + " is not in the vault.");
                    if (Convert.ToInt32(oDt.Rows[0]["SERVER_ID"]) == oTools.ServerID) continue;
                    string sLocal = Vault.PathIn(oDt.Rows[0]["SERVER_VAULT_PATH"].ToString(), iFileID + "_" + Path.GetFileName(oDt.Rows[0]["VAULT_PATH"].ToString().Replace('\\', '/')));
                    File.Copy(oDt.Rows[0]["VAULT_PATH"].ToString(), sLocal, true);
                    ServerSql.Execute(oTools, @"INSERT INTO FILE_REPLICA (FILE_ID, SERVER_ID, VAULT_PATH, STATUS, PROCESSED_ON, REMARKS) VALUES (@p0, @p1, @p2, 2, LOCALTIMESTAMP, 'Replica copied')
                        ON CONFLICT (FILE_ID, SERVER_ID) DO UPDATE SET VAULT_PATH = EXCLUDED.VAULT_PATH, STATUS = 2, PROCESSED_ON = LOCALTIMESTAMP, REMARKS = EXCLUDED.REMARKS",
                        iFileID, oTools.ServerID, sLocal);
                }
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.Failed;
            }
        }

        // Runs the operation for each INPUT_MAIN row's document (found by FILE_ID).
        private NucleusEnumerators.ReturnCode_Nucleus Each(DataSet voDsInput, ref string rsErr, Action<int, DataRow> vOperation)
        {
            try
            {
                foreach (DataRow oRow in voDsInput.Tables["INPUT_MAIN"].Rows)
                {
                    DataTable oDt = ServerSql.Table(oTools, "SELECT IDOC_ID FROM DOC_INFO WHERE FILE_ID = @p0", Convert.ToInt32(oRow["FILE_ID"]));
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
        /// <summary>The workspace rows of tasks for user vsLoginName (as CompileSQL gives it): each open routing of a
        /// task's run sent to the user (OBJECT_ID, OBJECT_TYPE, RUN_ID, ROUTING_ID, ROUTING_SUB_ID, SENT_TO_STAGE_ID,
        /// SEQUENCE, TASK_CODE, TASK_NAME), narrowed by the caller's condition on those columns (vsCondition, e.g.
        /// " AND OBJECT_ID IN(1,2)"). viFlag and vsFilter are accepted; no view selects on them. SUCCESS, or
        /// FAILURE with the reason.</summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetTaskWorkspace(string vsLoginName, int viFlag, string vsFilter, string vsCondition, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oDt = ServerSql.Table(oTools, @"SELECT * FROM (SELECT WR.OBJECT_ID, WR.OBJECT_TYPE, RH.RUN_ID, RH.ROUTING_ID, RH.ROUTING_SUB_ID, RH.SENT_TO_STAGE_ID,
                    RH.SEQUENCE, WD.TASK_CODE, WD.TASK_NAME FROM WF_RUN_ROUTING_HISTORY RH INNER JOIN WF_RUN WR ON WR.RUN_ID = RH.RUN_ID
                    INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = WR.OBJECT_ID WHERE WR.OBJECT_TYPE = 'TSK' AND RH.STATUS = 0 AND RH.SENT_TO = @p0) WS
                    WHERE 1 = 1 " + vsCondition + " ORDER BY OBJECT_ID, ROUTING_ID, ROUTING_SUB_ID", (vsLoginName ?? "").Replace("''", "'"));
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
            }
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
        /// <summary>Uploads a file to the server's TEMP folder (in one piece, not encrypted); rsFileURL names it. 1 = ok.</summary>
        public int UploadFile(string vsFilePath, ref string rsFileURL, ref int riEncrypted, ref string rsErr, int viGenoKey, BackgroundWorker oWorker)
        {
            string sToken = oTools.sToken;
            string[] asErr = null;
            string sName = Path.GetRandomFileName() + ".txt";
            string sTemp = Service().GetTempFilePath(ref sToken, ref asErr);
            if (sTemp == "" || Service().PutFile(ref sToken, Path.Combine(sTemp, sName), File.ReadAllBytes(vsFilePath), true, new FileInfo(vsFilePath).Length, ref asErr) != 1)
            {
                rsErr = CNucleusTools.RemoveMessageTag(asErr);
                return -1;
            }
            riEncrypted = 0;
            rsFileURL = "TEMP/" + sName;
            return 1;
        }

        /// <summary>The server-side TEMP folder ("" when the session has ended).</summary>
        public string GetTempFilePath(ref string rsErr)
        {
            string sToken = oTools.sToken;
            string[] asErr = null;
            string sTemp = Service().GetTempFilePath(ref sToken, ref asErr);
            rsErr = CNucleusTools.RemoveMessageTag(asErr);
            return sTemp;
        }

        /// <summary>Server-side copy. 1 = ok.</summary>
        public int CopyFile(string vsSourcePath, string vsTargetPath, ref string rsErr)
        {
            string sToken = oTools.sToken;
            string[] asErr = null;
            int iRet = Service().CopyFile(ref sToken, vsSourcePath, vsTargetPath, ref asErr);
            rsErr = CNucleusTools.RemoveMessageTag(asErr);
            return iRet;
        }

        private Nucleus_FileManager.FileManager Service()
        {
            return new Nucleus_FileManager.FileManager();
        }
        #endregion
    }

    public static class CNucleusTools
    {
        /// <summary>Joins the service messages without their tags ("" for none).</summary>
        public static string RemoveMessageTag(string[] vsMessages)
        {
            if (vsMessages == null) return "";
            return string.Join(" ", vsMessages.Where(s => !string.IsNullOrEmpty(s)).Select(s => Regex.Replace(s, "<[^>]*>", "").Trim()));
        }
    }
}

namespace Nucleus_GateWay.Nucleus_FileManager
{
    /// <summary>Stand-in for the file service (FileManager.asmx) and its proxy. Creating it does not connect. The
    /// service is the server itself: a call checks the session token (an ended session empties it, as the service
    /// does) and works on the files of the session's server; its TEMP folder is the vault folder's TEMP.</summary>
    public class FileManager
    {
        public string Url { get; set; } = "";

        public string GetTempFilePath(ref string rsToken, ref string[] rsErrs)
        {
            try
            {
                object oVault = Session(ref rsToken, "SELECT SM.SERVER_VAULT_PATH FROM USER_SESSION S INNER JOIN SERVER_MST SM ON SM.SERVER_ID = S.SERVER_ID WHERE S.TOKEN = @p0");
                if (oVault == null) return "";
                return Directory.CreateDirectory(Path.Combine(oVault.ToString(), "TEMP")).FullName;
            }
            catch (Exception eX)
            {
                rsErrs = new string[] { eX.Message };
                return "";
            }
        }

        /// <summary>Appends a chunk to the target file (the first chunk creates it). 1 or -1.</summary>
        public int PutFile(ref string rsToken, string vsTargetPath, byte[] vbChunk, bool vbIsLastChunk, long vlTotalLength, ref string[] rsErrs)
        {
            try
            {
                if (Session(ref rsToken, "SELECT 1 FROM USER_SESSION WHERE TOKEN = @p0") == null) return -1;
                using (FileStream oFs = new FileStream(vsTargetPath, FileMode.Append)) oFs.Write(vbChunk, 0, vbChunk.Length);
                return 1;
            }
            catch (Exception eX)
            {
                rsErrs = new string[] { eX.Message };
                return -1;
            }
        }

        public int CopyFile(ref string rsToken, string vsSourcePath, string vsTargetPath, ref string[] rsErrs)
        {
            try
            {
                if (Session(ref rsToken, "SELECT 1 FROM USER_SESSION WHERE TOKEN = @p0") == null) return -1;
                File.Copy(vsSourcePath, vsTargetPath, true);
                return 1;
            }
            catch (Exception eX)
            {
                rsErrs = new string[] { eX.Message };
                return -1;
            }
        }

        // The query's value for the session's token; null with the token emptied when there is no such session.
        private static object Session(ref string rsToken, string vsSql)
        {
            Tools oServer = new Tools { ServerURL = Tools.ServerDatabase };
            object oVal = ServerSql.Scalar(oServer, vsSql, rsToken ?? "");
            if (oVal == null) rsToken = "";
            return oVal;
        }
    }
}
