// Replacement of the framework's FileManager namespace: the vault file manager (class FileManager) that GarraVo
// creates with the session's Tools. Only the members GarraVo calls; a later issue gives their work.
using System;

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
            throw new NotImplementedException();
        }

        /// <summary>The reverse of replaceDriveLetterWithSharedPath.</summary>
        public int replaceSharedPathWithDriveLetter(ref string rsPath, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        /// <summary>Backup copy of a shared-drive file taken before an in-place edit. 1 = ok.</summary>
        public int CreateBackupFileInSharedDrive(string vsFilePath, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        /// <summary>Finds the backup made by CreateBackupFileInSharedDrive. 1 = ok.</summary>
        public int GetBackupFileFromSharedDrive(string vsFilePath, ref string rsBackupFilePath, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Vault files
        /// <summary>Next FILE_ID.</summary>
        public int GetNextFileID()
        {
            throw new NotImplementedException();
        }

        /// <summary>Copies the vault file viFileId to vsDestination. 1 = ok, below 1 = failure.</summary>
        public int Copy(int viFileId, string vsDestination, ref string rsErr, int viMode)
        {
            // Done so far for frmOpen's Open: VAULT_PATH names the vault file, in full or under SERVER_VAULT_PATH.
            try
            {
                using (Npgsql.NpgsqlConnection oCon = oTools.OpenConnection())
                {
                    Npgsql.NpgsqlCommand oCmd = new Npgsql.NpgsqlCommand("SELECT FI.VAULT_PATH, SM.SERVER_VAULT_PATH FROM FILE_INDEX FI " +
                        "LEFT JOIN SERVER_MST SM ON SM.SERVER_ID = FI.SERVER_ID WHERE FI.FILE_ID = @id", oCon);
                    oCmd.Parameters.AddWithValue("id", viFileId);
                    using (Npgsql.NpgsqlDataReader oRdr = oCmd.ExecuteReader())
                    {
                        if (!oRdr.Read())
                        {
                            rsErr = "The file " + viFileId + " is not in the vault.";
                            return -1;
                        }
                        string sVault = oRdr[0].ToString();
                        if (!System.IO.Path.IsPathRooted(sVault)) sVault = System.IO.Path.Combine(oRdr[1].ToString(), sVault);
                        System.IO.File.Copy(sVault, vsDestination, true);
                    }
                }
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
            throw new NotImplementedException();
        }

        /// <summary>Raises a replication request for the file of a document. -1 = failure.</summary>
        public int CheckAndRaiseReplicationRequest(int viDocId, int viFileId, bool vbFlag1, bool vbFlag2, string vsRuleParameter, int viServerId, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
