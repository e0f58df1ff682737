// Stand-in for the framework's ImportWizard namespace: the host program's WBS import/export wizard
// (frmImportWizard), with the members GarraVo sets before showing it.
using System.Windows.Forms;
using Shared;

namespace ImportWizard
{
    public class frmImportWizard : Form
    {
        public enum ImportFileTypes { Wrench }

        #region Fields
        private Tools oTools;
        #endregion

        #region Properties
        public AppLink.WrenchExcelLink oExcel { get; set; }
        /// <summary>1 = import from the live workbook, 0 = read sExcelFile.</summary>
        public int eOperation { get; set; }
        public int eFrom { get; set; }
        public string sExcelFile { get; set; } = "";
        public ImportFileTypes oImportFileType { get; set; }
        #endregion

        #region Constructor
        public frmImportWizard(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion
    }
}
