/*
 * Runs single Revit jobs of cRevit and cRevitServer against the seeded server. The constructor
 * draws a new pair of ids for each test. It writes a central model TOWER<id>.RVT into its own
 * vault folder and records it, routed to rvt_a. Each test signs in through Dialogs.SignIn and
 * calls one job, then checks the return value, the error text, the recorded messages, the rows
 * read through Server.Sql and the file attributes. Record and PlainModel add rows. SaveScreen and
 * Pick fill in the forms the code opens. FileCounterAtItsEnd makes a new file id impossible to
 * draw. sTmp, oRandom and hsUsed are static and shared by every instance in the run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GarraVo;
using Microsoft.Win32;
using Xunit;

namespace GarraVo.Tests
{
    /// <summary>
    /// Revit jobs of cRevit and cRevitServer on model files made here. A model is a file holding "exit 0" with the
    /// execute bit: Mono opens a file with Process.Start only when it can run it, so that stands for the shell
    /// association that opens Revit. Users rvt_a (project resource with edit rights, BIM Admin) and rvt_b (view only) sign in.
    /// </summary>
    public class RevitTests
    {
        // Local copies go to a folder of this run's own, so that no file of an earlier run is in the way.
        private static readonly string sTmp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "garravo-revit-" + Guid.NewGuid().ToString("N"))).FullName;
        // Each test's models take two ids of their own (iFileId, iFileId + 1), drawn once per run.
        private static readonly Random oRandom = new Random();
        /// <summary>
        /// Holds every id drawn in this run. Add returns false for an id already taken, and NewId
        /// then draws again.
        /// </summary>
        private static readonly HashSet<int> hsUsed = new HashSet<int>();
        /// <summary>
        /// Field initialisers run for each instance, so each test gets its own id.
        /// </summary>
        private readonly int iFileId = NewId();

        private static int NewId()
        {
            int iId;
            // The range is 900001 + 2k, with k from 0 to 44999, which gives odd ids from 900001 to
            // 989999. For example, k = 0 gives 900001, whose second model uses 900002, and k = 1
            // gives 900003. No test's id + 1 can equal another test's id.
            do iId = 900001 + 2 * oRandom.Next(45000); while (!hsUsed.Add(iId));
            return iId;
        }
        private readonly string sFolder;
        private readonly string sCentral;

        public RevitTests()
        {
            // Every insert is guarded, so the users, resources, genealogy rights and BIMADMIN
            // membership are added only once across tests and runs. rvt_b gets only view rights on
            // genealogy 3.
            Server.Sql(@"INSERT INTO USER_MSTR (USER_ID, LOGIN_NAME, PASSWORD, USER_NAME, ENABLE_PROJ_SECURITY) VALUES (901, 'rvt_a', 'rvt', 'Revit A', 1), (902, 'rvt_b', 'rvt', 'Revit B', 1) ON CONFLICT DO NOTHING;
                INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) SELECT 1, 'rvt_a' WHERE NOT EXISTS (SELECT 1 FROM ORDER_RESOURCES WHERE ORDER_ID = 1 AND LOGIN_NAME = 'rvt_a');
                INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) SELECT 1, 'rvt_b' WHERE NOT EXISTS (SELECT 1 FROM ORDER_RESOURCES WHERE ORDER_ID = 1 AND LOGIN_NAME = 'rvt_b');
                INSERT INTO SEC_GENEALOGY_USER (LOGIN_NAME, GENO_KEY, OBJECT_TYPE, CAN_VIEW, CAN_ADD, CAN_EDIT, CAN_COPY) VALUES ('rvt_a', 3, 0, 1, 1, 1, 1), ('rvt_b', 3, 0, 1, 0, 0, 0) ON CONFLICT DO NOTHING;
                INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES ('BIMADMIN', 'rvt_a') ON CONFLICT DO NOTHING;");
            // Upper-case names: the code upper-cases a model path when it maps the drive letter to the shared path
            // (Windows names ignore case, Linux names do not).
            sFolder = Path.Combine(Server.Root, "vault", "RVT" + iFileId);
            // For id 900001 the model is <root>/vault/RVT900001/TOWER900001.RVT.
            sCentral = Model(Path.Combine(sFolder, "TOWER" + iFileId + ".RVT"));
            // FILE_ID, IDOC_ID, RUN_ID and ROUTING_ID all use iFileId. The routing row sends the
            // document from admin to rvt_a.
            Server.Sql(string.Format(@"INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE, IS_REVIT_CENTRALFILE, LOGIN_NAME) VALUES ({0}, '{1}', 1, '{2}', '.RVT', 1, 'rvt_a');
                INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, SHEET_NO, FILE_ID, GENO_KEY, ORDER_ID, CREATED_BY) VALUES ({0}, 'TWR-{0}', '1', {0}, 3, 1, 'rvt_a');
                INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE) VALUES ({0}, {0}, 'DOC');
                INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, RUN_ID, SENT_BY, SENT_TO) VALUES ({0}, {0}, 'admin', 'rvt_a')", iFileId, sCentral, Path.GetFileName(sCentral)));
            // TEMP is set back for each test, because
            // SaveIntoTheVaultRecordsNothingWhenTheUploadOrTheVaultCopyFails points it at a
            // missing folder for a while.
            Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
        }

        /// <summary>A model file at vsPath ("exit 0", executable).</summary>
        internal static string Model(string vsPath)
        {
            // The folder is created first, because WriteAllText does not create folders.
            Directory.CreateDirectory(Path.GetDirectoryName(vsPath));
            // WriteAllText replaces an existing file. OpeningModelsFromTheVault relies on this to
            // make a fresh local copy at the same path.
            File.WriteAllText(vsPath, "exit 0\n");
            // The test waits for chmod, so the execute bit is set before the path is returned.
            Process.Start("chmod", "+x " + vsPath).WaitForExit();
            return vsPath;
        }

        private static cRevit Revit(Dialogs oDlg, string vsLogin = "rvt_a")
        {
            // The sign-in answer is registered before the client exists, so the sign-in screen is
            // filled when the client first connects. Both users have the password "rvt".
            oDlg.SignIn(vsLogin, "rvt");
            return new cRevit { CLientDllPath = Server.ConfigPath };
        }

        // A cRevitServer on the session of voRevit.
        private static cRevitServer ServerOf(cRevit voRevit)
        {
            // The Tools and connection objects are reused, so the server client works in the same
            // session and needs no second sign-in.
            return new cRevitServer { ToolsObject = voRevit.ToolsObject, ConnectionObject = voRevit.ConnectionObject };
        }

        // Records a local copy of the central model for the user, as a check-out does.
        private void Record(string vsLocal, string vsUser, int viAllow = 0)
        {
            // SL_NO is computed inside the insert as the highest number + 100000. For example,
            // with a highest of 5 the new row gets 100005. viAllow is stored as ALLOW_ACCESS, and
            // the row carries this machine's name.
            Server.Sql(string.Format("INSERT INTO REVIT_LATEST_FILES (SL_NO, FILE_ID, CENTRAL_FILE_PATH, LOCAL_FILE_PATH, SAVED_ON, SAVED_BY, MACHINE_NAME, ALLOW_ACCESS) VALUES ((SELECT COALESCE(MAX(SL_NO), 0) + 100000 FROM REVIT_LATEST_FILES), {0}, '{1}', '{2}', LOCALTIMESTAMP, '{3}', '{4}', {5})",
                iFileId, sCentral, vsLocal, vsUser, Environment.MachineName, viAllow));
        }

        // Answers a file dialog with the path.
        private static Action<Form> SaveAs(string vsPath)
        {
            // Both kinds of dialog get the same path.
            return Pick(() => vsPath, vsPath);
        }

        // Answers an Open dialog with the path vOpen gives then, a Save dialog with vsSave.
        private static Action<Form> Pick(Func<string> vOpen, string vsSave)
        {
            // vOpen is called only when an Open dialog is answered, so the path can depend on
            // state set up after Pick is registered.
            return f =>
            {
                List<Control> loAll = new List<Control>();
                Action<Control> oWalk = null;
                // oWalk is declared as null first so that the lambda can call itself. It adds
                // every nested control, depth first.
                oWalk = c => { foreach (Control k in c.Controls) { loAll.Add(k); oWalk(k); } };
                oWalk(f);
                Button oButton = loAll.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                // The type is compared exactly, so ComboBox subclasses are skipped. The first
                // editable drop-down box gets the path.
                loAll.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = oButton.Text.Replace("&", "") == "Open" ? vOpen() : vsSave;
                oButton.PerformClick();
            };
        }

        // A second model of the vault (FILE_ID and IDOC_ID iFileId + 1) routed to rvt_a.
        private string PlainModel(int viCentral)
        {
            // The model is PLAIN<id>.RVT in the same folder, recorded under iFileId + 1. viCentral
            // goes into IS_REVIT_CENTRALFILE, so 0 records a model that is not central.
            string sPath = Model(Path.Combine(sFolder, "PLAIN" + iFileId + ".RVT"));
            Server.Sql(string.Format(@"INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE, IS_REVIT_CENTRALFILE, LOGIN_NAME) VALUES ({0}, '{1}', 1, '{2}', '.RVT', {3}, 'rvt_a');
                INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, SHEET_NO, FILE_ID, GENO_KEY, ORDER_ID, CREATED_BY) VALUES ({0}, 'PLN-{0}', '1', {0}, 3, 1, 'rvt_a');
                INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE) VALUES ({0}, {0}, 'DOC');
                INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, RUN_ID, SENT_BY, SENT_TO) VALUES ({0}, {0}, 'admin', 'rvt_a')", iFileId + 1, sPath, Path.GetFileName(sPath), viCentral));
            return sPath;
        }

        [Fact]
        public void SharedDrivePathsAreTheVaultFolder()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                string sErr = "", sShared = "", sLetter = "", sRevitLetter = "", sLocal = sTmp + "/tower.rvt";
                // A return of 1 is success. The shared path is the vault root and the drive letter
                // is W.
                Assert.Equal(1, oRevit.ReadSharedDriveDetail(ref sShared, ref sLetter, ref sErr, ref sRevitLetter));
                Assert.Equal(Path.Combine(Server.Root, "vault"), sShared);
                Assert.Equal("W", sLetter);
                string sPath = sCentral;
                // The central model lies under the vault folder, so it counts as on the shared
                // drive. A file under the temp folder does not.
                Assert.True(oRevit.IsInlineFilePathIsInSharedDrvie(ref sPath, ref sErr));
                Assert.False(oRevit.IsInlineFilePathIsInSharedDrvie(ref sLocal, ref sErr));
                string sShared2 = "", sLetter2 = "", sName = "";
                Assert.Equal(1, oRevit.ReadSharedDriveDetails(ref sShared2, ref sLetter2, ref sErr));
                // Joining path and letter compares both values of the two readers in one
                // assertion.
                Assert.Equal(sShared + sLetter, sShared2 + sLetter2);
                // The plug-in's folder (registry HKLM\Software\ElviNor\PlugInPath, value Path) holds SharedDrive.xml. Mono
                // keeps the registry in files: in a folder of the test's own when it is the first to use it.
                string sPlugIn = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "garravo-plugin" + iFileId)).FullName;
                DataSet oDs = new DataSet();
                // SharedDrive.xml is the data set's XML: one table, SharedDrive, with columns
                // SharedPath, DriveLetter and DriveName.
                oDs.Tables.Add("SharedDrive").Columns.AddRange(new[] { new DataColumn("SharedPath"), new DataColumn("DriveLetter"), new DataColumn("DriveName") });
                oDs.Tables[0].Rows.Add(sShared, "W", "Vault");
                oDs.WriteXml(Path.Combine(sPlugIn, "SharedDrive.xml"));
                if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null) Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "garravo-registry"));
                // CreateSubKey opens the key, or creates it if it is missing. The using block
                // disposes it after the value is written.
                using (RegistryKey oKey = Registry.LocalMachine.CreateSubKey(@"Software\ElviNor\PlugInPath")) oKey.SetValue("Path", sPlugIn);
                try
                {
                    Assert.Equal(sPlugIn, cRevit.ReadRegistry("Path"));
                    sShared2 = sLetter2 = "";
                    Assert.Equal(1, cRevit.ReadSharedDriveDetailsFromXML(ref sShared2, ref sLetter2, ref sName, ref sErr));
                    Assert.Equal(new[] { sShared, "W", "Vault" }, new[] { sShared2, sLetter2, sName });
                }
                finally
                {
                    // The whole key tree made above is deleted in finally, even when an assertion
                    // fails, so later runs start without it.
                    Registry.LocalMachine.DeleteSubKeyTree(@"Software\ElviNor");
                }
            }
        }

        [Fact]
        public void FileInfoOfACentralModel()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                int iCentral = 0, iDocId = 0, iFile = 0, iOrder = 0;
                string sLocal = "", sCreatedBy = "", sErr = "";
                // The local copy needs only its row. The file itself is never written.
                Record(sTmp + "/local" + iFileId + ".rvt", "rvt_a");
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.GetRevitFileInfo(sCentral, ref iCentral, ref sLocal, ref iDocId, ref iFile, ref sCreatedBy, ref iOrder, ref sErr));
                // The central flag is 1 and both ids equal iFileId, as seeded. The creator is
                // rvt_a, the order is 1, and the local path comes from the row recorded above.
                Assert.Equal(new object[] { 1, iFileId, iFileId, "rvt_a", 1, sTmp + "/local" + iFileId + ".rvt" }, new object[] { iCentral, iDocId, iFile, sCreatedBy, iOrder, sLocal });
                Assert.Equal(1, oRevit.isRevitCentralFile(sCentral, ref sErr));
                Assert.Equal("rvt_a", oRevit.GetCreatorDetails(iFileId));
            }
        }

        [Fact]
        public void ModelCheckedOutByAnotherUserIsRefused()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                // rvt_b is signed in, while the check-out row belongs to rvt_a.
                cRevit oRevit = Revit(oDlg, "rvt_b");
                string sErr = "";
                // The recorded local path here is the central path itself. This is how a check-out
                // from the shared drive looks.
                Record(sCentral, "rvt_a");
                Assert.Equal(CEnumerator.ReturnCode.Failure, oRevit.CheckUndoCheckoutForWDFiles(sCentral, ref sErr));
                Assert.Equal("The selected file has already been checked out by 'rvt_a'", sErr);
                // The check that is not from the shared drive takes the local path and the central
                // path. Its message names the central file.
                Assert.Equal(CEnumerator.ReturnCode.Failure, oRevit.CheckUndoCheckoutForNonWDFiles(sCentral, sCentral, ref sErr));
                Assert.Equal("The central file " + sCentral + " has already been checked out by 'rvt_a'", sErr);
                Record(sTmp + "/b" + iFileId + ".rvt", "rvt_b");
                // Even with a local copy recorded for rvt_b, CheckUserAccess denies rvt_b on this
                // file. rvt_a is passed as the third argument.
                Assert.Equal(CEnumerator.UserAccess.Deny, oRevit.CheckUserAccess("rvt_b", iFileId, "rvt_a"));
                bool bCancel = false, bFromVault = false, bIsSync = false;
                cRevitServer oServer = ServerOf(oRevit);
                // The refused synchronise also sets bCancel, so the host stops the operation.
                Assert.Equal(CEnumerator.ReturnCode.Failure, oServer.RevitDocumentSynchronizingWithCentral(sCentral, sTmp + "/b" + iFileId + ".rvt", ref bCancel, ref bFromVault, ref bIsSync, ref sErr));
                Assert.True(bCancel && sErr == "You are not authorized to perform this operation", sErr);
            }
        }

        [Fact]
        public void SavingWithoutEditRightIsCancelled()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg, "rvt_b");
                bool bFromVault = false, bCancel = false, bAllowed = false;
                string sErr = "";
                // bFromVault is set because the model lies in the vault. bCancel stops the save,
                // because rvt_b has no edit right.
                Assert.Equal(CEnumerator.ReturnCode.Failure, oRevit.RevitDocumentSaving(sCentral, ref bFromVault, ref bCancel, ref sErr));
                Assert.True(bFromVault && bCancel && sErr != "");
                Assert.Equal(-1, oRevit.CheckProjectAndGenealogySecurity(ref bAllowed, 1, -1, iFileId, ref sErr));
                cRevitServer oServer = ServerOf(oRevit);
                sErr = "";
                // Both clients' security checks return -1 for rvt_b on order 1.
                Assert.Equal(-1, oServer.CheckProjectAndGenealogySecurity(ref bAllowed, 1, -1, iFileId, ref sErr));
                Assert.False(bAllowed);
                // The call itself succeeds, so the refusal is read from bAllowed.
                Assert.Equal(CEnumerator.ReturnCode.Success, oServer.IsCheckoutPermissionExists(sCentral, ref bAllowed, ref sErr));
                Assert.False(bAllowed);
            }
        }

        [Fact]
        public void SavingAModelOfTheVault()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                bool bFromVault = false, bCancel = false;
                string sErr = "";
                // rvt_a may edit, so the vault model's save goes through without being cancelled.
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.RevitDocumentSaving(sCentral, ref bFromVault, ref bCancel, ref sErr));
                Assert.True(bFromVault);
                Assert.False(bCancel);
            }
        }

        [Fact]
        public void UndoCheckoutOfAModelOpenedFromTheSharedDrive()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                string sErr = "", sLocal = Model(sTmp + "/undo" + iFileId + ".rvt");
                // The backup folder is named <model name>_backup and sits next to the central
                // model. The undo check-out is given one to work with.
                Directory.CreateDirectory(Path.Combine(sFolder, "TOWER" + iFileId + "_backup"));
                Record(sCentral, "rvt_a");
                // On success the code shows "Operation successfull", deletes the check-out row and
                // makes the central model read-only.
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.CheckUndoCheckoutForWDFiles(sCentral, ref sErr));
                Assert.Contains("Operation successfull", oDlg.Texts);
                Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM REVIT_LATEST_FILES WHERE FILE_ID = " + iFileId));
                Assert.True(File.GetAttributes(sCentral).HasFlag(FileAttributes.ReadOnly));
                // The undo removed the row, so it is recorded again before each further undo.
                Record(sCentral, "rvt_a");
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.CheckUndoCheckoutForNonWDFiles(sLocal, sCentral, ref sErr));
                Record(sLocal, "rvt_a");
                cRevitServer oServer = ServerOf(oRevit);
                // The server's undo finds the row by user, file id, local path and machine name.
                // It removes the row and makes the local copy read-only.
                Assert.Equal(CEnumerator.ReturnCode.Success, oServer.UndoCheckout("rvt_a", iFileId, sLocal, Environment.MachineName, ref sErr));
                Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM REVIT_LATEST_FILES WHERE FILE_ID = " + iFileId));
                Assert.True(File.GetAttributes(sLocal).HasFlag(FileAttributes.ReadOnly));
            }
        }

        [Fact]
        public void SynchronizeWithCentralMakesAVersionAndAnAlert()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                bool bCancel = false, bFromVault = false, bIsSync = false;
                string sErr = "", sLocal = Model(sTmp + "/sync" + iFileId + "/tower.rvt");
                Record(sLocal, "rvt_a");
                // The local copy must be recorded for rvt_a before the synchronise.
                CEnumerator.ReturnCode eRet = oRevit.RevitDocumentSynchronizingWithCentral(sCentral, sLocal, ref bCancel, ref bFromVault, ref bIsSync, ref sErr);
                Assert.True(eRet == CEnumerator.ReturnCode.Success, sErr);
                Assert.True(bIsSync && !bCancel);
                // The document moves to version 1. Version 0 is kept in DOC_INFO_VER, and its
                // vault file must exist.
                Assert.Equal(1, Server.Sql("SELECT VERSION_NO FROM DOC_INFO WHERE IDOC_ID = " + iFileId));
                Assert.Equal(0, Server.Sql("SELECT VERSION_NO FROM DOC_INFO_VER WHERE IDOC_ID = " + iFileId));
                // The synchronise leaves an alert row with ALERT_ON set and status 0.
                Assert.Equal(0, Server.Sql("SELECT ALERT_STATUS FROM REVIT_SYNCHRONIZATION_ALERT WHERE ALERT_ON IS NOT NULL AND CENTRAL_FILE_ID = " + iFileId));
                Assert.True(File.Exists((string)Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO_VER V INNER JOIN FILE_INDEX FI ON FI.FILE_ID = V.FILE_ID WHERE V.IDOC_ID = " + iFileId)));
            }
        }

        [Fact]
        public void ReplicationRequestForTheProjectsServers()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                string sErr = "";
                bool bAllowed = false;
                // Server 2 is added and linked to order 1 as a replica server. Order 1 is the
                // seeded model's project.
                Server.Sql("INSERT INTO SERVER_MST (SERVER_ID, SERVER_DESC, SERVER_URL, SERVER_VAULT_PATH) VALUES (2, 'Remote', 'http://127.0.0.1:1', '/tmp/remote') ON CONFLICT DO NOTHING; INSERT INTO ORDER_REPLICA_SERVER_CONFIG VALUES (1, 2) ON CONFLICT DO NOTHING");
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.IsCheckoutPermissionExists(sCentral, ref bAllowed, ref sErr));
                // A return of 1 means the request was raised. It writes a FILE_REPLICA row with
                // status 1 for server 2.
                Assert.Equal(1, oRevit.RaiseReplicationRequest(iFileId, ref sErr));
                Assert.Equal(1, Server.Sql("SELECT STATUS FROM FILE_REPLICA WHERE SERVER_ID = 2 AND FILE_ID = " + iFileId));
                List<int> liServers = new List<int>();
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.GetRemoteServerDetails(sCentral, ref sErr, ref liServers));
                Assert.Equal(new[] { 2 }, liServers);
                string sPath = sCentral;
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.CheckTheFileIsForGlobalSync(ref sPath, ref sErr));
                // Once REVIT_FILES_QUEQE shows the file locked by server 2, the global sync check
                // fails with the message below.
                Server.Sql("INSERT INTO REVIT_FILES_QUEQE (FILE_ID, LOCKED_SERVER) VALUES (" + iFileId + ", 2)");
                Assert.Equal(CEnumerator.ReturnCode.Failure, oRevit.CheckTheFileIsForGlobalSync(ref sPath, ref sErr));
                Assert.Equal("The file is locked in another server", sErr);
                // The model is now held by server 2: its latest version is copied into this server's vault.
                Server.Sql("UPDATE FILE_INDEX SET SERVER_ID = 2 WHERE FILE_ID = " + iFileId);
                Record(sTmp + "/latest" + iFileId + ".rvt", "rvt_a");
                sErr = "";
                // GetFileLatestVersion returns 1 on success. It leaves a FILE_REPLICA row with
                // status 2 for server 1, whose vault file exists.
                Assert.True(oRevit.GetFileLatestVersion(sCentral, ref sErr) == 1, sErr);
                Assert.True(File.Exists((string)Server.Sql("SELECT VAULT_PATH FROM FILE_REPLICA WHERE STATUS = 2 AND SERVER_ID = 1 AND FILE_ID = " + iFileId)));
            }
        }

        [Fact]
        public void CollaborateMakesANewLocalCopyForAMissingOne()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                string sErr = "", sCopy = sTmp + "/collab" + iFileId + ".rvt";
                // The Save dialog that Collaborate opens is answered with sCopy.
                oDlg.Answer("DialogForm", SaveAs(sCopy));
                cRevit oRevit = Revit(oDlg);
                // The recorded local copy is never written to disk, so Collaborate must make a new
                // one.
                Record(sTmp + "/gone" + iFileId + ".rvt", "rvt_a");
                // The recorded texts are added to the failure message so a failing run shows what
                // the code displayed.
                Assert.True(oRevit.Collaborate(sCentral, "rvt_a", ref sErr) == 1, sErr + string.Join("|", oDlg.Texts));
                Assert.True(File.Exists(sCopy));
                Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM REVIT_LATEST_FILES WHERE SAVED_BY = 'rvt_a' AND FILE_ID = " + iFileId + " AND LOCAL_FILE_PATH = '" + sCopy + "'"));
            }
        }

        [Fact]
        public void CollaborateFailsWhenNoLocalCopyIsMade()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                string sErr = "";
                // Closing the file dialog without choosing a path means no local copy is made.
                oDlg.Answer("DialogForm", f => f.Close());
                cRevit oRevit = Revit(oDlg);
                Assert.Equal(-1, oRevit.Collaborate(sCentral, "rvt_a", ref sErr));
                Assert.Contains("Failed to create the local copy of the file", oDlg.Texts);
                // The server's CollaborateFromRevit fails the same way, on the same closed dialog.
                Assert.Equal(-1, ServerOf(oRevit).CollaborateFromRevit(sCentral, "rvt_a", ref sErr));
            }
        }

        [Fact]
        public void CollaborateFromRevitFailsWhenTheCopyFails()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                string sErr = "";
                // The chosen path is inside a folder that is never created, so the copy throws.
                oDlg.Answer("DialogForm", SaveAs(sTmp + "/nofolder" + iFileId + "/copy.rvt"));
                Assert.Equal(-1, Revit(oDlg).CollaborateFromRevit(sCentral, "rvt_a", ref sErr));
                // That wording is the .NET message for a missing folder, shown by the code in a
                // message box.
                Assert.Contains(oDlg.Texts, t => t.StartsWith("Could not find a part of the path"));
                // The failed copy records no local copy row.
                Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM REVIT_LATEST_FILES WHERE FILE_ID = " + iFileId));
            }
        }

        // Fills the save screen with document vsDocNo (level 3, project 1, sheet A1) and confirms; a refused save is closed.
        // Confirmed from the form's own loop, so that the timer answers the message of a refused save.
        private static Action<Form> SaveScreen(string vsDocNo)
        {
            // bBusy is never cleared, so each SaveScreen answer fills only one showing of the
            // form. A test that saves twice registers a new SaveScreen.
            bool bBusy = false;
            return f =>
            {
                if (bBusy) return;
                bBusy = true;
                f.Controls.Find("txtDocNo", true)[0].Text = vsDocNo;
                f.Controls.Find("txtGenealogy", true)[0].Text = "DOCUMENTS-->GENERAL";
                f.Controls.Find("txtNoOfSheets", true)[0].Text = "1";
                f.Controls.Find("txtSheetNo", true)[0].Text = "A1";
                // The genealogy and order ids are private fields that the pickers would set, so
                // they are written by reflection.
                f.GetType().GetField("iSelectedGenId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, 3);
                f.GetType().GetField("orderID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, 1);
                f.BeginInvoke((Action)(() =>
                {
                    ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    // If the form is still open after OK, the save was refused and the form is
                    // closed so the call can return.
                    if (f.Visible) f.Close();
                }));
            };
        }

        // Runs vAct while the file counter cannot move on (it stands at the largest int), then puts it back.
        private static void FileCounterAtItsEnd(Action vAct)
        {
            // The current counter is kept so the finally block can put it back, even if vAct
            // throws.
            object oNext = Server.Sql("SELECT NEXT_FILE_ID FROM CONFIG_DOC");
            // 2147483647 is int.MaxValue, so the counter cannot go one higher as an int.
            Server.Sql("UPDATE CONFIG_DOC SET NEXT_FILE_ID = 2147483647");
            try { vAct(); }
            finally { Server.Sql("UPDATE CONFIG_DOC SET NEXT_FILE_ID = " + oNext); }
        }

        [Fact]
        public void SaveIntoTheVaultUploadsTheCentralModel()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                string sName = "NEW" + iFileId, sLocal = Model(sTmp + "/saveas" + iFileId + "/" + sName + ".rvt");
                oDlg.Answer("frmAddCentralFile", SaveScreen("DOC-" + iFileId));
                cRevit oRevit = Revit(oDlg);
                int iFile = 0;
                string sPath = "", sErr = "";
                DataSet oDs = null;
                bool bVaultDoc = false;
                CEnumerator.ReturnCode eRet = oRevit.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, sLocal);
                // Every recorded text must be empty. Any non-empty message counts as a failure and
                // is shown with sErr.
                Assert.True(eRet == CEnumerator.ReturnCode.Success && oDlg.Texts.All(t => t == ""), sErr + string.Join("|", oDlg.Texts));
                // Vault files are the vault folder + "\" + name, as on Windows: W:\<name> finds the model.
                string sVault = Path.Combine(Server.Root, "vault") + "\\" + iFile + "_" + sName.ToUpper() + ".RVT";
                // With iFile 42 and sName NEW900001, sVault is <root>/vault\42_NEW900001.RVT. The
                // name is upper-cased and prefixed with the file id.
                Assert.True(File.Exists(sVault));
                // The same model is named through drive W, and it is recognised as central.
                Assert.Equal(1, oRevit.isRevitCentralFile("W:\\" + iFile + "_" + sName.ToUpper() + ".RVT", ref sErr));
                Assert.Equal(sVault, Server.Sql("SELECT VAULT_PATH FROM FILE_INDEX WHERE IS_REVIT_CENTRALFILE = 1 AND FILE_ID = " + iFile));
                Assert.Equal("A1", Server.Sql("SELECT SHEET_NO FROM DOC_INFO WHERE FILE_ID = " + iFile).ToString());
                cRevitServer oServer = ServerOf(oRevit);
                // The server looks the model up by a Revit server path that ends in the saved
                // name.
                Assert.Equal(CEnumerator.ReturnCode.Success, oServer.GetRevitFileInforForRSN("RSN://srv/proj/" + sName + ".rvt", ref sErr));
                // The server's save of another model.
                oDlg.Answer("frmAddCentralFile", SaveScreen("DOC2-" + iFileId));
                sLocal = Model(sTmp + "/saveas" + iFileId + "/S" + sName + ".rvt");
                Assert.Equal(CEnumerator.ReturnCode.Success, oServer.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, sLocal));
                // The server's save maps the upper-cased name to the new file id in
                // REVIT_SERVER_FILES.
                Assert.Equal(iFile, Server.Sql("SELECT FILE_ID FROM REVIT_SERVER_FILES WHERE REVIT_SERVER_PATH = 'S" + sName.ToUpper() + ".RVT'"));
                Assert.True(File.Exists(Path.Combine(Server.Root, "vault", iFile + "_S" + sName.ToUpper() + ".RVT")));
            }
        }

        [Fact]
        public void SaveIntoTheVaultRecordsNothingWhenTheUploadOrTheVaultCopyFails()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                string sName = "", sURL = "", sErr = "", sPath = "";
                int iEncrypted = 0, iFile = 0;
                bool bVaultDoc = false;
                DataSet oDs = null;
                // Login is called directly so the session exists before a cRevitServer shares it.
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.Login(ref sName));
                cRevitServer oServer = ServerOf(oRevit);
                // The copy to the temp folder fails.
                Environment.SetEnvironmentVariable("TEMP", sTmp + "/notemp");
                // With TEMP pointing at a missing folder, the copy to the temp folder fails and
                // UploadFile returns -1. TEMP is put back on the next line.
                Assert.Equal(-1, oServer.UploadFile(sCentral, ref sURL, ref iEncrypted, ref sErr));
                Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
                // The first chunk is refused (no server to send it to).
                object oUrl = Server.Sql("SELECT SERVER_URL FROM SERVER_MST WHERE SERVER_ID = 1");
                Server.Sql("UPDATE SERVER_MST SET SERVER_URL = '' WHERE SERVER_ID = 1");
                // The finally block puts the saved URL back even if the assertion fails, so later
                // tests can upload.
                try { Assert.Equal(-1, oServer.UploadFile(sCentral, ref sURL, ref iEncrypted, ref sErr)); }
                finally { Server.Sql("UPDATE SERVER_MST SET SERVER_URL = '" + oUrl + "' WHERE SERVER_ID = 1"); }
                // The vault copy fails: the model's name is as long as a file name can be, and the vault file's name
                // (<file id>_<name>) is longer.
                string sLong = "VC" + iFileId + new string('X', 242);
                oDlg.Answer("frmAddCentralFile", SaveScreen("VC-" + iFileId));
                oRevit.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, Model(sTmp + "/" + sLong + ".rvt"));
                Assert.Contains(oDlg.Texts, t => t.Contains("too long"));
                // The failed vault copy leaves no FILE_INDEX row.
                Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM FILE_INDEX WHERE ORIGINAL_F_NAME LIKE 'VC" + iFileId + "%'"));
                // No file id can be drawn.
                oDlg.Answer("frmAddCentralFile", SaveScreen("NC-" + iFileId));
                // With the counter at int.MaxValue, no file id can be drawn.
                FileCounterAtItsEnd(() => oRevit.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, Model(sTmp + "/nocounter" + iFileId + "/NC" + iFileId + ".rvt")));
                // The failed save leaves no DOC_INFO row.
                Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM DOC_INFO WHERE DOC_NO = 'NC-" + iFileId + "'"));
            }
        }

        [Fact]
        public void UpdateFileInfoRecordsACentralModel()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                string sErr = "", sPath = Path.Combine(sFolder, "other.rvt");
                // rvt_a records other.rvt as the document's central model file name.
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.UpdateFileInfo(iFileId, "rvt_a", sPath, true, ref sErr));
                Assert.Equal("other.rvt", Server.Sql("SELECT FI.ORIGINAL_F_NAME FROM FILE_INDEX FI INNER JOIN DOC_INFO DI ON DI.FILE_ID = FI.FILE_ID WHERE FI.IS_REVIT_CENTRALFILE = 1 AND DI.IDOC_ID = " + iFileId).ToString());
                // Without a new file id the document keeps its file.
                object oFile = Server.Sql("SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + iFileId);
                // With the counter at its end, UpdateFileInfo fails.
                FileCounterAtItsEnd(() => Assert.Equal(CEnumerator.ReturnCode.Failure, oRevit.UpdateFileInfo(iFileId, "rvt_a", sPath, true, ref sErr)));
                Assert.Equal(oFile, Server.Sql("SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + iFileId));
            }
        }

        [Fact]
        public void LinksOutsideTheVaultAreListed()
        {
            // Dialogs is given this form name, so it records the form's caption and closes it.
            using (Dialogs oDlg = new Dialogs("frmRevitExternalLinks"))
            {
                cRevit oRevit = Revit(oDlg);
                string sErr = "";
                // One link is outside the vault, so the check fails and the list of external links
                // is shown.
                Assert.Equal(CEnumerator.ReturnCode.Failure, oRevit.ValidateExternalLinksRevitDocument(new List<string> { sCentral, sTmp + "/nowhere.rvt" }, ref sErr));
                Assert.Contains("External links", oDlg.Texts);
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.ValidateExternalLinksRevitDocument(new List<string> { sCentral }, ref sErr));
                cRevitServer oServer = ServerOf(oRevit);
                Assert.Equal(CEnumerator.ReturnCode.Failure, oServer.ValidateExternalLinksRevitDocument(new List<string> { sTmp + "/nowhere.rvt" }, ref sErr));
                // Both failing checks, the client's and the server's, showed the links form, so
                // its caption is recorded twice.
                Assert.Equal(2, oDlg.Texts.Count(t => t == "External links"));
            }
        }

        [Fact]
        public void AccessListIsForBimAdminsOnly()
        {
            using (Dialogs oDlg = new Dialogs("frmUserAccessList"))
            {
                string sErr = "";
                // rvt_a is in BIMADMIN, so the access list form opens. Dialogs records its caption
                // and closes it.
                Assert.Equal(1, Revit(oDlg).ShowUserDetails(sCentral, ref sErr));
                Assert.Contains("User access list", oDlg.Texts);
            }
            // A second Dialogs signs rvt_b in, because the first one was disposed along with its
            // answers.
            using (Dialogs oDlg = new Dialogs())
            {
                string sErr = "";
                Assert.Equal(-1, Revit(oDlg, "rvt_b").ShowUserDetails(sCentral, ref sErr));
                Assert.Equal("You are not authorized to view the details", sErr);
            }
        }

        [Fact]
        public void ServerCollaborateCopiesTheCentralModel()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                string sErr = "", sCopy = sTmp + "/rsn-copy" + iFileId + ".rvt";
                oDlg.SignIn("rvt_a", "rvt").Answer("DialogForm", SaveAs(sCopy));
                // The server client is not given a session, so it connects through the settings
                // file and signs in itself.
                cRevitServer oServer = new cRevitServer { CLientDllPath = Server.ConfigPath };
                Assert.Equal(1, oServer.CollaborateFromRevit(sCentral, "rvt_a", ref sErr));
                Assert.True(File.Exists(sCopy));
                // The copy is recorded as the only local copy of the model.
                Assert.Equal(sCopy, Server.Sql("SELECT LOCAL_FILE_PATH FROM REVIT_LATEST_FILES WHERE FILE_ID = " + iFileId));
            }
        }

        [Fact]
        public void OpeningModelsFromTheVault()
        {
            string sLocal = sTmp + "/open" + iFileId + ".rvt";
            using (Dialogs oDlg = new Dialogs().Yes())
            {
                // The Open dialog gets the central model and the Save dialog gets sLocal.
                oDlg.Answer("DialogForm", Pick(() => sCentral, sLocal));
                cRevit oRevit = Revit(oDlg);
                string sErr = "", sPath = "", sCentralOut = "", sLocalOut = "";
                // A central model is opened to a local copy: the copy is recorded, the host then saves its model there.
                Assert.True(oRevit.OpenFromRevit("", sFolder, ref sErr) == CEnumerator.ReturnCode.Success, sErr);
                Assert.Equal(sCentral, Server.Sql("SELECT CENTRAL_FILE_PATH FROM REVIT_LATEST_FILES WHERE SAVED_BY = 'rvt_a' AND FILE_ID = " + iFileId + " AND LOCAL_FILE_PATH = '" + sLocal + "'").ToString());
                // The host made that local copy: the check-out replaces it with a new one.
                Model(sLocal);
                // The check-out returns the local path, the central path and the local path again.
                Assert.True(oRevit.OpenCheckoutFromRevit(ref sPath, sFolder, ref sCentralOut, ref sLocalOut, ref sErr) == CEnumerator.ReturnCode.Success, sErr);
                Assert.Equal(new[] { sLocal, sCentral, sLocal }, new[] { sPath, sCentralOut, sLocalOut });
                // The code asks whether to replace the local copy, and Yes() clicks Yes.
                Assert.Contains("There is a local file [" + sLocal + "] available and it may be newer. Do you want to replace the existing file?", oDlg.Texts);
                // Two rows with that local path are left: one from the open and one from the
                // check-out.
                Assert.Equal(2L, Server.Sql("SELECT COUNT(*) FROM REVIT_LATEST_FILES WHERE FILE_ID = " + iFileId + " AND LOCAL_FILE_PATH = '" + sLocal + "'"));
                // The server's open starts a model that is not central as it is.
                sPath = PlainModel(0);
                cRevitServer oServer = ServerOf(oRevit);
                // The server opens a model that is not central as it is, so its central output is
                // the model's own path.
                Assert.True(oServer.OpenCheckoutFromRevit(ref sPath, "", ref sCentralOut, ref sLocalOut, ref sErr) == CEnumerator.ReturnCode.Success, sErr);
                Assert.Equal(Path.Combine(sFolder, "PLAIN" + iFileId + ".RVT"), sCentralOut);
            }
        }

        [Fact]
        public void CollaborateFromRevitReopensTheLocalCopy()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                string sErr = "", sLocal = Model(sTmp + "/reopen" + iFileId + ".rvt");
                Record(sLocal, "rvt_a");
                Directory.CreateDirectory(Path.Combine(sFolder, "TOWER" + iFileId + "_backup"));
                // The central model is made read-only first, so the assertion below shows that
                // CollaborateFromRevit cleared the flag.
                File.SetAttributes(sCentral, FileAttributes.ReadOnly);
                Assert.True(oRevit.CollaborateFromRevit(sCentral, "rvt_a", ref sErr) == 1, sErr + string.Join("|", oDlg.Texts));
                Assert.False(File.GetAttributes(sCentral).HasFlag(FileAttributes.ReadOnly));
            }
        }

        [Fact]
        public void SavingAsRecordsTheLocalCopy()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                cRevit oRevit = Revit(oDlg);
                string sErr = "", sPath = sCentral;
                // A save-as to a path outside the vault succeeds and is recorded as a local copy
                // of the central model.
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.RevitDocumentSavedAs(sTmp + "/savedas" + iFileId + ".rvt", sCentral, ref sErr));
                // A save-as into the vault folder is refused with the message below.
                Assert.Equal(CEnumerator.ReturnCode.Failure, oRevit.RevitDocumentSavedAs(Path.Combine(sFolder, "copy.rvt"), sCentral, ref sErr));
                Assert.Equal("File cannot be saved to Wrench Drive", sErr);
                cRevitServer oServer = ServerOf(oRevit);
                Assert.Equal(CEnumerator.ReturnCode.Success, oServer.RevitDocumentSavedAs(sTmp + "/savedas2" + iFileId + ".rvt", sCentral, ref sErr));
                // Both save-as calls, the client's and the server's, are counted through the
                // savedas path prefix.
                Assert.Equal(2L, Server.Sql("SELECT COUNT(*) FROM REVIT_LATEST_FILES WHERE SAVED_BY = 'rvt_a' AND LOCAL_FILE_PATH LIKE '" + sTmp + "/savedas%' AND FILE_ID = " + iFileId));
                // Saving the model in place opens it up; after the synchronise its backup folder holds the status file.
                File.SetAttributes(sCentral, FileAttributes.ReadOnly);
                // SaveRevitFile clears the read-only flag set just above.
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.SaveRevitFile(ref sPath, ref sErr));
                Assert.False(File.GetAttributes(sCentral).HasFlag(FileAttributes.ReadOnly));
                // The backup folder is created after the save, so the synchronise has a folder to
                // write its status file into.
                string sBackup = Directory.CreateDirectory(Path.Combine(sFolder, "TOWER" + iFileId + "_backup")).FullName;
                // A return of 1 is success. The synchronise writes WrenchRevitStatus.txt into the
                // backup folder.
                Assert.Equal(1, oRevit.RevitDocumentSynchronizedWithCentral(sCentral, ref sErr));
                Assert.True(File.Exists(Path.Combine(sBackup, "WrenchRevitStatus.txt")));
            }
        }

        [Fact]
        public void ServerSynchronizeUploadsAVersion()
        {
            using (Dialogs oDlg = new Dialogs())
            {
                // The Revit server path ends in TOWER<id>.RVT, which the REVIT_SERVER_FILES row
                // inserted next ties to the file id. The local copy is named Tower.rvt.
                string sErr = "", sRsn = "RSN://srv/proj/TOWER" + iFileId + ".RVT", sLocal = Model(sTmp + "/rsn" + iFileId + "/Tower.rvt");
                Server.Sql(string.Format("INSERT INTO REVIT_SERVER_FILES (FILE_ID, REVIT_SERVER_PATH) VALUES ({0}, 'TOWER{0}.RVT')", iFileId));
                oDlg.SignIn("rvt_a", "rvt");
                cRevitServer oServer = new cRevitServer { CLientDllPath = Server.ConfigPath };
                bool bCancel = false, bFromVault = false, bIsSync = false;
                // The server client connects and signs in through the settings file, answered by
                // the SignIn registered above.
                Assert.True(oServer.RevitDocumentSynchronizingWithCentral(sRsn, sLocal, ref bCancel, ref bFromVault, ref bIsSync, ref sErr) == CEnumerator.ReturnCode.Success, sErr);
                Assert.False(bCancel);
                // After the synchronise the host versions the model on a worker thread.
                oServer.CreateAsyncVersion(new VersionDetails { CentralFilePath = sRsn, FilePath = sLocal, LocalFilePath = sLocal, FileId = iFileId, DocumentId = iFileId });
                Assert.Equal(1, Server.Sql("SELECT VERSION_NO FROM DOC_INFO WHERE IDOC_ID = " + iFileId));
                // The vault file is named <id>_Tower.RVT after the local copy, with an upper-case
                // extension, and stored under the vault folder with a backslash.
                Assert.Equal(Path.Combine(Server.Root, "vault") + "\\" + iFileId + "_Tower.RVT", Server.Sql("SELECT VAULT_PATH FROM FILE_INDEX WHERE FILE_ID = " + iFileId).ToString());
                Assert.True(File.Exists(Path.Combine(Server.Root, "vault", iFileId + "_Tower.RVT")));
                // The version also leaves an alert row for the local file, with status 0.
                Assert.Equal(0, Server.Sql("SELECT ALERT_STATUS FROM REVIT_SYNCHRONIZATION_ALERT WHERE ALERT_ON IS NOT NULL AND LOCAL_FILE_NAME = '" + sLocal + "' AND CENTRAL_FILE_ID = " + iFileId));
                // The session has ended: the server's copy signs the user in again.
                Server.Sql("DELETE FROM USER_SESSION WHERE TOKEN = '" + ((Shared.Tools)oServer.ToolsObject).sToken + "'");
                // CopyFile still returns 1 and writes the copy after the session has ended.
                Assert.Equal(1, oServer.CopyFile(sLocal, sLocal + ".copy", ref sErr));
                Assert.True(File.Exists(sLocal + ".copy"));
            }
        }
    }
}
