// Stand-in for the framework's custom-properties module (host program's screen): the list-of-values
// picker lists the characteristic's values (CUSTOM_CHAR_LOV_MSTR) and hands back the one picked, nothing on
// Cancel (Search.frmSearchPicker).
using System.Data;
using Shared;

namespace CustomProperties
{
    /// <summary>Only declared as a (null) local by GarraVo.</summary>
    public class Custom
    {
    }

    #region Forms

    /// <summary>List-of-values picker: the values of characteristic viCharId; coDs is the picked one (LOV_ID, LOV_VALUE),
    /// empty until a value is picked.</summary>
    public class frmSearchLOV : Search.frmSearchPicker
    {
        public frmSearchLOV(ref Tools roTools, int viClassId, int viCharId, int viArg3, int viArg4, int viArg5, DataTable voDtOld, bool vbArg7)
            : base(roTools, "List of values", "LOV_VALUE", "SELECT LOV_ID, LOV_VALUE FROM CUSTOM_CHAR_LOV_MSTR WHERE CHAR_ID = @p0 ORDER BY LOV_VALUE", viCharId) { }

        public bool WrenchDriveEnabled { get; set; }
        public int GenoKey { get; set; }
        public DataSet coDs { get; set; } = new DataSet();

        protected override bool Accept()
        {
            coDs = PickedSet();
            return true;
        }
    }

    #endregion Forms
}
