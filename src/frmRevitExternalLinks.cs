// Replacement of GarraVo's missing form frmRevitExternalLinks: shown by cRevit and cRevitServer
// (ValidateExternalLinksRevitDocument) when a model's linked files are not all in the vault; it lists
// the linked files that have no FILE_INDEX row.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace GarraVo
{
    /// <summary>
    /// Lists, in a modal window with a single OK button, the linked paths that the vault query did
    /// not return. When the query fails or throws, it lists every link instead and puts the reason
    /// in the label.
    /// </summary>
    public class frmRevitExternalLinks : Form
    {
        #region Variables
        private Tools oTools = null;
        /// <summary>
        /// This is the caller's list of link paths. It is never null after the constructor, because
        /// a null argument is replaced by an empty list, so the Load handler and GetLinksNotInVault
        /// can count and loop over it without checks.
        /// </summary>
        private List<string> lLinkedDocuments = null;

        private Label lblInfo;
        private ListBox lstLinks;
        private Button btnOK;
        #endregion

        #region Constructor
        public frmRevitExternalLinks(List<string> rlLinkedDocuments, ref Tools roTools)
        {
            oTools = roTools;
            lLinkedDocuments = rlLinkedDocuments ?? new List<string>();
            InitializeComponent();
        }
        #endregion

        #region Layout
        private void InitializeComponent()
        {
            lblInfo = new Label();
            lstLinks = new ListBox();
            btnOK = new Button();
            SuspendLayout();

            lblInfo.AutoSize = false;
            lblInfo.Location = new Point(12, 9);
            lblInfo.Size = new Size(560, 32);
            lblInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblInfo.Name = "lblInfo";
            lblInfo.Text = "These linked files are not in the vault. Add them to the vault first.";

            lstLinks.Location = new Point(12, 44);
            lstLinks.Size = new Size(560, 200);
            lstLinks.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstLinks.HorizontalScrollbar = true;
            lstLinks.Name = "lstLinks";

            btnOK.Text = "OK";
            btnOK.Name = "btnOK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(497, 252);
            btnOK.Size = new Size(75, 25);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            AcceptButton = btnOK;
            CancelButton = btnOK;
            ClientSize = new Size(584, 287);
            Controls.Add(lblInfo);
            Controls.Add(lstLinks);
            Controls.Add(btnOK);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "frmRevitExternalLinks";
            Text = "External links";
            Load += frmRevitExternalLinks_Load;

            ResumeLayout(false);
        }
        #endregion

        #region Events
        private void frmRevitExternalLinks_Load(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            List<string> lMissing = new List<string>();
            try
            {
                // Any result other than 1 counts as failure. A result of 1 with an empty missing
                // list gets its own label text; otherwise the label keeps its default sentence.
                if (GetLinksNotInVault(ref lMissing, ref sErr) != 1)
                {
                    // Without an answer from the vault every link is listed, with the reason.
                    lblInfo.Text = "Could not check the linked files against the vault: " + sErr;
                    lMissing = lLinkedDocuments;
                }
                else if (lMissing.Count == 0)
                    lblInfo.Text = "Every linked file has a vault row, but links or vault rows are duplicated.";
            }
            catch (Exception ex)
            {
                // An exception is handled the same way as a failed lookup: the label gets the
                // message and every link is listed.
                lblInfo.Text = "Could not check the linked files against the vault: " + ex.Message;
                lMissing = lLinkedDocuments;
            }
            foreach (string sLink in lMissing) lstLinks.Items.Add(sLink);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The linked paths that are no FILE_INDEX.VAULT_PATH. Paths compare without case, as the
        /// callers' query does.
        /// </summary>
        private int GetLinksNotInVault(ref List<string> rlMissing, ref string rsErr)
        {
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            List<string> lValues = new List<string>();
            HashSet<string> hsInVault = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            rlMissing = new List<string>();
            // No query is built when there are no links, because an empty IN () list is not valid
            // SQL. The method reports success with nothing missing.
            if (lLinkedDocuments.Count == 0) return 1;

            foreach (string sLink in lLinkedDocuments)
                lValues.Add("N'" + oTools.CompileSQL(sLink) + "'");
            // For links A.rvt and B.rvt, the list becomes IN (N'A.rvt',N'B.rvt'), with each path
            // passed through CompileSQL first.
            sSQL[0] = "*,SELECT VAULT_PATH FROM FILE_INDEX WHERE VAULT_PATH IN (" + string.Join(",", lValues) + ")";

            if (oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr) != 1) return -1;
            if (oDs != null && oDs.Tables.Count > 0)
                foreach (DataRow oDr in oDs.Tables[0].Rows)
                    hsInVault.Add(oDr["VAULT_PATH"].ToString());

            // Because this loop walks lLinkedDocuments, rlMissing keeps the links' own order and
            // spelling. Since the set ignores case, a vault row a.rvt removes the link A.RVT.
            foreach (string sLink in lLinkedDocuments)
                if (!hsInVault.Contains(sLink)) rlMissing.Add(sLink);
            return 1;
        }
        #endregion
    }
}
