// Stand-in for the framework's work-order (project) module (host program's screens): the order
// search is a picker of ORDER_MASTER's orders (Search.frmSearchPicker: the one picked comes back, nothing on
// Cancel); the other forms GarraVo opens show the values they were handed.
using System.Data;
using Shared;
using Transmittal;

namespace WorkOrder
{
    #region Forms

    public class frmOrder : StandInForm
    {
        public frmOrder(ref Tools roTools) : base(roTools) { }

        public int iProjectId { get; set; }
    }

    /// <summary>Revise history window of a WBS item.</summary>
    public class Reopen : StandInForm
    {
        public Reopen(int viWBS_ID, bool vbOnlyHistory, string vsObjectType, DataSet voDsReviseDtls, ref Tools roTools) : base(viWBS_ID, vbOnlyHistory, vsObjectType, voDsReviseDtls, roTools) { }
    }

    /// <summary>Order (project) search; oDsSearchResult is the picked order (ORDER_ID, ORDER_NO, ORDER_DESCRIPTION),
    /// empty until an order is picked.</summary>
    public class frmOrderSearch : Search.frmSearchPicker
    {
        public frmOrderSearch(ref Tools roTools, ref string rsProjectTypeID, ref bool rbFromReport, bool vbAllowEdit)
            : base(roTools, "Order search", "ORDER_NO", "SELECT ORDER_ID, ORDER_NO, ORDER_DESCRIPTION FROM ORDER_MASTER ORDER BY ORDER_NO") { }

        public DataSet oDsSearchResult { get; set; } = new DataSet();

        protected override bool Accept()
        {
            oDsSearchResult = PickedSet();
            return true;
        }
    }

    #endregion Forms
}
