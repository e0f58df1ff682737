// Stand-in for the framework's part-master module (host program's screens): the forms GarraVo opens
// show the values they were handed.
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

    /// <summary>Part search; PropDsSearchResults is the selection (PART_NO, PART_ID), empty until a part is picked.</summary>
    public class frmPartSearch : StandInForm
    {
        public frmPartSearch(ref Tools roTools, int viCalledFrom, string vsFilter) : base(roTools, viCalledFrom, vsFilter) { }

        public DataSet PropDsSearchResults { get; set; } = EmptyResult("PART_NO", "PART_ID");
    }

    #endregion Forms
}
