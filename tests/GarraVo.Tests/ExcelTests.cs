/*
 * Runs cMsExcelWord.Import and Export on an ExcelApplication from Hosts and checks what the import
 * wizard receives. Run captures the wizard into oWizard through the Answer callback and requires
 * that no message text was shown. Import passes the active workbook and sheet, adding one of each
 * when none is open, while Export passes the saved file path and opens nothing for an unsaved
 * workbook.
 */
using System.IO;
using Hosts;
using ImportWizard;
using Xunit;

namespace GarraVo.Tests
{
    /// <summary>cMsExcelWord.Import/Export with the Excel stand-in: what reaches the import wizard.</summary>
    public class ExcelTests
    {
        /// <summary>
        /// Set only when the wizard opens; xUnit builds a new class instance per test, so it starts
        /// null in each test, which the unsaved-export test relies on.
        /// </summary>
        private frmImportWizard oWizard;

        /// <summary>Runs Import or Export signed in; the wizard, when it opens, is kept and closed.</summary>
        private void Run(bool vbImport, ExcelApplication voExcel)
        {
            cMsExcelWord oFacade = new cMsExcelWord { CLientDllPath = Server.ConfigPath };
            using (Dialogs oDialogs = new Dialogs().SignIn().Answer("frmImportWizard", f => { oWizard = (frmImportWizard)f; f.Close(); }))
            {
                if (vbImport) oFacade.Import(voExcel); else oFacade.Export(voExcel);
                // No message text may be recorded during the call.
                Assert.Empty(oDialogs.Texts);
            }
        }

        [Fact]
        public void ImportHandsTheOpenWorkbookToTheWizard()
        {
            ExcelApplication oExcel = new ExcelApplication("");
            Run(true, oExcel);
            // eOperation is 1 after an import here and 0 after an export in the export test.
            Assert.Equal(1, oWizard.eOperation);
            Assert.Same(oExcel.ActiveWorkbook, oWizard.oExcel.moActiveBook);
            Assert.Same(oExcel.ActiveWorkbook.ActiveSheet, oWizard.oExcel.moActiveSheet);
            Assert.Equal(1, oExcel.Workbooks.Count);
        }

        [Fact]
        public void ImportWithoutWorkbookAddsWorkbookAndSheet()
        {
            // Built with no argument the application has no workbook; the import adds exactly one
            // workbook with one sheet.
            ExcelApplication oExcel = new ExcelApplication();
            Run(true, oExcel);
            Assert.Equal(1, oExcel.Workbooks.Count);
            Assert.Equal(1, oExcel.ActiveWorkbook.Worksheets.Count);
            Assert.Same(oExcel.ActiveWorkbook.ActiveSheet, oWizard.oExcel.moActiveSheet);
        }

        [Fact]
        public void ExportHandsTheSavedWorkbookFileToTheWizard()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "GarraVo_ExcelTests.xlsx");
            File.WriteAllText(sFile, "");
            Run(false, new ExcelApplication(sFile));
            Assert.Equal(0, oWizard.eOperation);
            Assert.Equal(sFile, oWizard.sExcelFile);
            File.Delete(sFile);
        }

        [Fact]
        public void ExportOfUnsavedWorkbookOpensNothing()
        {
            Run(false, new ExcelApplication(""));
            Assert.Null(oWizard);
        }
    }
}
