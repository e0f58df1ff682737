// Stand-in for the framework's BOM module (host program's screens and helpers): the forms GarraVo
// opens, the BOM explorer among them, show the values they were handed; the release helpers
// (CompleteBOMOnTaskRelease, ReleaseBOMOnTaskRelease) do nothing and return 0.
using System;
using System.Data;
using Shared;
using Transmittal;
using WBizLogics;

namespace BOM
{
    #region Helpers

    public class BOMUtilities
    {
        private Tools oTools;

        public BOMUtilities(ref Tools roTools) { oTools = roTools; }

        /// <summary>Opens the BOM explorer on the BOM; viGenoKey is its genealogy level (the key
        /// CBom.GetBOMCategoryGenoKey gives).</summary>
        public void ShowBOMExplorer(int viBOMId, CEnum.BOMCategory veBOMCategory, int viGenoKey, ref string rsMsg)
        {
            using (frmBOMExplorer oExplorer = new frmBOMExplorer(ref oTools, viBOMId, veBOMCategory, viGenoKey)) oExplorer.ShowDialog();
        }

        /// <summary>BOM completion is the BOM module's own: nothing is completed; 0, rsBOMStatus stays as handed.</summary>
        public int CompleteBOMOnTaskRelease(int viBOMId, bool vbCompleteSingle, ref string rsBOMStatus, ref string rsErr) { return 0; }

        /// <summary>BOM release is the BOM module's own: nothing is released; 0, rsBOMStatus stays as handed.</summary>
        public int ReleaseBOMOnTaskRelease(int viBOMId, Enumerators.BOM_Actions veBOMAction, ref string rsBOMStatus, ref string rsErr) { return 0; }
    }

    #endregion Helpers

    #region Forms

    public class frmBOMPropertyValues : StandInForm
    {
        public frmBOMPropertyValues(ref Tools roTools) : base(roTools) { }
        public frmBOMPropertyValues(ref Tools roTools, CEnum.Action veAction) : base(roTools, veAction) { }

        public CEnum.BOMCategory BOMCategory { get; set; }
        public int GenoKey { get; set; }
        public int BOM_ID { get; set; }
        public int WS_CalledFromWorkspace { get; set; }
    }

    public class frmBOMExplorer : StandInForm
    {
        public frmBOMExplorer(ref Tools roTools, int viBOMId, CEnum.BOMCategory veBOMCategory, int viGenoKey) : base(roTools, viBOMId, veBOMCategory, viGenoKey) { }
    }

    /// <summary>BOM search; coDs is the selection (BOM_ID, PART_NO), empty until a BOM is picked.</summary>
    public class frmBOMDisplay : StandInForm
    {
        public frmBOMDisplay(ref Tools roTools) : base(roTools) { }

        public DataSet coDs { get; set; } = EmptyResult("BOM_ID", "PART_NO");
    }

    public class frmBOMDetails : StandInForm
    {
        public frmBOMDetails(int viBOMId, CEnum.Action veAction, ref Tools roTools) : base(viBOMId, veAction, roTools) { }
    }

    public class frmNewBOM : StandInForm
    {
        public frmNewBOM(ref Tools roTools, int viPartGenoKey, DataTable voDtGenealogy, Enumerators.ObjectType veObject, bool vbLink) : base(roTools, viPartGenoKey, voDtGenealogy, veObject, vbLink) { }

        public bool IsNew { get; set; }
        public int iBOM_iD { get; set; }
    }

    #endregion Forms
}
