// Stand-in for the framework's ImportWizard namespace: the host program's WBS import/export wizard
// (frmImportWizard), a plain form (StandInForm) that shows the operation, the source and the file it was
// handed, with the members GarraVo sets before showing it. Nothing is imported or exported.
using Shared;
using Transmittal;

namespace ImportWizard
{
    public class frmImportWizard : StandInForm
    {
        public enum ImportFileTypes { Wrench }

        #region Constructor
        public frmImportWizard(ref Tools roTools) : base(roTools) { Text = "Import Wizard"; }
        #endregion

        #region Properties
        public AppLink.WrenchExcelLink oExcel { get; set; }
        /// <summary>1 = import from the live workbook, 0 = read sExcelFile.</summary>
        public int eOperation { get; set; }
        public int eFrom { get; set; }
        public string sExcelFile { get; set; } = "";
        public ImportFileTypes oImportFileType { get; set; }
        #endregion

        #region Shown
        protected override void OnLoad(System.EventArgs e)
        {
            if (oExcel != null) Handed("Excel", oExcel.moActiveBook, oExcel.moActiveSheet);
            base.OnLoad(e);
        }
        #endregion
    }
}
