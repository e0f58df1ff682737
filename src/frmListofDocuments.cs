// Replacement of GarraVo's missing picker frmListofDocuments: lists the vault documents whose file name
// matches and lets the user pick one. Called by cAutoCAD.GetDocIdWithRefFileName and
// cMsExcelWord.GetDocIdWithRefFileName when more than one document shares the file name.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace GarraVo
{
    /// <summary>
    /// Lists the DOC_INFO/FILE_INDEX rows whose ORIGINAL_F_NAME is the given file name and whose FILE_TYPE
    /// is in the given quoted list ("'.DOC' ,'.DOCX'"). DocumentDetails is an empty DataSet (no tables)
    /// when the user cancels; after OK its table 0 holds the chosen row with the columns of the callers'
    /// own GetDocList query (IDOC_ID, DOC_NO, COUT_BY, INT_REV_NO, VERSION_NO).
    /// </summary>
    public class frmListofDocuments : Form
    {
        #region Variables
        private Tools oTools = null;
        private string sFileName = string.Empty;
        private string sFileTypes = string.Empty;
        private CEnumerator.OperationMode eOperationMode = CEnumerator.OperationMode.View;
        private DataTable oDtDocuments = null;

        private DataGridView dgvDocuments;
        private Label lblFileName;
        private Button btnOK;
        private Button btnCancel;

        public DataSet DocumentDetails { get; private set; } = new DataSet();
        #endregion

        #region Constructor
        public frmListofDocuments(ref Tools roTools, string rsFileName, string rsFileTypes, CEnumerator.OperationMode reOperationMode)
        {
            oTools = roTools;
            sFileName = rsFileName ?? string.Empty;
            sFileTypes = rsFileTypes ?? string.Empty;
            eOperationMode = reOperationMode;
            InitializeComponent();
        }
        #endregion

        #region Layout
        private void InitializeComponent()
        {
            lblFileName = new Label();
            dgvDocuments = new DataGridView();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)dgvDocuments).BeginInit();
            SuspendLayout();

            lblFileName.AutoSize = false;
            lblFileName.Location = new Point(12, 9);
            lblFileName.Size = new Size(560, 20);
            lblFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblFileName.Text = "Documents with the file name: " + sFileName;

            dgvDocuments.Location = new Point(12, 32);
            dgvDocuments.Size = new Size(560, 250);
            dgvDocuments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvDocuments.ReadOnly = true;
            dgvDocuments.AllowUserToAddRows = false;
            dgvDocuments.AllowUserToDeleteRows = false;
            dgvDocuments.MultiSelect = false;
            dgvDocuments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvDocuments.RowHeadersVisible = false;
            dgvDocuments.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvDocuments.Name = "dgvDocuments";
            dgvDocuments.CellDoubleClick += dgvDocuments_CellDoubleClick;

            btnOK.Text = "OK";
            btnOK.Name = "btnOK";
            btnOK.Location = new Point(416, 290);
            btnOK.Size = new Size(75, 25);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += btnOK_Click;

            btnCancel.Text = "Cancel";
            btnCancel.Name = "btnCancel";
            btnCancel.Location = new Point(497, 290);
            btnCancel.Size = new Size(75, 25);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(584, 325);
            Controls.Add(lblFileName);
            Controls.Add(dgvDocuments);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "frmListofDocuments";
            Text = "Select the document (" + eOperationMode.ToString() + ")";
            Load += frmListofDocuments_Load;

            ((System.ComponentModel.ISupportInitialize)dgvDocuments).EndInit();
            ResumeLayout(false);
        }
        #endregion

        #region Events
        private void frmListofDocuments_Load(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                if (LoadDocuments(ref sErr) != 1)
                {
                    MessageBox.Show(sErr, "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to list the documents. ERROR : " + ex.Message, "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SelectDocument();
        }

        private void dgvDocuments_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0) SelectDocument();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Runs the callers' GetDocList query, narrowed to the file types of the quoted list. An empty list
        /// leaves the file type open.
        /// </summary>
        private int LoadDocuments(ref string rsErr)
        {
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            string sTypes = BuildFileTypeList(sFileTypes);

            sSQL[0] = "*, SELECT DI.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, FI.COUT_BY, DI.INT_REV_NO, DI.VERSION_NO FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID " +
                      "WHERE FI.ORIGINAL_F_NAME = N'" + oTools.CompileSQL(sFileName) + "'" +
                      (sTypes.Length > 0 ? " AND FI.FILE_TYPE IN (" + sTypes + ")" : string.Empty) +
                      " ORDER BY DI.IDOC_ID";

            if (oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr) != 1) return -1;
            if (oDs == null || oDs.Tables.Count == 0)
            {
                rsErr = "No document exists with this file name.";
                return -1;
            }
            oDtDocuments = oDs.Tables[0];
            dgvDocuments.DataSource = oDtDocuments;
            return 1;
        }

        /// <summary>
        /// "'.DOC' ,'.DOCX'" becomes "N'.DOC',N'.DOCX'": each entry loses its spaces and quotes and is
        /// escaped again, so nothing but the listed values reaches the SQL text.
        /// </summary>
        private string BuildFileTypeList(string rsFileTypes)
        {
            List<string> lstTypes = new List<string>();
            foreach (string sType in rsFileTypes.Split(','))
            {
                string sValue = sType.Trim().Trim('\'').Trim();
                if (sValue.Length > 0) lstTypes.Add("N'" + oTools.CompileSQL(sValue) + "'");
            }
            return string.Join(",", lstTypes);
        }

        /// <summary>
        /// Copies the selected row into DocumentDetails and closes with OK. Without a selection the form
        /// stays open.
        /// </summary>
        private void SelectDocument()
        {
            if (oDtDocuments == null || dgvDocuments.CurrentRow == null) return;
            DataRowView oDrv = dgvDocuments.CurrentRow.DataBoundItem as DataRowView;
            if (oDrv == null) return;

            DataTable oDt = oDtDocuments.Clone();
            oDt.ImportRow(oDrv.Row);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            DocumentDetails = oDs;
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion
    }
}
