using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GarraVo.Tests
{
    /// <summary>Vault jobs of cAutoCAD (add, find, check out/in, undo, replace, in-place edit, xrefs) from the facade to the vault folder.</summary>
    public class VaultTests
    {
        #region Helpers

        internal static readonly string Work = Path.Combine(Path.GetTempPath(), "garravo-vault-tests");

        /// <summary>A document registered straight in the database, its file in the vault: (IDOC_ID, file name, vault path).</summary>
        internal static Tuple<int, string, string> NewDocument(string vsExtension, string vsContent = "v0")
        {
            int iDoc = Convert.ToInt32(Server.Sql("UPDATE CONFIG_DOC SET NEXT_DOC_ID = NEXT_DOC_ID + 1 RETURNING NEXT_DOC_ID - 1"));
            int iFile = Convert.ToInt32(Server.Sql("UPDATE CONFIG_DOC SET NEXT_FILE_ID = NEXT_FILE_ID + 1 RETURNING NEXT_FILE_ID - 1"));
            string sName = "T" + Guid.NewGuid().ToString("N").Substring(0, 10) + vsExtension;
            string sVault = Server.Sql("SELECT SERVER_VAULT_PATH FROM SERVER_MST WHERE SERVER_ID = 1") + "\\" + iFile + "_" + sName.ToUpperInvariant();
            Directory.CreateDirectory(Path.GetDirectoryName(sVault));
            File.WriteAllText(sVault, vsContent);
            Server.Sql(string.Format("INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE) VALUES ({0}, '{1}', 1, '{2}', '{3}');" +
                "INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, FILE_ID, GENO_KEY, CREATED_BY) VALUES ({4}, 'D-{4}', {0}, 3, 'admin')", iFile, sVault, sName, vsExtension.ToUpperInvariant(), iDoc));
            return Tuple.Create(iDoc, sName, sVault);
        }

        internal static string Local(string vsName, string vsContent)
        {
            string sPath = Path.Combine(Work, Guid.NewGuid().ToString("N"), vsName);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, vsContent);
            return sPath;
        }

        internal static object Column(int viDoc, string vsColumn)
        {
            return Server.Sql("SELECT " + vsColumn + " FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = " + viDoc);
        }

        /// <summary>The vault file added to the document as an attachment (6) or comment (1).</summary>
        internal static string Associated(int viDoc, int viAssoType)
        {
            return Server.Sql("SELECT FI.VAULT_PATH FROM DOC_ASSOCIATED_FILES A INNER JOIN FILE_INDEX FI ON FI.FILE_ID = A.FILE_ID WHERE A.IDOC_ID = " + viDoc + " AND A.ASSO_TYPE = " + viAssoType).ToString();
        }

        /// <summary>The user picks document viDoc in the open screen.</summary>
        internal static Dialogs Pick(int viDoc)
        {
            return new Dialogs().Answer("frmOpen", f =>
            {
                DataSet oDs = new DataSet();
                oDs.Tables.Add().Columns.Add("IDOC_ID");
                oDs.Tables[0].Rows.Add(viDoc.ToString());
                ((frmOpen)f).oDsDocuDetails = oDs;
                f.Close();
            });
        }

        private static cAutoCAD Cad()
        {
            cAutoCAD oCad = new cAutoCAD { CLientDllPath = Server.ConfigPath };
            string sName = "";
            using (new Dialogs().SignIn()) Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Login(ref sName));
            return oCad;
        }

        private static string Login(cAutoCAD voCad) { return ((Shared.Tools)voCad.ToolsObject).LoginName; }

        #endregion

        [Fact]
        public void AddNewDocumentRegistersTheFileAndCopiesItIntoTheVault()
        {
            cAutoCAD oCad = Cad();
            string sFile = Local("Add" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dwg", "new drawing");
            string sErr = "";
            using (new Dialogs().Answer("frmAddDocument", f => ((Button)f.Controls["btnOK"]).PerformClick()))
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.AddNewDocument(sFile, ref sErr));
            object oVault = Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.DOC_NO = '" + Path.GetFileNameWithoutExtension(sFile) + "'");
            Assert.Equal("new drawing", File.ReadAllText(oVault.ToString()));
        }

        [Fact]
        public void CheckOutByPathThenCheckInStoresANewVersion()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Checkout(oDoc.Item3, ref oDs, CEnumerator.Application_Name.Autocad, ref lErr));
            string sOut = Column(oDoc.Item1, "FI.COUT_PATH").ToString();
            Assert.Equal(Login(oCad), Column(oDoc.Item1, "FI.COUT_BY").ToString());
            File.WriteAllText(sOut, "v1");
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.CheckIn(0, sOut, 0, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Item1, "FI.COUT_BY"));
            Assert.Equal(1, Convert.ToInt32(Column(oDoc.Item1, "DI.VERSION_NO")));
            Assert.Equal("v1", File.ReadAllText(oDoc.Item3));
            object oKept = Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO_VER V INNER JOIN FILE_INDEX FI ON FI.FILE_ID = V.FILE_ID WHERE V.IDOC_ID = " + oDoc.Item1);
            Assert.Equal("v0", File.ReadAllText(oKept.ToString()));
        }

        [Fact]
        public void CheckInRefusesADocumentCheckedOutBySomeoneElse()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'someone', COUT_PATH = '/tmp/x' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + oDoc.Item1 + ")");
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.CheckIn(0, "/tmp/" + oDoc.Item2, 0, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("'someone' has checked out this file.Cannot proceed", Assert.Single(lErr));
            string sErr = "";
            using (Dialogs oDlg = new Dialogs())
                Assert.Equal(-1, oCad.Checkout(oDoc.Item3, Login(oCad), 0, ref sErr));
            Assert.Equal("someone", Column(oDoc.Item1, "FI.COUT_BY").ToString());
        }

        [Fact]
        public void AFileNameWithNoDocumentIsRefused()
        {
            cAutoCAD oCad = Cad();
            int iDoc = 0;
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.GetDocIdWithRefFileName("nothing" + Guid.NewGuid().ToString("N") + ".dwg", CEnumerator.OperationMode.Replace, ref iDoc, ref lErr));
            Assert.Equal("No document exists in Wrench with this file name.", Assert.Single(lErr));
        }

        [Fact]
        public void UndoCheckoutAsksAboutCheckedOutReferencesAndStopsOnCancel()
        {
            cAutoCAD oCad = Cad();
            var oMain = NewDocument(".dwg");
            var oRef = NewDocument(".dwg");
            Server.Sql(string.Format("INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID) VALUES ({0}, 0, {1});" +
                "UPDATE FILE_INDEX SET COUT_BY = 'someone' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = {1})", oMain.Item1, oRef.Item1));
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Checkout(oMain.Item3, ref oDs, CEnumerator.Application_Name.Autocad, ref lErr));
            string sOut = Column(oMain.Item1, "FI.COUT_PATH").ToString();
            using (Dialogs oDlg = new Dialogs("frmReferenceHandler"))
            {
                Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.UndoCheckout(0, sOut, ref lErr));
                Assert.Equal(new[] { "Referenced documents (UndoCheckout)", "Operation Cancelled." }, oDlg.Texts);
            }
            using (Dialogs oDlg = new Dialogs().Answer("frmReferenceHandler", f => ((Button)f.Controls["btnOK"]).PerformClick()))
            {
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.UndoCheckout(0, sOut, ref lErr));
                Assert.Equal("Checkout Cancelled Successfully", Assert.Single(oDlg.Texts));
            }
            Assert.Equal(DBNull.Value, Column(oMain.Item1, "FI.COUT_BY"));
        }

        [Fact]
        public void ReplaceStoresTheGivenFileAsTheNextVersion()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Replace(0, Local(oDoc.Item2, "replaced"), CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("replaced", File.ReadAllText(oDoc.Item3));
            Assert.Equal(1, Convert.ToInt32(Column(oDoc.Item1, "DI.VERSION_NO")));
        }

        [Fact]
        public void InPlaceEditChecksOutOnTheSharedDriveAndChecksInFromTheBackup()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            string sDrive = @"W:\" + Path.GetFileName(oDoc.Item3), sErr = "";
            Assert.Equal(1, oCad.ApplyWindowsSecurityRightsForInplaceEdit(sDrive, ref sErr));
            Assert.Equal(1, oCad.CheckoutForInlnplaceEdit(sDrive, ref sErr));
            Assert.Equal(oDoc.Item3, Column(oDoc.Item1, "FI.COUT_PATH").ToString());
            File.WriteAllText(oDoc.Item3, "edited");
            Assert.Equal(1, oCad.CheckInAfterInplaceEdit(sDrive, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Item1, "FI.COUT_BY"));
            object oKept = Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO_VER V INNER JOIN FILE_INDEX FI ON FI.FILE_ID = V.FILE_ID WHERE V.IDOC_ID = " + oDoc.Item1);
            Assert.Equal("v0", File.ReadAllText(oKept.ToString()));
            Assert.Equal(1, oCad.CheckoutForInlnplaceEdit(sDrive, ref sErr));
            Assert.Equal(1, oCad.UndoCheckoutAfterInplaceEdit(sDrive, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Item1, "FI.COUT_BY"));
        }

        [Fact]
        public void XrefDetailsListTheLinkedFilesInDriveLetterForm()
        {
            cAutoCAD oCad = Cad();
            var oMain = NewDocument(".dwg");
            var oRef = NewDocument(".dwg");
            Server.Sql(string.Format("INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID) VALUES ({0}, 0, {1});" +
                "INSERT INTO DOC_INFO_LINKS_LOCATIONS VALUES ('{2}', '/site')", oMain.Item1, oRef.Item1, oRef.Item2));
            DataSet oDs = new DataSet();
            string sErr = "";
            Assert.Equal(1, oCad.GetXrefDetails(oMain.Item3, ref oDs, ref sErr));
            Assert.Equal(@"W:\" + Path.GetFileName(oRef.Item3), oDs.Tables[0].Rows[0]["VAULT_PATH"]);
            Assert.Equal(oRef.Item1.ToString(), oCad.GetXrefDetailsInternal(oMain.Item1, ref sErr));
        }

        [Fact]
        public void AddAssociatedDocAttachesTheFileToThePickedDocument()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            List<string> lErr = new List<string>();
            using (Pick(oDoc.Item1)) Assert.Equal(CEnumerator.ReturnCode.Success, oCad.AddAssociatedDoc(0, Local("Note.pdf", "note"), 6, ref lErr));
            Assert.Equal("note", File.ReadAllText(Associated(oDoc.Item1, 6)));
        }

        [Fact]
        public void AddAssociatedDocFromAutocadAddsADrawingOfTheSharedDriveToItsDocument()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg", "drawing");
            List<string> lErr = new List<string>();
            using (Dialogs oDlg = new Dialogs())
            {
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.AddAssociatedDocFromAutocad(@"W:\" + Path.GetFileName(oDoc.Item3), CEnumerator.Argument.AddAsComment, ref lErr));
                Assert.Equal("Document successfully added as comment.", Assert.Single(oDlg.Texts));
            }
            Assert.Equal("drawing", File.ReadAllText(Associated(oDoc.Item1, 1)));
        }

        [Fact]
        public void IsEligibleForInplaceEditOnlyWhileNobodyHasTheDocumentCheckedOut()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            string sDrive = @"W:\" + Path.GetFileName(oDoc.Item3), sErr = "";
            Assert.Equal(1, oCad.IsEligibleForInplaceEdit(sDrive, ref sErr));
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'someone' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + oDoc.Item1 + ")");
            Assert.Equal(-1, oCad.IsEligibleForInplaceEdit(sDrive, ref sErr));
            Assert.Equal("someone has checked out this file.Cannot proceed", sErr);
        }

        [Fact]
        public void CheckoutFromAutocadOfALocalDrawingPicksTheDocumentAndCheckInFromAutocadStoresIt()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            using (Pick(oDoc.Item1)) Assert.Equal(CEnumerator.ReturnCode.Success, oCad.CheckoutFromAutocad(Local(oDoc.Item2, "local"), CEnumerator.Application_Name.Autocad, ref oDs, ref lErr));
            string sOut = Column(oDoc.Item1, "FI.COUT_PATH").ToString();
            File.WriteAllText(sOut, "v1");
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.CheckInFromAutocad(0, sOut, 0, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Item1, "FI.COUT_BY"));
            Assert.Equal("v1", File.ReadAllText(oDoc.Item3));
        }

        [Fact]
        public void CheckoutToTheOriginalPathThenCheckInByThatPath()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            string sDrive = @"W:\" + Path.GetFileName(oDoc.Item3), sErr = "";
            Assert.Equal(1, oCad.Checkout(sDrive, Login(oCad), 1, ref sErr));
            Assert.Equal(oDoc.Item3, Column(oDoc.Item1, "FI.COUT_PATH").ToString());
            Assert.Equal(1, oCad.CheckIn(sDrive, 0, CEnumerator.Application_Name.Autocad, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Item1, "FI.COUT_BY"));
            Assert.Equal(1, Convert.ToInt32(Column(oDoc.Item1, "DI.VERSION_NO")));
        }

        [Fact]
        public void GetDocListAndIsCheckedOutShowWhoHoldsADocument()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".dwg");
            var oFree = NewDocument(".dwg");
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'someone' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + oDoc.Item1 + ")");
            DataSet oDs = new DataSet();
            List<string> lMsg = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.GetDocList(oDoc.Item2, ref oDs, ref lMsg));
            Assert.Equal("someone", oDs.Tables[0].Rows[0]["COUT_BY"]);
            Assert.True(oCad.IsCheckedOut(oFree.Item1 + ", x," + oDoc.Item1));
            Assert.False(oCad.IsCheckedOut(oFree.Item1.ToString()));
        }

        [Fact]
        public void SharedDrivePathsMapBetweenTheDriveLetterAndTheShare()
        {
            cAutoCAD oCad = Cad();
            string sShare = Server.Sql("SELECT SHARED_PATH FROM SERVER_MST WHERE SERVER_ID = 1").ToString();
            string sPath = @"W:\P1\a.dwg", sLocal = "/tmp/a.dwg", sLetter = "", sShared = "", sErr = "";
            Assert.Equal(1, oCad.replaceDriveLetterWithSharedPath(ref sPath, ref sErr));
            Assert.Equal(sShare + @"\P1\a.dwg", sPath);
            Assert.True(oCad.IsFileSavedToSharedDrive(ref sPath, ref sErr));
            Assert.False(oCad.IsFileSavedToSharedDrive(ref sLocal, ref sErr));
            Assert.Equal(1, oCad.ReplaceSharedPathWithDriveLetter(ref sPath, ref sLetter, ref sShared, ref sErr));
            Assert.Equal(@"W:\P1\a.dwg", sPath);
            sLetter = sShared = "";
            Assert.Equal(1, oCad.ReadSharedDriveDetails(ref sShared, ref sLetter, ref sErr));
            Assert.Equal(new[] { sShare, "W" }, new[] { sShared, sLetter });
            var oDoc = NewDocument(".dwg");
            Server.Sql(string.Format("UPDATE DOC_INFO SET ORDER_ID = -{0} WHERE IDOC_ID = {0}; INSERT INTO CONFIG_WRENCH_DRIVE (ORDER_ID, ROOT_PATH) VALUES (-{0}, '/drive/P{0}')", oDoc.Item1));
            DataSet oDs = new DataSet();
            Assert.Equal(1, oCad.ReadWrenchDriveDetails(oDoc.Item1, ref oDs, ref sErr));
            Assert.Equal("/drive/P" + oDoc.Item1, oDs.Tables[0].Rows[0]["ROOT_PATH"]);
        }

        [Fact]
        public void CheckForAlertReportsAPendingChangeOfTheCentralFileOnce()
        {
            cAutoCAD oCad = Cad();
            var oDoc = NewDocument(".rvt");
            string sCentral = @"W:\" + oDoc.Item2, sLocal = Local(oDoc.Item2, "local"), sMsg = "", sErr = "";
            Server.Sql(string.Format("WITH N AS (UPDATE SYS_COUNTERS SET NEXT_REVIT_SYNC_ALERT_ID = NEXT_REVIT_SYNC_ALERT_ID + 1 RETURNING NEXT_REVIT_SYNC_ALERT_ID - 1 AS ID) " +
                "INSERT INTO REVIT_SYNCHRONIZATION_ALERT (ID, CENTRAL_IDOC_ID, CENTRAL_FILE_NAME, ALERT_FROM, ALERT_STATUS) SELECT ID, {0}, '{1}', 'someone', 0 FROM N", oDoc.Item1, sCentral));
            Assert.Equal(1, oCad.CheckForAlert(sLocal, sCentral, ref sMsg, ref sErr));
            Assert.Equal(string.Format("D-{0} ({1}) is modified by someone", oDoc.Item1, oDoc.Item2), sMsg);
            sMsg = "";
            Assert.Equal(1, oCad.CheckForAlert(sLocal, sCentral, ref sMsg, ref sErr));
            Assert.Equal("", sMsg);
        }

        [Fact]
        public void LinkLocationsAreUpdatedAndTheXrefPathResetsStopAtTheCadApplication()
        {
            cAutoCAD oCad = Cad();
            var oRef = NewDocument(".dwg");
            Server.Sql("INSERT INTO DOC_INFO_LINKS_LOCATIONS VALUES ('" + oRef.Item2 + "', '/old')");
            string sErr = "";
            Assert.Equal(1, oCad.UpdateLinkFileLocation(new List<string> { "UPDATE DOC_INFO_LINKS_LOCATIONS SET LINK_FILE_LOCATION = N'/site' WHERE LINK_FILE_NAME = N'" + oRef.Item2 + "'" }, ref sErr));
            Assert.Equal("/site", Server.Sql("SELECT LINK_FILE_LOCATION FROM DOC_INFO_LINKS_LOCATIONS WHERE LINK_FILE_NAME = '" + oRef.Item2 + "'"));
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.ClearXrefPath(oRef.Item3, ref lErr));
            Assert.Equal("This operation requires the drawing to be opened in the native application. Wrench could not initialize the native application.", Assert.Single(lErr));
            Assert.Equal(-1, oCad.SetXrefPath(oRef.Item3, oRef.Item3, 1));
        }
    }
}
