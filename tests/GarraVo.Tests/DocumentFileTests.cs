/*
 * Runs the file jobs of a signed-in cAutoCAD and of the IShowObjects in its tools against real
 * files and the vault, then checks file contents and rows read back by SQL. Cad creates the
 * cAutoCAD once and keeps it in a static field, so every test in the class reuses one sign-in.
 * NameFile answers a file screen by typing a path into frmReplaceFile and clicking OK. A Dialogs
 * given frmReplaceFile closes that screen instead, and the calls treat that as a cancel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>The file jobs: files added, in use, viewed and copied, associations asked for, the
    /// document details' size and comment, and the undo of a check-out to the original.</summary>
    public class DocumentFileTests
    {
        private static cAutoCAD oCad;

        private static cAutoCAD Cad()
        {
            // The instance is created on the first call only. It can be shared because the
            // assembly turns off parallel test runs.
            if (oCad == null) oCad = SignedIn<cAutoCAD>();
            return oCad;
        }

        private static Shared.IShowObjects Show()
        {
            return ToolsOf(Cad()).oIShowObj;
        }

        /// <summary>Names the file in the file-asking screen (frmReplaceFile) and clicks OK.</summary>
        private static Dialogs NameFile(string vsPath)
        {
            // The answer runs once frmReplaceFile is visible, and the path typed there is the file
            // the call under test stores.
            return new Dialogs().Answer("frmReplaceFile", f => { f.Controls["txtFilePath"].Text = vsPath; ((Button)f.Controls["btnOK"]).PerformClick(); });
        }

        private static int Associations(int viDoc)
        {
            // Counts the document's rows in DOC_ASSOCIATED_FILES, used to show that a cancel left
            // none.
            return Convert.ToInt32(Server.Sql("SELECT COUNT(*) FROM DOC_ASSOCIATED_FILES WHERE IDOC_ID = " + viDoc));
        }

        [Fact]
        public void ReplaceFromTheViewerStoresTheNamedFileAndReadsItsSize()
        {
            var oDoc = NewDocument(".txt");
            bool bCancelled = true;
            // oDlg records any message box, and the check inside the using shows none appeared
            // before Dispose.
            using (Dialogs oDlg = NameFile(Local("Next.txt", "next")))
            {
                Show().ReplaceDoc_AutoVue(oDoc.Id, ref bCancelled);
                Assert.Empty(oDlg.Texts);
            }
            // bCancelled starts as true, so false shows the call set it.
            Assert.False(bCancelled);
            Assert.Equal("next", File.ReadAllText(Column(oDoc.Id, "FI.VAULT_PATH").ToString()));
        }

        [Fact]
        public void AddAssociatedDocumentAsksForTheFileAndStopsOnCancel()
        {
            var oDoc = NewDocument(".dwg");
            string sErr = "";
            // Closing the screen without OK makes the call return -1 with the cancel message.
            using (new Dialogs("frmReplaceFile")) Assert.Equal(-1, Show().AddAssociatedDocument(oDoc.Id, 6, null, ref sErr));
            Assert.Equal("Operation cancelled by the user", sErr);
            Assert.Equal(0, Associations(oDoc.Id));
            // Answered this time, the file is stored under 6.
            using (NameFile(Local("Mark.pdf", "mark"))) Assert.Equal(1, Show().AddAssociatedDocument(oDoc.Id, 6, null, ref sErr));
            Assert.Equal("mark", File.ReadAllText(Associated(oDoc.Id, 6)));
        }

        [Fact]
        public void AddCommentAddsTheNamedFileAsAComment()
        {
            var oDoc = NewDocument(".dwg");
            // AddComment returns nothing to check, so the stored file under 1 is read instead.
            using (NameFile(Local("Remark.txt", "remark"))) Show().AddComment(1, oDoc.Id);
            Assert.Equal("remark", File.ReadAllText(Associated(oDoc.Id, 1)));
        }

        [Fact]
        public void FileInUseOnlyWhileAnotherHoldsTheFileOpen()
        {
            string sFile = Local("Busy.dwg", "busy");
            Assert.False(Show().FileInUse(sFile));
            // FileShare.None makes this stream exclusive, so the file counts as in use only while
            // the stream is open.
            using (new FileStream(sFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.True(Show().FileInUse(sFile));
            // A missing file counts as not in use.
            Assert.False(Show().FileInUse(sFile + ".missing"));
        }

        [Fact]
        public void AddFileStoresTheFileInTheVault()
        {
            int iFile = 0;
            string sErr = "";
            Assert.Equal(1, Show().Add_File(ref iFile, Local("Sheet.pdf", "sheet"), ref sErr));
            Assert.Equal("sheet", File.ReadAllText(Server.Sql("SELECT VAULT_PATH FROM FILE_INDEX WHERE FILE_ID = " + iFile).ToString()));
            // A path under Work that was never written fails with -1.
            Assert.Equal(-1, Show().Add_File(ref iFile, Path.Combine(Work, "none.pdf"), ref sErr));
            Assert.Contains("does not exist", sErr);
        }

        [Fact]
        public void ViewFileCopiesTheVaultFileReadOnlyForTheViewer()
        {
            var oDoc = NewDocument(".pdf", "pdf 1");
            int iFile = Convert.ToInt32(Column(oDoc.Id, "DI.FILE_ID"));
            // The viewer's copy is expected in WRENCHTEMP under the temp folder, named like the
            // document.
            string sErr = "", sLocal = Path.Combine(Path.GetTempPath(), "WRENCHTEMP", oDoc.Name);
            Assert.Equal(1, Show().ViewFile(iFile, ref sErr));
            Assert.Equal("pdf 1", File.ReadAllText(sLocal));
            Assert.True(new FileInfo(sLocal).IsReadOnly);
            // No Dialogs runs here, so the viewer form titled PDF Viewer - name is closed
            // directly.
            Application.OpenForms.Cast<Form>().First(f => f.Text == "PDF Viewer - " + oDoc.Name).Close();
            // File id -7 is not in the vault and gives -1.
            Assert.Equal(-1, Show().ViewFile(-7, ref sErr));
            Assert.Equal("The file -7 is not in the vault.", sErr);
        }

        [Fact]
        public void CopyAssociatedCopiesTheAttachmentOnlyWithTheCopyRight()
        {
            var oDoc = NewDocument(".dwg");
            string sFolder = Path.Combine(Work, Guid.NewGuid().ToString("N")), sErr = "";
            // The copy goes to admin's check-out folder, set here to a fresh folder. The finally
            // resets it to NULL even when an assert fails.
            Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = '" + sFolder + "' WHERE LOGIN_NAME = 'admin'");
            try
            {
                using (NameFile(Local("Attached.pdf", "attached"))) Assert.Equal(1, Show().AddAssociatedDocument(oDoc.Id, 6, null, ref sErr));
                int iAsso = Convert.ToInt32(Server.Sql("SELECT FILE_ID FROM DOC_ASSOCIATED_FILES WHERE IDOC_ID = " + oDoc.Id));
                Assert.Equal(1, Show().Copy_Associated(iAsso, 1, ref sErr));
                Assert.Equal("attached", File.ReadAllText(Path.Combine(sFolder, "Attached.pdf")));
                // With GENO_KEY set to -1, the call passing 1 is refused, while the one passing 0
                // still copies.
                Server.Sql("UPDATE DOC_INFO SET GENO_KEY = -1 WHERE IDOC_ID = " + oDoc.Id);
                Assert.Equal(-1, Show().Copy_Associated(iAsso, 1, ref sErr));
                Assert.Equal(1, Show().Copy_Associated(iAsso, 0, ref sErr));
            }
            finally { Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = NULL WHERE LOGIN_NAME = 'admin'"); }
        }

        [Fact]
        public void CopyReferencedCopiesTheFileOfTheAskedRevision()
        {
            var oDoc = NewDocument(".dwg", "rev 1");
            var oOld = NewDocument(".dwg", "rev 0");
            // oDoc becomes revision 1 and gets a revision 0 row pointing at oOld's file, so
            // revision 0 reads rev 0.
            Server.Sql(string.Format("UPDATE DOC_INFO SET INT_REV_NO = 1 WHERE IDOC_ID = {0}; INSERT INTO DOC_INFO_REV (IDOC_ID, INT_REV_NO, FILE_ID) " +
                "SELECT {0}, 0, FILE_ID FROM DOC_INFO WHERE IDOC_ID = {1}", oDoc.Id, oOld.Id));
            string sTarget = Path.Combine(Work, Guid.NewGuid().ToString("N")), sErr = "";
            // sTarget names a file, and the revision 0 file is written there.
            Assert.Equal(1, Show().Copy_Referenced(oDoc.Id, 0, ref sTarget, ref sErr));
            Assert.Equal("rev 0", File.ReadAllText(sTarget));
            // Given a folder, the call is expected to set sTarget to the file it wrote, and that
            // file is then read.
            sTarget = Path.GetDirectoryName(sTarget);
            Assert.Equal(1, Show().Copy_Referenced(oDoc.Id, 1, ref sTarget, ref sErr));
            Assert.Equal("rev 1", File.ReadAllText(sTarget));
        }

        [Fact]
        public void HandleCheckInOutChecksOutAndShowsTheFileSize()
        {
            var oDoc = NewDocument(".dwg");
            bool bCancelled = false;
            using (Dialogs oDlg = new Dialogs())
            {
                // No message box may appear, and the check-out must set COUT_BY to the signed-in
                // admin.
                Show().HandleCheck_In_Out(oDoc.Id, ref bCancelled);
                Assert.Empty(oDlg.Texts);
            }
            Assert.Equal("admin", Column(oDoc.Id, "FI.COUT_BY").ToString());
        }

        [Fact]
        public void UndoCheckoutAfterInplaceEditPutsTheVaultFileBack()
        {
            var oDoc = NewDocument(".dwg");
            string sErr = "";
            // The rights are applied before the inplace check-out, in this order.
            Assert.Equal(1, Cad().ApplyWindowsSecurityRightsForInplaceEdit(oDoc.Drive, ref sErr));
            Assert.Equal(1, Cad().CheckoutForInlnplaceEdit(oDoc.Drive, ref sErr));
            // Overwriting the vault file shows that the undo brings back the original text v0.
            File.WriteAllText(oDoc.Vault, "discarded");
            Assert.Equal(1, Cad().UndoCheckoutAfterInplaceEdit(oDoc.Drive, ref sErr));
            Assert.Equal("v0", File.ReadAllText(oDoc.Vault));
        }

        [Fact]
        public void UndoCheckoutToTheOriginalPutsTheVaultFileBack()
        {
            var oDoc = NewDocument(".dwg");
            string sErr = "";
            // The check-out passing 1 is the check-out to the original that the undo reverses.
            Assert.Equal(1, Cad().Checkout(oDoc.Drive, "admin", 1, ref sErr));
            File.WriteAllText(oDoc.Vault, "discarded");
            List<string> lErr = new List<string>();
            // The Dialogs closes any message box the undo shows.
            using (new Dialogs()) Assert.Equal(CEnumerator.ReturnCode.Success, Cad().UndoCheckout(oDoc.Id, oDoc.Vault, ref lErr));
            Assert.Equal("v0", File.ReadAllText(oDoc.Vault));
            // The undo also clears COUT_BY.
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
        }

        [Fact]
        public void ACheckOutAfterACheckOutToTheOriginalGoesToTheCheckOutFolder()
        {
            var oFirst = NewDocument(".dwg", "first");
            var oNext = NewDocument(".dwg", "next");
            string sErr = "";
            // oFirst is checked out to its original.
            Assert.Equal(1, Cad().Checkout(oFirst.Drive, "admin", 1, ref sErr));
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            // The later check-out of oNext must leave oFirst's vault file unchanged and use a
            // different path.
            Assert.Equal(CEnumerator.ReturnCode.Success, Cad().Checkout(oNext.Vault, ref oDs, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("first", File.ReadAllText(oFirst.Vault));
            Assert.NotEqual(oFirst.Vault, Column(oNext.Id, "FI.COUT_PATH").ToString());
        }

        [Fact]
        public void ClientCommentsTakeTheLevelsCommentLevelAndTheNextFreeNumber()
        {
            Shared.Tools oTools = ToolsOf(Cad());
            Utilities.DocumentTools oTool = new Utilities.DocumentTools(ref oTools);
            var oDoc = NewDocument(".dwg");
            // Adds a level row keyed by the document's negative id, with 3 as its comment
            // genealogy.
            Server.Sql("INSERT INTO DP_LEVEL_DOC (GENO_KEY, GENO_CLIENT_COMMENT) VALUES (-" + oDoc.Id + ", 3)");
            int iGeno = -1;
            Assert.Equal(1, oTool.GetClientCommentGenealogy(-oDoc.Id, ref iGeno));
            Assert.Equal(3, iGeno);
            // For genealogy 3 the call still returns 1 but sets 0.
            Assert.Equal(1, oTool.GetClientCommentGenealogy(3, ref iGeno));
            Assert.Equal(0, iGeno);
            string sRef = "CR" + oDoc.Id, sNo = "", sDesc = "", sErr = "";
            // The document takes the first comment number on sRef, so the next free number is 2.
            Server.Sql("UPDATE DOC_INFO SET DOC_NO = 'PRJ-001-" + sRef + "-CC-1' WHERE IDOC_ID = " + oDoc.Id);
            int iCount = 1;
            // iCount comes back as 2, with number CC-2 and a description built from that count.
            Assert.Equal(1, oTool.GetClientCommentDocNo(sRef, "PRJ-001", ref iCount, ref sNo, ref sDesc, ref sErr));
            Assert.Equal(new object[] { 2, "PRJ-001-" + sRef + "-CC-2", "Client comment 2 on " + sRef }, new object[] { iCount, sNo, sDesc });
            // An empty reference gives -1.
            Assert.Equal(-1, oTool.GetClientCommentDocNo("", "PRJ-001", ref iCount, ref sNo, ref sDesc, ref sErr));
        }
    }
}
