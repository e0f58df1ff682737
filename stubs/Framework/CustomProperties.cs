// Stand-in for the framework's custom-properties module (host program's screen): the list-of-values
// picker shows the values it was handed.
using System.Data;
using Shared;
using Transmittal;

namespace CustomProperties
{
    /// <summary>Only declared as a (null) local by GarraVo.</summary>
    public class Custom
    {
    }

    #region Forms

    /// <summary>List-of-values picker; coDs is the selection (LOV_VALUE), empty until a value is picked.</summary>
    public class frmSearchLOV : StandInForm
    {
        public frmSearchLOV(ref Tools roTools, int viClassId, int viCharId, int viArg3, int viArg4, int viArg5, DataTable voDtOld, bool vbArg7)
            : base(roTools, viClassId, viCharId, viArg3, viArg4, viArg5, voDtOld, vbArg7) { }

        public bool WrenchDriveEnabled { get; set; }
        public int GenoKey { get; set; }
        public DataSet coDs { get; set; } = EmptyResult("LOV_VALUE");
    }

    #endregion Forms
}
