/*
 * Integration tests for the GarraVo document screens: each test seeds database rows and vault
 * files through Level, opens a screen through a client call or its constructor, and drives it with
 * reflection on its private handlers and fields. A Dialogs wrapper handles the modal windows and
 * collects the texts of message boxes so tests can assert on them. Keys made by Level are recorded
 * in the instance and dropped in Dispose, and Drop also runs before each insert so rows left by an
 * earlier aborted run do not collide.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>The screens' jobs, driven through their handlers: frmOpen, frmDocGenealogy, frmDocumentList, frmDownloadManager.</summary>
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// Keys registered by Level. xUnit builds a new instance for each test, so this list only
        /// holds that test's keys until Dispose.
        /// </summary>
        private readonly List<int> lKeys = new List<int>();

        /// <summary>Removes the levels and documents the test made.</summary>
        public void Dispose()
        {
            foreach (int iKey in lKeys) Drop(iKey);
        }

        private static void Drop(int viKey)
        {
            // One key serves as level, document and file id (Level uses viKey for all three), so a
            // single value clears every row a Level call can add, across all six tables.
            Server.Sql($"DELETE FROM DOC_INFO_LINKS WHERE IDOC_ID = {viKey}; DELETE FROM DOC_INFO WHERE IDOC_ID = {viKey}; DELETE FROM FILE_INDEX WHERE FILE_ID = {viKey}; " +
                $"DELETE FROM DP_LEVEL_DOC WHERE GENO_KEY = {viKey}; DELETE FROM SEC_GENEALOGY_USER WHERE GENO_KEY = {viKey}; DELETE FROM GENEALOGY WHERE GENO_KEY = {viKey};");
        }

        #region Helpers
        /// <summary>A document level (admin has every right on it) holding one document whose file is in the vault.</summary>
        private void Level(int viKey, string vsCode, int viParent, string vsFileName)
        {
            // Clearing first makes the inserts below repeatable even if a previous run stopped
            // before Dispose.
            Drop(viKey);
            lKeys.Add(viKey);
            Server.Sql($"INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, LEVEL_CODE, LEVEL_DESCRIPTION) VALUES ({viKey}, {viParent}, 0, 1, '{vsCode}', '{vsCode}'); " +
                $"INSERT INTO DP_LEVEL_DOC (GENO_KEY) VALUES ({viKey}); " +
                $"INSERT INTO SEC_GENEALOGY_USER (LOGIN_NAME, GENO_KEY, OBJECT_TYPE, CAN_VIEW, CAN_ADD, CAN_EDIT, CAN_COPY) VALUES ('admin', {viKey}, 0, 1, 1, 1, 1);");
            // A null file name leaves a level with no document, used as an empty placeholder or as
            // a plain tree node.
            if (vsFileName == null) return;
            string sVault = Path.Combine(Server.Root, "vault", vsFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(sVault));
            // The content "file <key>" is what the tests read back to prove a copy came from the
            // right vault file.
            File.WriteAllText(sVault, "file " + viKey);
            // FILE_TYPE is the upper-cased extension with its dot, e.g. "T-9710.dwg" gives ".DWG";
            // DOC_NO becomes "D-<key>", the text the obsolete-document message lists.
            Server.Sql($"INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE) VALUES ({viKey}, '{sVault}', 1, '{vsFileName}', '{Path.GetExtension(vsFileName).ToUpper()}'); " +
                $"INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, DOC_DESCRIPTION, FILE_ID, GENO_KEY) VALUES ({viKey}, 'D-{viKey}', 'Document {viKey}', {viKey}, {viKey});");
        }

        private static object Call(object voTarget, string vsMethod, params object[] voArgs)
        {
            // Reaches private handlers by name. A missing name makes GetMethod return null and
            // fails here; exceptions thrown inside the handler come back wrapped in
            // TargetInvocationException.
            return voTarget.GetType().GetMethod(vsMethod, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(voTarget, voArgs);
        }

        private static T Field<T>(object voTarget, string vsField)
        {
            // The cast throws if the field's runtime type is not T, so callers must name the exact
            // control type.
            return (T)voTarget.GetType().GetField(vsField, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(voTarget);
        }

        /// <summary>Every node of the tree, parents before their children.</summary>
        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection voNodes)
        {
            // Depth-first pre-order: each node is yielded before recursing into its children.
            foreach (TreeNode oNode in voNodes)
            {
                yield return oNode;
                foreach (TreeNode oChild in Nodes(oNode.Nodes)) yield return oChild;
            }
        }

        /// <summary>Clicks the level viKey in frmOpen's tree.</summary>
        private static void ClickLevel(Form voOpen, int viKey)
        {
            object oTree = Field<object>(voOpen, "xtlDirectories");
            TreeView oTv = Field<TreeView>(oTree, "oTv");
            // Matches on the TreeListNode kept in each node's Tag, compared as strings; if no key
            // matches, FirstOrDefault gives null and no node is selected.
            oTv.SelectedNode = Nodes(oTv.Nodes).FirstOrDefault(n => ((DevExpress.XtraTreeList.Nodes.TreeListNode)n.Tag)["GENO_KEy"].ToString() == viKey.ToString());
            // The click carries zero coordinates, so the handler must act on the selection set
            // just above rather than on the click position.
            Call(voOpen, "xtlDirectories_MouseClick", oTree, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        /// <summary>Runs vDrive once on the dialog of that type when it shows, outside the timer's tick, so that
        /// the message boxes it opens are closed too.</summary>
        private static Dialogs Once(Dialogs voDialogs, string vsForm, Action<Form> vDrive)
        {
            bool bDone = false;
            // bDone is captured by the callback, so later shows of the same form are ignored;
            // BeginInvoke posts vDrive to the form's message queue so it runs after this callback
            // returns.
            return voDialogs.Answer(vsForm, f => { if (bDone) return; bDone = true; f.BeginInvoke((MethodInvoker)(() => vDrive(f))); });
        }
        #endregion

        [Fact]
        public void OpenCopiesTheDocumentOfALevelAndItsLinkedFilesAndNamesTheObsoleteOnes()
        {
            // 9710 is the document to open; 9711 and 9712 become its linked files.
            Level(9710, "T9710", 3, "T-9710.dwg");
            Level(9711, "T9711", 3, "X-9711.dwg");
            Level(9712, "T9712", 3, "X-9712.dwg");
            // Only 9712 gets DOC_STATUS 4, and only D-9712 is expected in the obsolete message
            // below; both links are at revision 0.
            Server.Sql("UPDATE DOC_INFO SET DOC_STATUS = 4 WHERE IDOC_ID = 9712; INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID) VALUES (9710, 0, 9711), (9710, 0, 9712);");
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            string sFile = "";
            int iDoc = 0;
            DataSet oDs = null;
            // Picks level 9710 in the tree and presses Open once the dialog appears.
            using (Dialogs oDlg = Once(new Dialogs(), "frmOpen", f => { ClickLevel(f, 9710); ((Button)f.Controls["btnOpen"]).PerformClick(); }))
            {
                oCad.OpenFile(ref sFile, ref iDoc, CEnumerator.Application_Name.Autocad, CEnumerator.OperationMode.View, CEnumerator.ButtonOption.Open, ref oDs);
                // AutoCAD, which clears the xref paths in the copy, is reached through COM: Mono has none.
                Assert.Equal(new[] { "The following linked documents are obsolete:" + Environment.NewLine + "D-9712", "Failed to reset the path" }, oDlg.Texts);
            }
            Assert.Equal(9710, iDoc);
            // Copies land in WRENCHTEMP under the system temp folder.
            string sFolder = Path.Combine(Path.GetTempPath(), "WRENCHTEMP");
            // Backslashes are turned into slashes so the comparison holds where Path.Combine uses
            // '/'.
            Assert.Equal(Path.Combine(sFolder, "T-9710.dwg"), sFile.Replace('\\', '/'));
            // Each copy must hold its own vault content, so the main file and both linked files,
            // obsolete one included, were all copied.
            Assert.Equal(new[] { "file 9710", "file 9711", "file 9712" }, new[] { "T-9710.dwg", "X-9711.dwg", "X-9712.dwg" }.Select(s => File.ReadAllText(Path.Combine(sFolder, s))));
        }

        [Fact]
        public void SelectRefusesThePlaceholderAndReturnsThePickedDocument()
        {
            Level(9702, "T9702", 3, "T-9702.docx");
            // No file: selecting this level gives the placeholder that must be refused.
            Level(9703, "T9703", 3, null);
            // Built directly with the config path instead of SignedIn; sign-in goes through the
            // Dialogs chain instead.
            cMsExcelWord oWord = new cMsExcelWord { CLientDllPath = Server.ConfigPath };
            string sFile = "";
            int iDoc = 0;
            DataSet oDs = null;
            using (Dialogs oDlg = Once(new Dialogs().SignIn(), "frmOpen", f =>
            {
                // The first double-click lands on the placeholder and must raise the message
                // asserted below; the second picks the real document and closes the selection.
                ClickLevel(f, 9703);
                Call(f, "gridView1_DoubleClick", null, EventArgs.Empty);
                ClickLevel(f, 9702);
                Call(f, "gridView1_DoubleClick", null, EventArgs.Empty);
            }))
            {
                oWord.OpenFile(ref sFile, ref iDoc, CEnumerator.Application_Name.MSWord, CEnumerator.OperationMode.View, CEnumerator.ButtonOption.Select, ref oDs);
                Assert.Contains("The selected document deoesnot exists.", oDlg.Texts);
            }
            // Only the second pick reaches the result, so the refused placeholder adds no row.
            Assert.Single(oDs.Tables[0].Rows);
            Assert.Equal("9702", oDs.Tables[0].Rows[0]["IDOC_ID"].ToString());
        }

        [Fact]
        public void TheCheckOutScreenTargetsTheUsersCheckOutFolder()
        {
            Shared.Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            using (Dialogs oDlg = new Dialogs())
            using (frmOpen oForm = new frmOpen(ref oTools, 1))
            {
                oForm.Show();
                // admin has no DEFAULT_CHECK_OUT_PATH: the folder of the running program.
                Assert.Equal(Application.StartupPath, Field<TextBox>(oForm, "txtTargetPath").Text);
                // Opening the screen must raise no message box.
                Assert.Empty(oDlg.Texts);
            }
        }

        [Fact]
        public void ShowDocGenoKeysReturnsThePickedLevel()
        {
            Level(9704, "T9704", 3, null);
            Shared.Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            string sKey = "", sLevels = "";
            using (Once(new Dialogs(), "frmDocGenealogy", f =>
            {
                TreeView oTv = Field<TreeView>(f, "tvGenealogy");
                // Genealogy nodes are named by their key as a string.
                oTv.SelectedNode = Nodes(oTv.Nodes).FirstOrDefault(n => n.Name == "9704");
                Field<Button>(f, "btnOK").PerformClick();
            }))
                oTools.oIShowObj.ShowDocGenoKeys(ref oTools, ref sKey, ref sLevels);
            Assert.Equal("9704", sKey);
            // The path joins level codes from the top with "-->", the parent key 3 appearing as
            // GENERAL.
            Assert.Equal("GENERAL-->T9704", sLevels);
        }

        [Fact]
        public void GenealogyButtonShowsEveryLevelOnceUnderItsParent()
        {
            // A child whose code sorts before its parent's, and levels beside the documents root key 4.
            Level(9705, "Z9705", 3, null);
            // A9706 sorts before its parent Z9705, so a list built by code order meets the child
            // first.
            Level(9706, "A9706", 9705, null);
            Level(9707, "T9707", 3, null);
            Shared.Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            frmAddCentralFile oForm = new frmAddCentralFile(false, "", ref oTools);
            string[] asKeys = null;
            using (Once(new Dialogs(), "frmDocGenealogy", f =>
            {
                TreeView oTv = Field<TreeView>(f, "tvGenealogy");
                asKeys = Nodes(oTv.Nodes).Select(n => n.Name).ToArray();
                oTv.SelectedNode = Nodes(oTv.Nodes).FirstOrDefault(n => n.Name == "9706");
                Call(f, "tvGenealogy_DoubleClick", null, EventArgs.Empty);
            }))
                Call(oForm, "btnGenealogy_Click", null, EventArgs.Empty);
            // The child must appear exactly once, however it is ordered against its parent.
            Assert.Single(asKeys, "9706");
            Assert.Contains("9707", asKeys);
            // The double-click both accepts the pick and fills the path back into the calling
            // form.
            Assert.Equal("GENERAL-->Z9705-->A9706", Field<TextBox>(oForm, "txtGenealogy").Text);
        }

        [Fact]
        public void DocumentListShowsTheDocumentsGiven()
        {
            // No tools object is needed just to display the given rows.
            Shared.Tools oTools = null;
            DataSet oDs = new DataSet();
            oDs.Tables.Add().Columns.AddRange(new[] { new DataColumn("IDOC_ID"), new DataColumn("DOC_NO"), new DataColumn("REVISION_NO") });
            oDs.Tables[0].Rows.Add("1", "D-1", "0");
            oDs.Tables[0].Rows.Add("2", "D-2", "0");
            using (frmDocumentList oForm = new frmDocumentList(ref oTools, oDs))
            {
                oForm.Show();
                DataGridView oDgv = Field<DataGridView>(Field<object>(oForm, "gcDocuemntList"), "oDgv");
                // The first visible cell holds DOC_NO, so each row must show its document number
                // in the order given.
                Assert.Equal(new[] { "D-1", "D-2" }, oDgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().First(c => c.Visible).Value.ToString()));
            }
        }

        [Fact]
        public void DownloadManagerCopiesTheJobsAndWatchesTheCheckedOutFile()
        {
            Level(9708, "T9708", 3, "T-9708.dwg");
            Shared.Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            // A fresh per-run folder keeps the watcher XML and copies apart from other runs.
            oTools.LocalUserAppDataPath = Path.Combine(Path.GetTempPath(), "garravo-dm-" + Guid.NewGuid().ToString("N"));
            // The out folder is not created here, so the download has to make it before writing.
            string sClient = Path.Combine(oTools.LocalUserAppDataPath, "out", "T-9708.dwg");
            Directory.CreateDirectory(oTools.LocalUserAppDataPath);
            DataSet oJobs = new DataSet();
            oJobs.Tables.Add().Columns.AddRange(new[] { new DataColumn("FILE_OPERATION_TYPE"), new DataColumn("TO_BE_WATCHED"), new DataColumn("CLIENT_FILE_PATH"),
                new DataColumn("ORIGINAL_F_NAME"), new DataColumn("FILE_ID") });
            oJobs.Tables[0].Rows.Add("1", "1", sClient, "T-9708.dwg", "9708");
            string sXml = Path.Combine(oTools.LocalUserAppDataPath, "WrenchFileWatcher.xml");
            using (frmDownloadManager oForm = new frmDownloadManager(ref oTools))
            {
                oForm.Show();
                oForm.startDownload(oJobs, ref oTools);
                // Polls for up to about 5 seconds (100 × 50 ms), pumping messages so the form's
                // work can advance, until the watcher XML appears.
                for (int i = 0; i < 100 && !File.Exists(sXml); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            }
            Assert.Equal("file 9708", File.ReadAllText(sClient));
            DataSet oWatched = new DataSet();
            oWatched.ReadXml(sXml);
            // The checked-out file is recorded in the FILE_INFO table of the watcher XML under its
            // client path.
            Assert.Equal(sClient, oWatched.Tables["FILE_INFO"].Rows[0]["CHECKOUT_PATH"]);
        }
    }
}
