// Stand-ins for the framework's utility screens (host program's screens): sign-in, reference handler,
// help and message grids, copy summary and group customisation, with the members GarraVo sets and reads.
// frmLogin becomes the plain sign-in stand-in later (PLAN: a user of USER_MSTR signs in).
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    #region frmLogin

    /// <summary>Sign-in screen. On success Login/ShowDialog set Tools.LoginName, sLogin_ID and sToken;
    /// LoginName stays "" when the user cancels.</summary>
    public class frmLogin : Form
    {
        private Tools oTools;

        public int IsCalledFromPlugIn { get; set; }
        public int AutoLogin { get; set; }

        public frmLogin(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Signs in without showing the window; the callers ignore the result.</summary>
        public int Login(string vsLoginName, string vsDomainName, string vsPassword, ref string rsErr)
        {
            throw new NotImplementedException();
        }
    }

    #endregion

    #region frmReferenceHandler

    public class frmReferenceHandler : Form
    {
        private Tools oTools;
        private DataSet oDsReferences;
        private int iDocID;
        private int iIntRevNo;
        private Enumerators.DocumentActions eDocumentAction;

        public bool Cancelled { get; set; }

        public frmReferenceHandler(ref Tools roTools, DataSet voDsReferences, int viDocID, int viIntRevNo, Enumerators.DocumentActions veDocumentAction)
        {
            oTools = roTools;
            oDsReferences = voDsReferences;
            iDocID = viDocID;
            iIntRevNo = viIntRevNo;
            eDocumentAction = veDocumentAction;
        }
    }

    #endregion

    #region Help

    public class frmHelpContext : Form
    {
        private Tools oTools;
        private DataSet oDsHelp;

        public string Help_id { get; set; } = "";

        public frmHelpContext(ref Tools roTools, DataSet voDsHelp)
        {
            oTools = roTools;
            oDsHelp = voDsHelp;
        }
    }

    public class frmHelpGrid : Form
    {
        private string sMessage;
        private DataSet oDsData;
        private string sKeyColumn;

        /// <summary>vsKeyColumn: "Document NumbeR" (cInterfaceImpl) or "IDOC_ID" (frmOpen).</summary>
        public frmHelpGrid(string vsMessage, DataSet voDsData, string vsKeyColumn = "")
        {
            sMessage = vsMessage;
            oDsData = voDsData;
            sKeyColumn = vsKeyColumn;
        }
    }

    #endregion

    #region Message details

    public class frmMessageDetails : Form
    {
        private Tools oTools;
        private MessageBoxIcon eIcon;

        public string sShowMessage { get; set; } = "";
        public string sDetailedMsg { get; set; } = "";
        public string UIFrom { get; set; } = "";
        public string vsKeyColumnForHelpGrid { get; set; } = "";
        public DataSet oDsValues { get; set; }
        public DataSet oDsDetails { get; set; }
        public bool NoChoice { get; set; }
        public bool bNoclick { get; set; }
        /// <summary>The answer as text ("OK", ...); hides Form.DialogResult (cInterfaceImpl.cs:3550, 4249).</summary>
        public new string DialogResult { get; set; } = "";

        public frmMessageDetails(MessageBoxIcon veIcon, ref Tools roTools)
        {
            eIcon = veIcon;
            oTools = roTools;
        }
    }

    public class frmMessageBoxDetails : Form
    {
        private Tools oTools;
        private MessageBoxIcon eIcon;

        /// <summary>The answer as text ("Details >>", ...); hides Form.DialogResult (frmOpen.cs:1905).</summary>
        public new string DialogResult { get; set; } = "";
        /// <summary>true when the user asked not to be shown the message again.</summary>
        public bool isShowMessage { get; set; }

        public frmMessageBoxDetails(MessageBoxIcon veIcon, ref Tools roTools)
        {
            eIcon = veIcon;
            oTools = roTools;
        }
    }

    #endregion

    #region Copy summary and groups

    public class frmCopyComplete : Form
    {
        private Tools oTools;
        private int iCopyOut;
        private DataSet oDsBulkCopyOut;
        private string sTargetPath;

        public bool bCalledForGenerateTemplate { get; set; }

        public frmCopyComplete(ref Tools roTools, int viCopyOut, DataSet voDsBulkCopyOut, string vsTargetPath)
        {
            oTools = roTools;
            iCopyOut = viCopyOut;
            oDsBulkCopyOut = voDsBulkCopyOut;
            sTargetPath = vsTargetPath;
        }

        public frmCopyComplete(ref Tools roTools, int viCopyOut, string vsTargetPath)
        {
            oTools = roTools;
            iCopyOut = viCopyOut;
            sTargetPath = vsTargetPath;
        }
    }

    public class frmCustomizedGroup : Form
    {
        private Tools oTools;

        public DataSet oDsGroupDetails { get; set; }
        public int ObjectType { get; set; }
        public int iGroupUpdated { get; set; }
        public string sDeletedGroups { get; set; } = "";
        public string sRenamedGroups { get; set; } = "";

        public frmCustomizedGroup(ref Tools roTools)
        {
            oTools = roTools;
        }
    }

    #endregion
}
