// Stand-in for the framework's minutes-of-meeting module (host program's screen): the action item
// form shows the values it was handed.
using Shared;
using Transmittal;

namespace MOM
{
    #region Forms

    public class frmMOMPointsAdd : StandInForm
    {
        public frmMOMPointsAdd(ref Tools roTools, int viMOMId, int viActItemId, string vsText) : base(roTools, viMOMId, viActItemId, vsText) { }

        public int CallForEdit { get; set; }
    }

    #endregion Forms
}
