// Stand-in for the framework's dashboard module (host program's screen): the dashboard comparison
// shows the values it was handed.
using Shared;
using Transmittal;

namespace Dash_Board
{
    #region Forms

    public class frmCompareDashBoard : StandInForm
    {
        public frmCompareDashBoard(ref Tools roTools, int viWBS_ID, int viSourceValue, int viDestinationValue, int viOrderId) : base(roTools, viWBS_ID, viSourceValue, viDestinationValue, viOrderId) { }
    }

    #endregion Forms
}
