// Stand-ins for the framework's document screens (host program's screens): the forms GarraVo opens from
// namespace Document, with the members it sets and reads; all but frmAddDocument and frmReplaceFile show the
// values they were handed (Transmittal.StandInForm); frmAddDocument is a working replacement (plain).
// frmDocDetails.ShowFileSize reads the vault file's size, AddComment adds a comment file through
// DocumentTools.AddAssociatedDocument. The check-in and check-out comment
// screens' silent members (load, then check in or out without the screen) do the work through the vault;
// frmBulkDocumentHandling.ShowWindow shows the mails it was handed and adds nothing.
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Shared;

namespace Document
{
    #region frmAddDocument

    /// <summary>
    /// Add-document screen (working replacement, kept plain): the user gives the document number, description,
    /// genealogy level (those with CAN_ADD for the user) and project; OK registers the DOC_INFO/FILE_INDEX rows,
    /// copies the file into the vault and sets Tools.DOC_OPERATION to "SUCCESS".
    /// </summary>
    public class frmAddDocument : Form
    {
        private Tools oTools;
        private string sFileName;
        private TextBox txtDocNo = new TextBox { Name = "txtDocNo", Left = 110, Top = 40, Width = 300 };
        private TextBox txtDescription = new TextBox { Name = "txtDescription", Left = 110, Top = 70, Width = 300 };
        private ComboBox cboGenealogy = new ComboBox { Name = "cboGenealogy", Left = 110, Top = 100, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private ComboBox cboProject = new ComboBox { Name = "cboProject", Left = 110, Top = 130, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private Button btnOK = new Button { Name = "btnOK", Text = "OK", Left = 254, Top = 165 };
        private Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 335, Top = 165, DialogResult = DialogResult.Cancel };

        /// <summary>The IDOC_ID of the document added (0 until then).</summary>
        public int DocumentID { get; private set; }

        public frmAddDocument(ref Tools roTools, string vsFileName, Enumerators.AddFileType veAddFileType)
        {
            oTools = roTools;
            sFileName = vsFileName;
            oTools.DOC_OPERATION = "";
            Text = "Add Document";
            Name = "frmAddDocument";
            ClientSize = new System.Drawing.Size(425, 200);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = "File: " + vsFileName, Left = 10, Top = 12, Width = 400 });
            string[] asLabels = { "Document No", "Description", "Genealogy", "Project" };
            for (int i = 0; i < 4; i++) Controls.Add(new Label { Text = asLabels[i], Left = 10, Top = 43 + 30 * i, Width = 95 });
            Controls.AddRange(new Control[] { txtDocNo, txtDescription, cboGenealogy, cboProject, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            txtDocNo.Text = System.IO.Path.GetFileNameWithoutExtension(vsFileName);
            cboGenealogy.DisplayMember = "GENEALOGY_STRING";
            cboGenealogy.ValueMember = "GENO_KEY";
            cboGenealogy.DataSource = ServerSql.Table(oTools, @"SELECT G.GENO_KEY, G.GENEALOGY_STRING FROM GENEALOGY G INNER JOIN SEC_GENEALOGY_USER S
                ON S.GENO_KEY = G.GENO_KEY AND S.OBJECT_TYPE = 0 AND S.CAN_ADD = 1 WHERE S.LOGIN_NAME = @p0 ORDER BY G.GENEALOGY_STRING", oTools.LoginName);
            DataTable oProjects = ServerSql.Table(oTools, "SELECT ORDER_ID, ORDER_NO FROM ORDER_MASTER ORDER BY ORDER_NO");
            oProjects.Rows.InsertAt(oProjects.NewRow(), 0);
            cboProject.DisplayMember = "ORDER_NO";
            cboProject.ValueMember = "ORDER_ID";
            cboProject.DataSource = oProjects;
            btnOK.Click += btnOK_Click;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtDocNo.Text.Trim() == "" || cboGenealogy.SelectedValue == null) throw new ApplicationException("Give the document number and the genealogy.");
                int iDocID = 0;
                object oOrder = cboProject.SelectedValue == null || cboProject.SelectedValue == DBNull.Value ? null : cboProject.SelectedValue;
                Vault.AddDocument(oTools, sFileName, txtDocNo.Text.Trim(), txtDescription.Text.Trim(), Convert.ToInt32(cboGenealogy.SelectedValue), oOrder, ref iDocID);
                DocumentID = iDocID;
                oTools.DOC_OPERATION = "SUCCESS";
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception eX)
            {
                MessageBox.Show(eX.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }

    #endregion

    #region frmReplaceFile

    /// <summary>Stand-in for the framework's replace screen: asks for the file that replaces the document's file.</summary>
    public class frmReplaceFile : Form
    {
        private TextBox txtFilePath = new TextBox { Name = "txtFilePath", Left = 10, Top = 30, Width = 400 };

        public string FilePath { get { return txtFilePath.Text.Trim(); } }

        public frmReplaceFile() : this("Replace Document", "File that replaces the document's file:") { }

        /// <summary>The same screen asking for another file (an associated file, a file to attach).</summary>
        public frmReplaceFile(string vsTitle, string vsPrompt)
        {
            Name = "frmReplaceFile";
            Text = vsTitle;
            ClientSize = new System.Drawing.Size(420, 100);
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Left = 254, Top = 65, DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 335, Top = 65, DialogResult = DialogResult.Cancel };
            Controls.Add(new Label { Text = vsPrompt, Left = 10, Top = 8, Width = 400 });
            Controls.AddRange(new Control[] { txtFilePath, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }

    #endregion

    #region frmDocDetails

    /// <summary>Document details screen (stand-in: shows the values it was handed); also used unshown for ShowFileSize and AddComment.</summary>
    public class frmDocDetails : Transmittal.StandInForm
    {
        private Tools oTools;

        public int DocumentID { get; set; }
        public bool CallForWfDetals { get; set; }
        public int WS_CalledFromWorkspace { get; set; }
        public int WS_IsCalledFromRoutedDocument { get; set; }
        public DataSet WS_WorkSpaceDetails { get; set; }
        public bool CanUpdateStatus { get; set; }
        public bool bExpandGroup { get; set; }
        public int iGroupToExpand { get; set; }
        public bool showDocumentAttachments { get; set; }
        /// <summary>Bytes of the vault file ShowFileSize was handed.</summary>
        public long FileSize { get; private set; }

        public frmDocDetails(ref Tools roTools) : base(roTools) { oTools = roTools; }

        /// <summary>frmDocumentList.cs:111,144 pass the document's REVISION_NO as the third argument;
        /// cInterfaceImpl.cs:325 passes -1 there.</summary>
        public frmDocDetails(ref Tools roTools, int viDocID, int viRevNo) : base(roTools, viDocID, viRevNo)
        {
            oTools = roTools;
            DocumentID = viDocID;
        }

        /// <summary>Shows the size of the vault file viFileId (FileSize); throws when it is not in the vault.</summary>
        public void ShowFileSize(int viFileId)
        {
            FileSize = new FileInfo(Vault.FilePath(oTools, viFileId)).Length;
            Handed("ShowFileSize", viFileId);
        }

        /// <summary>Adds a file the user names (frmReplaceFile) to document viDocId as an association of type viComment
        /// (1 = comment, 6 = attachment), through DocumentTools.AddAssociatedDocument; throws with the reason when not added.</summary>
        public void AddComment(int viComment, int viDocId)
        {
            string sErr = "";
            if (new DocumentTools(ref oTools).AddAssociatedDocument(viDocId, viComment, null, ref sErr) != 1) throw new ApplicationException(sErr);
        }
    }

    #endregion

    #region frmViewDocument

    /// <summary>Stand-in for the framework's viewer: shows the document and the local viewing copy it was handed.</summary>
    public class frmViewDocument : Transmittal.StandInForm
    {
        public frmViewDocument(ref Tools roTools, int viDocID, string vsLocalFile) : base(roTools, viDocID, vsLocalFile) { Text = "View - " + Path.GetFileName(vsLocalFile); }
    }

    #endregion

    #region Check-in and check-out comments

    public class frmCheckInComments : Transmittal.StandInForm
    {
        public DataSet oDsXrefsSet { get; set; }
        public DataSet NucleusDocDetails { get; set; }
        public int OrderId { get; set; }
        public bool bKeepCo_Status_ChkinCmmt { get; set; }
        public bool bFromAutoCadPlugin { get; set; }
        public string sCheckiFileTodelete { get; set; } = "";
        public DataSet coDs { get; set; }
        public bool bReplaceCancelled { get; set; }

        private Tools oTools;
        private int iDocID;
        private DataRow oDoc;

        public frmCheckInComments(ref Tools roTools, ref DataSet roDs, int viDocID) : base(roTools, roDs, viDocID) { oTools = roTools; iDocID = viDocID; }

        /// <summary>Loads the document to check in; one not checked out by the current user is refused (the reason is
        /// shown) and CheckinFileMain then does nothing.</summary>
        public void CheckinCommentLoad_Main()
        {
            try
            {
                DataRow oRow = Vault.Required(oTools, iDocID);
                if (!string.Equals(oRow["COUT_BY"].ToString(), oTools.LoginName, StringComparison.OrdinalIgnoreCase))
                    throw new ApplicationException(string.Format("The document {0} is not checked out by you.", oRow["DOC_NO"]));
                oDoc = oRow;
                Handed("Document", oDoc["DOC_NO"], oDoc["COUT_PATH"]);
            }
            catch (Exception eX)
            {
                MessageBox.Show(eX.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>Checks the loaded document's checked-out copy in as its next version; with bKeepCo_Status_ChkinCmmt it
        /// stays checked out to the same copy, else that copy is sCheckiFileTodelete. coDs: the document's row after.</summary>
        public void CheckinFileMain()
        {
            if (oDoc == null) return;
            try
            {
                string sCopy = oDoc["COUT_PATH"].ToString();
                Vault.CheckIn(oTools, iDocID, null, "");
                if (bKeepCo_Status_ChkinCmmt) Vault.CheckOut(oTools, iDocID, sCopy, "", false);
                sCheckiFileTodelete = bKeepCo_Status_ChkinCmmt ? "" : sCopy;
                bReplaceCancelled = false;
                coDs = new DataSet();
                coDs.Tables.Add(Vault.Document(oTools, iDocID).Table);
            }
            catch (Exception eX)
            {
                MessageBox.Show(eX.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    public class frmCheckOutComments : Transmittal.StandInForm
    {
        public DataSet coDs { get; set; }

        private Tools oTools;
        private int iDocID;

        public frmCheckOutComments(ref Tools roTools, ref DataSet roDs, int viDocID) : base(roTools, roDs, viDocID) { oTools = roTools; iDocID = viDocID; }

        /// <summary>Loads the document to check out: 1, or -1 with the reason (no such document, or it is checked out).</summary>
        public int CheckOutComments_Load_Main(ref string rsErr)
        {
            try
            {
                DataRow oDoc = Vault.Required(oTools, iDocID);
                if (oDoc["COUT_BY"] != DBNull.Value)
                    throw new ApplicationException(string.Format("The document {0} is already checked out by {1}.", oDoc["DOC_NO"], oDoc["COUT_BY"]));
                Handed("Document", oDoc["DOC_NO"], oDoc["ORIGINAL_F_NAME"]);
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Checks the document out as DocumentTools.Checkout does (the right, the copy, FILE_INDEX): coDs gets its
        /// row and DialogResult is OK; on a refusal the reason is shown and DialogResult is Cancel.</summary>
        public void CheckoutFile_Main()
        {
            DataSet oDs = null;
            string sErr = "";
            if (new DocumentTools(ref oTools).Checkout(iDocID, ref oDs, ref sErr) == 1)
            {
                coDs = oDs;
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            DialogResult = DialogResult.Cancel;
        }
    }

    #endregion

    #region Associated documents

    public class frmAddAssoicated : Transmittal.StandInForm
    {
        public frmAddAssoicated(int viLnkObjId, int viAssoDocID, string vsLCSRevNo, string vsUsrRevNo, int viAssoVerNo, bool vbReplace, ref Tools roTools) : base(viLnkObjId, viAssoDocID, vsLCSRevNo, vsUsrRevNo, viAssoVerNo, vbReplace, roTools) { }
    }

    public class frmAssoVersionHistory : Transmittal.StandInForm
    {
        public frmAssoVersionHistory(int viDocID, ref Tools roTools) : base(viDocID, roTools) { }
    }

    #endregion

    #region Comments and signatures

    public class frmConsolidatedComment : Transmittal.StandInForm
    {
        public int DocID { get; set; }
        public int iDocRevNo { get; set; }

        public frmConsolidatedComment(ref Tools roTools) : base(roTools) { }
    }

    public class frmSelectSpecterForSignature : Transmittal.StandInForm
    {
        public int IDOC_ID { get; set; }
        public DataSet GridData { get; set; }
        public bool IsOKclicked { get; set; }
        public int SelectedSpecter { get; set; }
        public int SelectedSpecterFileID { get; set; }
        public string SelectedFilename { get; set; } = "";

        public frmSelectSpecterForSignature(ref Tools roTools) : base(roTools) { }
    }

    #endregion

    #region Numbering and bulk add

    public class frmDocumentNumberGeneration : Transmittal.StandInForm
    {
        public bool bIsFromDefaultproperties { get; set; }

        public frmDocumentNumberGeneration(ref Tools roTools, ref DataSet roDsNumOpt) : base(roTools, roDsNumOpt) { }
    }

    public class frmBulkDocumentHandling : Transmittal.StandInForm
    {
        public DataSet OutlookMailData { get; set; }
        public int IsFromTaskDetails { get; set; }
        public Enumerators.AddFileType EAddFileType { get; set; }
        public WBizLogics.CEnum.MultipleDocumentAccessMode ECallFrom { get; set; }
        public WBizLogics.CEnum.MultipleDocumentAccessMode AccessMode { get; set; }
        public Tools OTools { get; set; }
        public int IGenoKey { get; set; }
        public int IAttcah { get; set; }

        public frmBulkDocumentHandling(ref Tools roTools) : base(roTools) { }

        /// <summary>Shows the mails (or attachments) and task it was handed; adding them as documents is the bulk module's
        /// own, so none is added. 1 once the screen is closed.</summary>
        public int ShowWindow(ref DataSet roDsTask, int viFlag1, string vsFlag1, int viFlag2, string vsFlag2, ref string rsErr, ref bool rbHasMultipleDocs)
        {
            Handed("ShowWindow", roDsTask, viFlag1, vsFlag1, viFlag2, vsFlag2);
            ShowDialog();
            return 1;
        }
    }

    #endregion
}
