// Stand-in for the framework's screen that Document.DocumentTools opens while adding documents, replies and
// references (host program's screen, kept plain): frmNewDocument asks for the new document's file, number,
// description and genealogy level (the values offered filled in) and shows the values it was handed. The rows
// picked there come from the document picker frmDocumentPick (Document/Viewers.cs).
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Document
{
    #region frmNewDocument

    /// <summary>Add screen of a new document: file, document number, description and genealogy level (those with
    /// CAN_ADD for the user, the one handed preselected); the values handed by the caller are shown above them.</summary>
    public class frmNewDocument : Form
    {
        private TextBox txtFilePath = new TextBox { Name = "txtFilePath", Left = 110, Top = 70, Width = 300 };
        private TextBox txtDocNo = new TextBox { Name = "txtDocNo", Left = 110, Top = 100, Width = 300 };
        private TextBox txtDescription = new TextBox { Name = "txtDescription", Left = 110, Top = 130, Width = 300 };
        private ComboBox cboGenealogy = new ComboBox { Name = "cboGenealogy", Left = 110, Top = 160, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };

        public string FilePath { get { return txtFilePath.Text.Trim(); } }
        public string DocNo { get { return txtDocNo.Text.Trim(); } }
        public string Description { get { return txtDescription.Text.Trim(); } }
        public int GenoKey { get { return cboGenealogy.SelectedValue == null ? -1 : Convert.ToInt32(cboGenealogy.SelectedValue); } }

        public frmNewDocument(ref Tools roTools, string vsTitle, int viGenoKey, string vsDocNo, string vsDescription, string vsFilePath, string vsHanded)
        {
            Name = "frmNewDocument";
            Text = vsTitle;
            ClientSize = new System.Drawing.Size(425, 225);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Name = "lblHanded", Text = vsHanded, Left = 10, Top = 8, Width = 400, Height = 55 });
            string[] asLabels = { "File", "Document No", "Description", "Genealogy" };
            for (int i = 0; i < 4; i++) Controls.Add(new Label { Text = asLabels[i], Left = 10, Top = 73 + 30 * i, Width = 95 });
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Left = 254, Top = 192, DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 335, Top = 192, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { txtFilePath, txtDocNo, txtDescription, cboGenealogy, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            txtDocNo.Text = vsDocNo;
            txtDescription.Text = vsDescription;
            txtFilePath.Text = vsFilePath;
            DataTable oLevels = ServerSql.Table(roTools, @"SELECT G.GENO_KEY, G.GENEALOGY_STRING FROM GENEALOGY G INNER JOIN SEC_GENEALOGY_USER S
                ON S.GENO_KEY = G.GENO_KEY AND S.OBJECT_TYPE = 0 AND S.CAN_ADD = 1 WHERE S.LOGIN_NAME = @p0 ORDER BY G.GENEALOGY_STRING", roTools.LoginName);
            cboGenealogy.DisplayMember = "GENEALOGY_STRING";
            cboGenealogy.ValueMember = "GENO_KEY";
            cboGenealogy.DataSource = oLevels;
            DataRow oHanded = oLevels.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r["GENO_KEY"]) == viGenoKey);
            if (oHanded != null) cboGenealogy.SelectedIndex = oLevels.Rows.IndexOf(oHanded);
        }
    }

    #endregion
}
