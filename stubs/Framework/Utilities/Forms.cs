// Stand-ins for the framework's utility screens (host program's screens): sign-in, reference handler,
// help and message grids, copy summary and group customisation, with the members GarraVo sets and reads.
// All but frmLogin and frmReferenceHandler show the values they were handed (Transmittal.StandInForm).
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    #region frmLogin

    /// <summary>Stand-in for the framework's sign-in screen: login name and password of a USER_MSTR user. On
    /// success Login/ShowDialog set Tools.LoginName, sLogin_ID, UserName, Password and sToken; LoginName stays
    /// "" when the user cancels.</summary>
    public class frmLogin : Form
    {
        private Tools oTools;
        private TextBox txtLoginName = new TextBox { Left = 100, Top = 12, Width = 160, Name = "txtLoginName" };
        private TextBox txtPassword = new TextBox { Left = 100, Top = 40, Width = 160, Name = "txtPassword", UseSystemPasswordChar = true };
        private Label lblError = new Label { Left = 12, Top = 68, Width = 250, Height = 30, Name = "lblError" };
        private Button btnOK = new Button { Left = 104, Top = 100, Text = "OK", Name = "btnOK" };
        private Button btnCancel = new Button { Left = 186, Top = 100, Text = "Cancel", Name = "btnCancel", DialogResult = DialogResult.Cancel };

        public int IsCalledFromPlugIn { get; set; }
        public int AutoLogin { get; set; }

        public frmLogin(ref Tools roTools)
        {
            oTools = roTools;
            Text = "Login";
            ClientSize = new System.Drawing.Size(276, 134);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.AddRange(new Control[] { new Label { Left = 12, Top = 15, Text = "Login name" }, txtLoginName, new Label { Left = 12, Top = 43, Text = "Password" }, txtPassword, lblError, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += btnOK_Click;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string sErr = "";
            if (Login(txtLoginName.Text, "", txtPassword.Text, ref sErr) == 1)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
                lblError.Text = sErr;
        }

        /// <summary>Signs in without showing the window. With AutoLogin (Windows sign-in) the operating-system
        /// user signs in without a password. 1 on success, -1 with the reason.</summary>
        public int Login(string vsLoginName, string vsDomainName, string vsPassword, ref string rsErr)
        {
            string sToken = "", sLoginId = "";
            bool bWindows = AutoLogin == 1 && string.Equals(vsLoginName, Environment.UserName, StringComparison.OrdinalIgnoreCase);
            if (new Nucleus_GateWay.cAccessControl(ref oTools).SignIn(oTools.ServerID, -1, vsLoginName, vsPassword, !bWindows, oTools.SloginID, Environment.MachineName, ref sToken, ref sLoginId, ref rsErr) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                return -1;
            oTools.UserName = oTools.LoginName;
            oTools.Password = vsPassword;
            return 1;
        }
    }

    #endregion

    #region frmReferenceHandler

    public class frmReferenceHandler : Form
    {
        public bool Cancelled { get; set; }

        /// <summary>Stand-in: lists the referenced documents handed over; Cancelled unless the user presses OK.</summary>
        public frmReferenceHandler(ref Tools roTools, DataSet voDsReferences, int viDocID, int viIntRevNo, Enumerators.DocumentActions veDocumentAction)
        {
            Cancelled = true;
            Name = "frmReferenceHandler";
            Text = "Referenced documents (" + veDocumentAction + ")";
            ClientSize = new System.Drawing.Size(520, 260);
            DataGridView dgvReferences = new DataGridView { Name = "dgvReferences", Left = 10, Top = 10, Width = 500, Height = 200, ReadOnly = true, AllowUserToAddRows = false };
            if (voDsReferences != null && voDsReferences.Tables.Count > 0) dgvReferences.DataSource = voDsReferences.Tables[0];
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Left = 354, Top = 225 };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 435, Top = 225, DialogResult = DialogResult.Cancel };
            btnOK.Click += (s, e) => { Cancelled = false; DialogResult = DialogResult.OK; Close(); };
            Controls.AddRange(new Control[] { dgvReferences, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }

    #endregion

    #region Help

    public class frmHelpContext : Transmittal.StandInForm
    {
        public string Help_id { get; set; } = "";

        public frmHelpContext(ref Tools roTools, DataSet voDsHelp) : base(roTools, voDsHelp) { }
    }

    /// <summary>Message with the rows it concerns (stand-in: shows the message, the key column and the data it was handed).</summary>
    public class frmHelpGrid : Transmittal.StandInForm
    {
        /// <summary>vsKeyColumn: "Document NumbeR" (cInterfaceImpl) or "IDOC_ID" (frmOpen).</summary>
        public frmHelpGrid(string vsMessage, DataSet voDsData, string vsKeyColumn = "") : base(vsMessage, voDsData, vsKeyColumn) { }
    }

    #endregion

    #region Message details

    public class frmMessageDetails : Transmittal.StandInForm
    {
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

        public frmMessageDetails(MessageBoxIcon veIcon, ref Tools roTools) : base(veIcon, roTools) { }
    }

    public class frmMessageBoxDetails : Transmittal.StandInForm
    {
        /// <summary>The answer as text ("Details >>", ...); hides Form.DialogResult (frmOpen.cs:1905).</summary>
        public new string DialogResult { get; set; } = "";
        /// <summary>true when the user asked not to be shown the message again.</summary>
        public bool isShowMessage { get; set; }

        public frmMessageBoxDetails(MessageBoxIcon veIcon, ref Tools roTools) : base(veIcon, roTools) { }
    }

    #endregion

    #region Copy summary and groups

    public class frmCopyComplete : Transmittal.StandInForm
    {
        public bool bCalledForGenerateTemplate { get; set; }

        public frmCopyComplete(ref Tools roTools, int viCopyOut, DataSet voDsBulkCopyOut, string vsTargetPath) : base(roTools, viCopyOut, voDsBulkCopyOut, vsTargetPath) { }

        public frmCopyComplete(ref Tools roTools, int viCopyOut, string vsTargetPath) : base(roTools, viCopyOut, vsTargetPath) { }
    }

    public class frmCustomizedGroup : Transmittal.StandInForm
    {
        public DataSet oDsGroupDetails { get; set; }
        public int ObjectType { get; set; }
        public int iGroupUpdated { get; set; }
        public string sDeletedGroups { get; set; } = "";
        public string sRenamedGroups { get; set; } = "";

        public frmCustomizedGroup(ref Tools roTools) : base(roTools) { }
    }

    #endregion
}
