// Stand-in for the framework's factory-order module (host program's screen): the factory order
// search shows the values it was handed.
using System.Data;
using Shared;
using Transmittal;

namespace Factory_Order
{
    #region Forms

    /// <summary>Factory order search; coDsSearchResults is the selection (FO_ID, FO_NO), empty until an order is picked.</summary>
    public class frmSearchFO : StandInForm
    {
        public frmSearchFO(ref Tools roTools) : base(roTools) { }

        public DataSet coDsSearchResults { get; set; } = EmptyResult("FO_ID", "FO_NO");
    }

    #endregion Forms
}
