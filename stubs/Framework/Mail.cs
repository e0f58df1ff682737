// Stand-in for the framework's mail module (host program's screens): the mail forms GarraVo opens
// show the values they were handed.
using System.Data;
using Shared;
using Transmittal;

namespace Mail
{
    #region Forms

    public class frmExternalMailConfigure : StandInForm
    {
        public frmExternalMailConfigure(ref Tools roTools, int viAllowInternalMail, int viAllowExternalMail, int viAllowSMS, int viCtrlSettings, int viPrefix)
            : base(roTools, viAllowInternalMail, viAllowExternalMail, viAllowSMS, viCtrlSettings, viPrefix) { }

        public string sCurrentLoginName { get; set; } = "";
    }

    public class frmNewMail : StandInForm
    {
        public frmNewMail(ref Tools roTools, DataSet voDsDocs, string vsSubject, string vsMessage) : base(roTools, voDsDocs, vsSubject, vsMessage) { }
    }

    public class frmMailTransmittalUI : StandInForm
    {
        public frmMailTransmittalUI(ref Tools roTools, int viDocID, string vsOrderId) : base(roTools, viDocID, vsOrderId) { }
    }

    #endregion Forms
}
