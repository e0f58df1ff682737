// Replacement of the framework's FileManager namespace: the vault file manager (class FileManager) that GarraVo
// creates with the session's Tools, on the database and the vault folder. Only the members GarraVo calls;
// replication requests are recorded in FILE_REPLICA for the project's replica servers. The
// shared drive is the server's DRIVE_LETTER (a letter, the code appends ":") mapped to SHARED_PATH (SERVER_MST);
// its backups are kept in the vault's BACKUP folder.
using System;
using System.Data;
using System.IO;
using Shared;

namespace FileManager
{
    public class FileManager
    {
        #region Fields
        private Shared.Tools oTools;
        #endregion

        #region Constructor
        public FileManager(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Shared drive paths
        /// <summary>Rewrites a shared-drive letter path ("W:\x") to the shared UNC path. 1 = ok, below 1 = failure.</summary>
        public int replaceDriveLetterWithSharedPath(ref string rsPath, ref string rsErr)
        {
            // "W:\P1\a.dwg" becomes SHARED_PATH + "\P1\a.dwg"; other paths are kept.
            try
            {
                DataRow oSrv = Server();
                string sLetter = oSrv["DRIVE_LETTER"].ToString().Trim() + ":";
                if (sLetter.Length > 1 && rsPath.StartsWith(sLetter, StringComparison.OrdinalIgnoreCase))
                    rsPath = oSrv["SHARED_PATH"].ToString() + rsPath.Substring(sLetter.Length);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>The reverse of replaceDriveLetterWithSharedPath.</summary>
        public int replaceSharedPathWithDriveLetter(ref string rsPath, ref string rsErr)
        {
            // A path under SHARED_PATH becomes "W:" + the rest ("W:\..."); other paths are kept.
            try
            {
                DataRow oSrv = Server();
                string sRest = Tools.SharedRest(rsPath, oSrv["SHARED_PATH"].ToString());
                if (sRest != null) rsPath = oSrv["DRIVE_LETTER"].ToString().Trim() + ":" + sRest;
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Backup copy of a shared-drive file taken before an in-place edit. 1 = ok.</summary>
        public int CreateBackupFileInSharedDrive(string vsFilePath, ref string rsErr)
        {
            try
            {
                string sBackup = Vault.BackupPath(oTools, vsFilePath);
                Directory.CreateDirectory(Path.GetDirectoryName(sBackup));
                File.Copy(vsFilePath, sBackup, true);
                File.SetAttributes(sBackup, FileAttributes.Normal);
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>Finds the backup made by CreateBackupFileInSharedDrive. 1 = ok.</summary>
        public int GetBackupFileFromSharedDrive(string vsFilePath, ref string rsBackupFilePath, ref string rsErr)
        {
            try
            {
                rsBackupFilePath = Vault.BackupPath(oTools, vsFilePath);
                if (File.Exists(rsBackupFilePath)) return 1;
                rsErr = "No backup of " + vsFilePath + " was made before the in-place edit.";
                return -1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }
        private DataRow Server()
        {
            DataTable oDt = ServerSql.Table(oTools, "SELECT SHARED_PATH, DRIVE_LETTER FROM SERVER_MST WHERE SERVER_ID = @p0", oTools.ServerID);
            if (oDt.Rows.Count == 0) throw new ApplicationException("Server " + oTools.ServerID + " is not in SERVER_MST.");
            return oDt.Rows[0];
        }
        #endregion

        #region Vault files
        /// <summary>Next FILE_ID.</summary>
        public int GetNextFileID()
        {
            int iID = -1;
            string sErr = "";
            return oTools.GetNextID("NEXT_FILE_ID", "CONFIG_DOC", ref iID, ref sErr) == 1 ? iID : -1;
        }

        /// <summary>Copies the vault file viFileId to vsDestination. 1 = ok, below 1 = failure.</summary>
        public int Copy(int viFileId, string vsDestination, ref string rsErr, int viMode)
        {
            try
            {
                File.Copy(Vault.FilePath(oTools, viFileId), vsDestination, true);
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Copies the FILE_INDEX row (and the vault file) of viFileId to a new FILE_ID. Below 0 = failure.</summary>
        public int Clone(int viFileId, ref int riNewFileId, ref string rsErr)
        {
            try
            {
                DataTable oDt = Shared.ServerSql.Table(oTools, "SELECT FI.VAULT_PATH, FI.ORIGINAL_F_NAME, SM.SERVER_VAULT_PATH FROM FILE_INDEX FI INNER JOIN SERVER_MST SM ON SM.SERVER_ID = FI.SERVER_ID WHERE FI.FILE_ID = @p0", viFileId);
                if (oDt.Rows.Count == 0) throw new ApplicationException("The file " + viFileId + " is not in the vault.");
                int iNewId = 0;
                if (oTools.GetNextID("NEXT_FILE_ID", "CONFIG_DOC", ref iNewId, ref rsErr) != 1) return -1;
                string sCopy = Vault.PathIn(oDt.Rows[0]["SERVER_VAULT_PATH"].ToString(), iNewId + "_" + Path.GetFileName(oDt.Rows[0]["VAULT_PATH"].ToString().Replace('\\', '/')));
                File.Copy(oDt.Rows[0]["VAULT_PATH"].ToString(), sCopy, true);
                // The copy keeps the file's data but is no central model (IS_REVIT_CENTRALFILE 0): a model is found
                // by name among the central ones (cRevit.CheckIsWorkSpace).
                Shared.ServerSql.Execute(oTools, @"INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE, DOC_TYPE, VAULT_TYPE, UPLOAD_STATUS, IS_ENCRYPTED,
                        PDF_CREATION_STATUS, LOGIN_NAME, FILE_LAST_MODIFIED_ON)
                    SELECT @p1, @p2, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE, DOC_TYPE, VAULT_TYPE, UPLOAD_STATUS, IS_ENCRYPTED, PDF_CREATION_STATUS,
                        LOGIN_NAME, FILE_LAST_MODIFIED_ON FROM FILE_INDEX WHERE FILE_ID = @p0", viFileId, iNewId, sCopy);
                riNewFileId = iNewId;
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Raises a replication request (FILE_REPLICA STATUS 1) for file viFileId of the document on each replica
        /// server of the document's project (ORDER_REPLICA_SERVER_CONFIG) but the file's own, or on viServerId alone when
        /// it is above 0. 1 (also when the project has none), -1 with the reason.</summary>
        public int CheckAndRaiseReplicationRequest(int viDocId, int viFileId, bool vbFlag1, bool vbFlag2, string vsRuleParameter, int viServerId, ref string rsErr)
        {
            try
            {
                Shared.ServerSql.Execute(oTools, @"INSERT INTO FILE_REPLICA (FILE_ID, SERVER_ID, STATUS)
                    SELECT FI.FILE_ID, RS.SERVER_ID, 1 FROM DOC_INFO DI INNER JOIN ORDER_REPLICA_SERVER_CONFIG RS ON RS.ORDER_ID = DI.ORDER_ID
                    INNER JOIN FILE_INDEX FI ON FI.FILE_ID = @p1 WHERE DI.IDOC_ID = @p0 AND RS.SERVER_ID <> COALESCE(FI.SERVER_ID, -1) AND (@p2 < 1 OR RS.SERVER_ID = @p2)
                    ON CONFLICT (FILE_ID, SERVER_ID) DO UPDATE SET STATUS = 1, PROCESSED_ON = NULL", viDocId, viFileId, viServerId);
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
