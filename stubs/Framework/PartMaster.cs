// Stand-in for the framework's part-master module (host program's screens): the part details form
// shows the values it was handed; the part search is a picker of PART_MASTER's parts
// (Search.frmSearchPicker: the one picked comes back, nothing on Cancel).
using System.Data;
using Shared;
using Transmittal;

namespace PartMaster
{
    #region Forms

    public class frmPartDetails : StandInForm
    {
        public frmPartDetails(int viPartId, ref Tools roTools) : base(viPartId, roTools) { }

        public int CalledFrom { get; set; }
        public int LockEdit { get; set; }
    }

    /// <summary>Part search; PropDsSearchResults is the picked part (PART_ID, PART_NO), empty until a part is picked.</summary>
    public class frmPartSearch : Search.frmSearchPicker
    {
        public frmPartSearch(ref Tools roTools, int viCalledFrom, string vsFilter)
            : base(roTools, "Part search", "PART_NO", "SELECT PART_ID, PART_NO, PART_DESC FROM PART_MASTER ORDER BY PART_NO") { }

        public DataSet PropDsSearchResults { get; set; } = new DataSet();

        protected override bool Accept()
        {
            PropDsSearchResults = PickedSet();
            return true;
        }
    }

    #endregion Forms
}
