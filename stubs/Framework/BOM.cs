// Stand-in for the framework's BOM module (host program's screens and helpers): the BOM search and the
// new-BOM screen are pickers of BOM_HDR's BOMs (Search.frmSearchPicker: the one picked comes back, nothing on
// Cancel); the other forms GarraVo opens, the BOM explorer among them, show the values they were handed; the
// release helpers (CompleteBOMOnTaskRelease, ReleaseBOMOnTaskRelease) do nothing and return 0.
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

    /// <summary>BOM search: the BOMs with their parent part; coDs is the picked one (BOM_ID, PART_NO), empty until a BOM is picked.</summary>
    public class frmBOMDisplay : Search.frmSearchPicker
    {
        internal const string Sql = "SELECT B.BOM_ID, P.PART_NO, P.PART_DESC FROM BOM_HDR B LEFT JOIN PART_MASTER P ON P.PART_ID = B.PARENT_PART_ID ORDER BY P.PART_NO, B.BOM_ID";

        public frmBOMDisplay(ref Tools roTools) : base(roTools, "BOM search", "PART_NO", Sql) { }

        public DataSet coDs { get; set; } = new DataSet();

        protected override bool Accept()
        {
            coDs = PickedSet();
            return true;
        }
    }

    public class frmBOMDetails : StandInForm
    {
        public frmBOMDetails(int viBOMId, CEnum.Action veAction, ref Tools roTools) : base(viBOMId, veAction, roTools) { }
    }

    /// <summary>New-BOM screen: the BOMs as the BOM search lists them; iBOM_iD is the picked one, 0 until a BOM is picked.</summary>
    public class frmNewBOM : Search.frmSearchPicker
    {
        public frmNewBOM(ref Tools roTools, int viPartGenoKey, DataTable voDtGenealogy, Enumerators.ObjectType veObject, bool vbLink) : base(roTools, "BOM", "PART_NO", frmBOMDisplay.Sql) { }

        public bool IsNew { get; set; }
        public int iBOM_iD { get; set; }

        protected override bool Accept()
        {
            iBOM_iD = Convert.ToInt32(Picked().Rows[0]["BOM_ID"]);
            return true;
        }
    }

    #endregion Forms
}
