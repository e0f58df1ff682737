using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.VaultTests;

namespace GarraVo.Tests
{
    /// <summary>Vault jobs of cWrenchDrive (the shared-drive shell): add, check out in place, check in, details, overlay files.</summary>
    public class VaultWrenchDriveTests
    {
        private static cWrenchDrive Drive()
        {
            cWrenchDrive oDrive = new cWrenchDrive { CLientDllPath = Server.ConfigPath };
            using (new Dialogs().SignIn()) oDrive.GetOverlayXMLPath();
            return oDrive;
        }

        [Fact]
        public void AddToWrenchRegistersAFileOutsideTheDrive()
        {
            cWrenchDrive oDrive = Drive();
            string sFile = Local("Pump" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dwg", "pump");
            string sErr = "";
            using (new Dialogs().SignIn().Answer("frmAddDocument", f => ((Button)f.Controls["btnOK"]).PerformClick()))
                Assert.Equal(1, oDrive.AddToWrench(sFile, ref sErr));
            Assert.Equal(1L, Convert.ToInt64(Server.Sql("SELECT COUNT(*) FROM DOC_INFO WHERE DOC_NO = '" + Path.GetFileNameWithoutExtension(sFile) + "'")));
        }

        [Fact]
        public void CheckoutToTheDriveThenCheckInKeepsTheOldContentAsAVersion()
        {
            cWrenchDrive oDrive = Drive();
            var oDoc = NewDocument(".dwg");
            string sDrive = @"W:\" + Path.GetFileName(oDoc.Item3), sErr = "";
            using (new Dialogs().SignIn()) Assert.Equal(1, oDrive.Checkout(sDrive, "admin", 1, ref sErr));
            Assert.Equal(oDoc.Item3, Column(oDoc.Item1, "FI.COUT_PATH").ToString());
            File.WriteAllText(oDoc.Item3, "edited on the drive");
            using (new Dialogs().SignIn()) Assert.Equal(1, oDrive.CheckIn(sDrive, 0, CEnumerator.Application_Name.Autocad, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Item1, "FI.COUT_BY"));
            object oKept = Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO_VER V INNER JOIN FILE_INDEX FI ON FI.FILE_ID = V.FILE_ID WHERE V.IDOC_ID = " + oDoc.Item1);
            Assert.Equal("v0", File.ReadAllText(oKept.ToString()));
            Assert.Equal("edited on the drive", File.ReadAllText(oDoc.Item3));
        }

        [Fact]
        public void CheckoutOfADocumentCheckedOutBySomeoneElseFailsQuietly()
        {
            cWrenchDrive oDrive = Drive();
            var oDoc = NewDocument(".dwg");
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'someone' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + oDoc.Item1 + ")");
            string sErr = "";
            using (Dialogs oDlg = new Dialogs().SignIn())
            {
                Assert.Equal(-1, oDrive.Checkout(@"W:\" + Path.GetFileName(oDoc.Item3), "admin", 0, ref sErr));
                Assert.Empty(oDlg.Texts);
            }
            Assert.Contains("already checked out by someone", sErr);
        }

        [Fact]
        public void ShowDocumentDetailsAndTheOverlayFilesOfTheDrive()
        {
            cWrenchDrive oDrive = Drive();
            var oDoc = NewDocument(".dwg");
            using (new Dialogs().SignIn()) Assert.Equal(1, oDrive.ShowDocumentDetails(oDoc.Item3, "admin", ""));
            string sTemp = Path.Combine(Path.GetDirectoryName(oDoc.Item3), "TEMP");
            Assert.Equal(Path.Combine(sTemp, "overlay.ico"), oDrive.GetIconPath());
            Assert.Equal(Path.Combine(sTemp, "Checkout.xml"), oDrive.GetOverlayXMLPath());
        }
    }
}
