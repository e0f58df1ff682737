// Replacement of GarraVo's missing form frmUserAccessList: shown by cRevit.ShowUserDetails to a
// 'BIM Admin' for a central model. It lists the users' local copies of the file (REVIT_LATEST_FILES)
// and lets the admin set ALLOW_ACCESS, which cRevit.CheckUserAccess reads before a synchronise.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace GarraVo
{
    /// <summary>
    /// Shows the REVIT_LATEST_FILES rows of one file with an editable Allow tick per row. Save
    /// writes only the ticks that changed and closes with OK; Close leaves with Cancel and writes
    /// nothing.
    /// </summary>
    public class frmUserAccessList : Form
    {
        #region Variables
        private Tools oTools = null;
        /// <summary>
        /// This value is used in both the SELECT and every UPDATE WHERE clause, so an update
        /// reaches only rows of this file.
        /// </summary>
        private int iFileId = -1;
        private string sLoginName = string.Empty;

        private Label lblInfo;
        private DataGridView dgvUsers;
        private Button btnSave;
        private Button btnClose;
        #endregion

        #region Constructor
        public frmUserAccessList(ref Tools roTools, int viFileId, string vsLoginName)
        {
            oTools = roTools;
            iFileId = viFileId;
            sLoginName = vsLoginName ?? string.Empty;
            InitializeComponent();
        }
        #endregion

        #region Layout
        private void InitializeComponent()
        {
            lblInfo = new Label();
            dgvUsers = new DataGridView();
            btnSave = new Button();
            btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)dgvUsers).BeginInit();
            SuspendLayout();

            lblInfo.AutoSize = false;
            lblInfo.Location = new Point(12, 9);
            lblInfo.Size = new Size(660, 32);
            lblInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblInfo.Name = "lblInfo";
            lblInfo.Text = "Local copies of this central file. Tick Allow to let the user synchronise with the central file. Signed in as: " + sLoginName;

            dgvUsers.Location = new Point(12, 44);
            dgvUsers.Size = new Size(660, 250);
            dgvUsers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvUsers.AllowUserToAddRows = false;
            dgvUsers.AllowUserToDeleteRows = false;
            dgvUsers.RowHeadersVisible = false;
            dgvUsers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvUsers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvUsers.Name = "dgvUsers";
            dgvUsers.Columns.Add(new DataGridViewTextBoxColumn { Name = "SAVED_BY", HeaderText = "User", ReadOnly = true });
            dgvUsers.Columns.Add(new DataGridViewTextBoxColumn { Name = "MACHINE_NAME", HeaderText = "Machine", ReadOnly = true });
            dgvUsers.Columns.Add(new DataGridViewTextBoxColumn { Name = "LOCAL_FILE_PATH", HeaderText = "Local copy", ReadOnly = true });
            dgvUsers.Columns.Add(new DataGridViewTextBoxColumn { Name = "SAVED_ON", HeaderText = "Saved on", ReadOnly = true });
            dgvUsers.Columns.Add(new DataGridViewCheckBoxColumn { Name = "ALLOW_ACCESS", HeaderText = "Allow" });

            btnSave.Text = "Save";
            btnSave.Name = "btnSave";
            btnSave.Location = new Point(516, 302);
            btnSave.Size = new Size(75, 25);
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Click += btnSave_Click;

            btnClose.Text = "Close";
            btnClose.Name = "btnClose";
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(597, 302);
            btnClose.Size = new Size(75, 25);
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            CancelButton = btnClose;
            ClientSize = new Size(684, 337);
            Controls.Add(lblInfo);
            Controls.Add(dgvUsers);
            Controls.Add(btnSave);
            Controls.Add(btnClose);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "frmUserAccessList";
            Text = "User access list";
            Load += frmUserAccessList_Load;

            ((System.ComponentModel.ISupportInitialize)dgvUsers).EndInit();
            ResumeLayout(false);
        }
        #endregion

        #region Events
        private void frmUserAccessList_Load(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // A failed load only warns. The grid then stays empty, so Save finds no tagged
                // rows and writes nothing.
                if (LoadUsers(ref sErr) != 1)
                    MessageBox.Show(sErr, "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to read the user access list. ERROR : " + ex.Message, "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // The form closes with OK only after a successful save. On failure it stays open
                // with its ticks, so the admin can try again.
                if (SaveAccess(ref sErr) == 1)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                    MessageBox.Show(sErr, "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to save the user access. ERROR : " + ex.Message, "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// One grid row per REVIT_LATEST_FILES row of the file. The row's Tag keeps SL_NO and the
        /// ALLOW_ACCESS read, so Save writes only the rows that changed. A null ALLOW_ACCESS reads as 0.
        /// </summary>
        private int LoadUsers(ref string rsErr)
        {
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();

            sSQL[0] = string.Format("*,SELECT SL_NO,SAVED_BY,MACHINE_NAME,LOCAL_FILE_PATH,SAVED_ON,ALLOW_ACCESS FROM REVIT_LATEST_FILES WHERE FILE_ID = {0} ORDER BY SAVED_BY,SAVED_ON", iFileId);
            if (oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr) != 1) return -1;

            dgvUsers.Rows.Clear();
            if (oDs == null || oDs.Tables.Count == 0) return 1;
            foreach (DataRow oDr in oDs.Tables[0].Rows)
            {
                int iAllow = 0;
                // A null ALLOW_ACCESS gives an empty string, so TryParse fails and leaves 0. Any
                // value above 0 counts as allowed; for example, 2 shows ticked and is stored in
                // the Tag as 1.
                int.TryParse(oDr["ALLOW_ACCESS"].ToString(), out iAllow);
                int iRow = dgvUsers.Rows.Add(oDr["SAVED_BY"].ToString(), oDr["MACHINE_NAME"].ToString(),
                                             oDr["LOCAL_FILE_PATH"].ToString(), oDr["SAVED_ON"].ToString(), iAllow > 0);
                // The Tag holds [SL_NO, tick state at load], the key and baseline that SaveAccess
                // compares against.
                dgvUsers.Rows[iRow].Tag = new int[] { Convert.ToInt32(oDr["SL_NO"]), iAllow > 0 ? 1 : 0 };
            }
            return 1;
        }

        /// <summary>
        /// Writes ALLOW_ACCESS (1 allow, 0 deny) for the rows whose tick changed, in one ExecuteSQL call.
        /// </summary>
        private int SaveAccess(ref string rsErr)
        {
            List<string> lSQL = new List<string>();
            string[] sResults = null;

            // This commits a checkbox edit that is still pending in the current cell; without it,
            // the last click would not yet be in the cell's Value.
            dgvUsers.EndEdit();
            foreach (DataGridViewRow oRow in dgvUsers.Rows)
            {
                int[] iKey = oRow.Tag as int[];
                if (iKey == null) continue;
                // Convert.ToBoolean treats a null cell value as false, which maps to 0.
                int iAllow = Convert.ToBoolean(oRow.Cells["ALLOW_ACCESS"].Value) ? 1 : 0;
                // For example, a row loaded with 0 and now ticked gives 1, which differs from 0
                // and produces one UPDATE. A row ticked and then unticked again is skipped.
                if (iAllow == iKey[1]) continue;
                lSQL.Add(string.Format("UPDATE REVIT_LATEST_FILES SET ALLOW_ACCESS = {0} WHERE SL_NO = {1} AND FILE_ID = {2}", iAllow, iKey[0], iFileId));
            }
            // When nothing changed, the method returns success without calling ExecuteSQL.
            if (lSQL.Count == 0) return 1;

            sResults = new string[lSQL.Count];
            // Only a negative result counts as failure here, unlike the GetData check in
            // LoadUsers, which expects exactly 1. sResults is sized one slot per statement.
            if (oTools.ExecuteSQL(oTools.Native, lSQL.ToArray(), ref sResults, ref rsErr) < 0) return -1;
            return 1;
        }
        #endregion
    }
}
