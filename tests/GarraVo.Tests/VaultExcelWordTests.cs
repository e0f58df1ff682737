/*
 * Drives vault work through the cMsExcelWord facade: registering a new workbook, checking a
 * document out and in, undoing a checkout, replacing a file, and attaching a comment document.
 * Documents come from NewDocument, and results are checked in the database through Column and in
 * the vault files. Where the facade opens a form, Pick or a Dialogs scope with Answer handlers
 * chooses the document or fills in the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>Vault jobs of cMsExcelWord: add, find, check out (picked in the open screen), check in, undo, replace.</summary>
    public class VaultExcelWordTests
    {
        [Fact]
        public void AddDocRegistersTheWorkbook()
        {
            cMsExcelWord oXl = SignedIn<cMsExcelWord>();
            // A random eight-character suffix keeps the name unused, so the document number found
            // afterwards belongs to this run.
            string sFile = Local("Book" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xlsx", "cells");
            string sErr = "";
            using (new Dialogs().OK("frmAddDocument"))
                Assert.Equal(1, oXl.AddDoc(sFile, ref sErr));
            DataSet oDs = new DataSet();
            List<string> lMsg = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Success, oXl.GetDocList(Path.GetFileName(sFile), ref oDs, ref lMsg));
            // The document number is the file name without its extension.
            Assert.Equal(Path.GetFileNameWithoutExtension(sFile), oDs.Tables[0].Rows[0]["DOC_NO"]);
        }

        [Fact]
        public void CheckoutCheckInAndUndoCheckout()
        {
            cMsExcelWord oXl = SignedIn<cMsExcelWord>();
            var oDoc = NewDocument(".xlsx");
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            // This Checkout overload takes no path, so the document is chosen in the open screen,
            // which Pick answers with oDoc.Id.
            using (Pick(oDoc.Id)) Assert.Equal(CEnumerator.ReturnCode.Success, oXl.Checkout(ref oDs, CEnumerator.Application_Name.MSExcel, ref lErr));
            // COUT_PATH is where the checked-out copy was written, and the test edits that copy
            // before checking in.
            string sOut = Column(oDoc.Id, "FI.COUT_PATH").ToString();
            File.WriteAllText(sOut, "v1");
            Assert.Equal(CEnumerator.ReturnCode.Success, oXl.CheckIn(0, sOut, 0, CEnumerator.Application_Name.MSExcel, ref lErr));
            Assert.Equal("v1", File.ReadAllText(oDoc.Vault));
            using (Pick(oDoc.Id)) Assert.Equal(CEnumerator.ReturnCode.Success, oXl.Checkout(ref oDs, CEnumerator.Application_Name.MSExcel, ref lErr));
            // After the undo, COUT_BY is null and VERSION_NO stays 1, so undoing the second
            // checkout leaves the checked-in version as it was.
            using (new Dialogs()) Assert.Equal(CEnumerator.ReturnCode.Success, oXl.UndoCheckout(0, sOut, ref lErr));
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
            Assert.Equal(1, Convert.ToInt32(Column(oDoc.Id, "DI.VERSION_NO")));
        }

        [Fact]
        public void ReplaceAsksForTheFileAndPicksAmongDocumentsOfOneName()
        {
            cMsExcelWord oXl = SignedIn<cMsExcelWord>();
            var oDoc = NewDocument(".docx");
            var oTwin = NewDocument(".docx");
            // Gives the twin the same original file name as oDoc, so Replace finds two documents
            // for that name and has to ask which one to use.
            Server.Sql(string.Format("UPDATE FILE_INDEX SET ORIGINAL_F_NAME = '{0}' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = {1})", oDoc.Name, oTwin.Id));
            string sNew = Local(oDoc.Name, "replaced");
            List<string> lErr = new List<string>();
            // The list form selects row 1 and the file form receives sNew. The asserts show the
            // twin got the new content while oDoc kept v0.
            using (new Dialogs()
                .Answer("frmListofDocuments", f => { DataGridView g = (DataGridView)f.Controls["dgvDocuments"]; g.CurrentCell = g.Rows[1].Cells[0]; ((Button)f.Controls["btnOK"]).PerformClick(); })
                .Answer("frmReplaceFile", f => { f.Controls["txtFilePath"].Text = sNew; ((Button)f.Controls["btnOK"]).PerformClick(); }))
                Assert.Equal(CEnumerator.ReturnCode.Success, oXl.Replace(0, sNew, CEnumerator.Application_Name.MSWord, ref lErr));
            Assert.Equal("replaced", File.ReadAllText(oTwin.Vault));
            Assert.Equal("v0", File.ReadAllText(oDoc.Vault));
        }

        [Fact]
        public void AddAssociatedDocAsTheSessionsFirstCallAddsACommentToThePickedDocument()
        {
            // The facade has only the config path and no prior sign-in, so the scope below both
            // picks the document and answers the sign-in for this first call.
            cMsExcelWord oXl = new cMsExcelWord { CLientDllPath = Server.ConfigPath };
            var oDoc = NewDocument(".docx");
            List<string> lErr = new List<string>();
            using (Pick(oDoc.Id).SignIn()) Assert.Equal(CEnumerator.ReturnCode.Success, oXl.AddAssociatedDoc(0, Local("Remark.docx", "remark"), 1, ref lErr));
            // Associated reads the stored file under the same 1 that was passed as the third
            // argument.
            Assert.Equal("remark", File.ReadAllText(Associated(oDoc.Id, 1)));
        }
    }
}
