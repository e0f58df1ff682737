/*
 * Drives the shared-drive shell cWrenchDrive through its vault jobs against a test server and
 * checks the results in the database and on disk. Each test builds a fresh shell with Drive(),
 * seeds or creates a document, and wraps each shell call in a Dialogs scope that signs in and
 * answers any named form it expects. Results are checked through return codes (1 for success, -1
 * for a quiet failure), the error text passed by ref, database columns, and the file contents in
 * the vault and in the kept version.
 */
using System;
using System.IO;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>Vault jobs of cWrenchDrive (the shared-drive shell): add, check out in place, check in, details, overlay files.</summary>
    public class VaultWrenchDriveTests
    {
        private static cWrenchDrive Drive()
        {
            // The shell is pointed at the test server's config, then queried once inside a sign-in
            // scope so that any prompt raised there is answered; the returned path is not used.
            cWrenchDrive oDrive = new cWrenchDrive { CLientDllPath = Server.ConfigPath };
            using (new Dialogs().SignIn()) oDrive.GetOverlayXMLPath();
            return oDrive;
        }

        [Fact]
        public void AddToWrenchRegistersAFileOutsideTheDrive()
        {
            cWrenchDrive oDrive = Drive();
            // The eight hex characters of a new Guid give each run its own file name, so the
            // DOC_NO count below is never inflated by earlier runs.
            string sFile = Local("Pump" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dwg", "pump");
            string sErr = "";
            using (new Dialogs().SignIn().OK("frmAddDocument"))
                Assert.Equal(1, oDrive.AddToWrench(sFile, ref sErr));
            // DOC_NO is the file name without its extension, so "Pump1a2b3c4d.dwg" must yield
            // exactly one DOC_INFO row "Pump1a2b3c4d".
            Assert.Equal(1L, Convert.ToInt64(Server.Sql("SELECT COUNT(*) FROM DOC_INFO WHERE DOC_NO = '" + Path.GetFileNameWithoutExtension(sFile) + "'")));
        }

        [Fact]
        public void CheckoutToTheDriveThenCheckInKeepsTheOldContentAsAVersion()
        {
            cWrenchDrive oDrive = Drive();
            var oDoc = NewDocument(".dwg");
            string sDrive = oDoc.Drive, sErr = "";
            using (new Dialogs().SignIn()) Assert.Equal(1, oDrive.Checkout(sDrive, "admin", 1, ref sErr));
            // The recorded check-out path equals the vault path, so the document is checked out in
            // place on the drive rather than copied elsewhere.
            Assert.Equal(oDoc.Vault, Column(oDoc.Id, "FI.COUT_PATH").ToString());
            File.WriteAllText(oDoc.Vault, "edited on the drive");
            using (new Dialogs().SignIn()) Assert.Equal(1, oDrive.CheckIn(sDrive, 0, CEnumerator.Application_Name.Autocad, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
            // The content from before the edit ("v0") survives in the kept version, while the
            // vault file holds the checked-in edit.
            Assert.Equal("v0", File.ReadAllText(Kept(oDoc.Id)));
            Assert.Equal("edited on the drive", File.ReadAllText(oDoc.Vault));
        }

        [Fact]
        public void CheckoutOfADocumentCheckedOutBySomeoneElseFailsQuietly()
        {
            cWrenchDrive oDrive = Drive();
            var oDoc = NewDocument(".dwg");
            CheckedOutBy(oDoc.Id, "someone");
            string sErr = "";
            using (Dialogs oDlg = new Dialogs().SignIn())
            {
                Assert.Equal(-1, oDrive.Checkout(oDoc.Drive, "admin", 0, ref sErr));
                // The refusal shows no message box; its reason only reaches the caller through
                // sErr.
                Assert.Empty(oDlg.Texts);
            }
            Assert.Contains("already checked out by someone", sErr);
        }

        [Fact]
        public void ShowDocumentDetailsAndTheOverlayFilesOfTheDrive()
        {
            cWrenchDrive oDrive = Drive();
            var oDoc = NewDocument(".dwg");
            using (new Dialogs().SignIn()) Assert.Equal(1, oDrive.ShowDocumentDetails(oDoc.Vault, "admin", ""));
            // The icon and overlay XML both live in a TEMP folder next to the vault file.
            string sTemp = Path.Combine(Path.GetDirectoryName(oDoc.Vault), "TEMP");
            Assert.Equal(Path.Combine(sTemp, "overlay.ico"), oDrive.GetIconPath());
            Assert.Equal(Path.Combine(sTemp, "Checkout.xml"), oDrive.GetOverlayXMLPath());
        }
    }
}
