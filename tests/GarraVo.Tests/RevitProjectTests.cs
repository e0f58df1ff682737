/*
 * Runs a Revit central model through the sign-in, save, open and synchronise steps for order 1717
 * (PRJ-17), and checks the paths and rows that result. The constructor seeds the user, order,
 * resource, genealogy rights and shared-drive folder. AddWithProject and Choose register answers
 * with Dialogs, so the timer fills in frmAddCentralFile and its pickers when the code under test
 * opens them. Each test then calls cRevit and reads the outcome back through Server.Sql. Answers
 * must be registered before the call that opens the form, because that call blocks until the form
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace GarraVo.Tests
{
    /// <summary>
    /// A central model saved through frmAddCentralFile with a project picked whose models have a fixed shared-drive
    /// folder (W:\PRJ17), then opened, synchronised and saved again under its name. User rvp_a is the project's
    /// resource with edit rights on the genealogy; a model is a file holding "exit 0" with the execute bit (see RevitTests).
    /// </summary>
    public class RevitProjectTests
    {
        /// <summary>
        /// Static, so every test of the class shares one folder. The GUID makes it new on each run.
        /// </summary>
        private static readonly string sTmp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "garravo-rvp-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Each insert
        /// uses ON CONFLICT DO NOTHING or WHERE NOT EXISTS, so repeated runs leave one row each.
        /// </summary>
        public RevitProjectTests()
        {
            Server.Sql(@"INSERT INTO USER_MSTR (USER_ID, LOGIN_NAME, PASSWORD, USER_NAME, ENABLE_PROJ_SECURITY) VALUES (1717, 'rvp_a', 'rvp', 'Revit project A', 1) ON CONFLICT DO NOTHING;
                INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO, ORDER_DESCRIPTION, REV_SERIES_ID) VALUES (1717, 'PRJ-17', 'Fixed folder project', 1) ON CONFLICT DO NOTHING;
                INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) VALUES (1717, 'rvp_a') ON CONFLICT DO NOTHING;
                INSERT INTO SEC_GENEALOGY_USER (LOGIN_NAME, GENO_KEY, OBJECT_TYPE, CAN_VIEW, CAN_ADD, CAN_EDIT, CAN_COPY) VALUES ('rvp_a', 3, 0, 1, 1, 1, 1) ON CONFLICT DO NOTHING;
                INSERT INTO CONFIG_WRENCH_DRIVE (ORDER_ID, ROOT_PATH, PATH_CREATION_TYPE) SELECT 1717, 'W:\PRJ17', 1 WHERE NOT EXISTS (SELECT 1 FROM CONFIG_WRENCH_DRIVE WHERE ORDER_ID = 1717);
                INSERT INTO WRENCH_DRIVE_PATH_STATIC (PATH_ID, GENO_KEY, ORDER_ID, STATIC_PATH) VALUES (1717, 3, 1717, 'W:\PRJ17') ON CONFLICT DO NOTHING");
            // TEMP is set back to the system temp folder, because RevitTests points it at a
            // missing folder for one of its checks.
            Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
        }

        /// <summary>The user picks the row shown as vsText in the picker and confirms.</summary>
        private static Action<Form> Choose(string vsText)
        {
            return f =>
            {
                ListBox oList = (ListBox)f.Controls["lstRows"];
                // GetItemText matches on the text the list shows. If nothing matches, FindIndex
                // gives -1, which clears the selection, and OK is still clicked.
                oList.SelectedIndex = oList.Items.Cast<object>().ToList().FindIndex(o => oList.GetItemText(o) == vsText);
                ((Button)f.Controls["btnOK"]).PerformClick();
            };
        }

        /// <summary>Fills the add screen (genealogy viGenoKey), does vBefore, picks project PRJ-17 and confirms.</summary>
        private static void AddWithProject(Dialogs voDlg, string vsDocNo, int viGenoKey = 3, Action<Form> vBefore = null)
        {
            // The timer ticks every 50 ms and would call this answer again while the form stays
            // open. bBusy lets each showing be filled only once. The finally block clears it, so
            // the form can be filled again if it is shown again.
            bool bBusy = false;
            // Answer replaces an earlier answer for the same form name, so a second AddWithProject
            // call takes the place of the first.
            voDlg.Answer("frmSelectProject", Choose("PRJ-17")).Answer("frmAddCentralFile", f =>
            {
                if (bBusy) return;
                bBusy = true;
                // Find with true also searches controls inside containers.
                f.Controls.Find("txtDocNo", true)[0].Text = vsDocNo;
                f.Controls.Find("txtGenealogy", true)[0].Text = "DOCUMENTS-->GENERAL";
                f.Controls.Find("txtNoOfSheets", true)[0].Text = "1";
                f.Controls.Find("txtSheetNo", true)[0].Text = "1";
                // The genealogy id is a private field that the picker would normally set. Typing
                // the name into the text box does not set it, so it is written by reflection.
                f.GetType().GetField("iSelectedGenId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, viGenoKey);
                // Clicked from the form's own loop: the pickers are answered by the timer, whose tick this is.
                f.BeginInvoke((Action)(() =>
                {
                    // The finally block closes the form even if a click throws, so the call under
                    // test that opened it can return.
                    try
                    {
                        if (vBefore != null) vBefore(f);
                        ((Button)f.Controls.Find("btnProject", true)[0]).PerformClick();
                        ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    }
                    finally
                    {
                        // If the form is still visible after OK, the save was refused. Closing it
                        // lets the call under test go on.
                        if (f.Visible) f.Close();
                        bBusy = false;
                    }
                }));
            });
        }

        // Answers an Open dialog with vsOpen, a Save dialog with vsSave (as RevitTests.Pick).
        private static Action<Form> Pick(string vsOpen, string vsSave)
        {
            return f =>
            {
                Func<Control, IEnumerable<Control>> oAll = null;
                // oAll is declared as null first so that the lambda can call itself. It yields
                // every control inside f, depth first.
                oAll = c => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(oAll(k)));
                Control[] aoAll = oAll(f).ToArray();
                // The "&" of a mnemonic is removed before the caption is compared. The first Save
                // or Open button tells which kind of dialog this is.
                Button oButton = aoAll.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                // The type is compared exactly, so a ComboBox subclass is skipped. The editable
                // DropDown box is taken to be the file-name box.
                aoAll.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = oButton.Text.Replace("&", "") == "Open" ? vsOpen : vsSave;
                oButton.PerformClick();
            };
        }

        [Fact]
        public void CentralModelOfAFixedFolderProject()
        {
            // Six hex digits of a GUID make the name new on each run. The later duplicate-name
            // check depends on the first save using a name not seen before.
            string sName = "TWR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string sLocal = RevitTests.Model(Path.Combine(sTmp, sName + ".rvt")), sCopy = Path.Combine(sTmp, "copy-" + sName + ".rvt");
            // Yes() makes the timer click Yes on yes/no boxes. Their text is still recorded.
            using (Dialogs oDlg = new Dialogs().Yes())
            {
                AddWithProject(oDlg, "DOC-" + sName);
                oDlg.SignIn("rvp_a", "rvp");
                cRevit oRevit = new cRevit { CLientDllPath = Server.ConfigPath };
                int iFile = 0;
                string sPath = "", sErr = "";
                System.Data.DataSet oDs = null;
                bool bVaultDoc = false;
                // The model keeps its file name and is placed under the project's fixed folder.
                // For example, TWRAB12CD.rvt becomes W:\PRJ17\TWRAB12CD.rvt.
                Assert.True(oRevit.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, sLocal) == CEnumerator.ReturnCode.Success, sErr);
                Assert.Equal(@"W:\PRJ17\" + sName + ".rvt", sPath);
                string sVault = (string)Server.Sql("SELECT VAULT_PATH FROM FILE_INDEX WHERE FILE_ID = " + iFile);
                // ORDER_ID 1717 shows that the project picked in the form was stored on the
                // document.
                Assert.Equal(1717, Server.Sql("SELECT ORDER_ID FROM DOC_INFO WHERE FILE_ID = " + iFile));
                // The model is routed to the user.
                Server.Sql(string.Format(@"INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE) SELECT {0}, IDOC_ID, 'DOC' FROM DOC_INFO WHERE FILE_ID = {1};
                    INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, RUN_ID, SENT_BY, SENT_TO) VALUES ({0}, {0}, 'admin', 'rvp_a')", iFile + 17000, iFile));
                // The vault path is stored with backslashes, so they are turned into slashes for
                // chmod. The routing rows inserted just above use iFile + 17000 as their id. The
                // execute bit is what lets Mono open the model.
                Process.Start("chmod", "+x " + sVault.Replace('\\', '/')).WaitForExit();
                // File dialogs appear as forms of type DialogForm. An Open dialog gets the vault
                // path and a Save dialog gets sCopy.
                oDlg.Answer("DialogForm", Pick(sVault, sCopy));
                // Opened from the shared drive: the model is found in the user's workspace and a local copy is recorded.
                Assert.True(oRevit.OpenFromRevit("", "", ref sErr) == CEnumerator.ReturnCode.Success, sErr);
                Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM REVIT_LATEST_FILES WHERE SAVED_BY = 'rvp_a' AND FILE_ID = " + iFile + " AND LOCAL_FILE_PATH = '" + sCopy + "'"));
                bool bCancel = false, bFromVault = false, bIsSync = false;
                Assert.True(oRevit.RevitDocumentSynchronizingWithCentral(sVault, sCopy, ref bCancel, ref bFromVault, ref bIsSync, ref sErr) == CEnumerator.ReturnCode.Success, sErr);
                // Server.Sql returns an int for this column but a long for COUNT(*), which is why
                // these assertions compare against 1 and 1L.
                Assert.Equal(1, Server.Sql("SELECT VERSION_NO FROM DOC_INFO WHERE FILE_ID = " + iFile));
                // A second model of that name is refused before anything is recorded.
                AddWithProject(oDlg, "DOC2-" + sName);
                // A refused name still makes the call return Success. It is told apart by the
                // message recorded in Texts and by iFile coming back as -1.
                Assert.Equal(CEnumerator.ReturnCode.Success, oRevit.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, sLocal));
                Assert.Contains("The file name already exists", oDlg.Texts);
                Assert.Equal(-1, iFile);
                // REVIT_SERVER_FILES holds the upper-cased file name. A count of 1 means the
                // refused save added no row.
                Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM REVIT_SERVER_FILES WHERE REVIT_SERVER_PATH = '" + sName + ".RVT'"));
            }
        }

        [Fact]
        public void CustomValuePickedFromItsListChoosesTheFolder()
        {
            // Genealogy 1717 has characteristic Zone (column ZONE_1717) with values Z-NORTH and Z-SOUTH; Z-NORTH models of the project go to W:\PRJ17\NORTH.
            Server.Sql(@"INSERT INTO CUSTOM_CHAR_MSTR (CHAR_ID, CHAR_NAME, LOV_TYPE) VALUES (1717, 'Zone', 1) ON CONFLICT DO NOTHING;
                INSERT INTO CUSTOM_CLASS_CHAR_MSTR (CHAR_ID, CLASS_ID) SELECT 1717, 1717 WHERE NOT EXISTS (SELECT 1 FROM CUSTOM_CLASS_CHAR_MSTR WHERE CLASS_ID = 1717);
                INSERT INTO CUSTOM_OBJ_TYPE_CLASS_LINK (CLASS_ID, OBJ_TYPE, OBJ_TYPE_ID, FIELD_OBJECT_TYPE) SELECT 1717, 0, 1717, 0 WHERE NOT EXISTS (SELECT 1 FROM CUSTOM_OBJ_TYPE_CLASS_LINK WHERE CLASS_ID = 1717);
                INSERT INTO CUSTOM_OBJECT_TYPE_CHAR_LINK (CHAR_ID, OBJECT_TYPE, FIELD_NAME) SELECT 1717, 0, 'ZONE_1717' WHERE NOT EXISTS (SELECT 1 FROM CUSTOM_OBJECT_TYPE_CHAR_LINK WHERE CHAR_ID = 1717);
                ALTER TABLE CUSTOM_DOC_CHAR_DETAILS ADD COLUMN IF NOT EXISTS ZONE_1717 citext;
                INSERT INTO CUSTOM_CHAR_LOV_MSTR (LOV_ID, CHAR_ID, LOV_VALUE) VALUES (1717, 1717, 'Z-NORTH'), (1718, 1717, 'Z-SOUTH') ON CONFLICT DO NOTHING;
                INSERT INTO WRENCH_DRIVE_PATH_STATIC (PATH_ID, GENO_KEY, ORDER_ID, STATIC_PATH) VALUES (1718, 1717, 1717, 'W:\PRJ17\NORTH') ON CONFLICT DO NOTHING;
                INSERT INTO WRENCH_DRIVE_PATH_STATIC_DET (PATH_ID, CHAR_FIELD, CHAR_VALUE) SELECT 1718, 'ZONE_1717', 'Z-NORTH' WHERE NOT EXISTS (SELECT 1 FROM WRENCH_DRIVE_PATH_STATIC_DET WHERE PATH_ID = 1718)");
            // A new name on each run, like the one in the first test.
            string sName = "ZN" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            using (Dialogs oDlg = new Dialogs())
            {
                // As when the genealogy is picked; the advanced details opened, the value is picked from the characteristic's list.
                Action<Form> oPickNorth = f =>
                {
                    // These steps repeat what the form does when the genealogy is picked and the
                    // advanced link is clicked. Both methods are private, so they are called by
                    // reflection.
                    f.GetType().GetMethod("GetCustomCharDetails", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
                    // The parameter types are given so the event handler is found. Its sender and
                    // arguments are passed as null.
                    f.GetType().GetMethod("lnklblAdvncDetails_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(LinkLabelLinkClickedEventArgs) }, null).Invoke(f, new object[] { null, null });
                    ((Button)f.Controls.Find("btnCustomValueSelect", true)[0]).PerformClick();
                };
                // Genealogy 1717 carries the Zone characteristic. oPickNorth runs before the
                // project and OK buttons are clicked, from the form's own loop.
                AddWithProject(oDlg, "DOC-" + sName, 1717, oPickNorth);
                // The value list (frmSearchLOV) is answered by picking Z-NORTH. The sign-in screen
                // is answered with rvp_a.
                oDlg.Answer("frmSearchLOV", Choose("Z-NORTH")).SignIn("rvp_a", "rvp");
                cRevit oRevit = new cRevit { CLientDllPath = Server.ConfigPath };
                int iFile = 0;
                string sPath = "", sErr = "";
                System.Data.DataSet oDs = null;
                bool bVaultDoc = false;
                Assert.True(oRevit.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, RevitTests.Model(Path.Combine(sTmp, sName + ".rvt"))) == CEnumerator.ReturnCode.Success, sErr);
                // Static path 1718 is bound to ZONE_1717 = Z-NORTH, so the model goes to
                // W:\PRJ17\NORTH instead of W:\PRJ17.
                Assert.Equal(@"W:\PRJ17\NORTH\" + sName + ".rvt", sPath);
                // The picked value is stored in the ZONE_1717 column, in the row whose OBJECT_ID
                // is the document's IDOC_ID.
                Assert.Equal("Z-NORTH", Server.Sql("SELECT C.ZONE_1717 FROM CUSTOM_DOC_CHAR_DETAILS C INNER JOIN DOC_INFO DI ON DI.IDOC_ID = C.OBJECT_ID WHERE DI.FILE_ID = " + iFile).ToString());
                // The value picked, then the genealogy changed to one without a characteristic: the model goes to that
                // genealogy's folder and keeps no value.
                AddWithProject(oDlg, "DOC2-" + sName, 1717, f =>
                {
                    oPickNorth(f);
                    // Genealogy 3 is set after the value is picked, and the characteristic details
                    // are loaded again. The value chosen for 1717 should then drop out.
                    f.GetType().GetField("iSelectedGenId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, 3);
                    f.GetType().GetMethod("GetCustomCharDetails", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
                });
                Assert.True(oRevit.GetSaveAsPathAndMetaData(ref iFile, ref sPath, ref oDs, ref bVaultDoc, true, ref sErr, 0, RevitTests.Model(Path.Combine(sTmp, "G" + sName + ".rvt"))) == CEnumerator.ReturnCode.Success, sErr);
                // Genealogy 3's static folder is W:\PRJ17, and the model lands there.
                Assert.Equal(@"W:\PRJ17\G" + sName + ".rvt", sPath);
                // Not even an empty characteristic row is kept for the document.
                Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM CUSTOM_DOC_CHAR_DETAILS C INNER JOIN DOC_INFO DI ON DI.IDOC_ID = C.OBJECT_ID WHERE DI.FILE_ID = " + iFile));
            }
        }
    }
}
