/*
 * Covers the vault jobs of the cAutoCAD facade, from its calls down to the DOC_INFO and FILE_INDEX
 * rows and the files in the vault folder. The jobs are adding a document, checkout and check-in in
 * several forms, undo, replace, in-place edit on the shared drive, references, associated
 * documents, shared-drive path mapping, central-file alerts and link locations. Most tests start
 * with SignedIn and a fresh NewDocument whose vault file holds v0, and set up extra state with raw
 * SQL, such as links or another user's checkout. They then call the facade and check COUT_BY,
 * COUT_PATH, VERSION_NO and the file contents. A check-in leaves VERSION_NO at 1 and keeps the
 * earlier content where Kept reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>Vault jobs of cAutoCAD (add, find, check out/in, undo, replace, in-place edit, xrefs) from the facade to the vault folder.</summary>
    public class VaultTests
    {
        [Fact]
        public void AddNewDocumentRegistersTheFileAndCopiesItIntoTheVault()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            string sFile = Local("Add" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dwg", "new drawing");
            string sErr = "";
            using (new Dialogs().OK("frmAddDocument"))
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.AddNewDocument(sFile, ref sErr));
            // The vault path is found through the document number, which is the file name without
            // its extension.
            object oVault = Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.DOC_NO = '" + Path.GetFileNameWithoutExtension(sFile) + "'");
            Assert.Equal("new drawing", File.ReadAllText(oVault.ToString()));
        }

        [Fact]
        public void CheckOutByPathThenCheckInStoresANewVersion()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            // Checkout by vault path needs no picking form. COUT_BY becomes the signed-in login
            // name and COUT_PATH the location of the local copy.
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Checkout(oDoc.Vault, ref oDs, CEnumerator.Application_Name.Autocad, ref lErr));
            string sOut = Column(oDoc.Id, "FI.COUT_PATH").ToString();
            Assert.Equal(ToolsOf(oCad).LoginName, Column(oDoc.Id, "FI.COUT_BY").ToString());
            File.WriteAllText(sOut, "v1");
            // Check-in clears COUT_BY, raises VERSION_NO to 1 and overwrites the vault file with
            // the edited copy, while v0 stays readable through Kept.
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.CheckIn(0, sOut, 0, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
            Assert.Equal(1, Convert.ToInt32(Column(oDoc.Id, "DI.VERSION_NO")));
            Assert.Equal("v1", File.ReadAllText(oDoc.Vault));
            Assert.Equal("v0", File.ReadAllText(Kept(oDoc.Id)));
        }

        [Fact]
        public void CheckInRefusesADocumentCheckedOutBySomeoneElse()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            // Marks the document as held by another user directly in FILE_INDEX, bypassing the
            // facade.
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'someone', COUT_PATH = '/tmp/x' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + oDoc.Id + ")");
            List<string> lErr = new List<string>();
            // Check-in is refused with exactly one message that quotes the holder. Checkout with a
            // login name and flag then returns -1, and COUT_BY stays someone, so neither call took
            // the document over.
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.CheckIn(0, "/tmp/" + oDoc.Name, 0, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("'someone' has checked out this file.Cannot proceed", Assert.Single(lErr));
            string sErr = "";
            using (new Dialogs())
                Assert.Equal(-1, oCad.Checkout(oDoc.Vault, ToolsOf(oCad).LoginName, 0, ref sErr));
            Assert.Equal("someone", Column(oDoc.Id, "FI.COUT_BY").ToString());
        }

        [Fact]
        public void AFileNameWithNoDocumentIsRefused()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            int iDoc = 0;
            List<string> lErr = new List<string>();
            // A fresh GUID in the name ensures that no document matches, so the lookup in Replace
            // mode fails with exactly one message.
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.GetDocIdWithRefFileName("nothing" + Guid.NewGuid().ToString("N") + ".dwg", CEnumerator.OperationMode.Replace, ref iDoc, ref lErr));
            Assert.Equal("No document exists in Wrench with this file name.", Assert.Single(lErr));
        }

        [Fact]
        public void UndoCheckoutAsksAboutCheckedOutReferencesAndStopsOnCancel()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oMain = NewDocument(".dwg");
            var oRef = NewDocument(".dwg");
            // Links oMain to oRef at revision 0 and marks oRef as held by someone else, so undoing
            // oMain's checkout brings up the reference form.
            Server.Sql(string.Format("INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID) VALUES ({0}, 0, {1})", oMain.Id, oRef.Id));
            CheckedOutBy(oRef.Id, "someone");
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Checkout(oMain.Vault, ref oDs, CEnumerator.Application_Name.Autocad, ref lErr));
            string sOut = Column(oMain.Id, "FI.COUT_PATH").ToString();
            // The scope names frmReferenceHandler but gives no OK, so the form is left
            // unconfirmed. The undo then fails, showing the form's title and the cancel message.
            using (Dialogs oDlg = new Dialogs("frmReferenceHandler"))
            {
                Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.UndoCheckout(0, sOut, ref lErr));
                Assert.Equal(new[] { "Referenced documents (UndoCheckout)", "Operation Cancelled." }, oDlg.Texts);
            }
            // Confirming the same form lets the undo go through with a single success message, and
            // COUT_BY of oMain is cleared.
            using (Dialogs oDlg = new Dialogs().OK("frmReferenceHandler"))
            {
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.UndoCheckout(0, sOut, ref lErr));
                Assert.Equal("Checkout Cancelled Successfully", Assert.Single(oDlg.Texts));
            }
            Assert.Equal(DBNull.Value, Column(oMain.Id, "FI.COUT_BY"));
        }

        [Fact]
        public void ReplaceStoresTheGivenFileAsTheNextVersion()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            List<string> lErr = new List<string>();
            // Replace works without a checkout: it takes a local file of the same name, stores its
            // content in the vault and raises VERSION_NO to 1.
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Replace(0, Local(oDoc.Name, "replaced"), CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("replaced", File.ReadAllText(oDoc.Vault));
            Assert.Equal(1, Convert.ToInt32(Column(oDoc.Id, "DI.VERSION_NO")));
        }

        [Fact]
        public void ReplaceAndCheckInSignInAsTheSessionsFirstCall()
        {
            var oDoc = NewDocument(".dwg");
            List<string> lErr = new List<string>();
            // Each call uses a new facade with only the config path, so the sign-in happens on
            // that first call and the SignIn answer handles it.
            using (new Dialogs().SignIn())
                Assert.Equal(CEnumerator.ReturnCode.Success, new cAutoCAD { CLientDllPath = Server.ConfigPath }.Replace(0, Local(oDoc.Name, "replaced"), CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("replaced", File.ReadAllText(oDoc.Vault));
            string sOut = Local(oDoc.Name, "edited");
            // Fakes a checkout by admin whose COUT_PATH points at a local edited copy, and the
            // check-in below reads that file.
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'admin', COUT_PATH = '" + sOut + "' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + oDoc.Id + ")");
            using (new Dialogs().SignIn())
                Assert.Equal(CEnumerator.ReturnCode.Success, new cAutoCAD { CLientDllPath = Server.ConfigPath }.CheckIn(0, sOut, 0, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("edited", File.ReadAllText(oDoc.Vault));
        }

        [Fact]
        public void InPlaceEditChecksOutOnTheSharedDriveAndChecksInFromTheBackup()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            string sDrive = oDoc.Drive, sErr = "";
            // Rights are applied to the drive-letter path before the in-place checkout. That
            // checkout sets COUT_PATH to the vault file itself, so the edit is written straight
            // into the vault.
            Assert.Equal(1, oCad.ApplyWindowsSecurityRightsForInplaceEdit(sDrive, ref sErr));
            Assert.Equal(1, oCad.CheckoutForInlnplaceEdit(sDrive, ref sErr));
            Assert.Equal(oDoc.Vault, Column(oDoc.Id, "FI.COUT_PATH").ToString());
            File.WriteAllText(oDoc.Vault, "edited");
            // Check-in after the in-place edit releases the document, and Kept still returns v0
            // even though the vault file was already overwritten.
            Assert.Equal(1, oCad.CheckInAfterInplaceEdit(sDrive, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
            Assert.Equal("v0", File.ReadAllText(Kept(oDoc.Id)));
            // A second in-place checkout, undone with UndoCheckoutAfterInplaceEdit, also ends with
            // COUT_BY cleared.
            Assert.Equal(1, oCad.CheckoutForInlnplaceEdit(sDrive, ref sErr));
            Assert.Equal(1, oCad.UndoCheckoutAfterInplaceEdit(sDrive, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
        }

        [Fact]
        public void XrefDetailsListTheLinkedFilesInDriveLetterForm()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oMain = NewDocument(".dwg");
            var oRef = NewDocument(".dwg");
            // Links oMain to oRef and records a link location for oRef's file name. GetXrefDetails
            // then reports the reference's VAULT_PATH in drive-letter form, and
            // GetXrefDetailsInternal returns the linked id as text.
            Server.Sql(string.Format("INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID) VALUES ({0}, 0, {1});" +
                "INSERT INTO DOC_INFO_LINKS_LOCATIONS VALUES ('{2}', '/site')", oMain.Id, oRef.Id, oRef.Name));
            DataSet oDs = new DataSet();
            string sErr = "";
            Assert.Equal(1, oCad.GetXrefDetails(oMain.Vault, ref oDs, ref sErr));
            Assert.Equal(oRef.Drive, oDs.Tables[0].Rows[0]["VAULT_PATH"]);
            Assert.Equal(oRef.Id.ToString(), oCad.GetXrefDetailsInternal(oMain.Id, ref sErr));
        }

        [Fact]
        public void AddAssociatedDocAttachesTheFileToThePickedDocument()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            List<string> lErr = new List<string>();
            // Pick chooses the target document, and Associated reads the stored file under the
            // same 6 that was passed in.
            using (Pick(oDoc.Id)) Assert.Equal(CEnumerator.ReturnCode.Success, oCad.AddAssociatedDoc(0, Local("Note.pdf", "note"), 6, ref lErr));
            Assert.Equal("note", File.ReadAllText(Associated(oDoc.Id, 6)));
        }

        [Fact]
        public void AddAssociatedDocFromAutocadAddsADrawingOfTheSharedDriveToItsDocument()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg", "drawing");
            List<string> lErr = new List<string>();
            using (Dialogs oDlg = new Dialogs())
            {
                // The drawing is given by its drive-letter path, so no picking form appears.
                // AddAsComment stores the file where Associated(oDoc.Id, 1) finds it.
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.AddAssociatedDocFromAutocad(oDoc.Drive, CEnumerator.Argument.AddAsComment, ref lErr));
                Assert.Equal("Document successfully added as comment.", Assert.Single(oDlg.Texts));
            }
            Assert.Equal("drawing", File.ReadAllText(Associated(oDoc.Id, 1)));
        }

        [Fact]
        public void IsEligibleForInplaceEditOnlyWhileNobodyHasTheDocumentCheckedOut()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            string sDrive = oDoc.Drive, sErr = "";
            // The check returns 1 while the document is free. Once someone holds it, it returns -1
            // with the holder's name in sErr, and here the name is not quoted.
            Assert.Equal(1, oCad.IsEligibleForInplaceEdit(sDrive, ref sErr));
            CheckedOutBy(oDoc.Id, "someone");
            Assert.Equal(-1, oCad.IsEligibleForInplaceEdit(sDrive, ref sErr));
            Assert.Equal("someone has checked out this file.Cannot proceed", sErr);
        }

        [Fact]
        public void CheckoutFromAutocadOfALocalDrawingPicksTheDocumentAndCheckInFromAutocadStoresIt()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            // The drawing is a local file outside the shared drive, so the document is chosen
            // through Pick, and the checkout writes its own copy at COUT_PATH.
            using (Pick(oDoc.Id)) Assert.Equal(CEnumerator.ReturnCode.Success, oCad.CheckoutFromAutocad(Local(oDoc.Name, "local"), CEnumerator.Application_Name.Autocad, ref oDs, ref lErr));
            string sOut = Column(oDoc.Id, "FI.COUT_PATH").ToString();
            File.WriteAllText(sOut, "v1");
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.CheckInFromAutocad(0, sOut, 0, CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
            Assert.Equal("v1", File.ReadAllText(oDoc.Vault));
        }

        [Fact]
        public void CheckoutToTheOriginalPathThenCheckInByThatPath()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            string sDrive = oDoc.Drive, sErr = "";
            // With 1 as the last argument, COUT_PATH ends up equal to the vault file. CheckIn by
            // the drive-letter path then releases the document with VERSION_NO 1.
            Assert.Equal(1, oCad.Checkout(sDrive, ToolsOf(oCad).LoginName, 1, ref sErr));
            Assert.Equal(oDoc.Vault, Column(oDoc.Id, "FI.COUT_PATH").ToString());
            Assert.Equal(1, oCad.CheckIn(sDrive, 0, CEnumerator.Application_Name.Autocad, ref sErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
            Assert.Equal(1, Convert.ToInt32(Column(oDoc.Id, "DI.VERSION_NO")));
        }

        [Fact]
        public void GetDocListAndIsCheckedOutShowWhoHoldsADocument()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".dwg");
            var oFree = NewDocument(".dwg");
            CheckedOutBy(oDoc.Id, "someone");
            DataSet oDs = new DataSet();
            List<string> lMsg = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.GetDocList(oDoc.Name, ref oDs, ref lMsg));
            Assert.Equal("someone", oDs.Tables[0].Rows[0]["COUT_BY"]);
            // IsCheckedOut takes a comma-separated id list. "oFree, x, oDoc" is true because oDoc
            // is held, while oFree alone is false; the spaces and the non-numeric x do not stop
            // the check.
            Assert.True(oCad.IsCheckedOut(oFree.Id + ", x," + oDoc.Id));
            Assert.False(oCad.IsCheckedOut(oFree.Id.ToString()));
        }

        [Fact]
        public void SharedDrivePathsMapBetweenTheDriveLetterAndTheShare()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            // The share comes from SERVER_MST for server 1, and W is the drive letter the seeded
            // data maps to it.
            string sShare = Server.Sql("SELECT SHARED_PATH FROM SERVER_MST WHERE SERVER_ID = 1").ToString();
            string sPath = @"W:\P1\a.dwg", sLocal = "/tmp/a.dwg", sLetter = "", sShared = "", sErr = "";
            // Only the prefix is swapped: W:\P1\a.dwg becomes share + \P1\a.dwg and maps back to
            // the same W: form. A /tmp path does not count as saved to the shared drive.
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
            // The document gets ORDER_ID equal to minus its id, so the inserted
            // CONFIG_WRENCH_DRIVE row belongs to this test alone. For example, id 42 gives
            // ORDER_ID -42 and ROOT_PATH /drive/P42.
            Server.Sql(string.Format("UPDATE DOC_INFO SET ORDER_ID = -{0} WHERE IDOC_ID = {0}; INSERT INTO CONFIG_WRENCH_DRIVE (ORDER_ID, ROOT_PATH) VALUES (-{0}, '/drive/P{0}')", oDoc.Id));
            DataSet oDs = new DataSet();
            Assert.Equal(1, oCad.ReadWrenchDriveDetails(oDoc.Id, ref oDs, ref sErr));
            Assert.Equal("/drive/P" + oDoc.Id, oDs.Tables[0].Rows[0]["ROOT_PATH"]);
        }

        [Fact]
        public void CheckForAlertReportsAPendingChangeOfTheCentralFileOnce()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oDoc = NewDocument(".rvt");
            string sCentral = @"W:\" + oDoc.Name, sLocal = Local(oDoc.Name, "local"), sMsg = "", sErr = "";
            // Takes the next alert id from SYS_COUNTERS and bumps the counter in the same
            // statement. It then inserts an alert from someone for the central file with
            // ALERT_STATUS 0.
            Server.Sql(string.Format("WITH N AS (UPDATE SYS_COUNTERS SET NEXT_REVIT_SYNC_ALERT_ID = NEXT_REVIT_SYNC_ALERT_ID + 1 RETURNING NEXT_REVIT_SYNC_ALERT_ID - 1 AS ID) " +
                "INSERT INTO REVIT_SYNCHRONIZATION_ALERT (ID, CENTRAL_IDOC_ID, CENTRAL_FILE_NAME, ALERT_FROM, ALERT_STATUS) SELECT ID, {0}, '{1}', 'someone', 0 FROM N", oDoc.Id, sCentral));
            // The first check returns "D-id (name) is modified by someone". The second returns 1
            // with an empty message, so the alert is reported only once.
            Assert.Equal(1, oCad.CheckForAlert(sLocal, sCentral, ref sMsg, ref sErr));
            Assert.Equal(string.Format("D-{0} ({1}) is modified by someone", oDoc.Id, oDoc.Name), sMsg);
            sMsg = "";
            Assert.Equal(1, oCad.CheckForAlert(sLocal, sCentral, ref sMsg, ref sErr));
            Assert.Equal("", sMsg);
        }

        [Fact]
        public void LinkLocationsAreUpdatedAndTheXrefPathResetsStopAtTheCadApplication()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            var oRef = NewDocument(".dwg");
            Server.Sql("INSERT INTO DOC_INFO_LINKS_LOCATIONS VALUES ('" + oRef.Name + "', '/old')");
            string sErr = "";
            // The given statement is run as it stands, and the row afterwards reads /site.
            Assert.Equal(1, oCad.UpdateLinkFileLocation(new List<string> { "UPDATE DOC_INFO_LINKS_LOCATIONS SET LINK_FILE_LOCATION = N'/site' WHERE LINK_FILE_NAME = N'" + oRef.Name + "'" }, ref sErr));
            Assert.Equal("/site", Server.Sql("SELECT LINK_FILE_LOCATION FROM DOC_INFO_LINKS_LOCATIONS WHERE LINK_FILE_NAME = '" + oRef.Name + "'"));
            List<string> lErr = new List<string>();
            // Changing xref paths needs the native application. Without it, ClearXrefPath fails
            // with exactly one message and SetXrefPath returns -1.
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.ClearXrefPath(oRef.Vault, ref lErr));
            Assert.Equal("This operation requires the drawing to be opened in the native application. Wrench could not initialize the native application.", Assert.Single(lErr));
            Assert.Equal(-1, oCad.SetXrefPath(oRef.Vault, oRef.Vault, 1));
        }
    }
}
