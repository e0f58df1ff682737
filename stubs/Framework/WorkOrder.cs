// Stand-in for the framework's work-order (project) module (host program's screens): the forms
// GarraVo opens show the values they were handed.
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

    /// <summary>Order (project) search; oDsSearchResult is the selection, empty until an order is picked.</summary>
    public class frmOrderSearch : StandInForm
    {
        public frmOrderSearch(ref Tools roTools, ref string rsProjectTypeID, ref bool rbFromReport, bool vbAllowEdit) : base(roTools, rsProjectTypeID, rbFromReport, vbAllowEdit) { }

        public DataSet oDsSearchResult { get; set; } = new DataSet();
    }

    #endregion Forms
}
