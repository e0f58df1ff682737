namespace GarraVo
{
    partial class frmAddCentralFile
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddCentralFile));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lnklblAdvncDetails = new System.Windows.Forms.LinkLabel();
            this.lblSavedPath = new System.Windows.Forms.Label();
            this.txtSavePath = new System.Windows.Forms.TextBox();
            this.lblSheetSize = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbRevSeries = new System.Windows.Forms.ComboBox();
            this.btnProject = new System.Windows.Forms.Button();
            this.cmbSheetSize = new System.Windows.Forms.ComboBox();
            this.btnGenealogy = new System.Windows.Forms.Button();
            this.lblDocDesc = new System.Windows.Forms.Label();
            this.txtDocDescription = new System.Windows.Forms.TextBox();
            this.lblDocNo = new System.Windows.Forms.Label();
            this.txtDocNo = new System.Windows.Forms.TextBox();
            this.lblDocGen = new System.Windows.Forms.Label();
            this.txtGenealogy = new System.Windows.Forms.TextBox();
            this.lblProjectID = new System.Windows.Forms.Label();
            this.txtOrderNo = new System.Windows.Forms.TextBox();
            this.lblFileName = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNoOfSheets = new System.Windows.Forms.TextBox();
            this.lblSheetNo = new System.Windows.Forms.Label();
            this.txtSheetNo = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCustomValueSelect = new System.Windows.Forms.Button();
            this.lblCustPropName = new System.Windows.Forms.Label();
            this.txtCustomValue = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.splitContainer1.Location = new System.Drawing.Point(1, 12);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lnklblAdvncDetails);
            this.splitContainer1.Panel1.Controls.Add(this.lblSavedPath);
            this.splitContainer1.Panel1.Controls.Add(this.txtSavePath);
            this.splitContainer1.Panel1.Controls.Add(this.lblSheetSize);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.cmbRevSeries);
            this.splitContainer1.Panel1.Controls.Add(this.btnProject);
            this.splitContainer1.Panel1.Controls.Add(this.cmbSheetSize);
            this.splitContainer1.Panel1.Controls.Add(this.btnGenealogy);
            this.splitContainer1.Panel1.Controls.Add(this.lblDocDesc);
            this.splitContainer1.Panel1.Controls.Add(this.txtDocDescription);
            this.splitContainer1.Panel1.Controls.Add(this.lblDocNo);
            this.splitContainer1.Panel1.Controls.Add(this.txtDocNo);
            this.splitContainer1.Panel1.Controls.Add(this.lblDocGen);
            this.splitContainer1.Panel1.Controls.Add(this.txtGenealogy);
            this.splitContainer1.Panel1.Controls.Add(this.lblProjectID);
            this.splitContainer1.Panel1.Controls.Add(this.txtOrderNo);
            this.splitContainer1.Panel1.Controls.Add(this.lblFileName);
            this.splitContainer1.Panel1.Controls.Add(this.txtFileName);
            this.splitContainer1.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel1_Paint);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnCustomValueSelect);
            this.splitContainer1.Panel2.Controls.Add(this.lblCustPropName);
            this.splitContainer1.Panel2.Controls.Add(this.txtCustomValue);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.txtNoOfSheets);
            this.splitContainer1.Panel2.Controls.Add(this.lblSheetNo);
            this.splitContainer1.Panel2.Controls.Add(this.txtSheetNo);
            this.splitContainer1.Size = new System.Drawing.Size(419, 356);
            this.splitContainer1.SplitterDistance = 244;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // lnklblAdvncDetails
            // 
            this.lnklblAdvncDetails.AutoSize = true;
            this.lnklblAdvncDetails.Location = new System.Drawing.Point(316, 219);
            this.lnklblAdvncDetails.Name = "lnklblAdvncDetails";
            this.lnklblAdvncDetails.Size = new System.Drawing.Size(90, 13);
            this.lnklblAdvncDetails.TabIndex = 24;
            this.lnklblAdvncDetails.TabStop = true;
            this.lnklblAdvncDetails.Text = "Advanced Details";
            this.lnklblAdvncDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblAdvncDetails_LinkClicked);
            this.lnklblAdvncDetails.Click += new System.EventHandler(this.lnklblAdvncDetails_LinkClicked);
            // 
            // lblSavedPath
            // 
            this.lblSavedPath.AutoSize = true;
            this.lblSavedPath.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblSavedPath.Location = new System.Drawing.Point(6, 37);
            this.lblSavedPath.Name = "lblSavedPath";
            this.lblSavedPath.Size = new System.Drawing.Size(85, 13);
            this.lblSavedPath.TabIndex = 23;
            this.lblSavedPath.Text = "File Saved Path:";
            // 
            // txtSavePath
            // 
            this.txtSavePath.Enabled = false;
            this.txtSavePath.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtSavePath.Location = new System.Drawing.Point(133, 34);
            this.txtSavePath.MaxLength = 500;
            this.txtSavePath.Name = "txtSavePath";
            this.txtSavePath.ReadOnly = true;
            this.txtSavePath.Size = new System.Drawing.Size(275, 21);
            this.txtSavePath.TabIndex = 22;
            // 
            // lblSheetSize
            // 
            this.lblSheetSize.AutoSize = true;
            this.lblSheetSize.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblSheetSize.Location = new System.Drawing.Point(8, 214);
            this.lblSheetSize.Name = "lblSheetSize";
            this.lblSheetSize.Size = new System.Drawing.Size(64, 13);
            this.lblSheetSize.TabIndex = 23;
            this.lblSheetSize.Text = "Sheet Size :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.label2.Location = new System.Drawing.Point(9, 187);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "Revision Series";
            // 
            // cmbRevSeries
            // 
            this.cmbRevSeries.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cmbRevSeries.FormattingEnabled = true;
            this.cmbRevSeries.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
            this.cmbRevSeries.Location = new System.Drawing.Point(133, 184);
            this.cmbRevSeries.Name = "cmbRevSeries";
            this.cmbRevSeries.Size = new System.Drawing.Size(108, 21);
            this.cmbRevSeries.TabIndex = 20;
            // 
            // btnProject
            // 
            this.btnProject.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnProject.Location = new System.Drawing.Point(374, 94);
            this.btnProject.Name = "btnProject";
            this.btnProject.Size = new System.Drawing.Size(34, 20);
            this.btnProject.TabIndex = 13;
            this.btnProject.Text = "...";
            this.btnProject.UseVisualStyleBackColor = true;
            this.btnProject.Click += new System.EventHandler(this.btnProject_Click);
            // 
            // cmbSheetSize
            // 
            this.cmbSheetSize.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cmbSheetSize.FormattingEnabled = true;
            this.cmbSheetSize.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
            this.cmbSheetSize.Location = new System.Drawing.Point(132, 211);
            this.cmbSheetSize.Name = "cmbSheetSize";
            this.cmbSheetSize.Size = new System.Drawing.Size(108, 21);
            this.cmbSheetSize.TabIndex = 20;
            // 
            // btnGenealogy
            // 
            this.btnGenealogy.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnGenealogy.Location = new System.Drawing.Point(374, 63);
            this.btnGenealogy.Name = "btnGenealogy";
            this.btnGenealogy.Size = new System.Drawing.Size(34, 20);
            this.btnGenealogy.TabIndex = 10;
            this.btnGenealogy.Text = "...";
            this.btnGenealogy.UseVisualStyleBackColor = true;
            this.btnGenealogy.Click += new System.EventHandler(this.btnGenealogy_Click);
            // 
            // lblDocDesc
            // 
            this.lblDocDesc.AutoSize = true;
            this.lblDocDesc.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDocDesc.Location = new System.Drawing.Point(8, 160);
            this.lblDocDesc.Name = "lblDocDesc";
            this.lblDocDesc.Size = new System.Drawing.Size(115, 13);
            this.lblDocDesc.TabIndex = 9;
            this.lblDocDesc.Text = "Document Description:";
            // 
            // txtDocDescription
            // 
            this.txtDocDescription.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtDocDescription.Location = new System.Drawing.Point(132, 157);
            this.txtDocDescription.MaxLength = 250;
            this.txtDocDescription.Name = "txtDocDescription";
            this.txtDocDescription.Size = new System.Drawing.Size(236, 21);
            this.txtDocDescription.TabIndex = 8;
            // 
            // lblDocNo
            // 
            this.lblDocNo.AutoSize = true;
            this.lblDocNo.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDocNo.Location = new System.Drawing.Point(9, 129);
            this.lblDocNo.Name = "lblDocNo";
            this.lblDocNo.Size = new System.Drawing.Size(108, 13);
            this.lblDocNo.TabIndex = 7;
            this.lblDocNo.Text = "Document Number* :";
            // 
            // txtDocNo
            // 
            this.txtDocNo.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtDocNo.Location = new System.Drawing.Point(132, 126);
            this.txtDocNo.MaxLength = 100;
            this.txtDocNo.Name = "txtDocNo";
            this.txtDocNo.Size = new System.Drawing.Size(236, 21);
            this.txtDocNo.TabIndex = 6;
            // 
            // lblDocGen
            // 
            this.lblDocGen.AutoSize = true;
            this.lblDocGen.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDocGen.Location = new System.Drawing.Point(8, 66);
            this.lblDocGen.Name = "lblDocGen";
            this.lblDocGen.Size = new System.Drawing.Size(122, 13);
            this.lblDocGen.TabIndex = 5;
            this.lblDocGen.Text = "Document Genealogy* :";
            // 
            // txtGenealogy
            // 
            this.txtGenealogy.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtGenealogy.Location = new System.Drawing.Point(132, 63);
            this.txtGenealogy.Name = "txtGenealogy";
            this.txtGenealogy.ReadOnly = true;
            this.txtGenealogy.Size = new System.Drawing.Size(236, 21);
            this.txtGenealogy.TabIndex = 4;
            // 
            // lblProjectID
            // 
            this.lblProjectID.AutoSize = true;
            this.lblProjectID.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblProjectID.Location = new System.Drawing.Point(9, 98);
            this.lblProjectID.Name = "lblProjectID";
            this.lblProjectID.Size = new System.Drawing.Size(75, 13);
            this.lblProjectID.TabIndex = 3;
            this.lblProjectID.Text = "Project Name:";
            // 
            // txtOrderNo
            // 
            this.txtOrderNo.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtOrderNo.Location = new System.Drawing.Point(133, 95);
            this.txtOrderNo.MaxLength = 98;
            this.txtOrderNo.Name = "txtOrderNo";
            this.txtOrderNo.ReadOnly = true;
            this.txtOrderNo.Size = new System.Drawing.Size(236, 21);
            this.txtOrderNo.TabIndex = 2;
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblFileName.Location = new System.Drawing.Point(8, 8);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(66, 13);
            this.lblFileName.TabIndex = 1;
            this.lblFileName.Text = "File Name* :";
            // 
            // txtFileName
            // 
            this.txtFileName.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtFileName.Location = new System.Drawing.Point(132, 5);
            this.txtFileName.MaxLength = 198;
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(236, 21);
            this.txtFileName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.label1.Location = new System.Drawing.Point(8, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 13);
            this.label1.TabIndex = 29;
            this.label1.Text = "Number Of Sheets* :";
            // 
            // txtNoOfSheets
            // 
            this.txtNoOfSheets.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtNoOfSheets.Location = new System.Drawing.Point(133, 43);
            this.txtNoOfSheets.MaxLength = 250;
            this.txtNoOfSheets.Name = "txtNoOfSheets";
            this.txtNoOfSheets.Size = new System.Drawing.Size(107, 21);
            this.txtNoOfSheets.TabIndex = 28;
            this.txtNoOfSheets.Text = "1";
            // 
            // lblSheetNo
            // 
            this.lblSheetNo.AutoSize = true;
            this.lblSheetNo.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblSheetNo.Location = new System.Drawing.Point(8, 16);
            this.lblSheetNo.Name = "lblSheetNo";
            this.lblSheetNo.Size = new System.Drawing.Size(88, 13);
            this.lblSheetNo.TabIndex = 27;
            this.lblSheetNo.Text = "Sheet Number* :";
            // 
            // txtSheetNo
            // 
            this.txtSheetNo.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtSheetNo.Location = new System.Drawing.Point(132, 13);
            this.txtSheetNo.MaxLength = 16;
            this.txtSheetNo.Name = "txtSheetNo";
            this.txtSheetNo.Size = new System.Drawing.Size(108, 21);
            this.txtSheetNo.TabIndex = 26;
            this.txtSheetNo.Text = "1";
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnOk.Location = new System.Drawing.Point(249, 377);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnCancel.Location = new System.Drawing.Point(330, 377);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnCustomValueSelect
            // 
            this.btnCustomValueSelect.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnCustomValueSelect.Location = new System.Drawing.Point(259, 77);
            this.btnCustomValueSelect.Name = "btnCustomValueSelect";
            this.btnCustomValueSelect.Size = new System.Drawing.Size(34, 21);
            this.btnCustomValueSelect.TabIndex = 35;
            this.btnCustomValueSelect.Text = "...";
            this.btnCustomValueSelect.UseVisualStyleBackColor = true;
            this.btnCustomValueSelect.Visible = false;
            this.btnCustomValueSelect.Click += new System.EventHandler(this.btnCustomValueSelect_Click);
            // 
            // lblCustPropName
            // 
            this.lblCustPropName.AutoSize = true;
            this.lblCustPropName.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblCustPropName.Location = new System.Drawing.Point(9, 80);
            this.lblCustPropName.Name = "lblCustPropName";
            this.lblCustPropName.Size = new System.Drawing.Size(108, 13);
            this.lblCustPropName.TabIndex = 34;
            this.lblCustPropName.Text = "Number Of Sheets* :";
            this.lblCustPropName.Visible = false;
            // 
            // txtCustomValue
            // 
            this.txtCustomValue.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtCustomValue.Location = new System.Drawing.Point(134, 77);
            this.txtCustomValue.MaxLength = 250;
            this.txtCustomValue.Name = "txtCustomValue";
            this.txtCustomValue.ReadOnly = true;
            this.txtCustomValue.Size = new System.Drawing.Size(107, 21);
            this.txtCustomValue.TabIndex = 33;
            this.txtCustomValue.Visible = false;
            // 
            // frmAddCentralFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 409);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmAddCentralFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Document";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAddCentralFile_FormClosing);
            this.Load += new System.EventHandler(this.frmAddCentralFile_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnGenealogy;
        private System.Windows.Forms.Label lblDocDesc;
        private System.Windows.Forms.TextBox txtDocDescription;
        private System.Windows.Forms.Label lblDocNo;
        private System.Windows.Forms.TextBox txtDocNo;
        private System.Windows.Forms.Label lblDocGen;
        private System.Windows.Forms.TextBox txtGenealogy;
        private System.Windows.Forms.Label lblProjectID;
        private System.Windows.Forms.TextBox txtOrderNo;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnProject;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbRevSeries;
        private System.Windows.Forms.Label lblSavedPath;
        private System.Windows.Forms.TextBox txtSavePath;
        private System.Windows.Forms.Label lblSheetSize;
        private System.Windows.Forms.ComboBox cmbSheetSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtNoOfSheets;
        private System.Windows.Forms.Label lblSheetNo;
        private System.Windows.Forms.TextBox txtSheetNo;
        private System.Windows.Forms.LinkLabel lnklblAdvncDetails;
        private System.Windows.Forms.Button btnCustomValueSelect;
        private System.Windows.Forms.Label lblCustPropName;
        private System.Windows.Forms.TextBox txtCustomValue;
    }
}
