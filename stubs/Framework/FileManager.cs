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
            throw new NotImplementedException();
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
