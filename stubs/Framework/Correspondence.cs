// Stand-in for the framework's correspondence module (host program's screen): the new
// correspondence form shows the values it was handed and lists DOC_INFO's documents, the one handed in
// picked first; on OK the one picked comes back in DocumentID, nothing on Cancel.
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Transmittal;

namespace Correspondence
{
    #region Forms

    public class frmNewCorrespondence : StandInForm
    {
        private readonly ListBox lstRows = new ListBox { Name = "lstRows", Dock = DockStyle.Bottom, Height = 120, DisplayMember = "DOC_NO" };

        public frmNewCorrespondence(ref Tools roTools) : base(roTools)
        {
            DataTable oDtDocs = ServerSql.Table(roTools, "SELECT IDOC_ID, DOC_NO FROM DOC_INFO ORDER BY DOC_NO");
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Dock = DockStyle.Bottom };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            btnOK.Click += (s, e) =>
            {
                if (lstRows.SelectedItem == null) return;
                DocumentID = Convert.ToInt32(((DataRowView)lstRows.SelectedItem)["IDOC_ID"]);
                DialogResult = DialogResult.OK;
            };
            Load += (s, e) =>
            {
                lstRows.DataSource = oDtDocs;
                lstRows.SelectedIndex = oDtDocs.Rows.IndexOf(oDtDocs.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r["IDOC_ID"]) == DocumentID));
            };
            Controls.AddRange(new Control[] { lstRows, btnOK, btnCancel });
            CancelButton = btnCancel;
        }

        public int DocumentID { get; set; }
        public DataSet ODsRef { get; set; }
        public int DocGenKey { get; set; }
        public int FolderID { get; set; }
        public int CallingFromExplore { get; set; }
        public int OrderID { get; set; }
        public string OrderNo { get; set; } = "";
        public int CallingFromWorksspace { get; set; }
        public string FilePath { get; set; } = "";
        public bool bGenoFromPFExist { get; set; }
        public bool bOrderFromPFExist { get; set; }
    }

    #endregion Forms
}
