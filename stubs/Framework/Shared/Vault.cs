// Replacement of the framework's vault work on the server (its file service and document store): the
// vault folder is SERVER_MST.SERVER_VAULT_PATH of the session's server; a vault file is named
// "<FILE_ID>_<ORIGINAL_F_NAME>" there (folder and name joined with "\", see PathIn) and recorded in
// FILE_INDEX. Document.DocumentTools, frmAddDocument, Nucleus_GateWay.cDocument, FileManager.FileManager and
// MultiThreadControl do their document work through this class.
using System;
using System.Data;
using System.IO;
using Npgsql;

namespace Shared
{
    internal static class Vault
    {
        #region "Reads"

        /// <summary>The document's row joined with its current file; null when there is no such document.</summary>
        public static DataRow Document(Tools oTools, int viDocID)
        {
            DataTable oDt = ServerSql.Table(oTools, @"SELECT DI.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.INT_REV_NO, DI.VERSION_NO, DI.DOC_STATUS,
                DI.FILE_ID, DI.GENO_KEY, DI.ORDER_ID, FI.VAULT_PATH, FI.SERVER_ID, FI.ORIGINAL_F_NAME, FI.FILE_TYPE, FI.DOC_TYPE,
                FI.COUT_BY, FI.COUT_PATH, FI.COUT_ON, FI.COUT_COMMENT, FI.CIN_COMMENT
                FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = @p0", viDocID);
            return oDt.Rows.Count == 0 ? null : oDt.Rows[0];
        }

        /// <summary>The full path of the vault file viFileID: its VAULT_PATH, under its server's SERVER_VAULT_PATH when not rooted.</summary>
        public static string FilePath(Tools oTools, int viFileID)
        {
            DataTable oDt = ServerSql.Table(oTools, "SELECT FI.VAULT_PATH, SM.SERVER_VAULT_PATH FROM FILE_INDEX FI LEFT JOIN SERVER_MST SM ON SM.SERVER_ID = FI.SERVER_ID WHERE FI.FILE_ID = @p0", viFileID);
            if (oDt.Rows.Count == 0) throw new ApplicationException("The file " + viFileID + " is not in the vault.");
            string sVault = oDt.Rows[0][0].ToString();
            return Path.IsPathRooted(sVault) ? sVault : Path.Combine(oDt.Rows[0][1].ToString(), sVault);
        }

        /// <summary>The vault folder of the session's server.</summary>
        public static string Folder(Tools oTools)
        {
            DataTable oDt = ServerSql.Table(oTools, "SELECT SERVER_VAULT_PATH FROM SERVER_MST WHERE SERVER_ID = @p0", oTools.ServerID);
            if (oDt.Rows.Count == 0 || oDt.Rows[0][0] == DBNull.Value) throw new ApplicationException("The vault path of server " + oTools.ServerID + " is not set.");
            return oDt.Rows[0][0].ToString();
        }

        /// <summary>
        /// The path of a vault file: folder and name joined with "\" as on Windows. The vault folder is the shared
        /// drive (SHARED_PATH), whose "W:\x" the code maps to SHARED_PATH + "\x": so the paths match.
        /// </summary>
        public static string PathIn(string vsFolder, string vsName)
        {
            return vsFolder + "\\" + vsName;
        }

        /// <summary>The user's check-out folder for copies: USER_MSTR.DEFAULT_CHECK_OUT_PATH, else the program's folder.</summary>
        public static string CheckOutFolder(Tools oTools)
        {
            object oFolder = ServerSql.Scalar(oTools, "SELECT COALESCE(DEFAULT_CHECK_OUT_PATH, '') FROM USER_MSTR WHERE LOGIN_NAME = @p0", oTools.LoginName);
            string sFolder = oFolder == null ? "" : oFolder.ToString().Trim();
            return sFolder == "" ? System.Windows.Forms.Application.StartupPath : sFolder;
        }

        /// <summary>Copies the vault file viFileID to vsTarget (its folder made when missing, an earlier read-only copy
        /// replaced), read-only when asked; vsTarget.</summary>
        public static string CopyOut(Tools oTools, int viFileID, string vsTarget, bool vbReadOnly)
        {
            string sVault = FilePath(oTools, viFileID);
            Directory.CreateDirectory(Path.GetDirectoryName(vsTarget));
            if (File.Exists(vsTarget)) File.SetAttributes(vsTarget, FileAttributes.Normal);
            File.Copy(sVault, vsTarget, true);
            if (vbReadOnly) File.SetAttributes(vsTarget, FileAttributes.ReadOnly);
            return vsTarget;
        }

        /// <summary>Where CreateBackupFileInSharedDrive keeps the copy of a shared-drive file.</summary>
        public static string BackupPath(Tools oTools, string vsFilePath)
        {
            return Path.Combine(Folder(oTools), "BACKUP", Path.GetFileName(vsFilePath));
        }

        #endregion

        #region "Document operations"

        /// <summary>Registers a new document with the file copied into the vault; riDocID is its IDOC_ID.</summary>
        public static void AddDocument(Tools oTools, string vsFilePath, string vsDocNo, string vsDescription, int viGenoKey, object voOrderID, ref int riDocID)
        {
            if (!File.Exists(vsFilePath)) throw new ApplicationException("The file " + vsFilePath + " does not exist.");
            if (ServerSql.Table(oTools, "SELECT 1 FROM DOC_INFO WHERE DOC_NO = @p0", vsDocNo).Rows.Count > 0)
                throw new ApplicationException("The document number " + vsDocNo + " already exists.");
            DataTable oRev = ServerSql.Table(oTools, @"SELECT RD.EXTERNAL_REV_NO, DL.REV_SERIES_ID FROM DP_LEVEL_DOC DL
                LEFT JOIN REV_SERIES_DTL_MSTR RD ON RD.REV_SERIES_ID = DL.REV_SERIES_ID AND RD.INTERNAL_REV_NO = 0 WHERE DL.GENO_KEY = @p0", viGenoKey);
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
            {
                int iFileID = AddFile(oTools, oCon, oTrn, vsFilePath, Path.GetFileName(vsFilePath), 1);
                riDocID = NextID(oCon, oTrn, "NEXT_DOC_ID");
                ServerSql.Command(oCon, oTrn, @"INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, DOC_DESCRIPTION, INT_REV_NO, REV_NO_VALUE, REV_SERIES_ID, VERSION_NO,
                    FILE_ID, FILE_COMPOSITION, GENO_KEY, ORDER_ID, SRV_ID, DOC_STATUS, CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON)
                    VALUES (@p0, @p1, @p2, 0, @p3, @p4, 0, @p5, 0, @p6, @p7, @p8, 0, @p9, LOCALTIMESTAMP, @p9, LOCALTIMESTAMP)",
                    riDocID, vsDocNo, vsDescription, oRev.Rows.Count > 0 ? oRev.Rows[0][0] : "0", oRev.Rows.Count > 0 ? oRev.Rows[0][1] : DBNull.Value,
                    iFileID, viGenoKey, voOrderID ?? DBNull.Value, oTools.ServerID, oTools.LoginName).ExecuteNonQuery();
                oTrn.Commit();
            }
        }

        /// <summary>
        /// Records the check-out for the current user and copies the vault file to vsTargetPath (a check-out in
        /// place, where the target is the vault file itself, keeps a backup for the check-in instead).
        /// </summary>
        public static void CheckOut(Tools oTools, int viDocID, string vsTargetPath, string vsComment, bool vbCopy)
        {
            DataRow oDoc = Required(oTools, viDocID);
            if (oDoc["COUT_BY"] != DBNull.Value)
                throw new ApplicationException(string.Format("The document {0} is already checked out by {1}.", oDoc["DOC_NO"], oDoc["COUT_BY"]));
            if (Convert.ToInt32(oDoc["DOC_STATUS"]) == 4) throw new ApplicationException("An obsolete document cannot be checked out.");
            string sVault = oDoc["VAULT_PATH"].ToString();
            if (vbCopy)
            {
                if (Same(sVault, vsTargetPath))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(BackupPath(oTools, sVault)));
                    File.Copy(sVault, BackupPath(oTools, sVault), true);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(vsTargetPath));
                    if (File.Exists(vsTargetPath)) File.SetAttributes(vsTargetPath, FileAttributes.Normal);
                    File.Copy(sVault, vsTargetPath, true);
                }
            }
            ServerSql.Execute(oTools, @"UPDATE FILE_INDEX SET COUT_BY = @p1, COUT_PATH = @p2, COUT_ON = LOCALTIMESTAMP, COUT_MCID = @p3, COUT_COMMENT = @p4
                WHERE FILE_ID = @p0 AND COUT_BY IS NULL", oDoc["FILE_ID"], oTools.LoginName, vsTargetPath, oTools.GetMAC_ID(), vsComment);
        }

        /// <summary>Stores vsSourcePath (the check-out path when null) as the document's next version and clears the check-out.</summary>
        public static void CheckIn(Tools oTools, int viDocID, string vsSourcePath, string vsComment)
        {
            DataRow oDoc = Required(oTools, viDocID);
            if (oDoc["COUT_BY"] == DBNull.Value) throw new ApplicationException(string.Format("The document {0} is not checked out.", oDoc["DOC_NO"]));
            if (!string.Equals(oDoc["COUT_BY"].ToString(), oTools.LoginName, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException(string.Format("'{0}' has checked out this file. Cannot proceed", oDoc["COUT_BY"]));
            NewVersion(oTools, oDoc, vsSourcePath ?? oDoc["COUT_PATH"].ToString(), vsComment, true);
        }

        /// <summary>
        /// Clears the check-out; a checked-out copy elsewhere is left where it is. A check-out to the vault file
        /// itself (in place, or to the original) gets the vault file back from its backup, which is then dropped.
        /// </summary>
        public static void UndoCheckOut(Tools oTools, int viDocID)
        {
            DataRow oDoc = Required(oTools, viDocID);
            if (oDoc["COUT_BY"] == DBNull.Value) throw new ApplicationException(string.Format("The document {0} is not checked out.", oDoc["DOC_NO"]));
            if (!string.Equals(oDoc["COUT_BY"].ToString(), oTools.LoginName, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException(string.Format("'{0}' has checked out this file. Cannot proceed", oDoc["COUT_BY"]));
            string sVault = oDoc["VAULT_PATH"].ToString(), sBackup = BackupPath(oTools, sVault);
            if (Same(sVault, oDoc["COUT_PATH"].ToString()) && File.Exists(sBackup))
            {
                FileAttributes eAttributes = File.GetAttributes(sVault);
                File.SetAttributes(sVault, FileAttributes.Normal);
                File.Copy(sBackup, sVault, true);
                File.SetAttributes(sVault, eAttributes);
                File.SetAttributes(sBackup, FileAttributes.Normal);
                File.Delete(sBackup);
            }
            ServerSql.Execute(oTools, "UPDATE FILE_INDEX SET COUT_BY = NULL, COUT_PATH = NULL, COUT_ON = NULL, COUT_MCID = NULL, COUT_COMMENT = NULL WHERE FILE_ID = @p0", oDoc["FILE_ID"]);
        }

        /// <summary>Replaces the document's file with vsFilePath as its next version (refused while another user has it checked out).</summary>
        public static void Replace(Tools oTools, int viDocID, string vsFilePath)
        {
            DataRow oDoc = Required(oTools, viDocID);
            if (!File.Exists(vsFilePath)) throw new ApplicationException("The file " + vsFilePath + " does not exist.");
            if (oDoc["COUT_BY"] != DBNull.Value && !string.Equals(oDoc["COUT_BY"].ToString(), oTools.LoginName, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException(string.Format("'{0}' has checked out this file. Cannot proceed", oDoc["COUT_BY"]));
            NewVersion(oTools, oDoc, vsFilePath, "Replaced", false);
        }

        /// <summary>Adds vsFilePath as an attachment (6) or comment (1) of the document; voDsRouting may name the workflow step.</summary>
        public static void AddAssociated(Tools oTools, int viDocID, int viAssoType, string vsFilePath, DataSet voDsRouting)
        {
            DataRow oDoc = Required(oTools, viDocID);
            if (!File.Exists(vsFilePath)) throw new ApplicationException("The file " + vsFilePath + " does not exist.");
            DataRow oRoute = voDsRouting != null && voDsRouting.Tables.Count > 0 && voDsRouting.Tables[0].Rows.Count > 0 ? voDsRouting.Tables[0].Rows[0] : null;
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
            {
                int iFileID = AddFile(oTools, oCon, oTrn, vsFilePath, Path.GetFileName(vsFilePath), 1);
                Associate(oTools, oCon, oTrn, viDocID, oDoc["INT_REV_NO"], viAssoType, iFileID, oRoute == null ? DBNull.Value : oRoute["RUN_ID"],
                    oRoute == null ? DBNull.Value : oRoute["ROUTING_ID"], oRoute == null ? DBNull.Value : oRoute["ROUTING_SUB_ID"]);
                oTrn.Commit();
            }
        }

        /// <summary>Associates the vault file viFileID with the document at revision voRevNo as viAssoType (at the workflow
        /// step given) and counts it in DOC_INFO.ASSOCIATION_STATUS, in the caller's transaction.</summary>
        public static void Associate(Tools oTools, NpgsqlConnection oCon, NpgsqlTransaction oTrn, int viDocID, object voRevNo, object voAssoType, object voFileID
            , object voRunID, object voRoutingID, object voRoutingSubID)
        {
            ServerSql.Command(oCon, oTrn, @"INSERT INTO DOC_ASSOCIATED_FILES (IDOC_ID, INT_REV_NO, ASSO_TYPE, FILE_ID, RUN_ID, ROUTING_ID, ROUTING_SUB_ID, CREATED_BY, CREATED_ON)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, LOCALTIMESTAMP)", viDocID, voRevNo, voAssoType, voFileID, voRunID, voRoutingID, voRoutingSubID, oTools.LoginName).ExecuteNonQuery();
            ServerSql.Command(oCon, oTrn, "UPDATE DOC_INFO SET ASSOCIATION_STATUS = ASSOCIATION_STATUS + 1 WHERE IDOC_ID = @p0", viDocID).ExecuteNonQuery();
        }

        /// <summary>Copies the file of one transfer job (FILE_OPERATION_TYPE 1: the vault file FILE_ID to CLIENT_FILE_PATH;
        /// 0: CLIENT_FILE_PATH into the vault file FILE_ID).</summary>
        public static void Transfer(Tools oTools, DataRow voJob)
        {
            string sVault = FilePath(oTools, Convert.ToInt32(voJob["FILE_ID"]));
            string sClient = voJob["CLIENT_FILE_PATH"].ToString();
            if (Convert.ToInt32(voJob["FILE_OPERATION_TYPE"]) == 1)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sClient));
                File.Copy(sVault, sClient, true);
            }
            else
                File.Copy(sClient, sVault, true);
        }

        /// <summary>Copies vsFilePath into the vault under a new FILE_ID (a FILE_INDEX row of its own, no document); the FILE_ID.</summary>
        public static int AddFile(Tools oTools, string vsFilePath)
        {
            if (!File.Exists(vsFilePath)) throw new ApplicationException("The file " + vsFilePath + " does not exist.");
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
            {
                int iFileID = AddFile(oTools, oCon, oTrn, vsFilePath, Path.GetFileName(vsFilePath), 1);
                oTrn.Commit();
                return iFileID;
            }
        }

        #endregion

        #region "Helpers"

        /// <summary>The document's row as Document gives it; throws when there is no such document.</summary>
        public static DataRow Required(Tools oTools, int viDocID)
        {
            DataRow oDoc = Document(oTools, viDocID);
            if (oDoc == null) throw new ApplicationException("The document " + viDocID + " does not exist.");
            return oDoc;
        }

        // The current content is kept as a version (its own FILE_ID, DOC_INFO_VER row), then the source becomes the
        // vault file; a check-in also clears the check-out. A source that is the vault file itself (edited in
        // place) is kept from its backup.
        private static void NewVersion(Tools oTools, DataRow oDoc, string vsSourcePath, string vsComment, bool vbCheckIn)
        {
            string sVault = oDoc["VAULT_PATH"].ToString();
            if (!File.Exists(vsSourcePath)) throw new ApplicationException("The file " + vsSourcePath + " does not exist.");
            string sKept = Same(sVault, vsSourcePath) && File.Exists(BackupPath(oTools, sVault)) ? BackupPath(oTools, sVault) : sVault;
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
            {
                int iVerFileID = AddFile(oTools, oCon, oTrn, sKept, oDoc["ORIGINAL_F_NAME"].ToString(), 0);
                ServerSql.Command(oCon, oTrn, @"INSERT INTO DOC_INFO_VER (IDOC_ID, INT_REV_NO, VERSION_NO, DOC_NO, DOC_STATUS, CREATED_BY, CREATED_ON, FILE_ID, SERVER_ID)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, LOCALTIMESTAMP, @p6, @p7)", oDoc["IDOC_ID"], oDoc["INT_REV_NO"], oDoc["VERSION_NO"],
                    oDoc["DOC_NO"], oDoc["DOC_STATUS"], oTools.LoginName, iVerFileID, oTools.ServerID).ExecuteNonQuery();
                ServerSql.Command(oCon, oTrn, @"UPDATE FILE_INDEX SET CIN_COMMENT = @p1, LOGIN_NAME = @p2, FILE_LAST_MODIFIED_ON = LOCALTIMESTAMP WHERE FILE_ID = @p0",
                    oDoc["FILE_ID"], vsComment, oTools.LoginName).ExecuteNonQuery();
                if (vbCheckIn)
                    ServerSql.Command(oCon, oTrn, "UPDATE FILE_INDEX SET COUT_BY = NULL, COUT_PATH = NULL, COUT_ON = NULL, COUT_MCID = NULL, COUT_COMMENT = NULL WHERE FILE_ID = @p0",
                        oDoc["FILE_ID"]).ExecuteNonQuery();
                ServerSql.Command(oCon, oTrn, "UPDATE DOC_INFO SET VERSION_NO = VERSION_NO + 1, LAST_EDITED_BY = @p1, LAST_EDITED_ON = LOCALTIMESTAMP WHERE IDOC_ID = @p0",
                    oDoc["IDOC_ID"], oTools.LoginName).ExecuteNonQuery();
                if (!Same(sVault, vsSourcePath))
                {
                    if (File.Exists(sVault)) File.SetAttributes(sVault, FileAttributes.Normal);
                    File.Copy(vsSourcePath, sVault, true);
                }
                oTrn.Commit();
            }
            if (sKept != sVault) File.Delete(sKept);
        }

        // Copies the file into the vault under a new FILE_ID and records it (VAULT_TYPE 0 = a kept version).
        private static int AddFile(Tools oTools, NpgsqlConnection oCon, NpgsqlTransaction oTrn, string vsSourcePath, string vsName, int viVaultType)
        {
            int iFileID = NextID(oCon, oTrn, "NEXT_FILE_ID");
            string sTarget = PathIn(Folder(oTools), iFileID + "_" + vsName.ToUpperInvariant());
            Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
            File.Copy(vsSourcePath, sTarget, true);
            ServerSql.Command(oCon, oTrn, @"INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE, DOC_TYPE, VAULT_TYPE, LOGIN_NAME, FILE_LAST_MODIFIED_ON)
                VALUES (@p0, @p1, @p2, @p3, @p4, 1, @p5, @p6, LOCALTIMESTAMP)", iFileID, sTarget, oTools.ServerID, vsName,
                Path.GetExtension(vsName).ToUpperInvariant(), viVaultType, oTools.LoginName).ExecuteNonQuery();
            return iFileID;
        }

        private static int NextID(NpgsqlConnection oCon, NpgsqlTransaction oTrn, string vsField)
        {
            return Convert.ToInt32(ServerSql.Command(oCon, oTrn, string.Format("UPDATE CONFIG_DOC SET {0} = {0} + 1 RETURNING {0} - 1", vsField)).ExecuteScalar());
        }

        private static bool Same(string vsPath1, string vsPath2)
        {
            return !string.IsNullOrEmpty(vsPath2) && string.Equals(Path.GetFullPath(vsPath1), Path.GetFullPath(vsPath2), StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
