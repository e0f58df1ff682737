// Stand-in for the framework's factory-order module (host program's screen): the factory order
// search is a picker of FO_HDR's orders (Search.frmSearchPicker: the one picked comes back, nothing on Cancel).
using System.Data;
using Shared;

namespace Factory_Order
{
    #region Forms

    /// <summary>Factory order search; coDsSearchResults is the picked order (FO_ID, FO_NO), empty until an order is picked.</summary>
    public class frmSearchFO : Search.frmSearchPicker
    {
        public frmSearchFO(ref Tools roTools) : base(roTools, "Factory order search", "FO_NO", "SELECT FO_ID, FO_NO, ORDER_ID FROM FO_HDR ORDER BY FO_NO") { }

        public DataSet coDsSearchResults { get; set; } = new DataSet();

        protected override bool Accept()
        {
            coDsSearchResults = PickedSet();
            return true;
        }
    }

    #endregion Forms
}
