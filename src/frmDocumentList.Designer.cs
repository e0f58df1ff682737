namespace GarraVo
{
    partial class frmDocumentList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gcDocuemntList = new DevExpress.XtraGrid.GridControl();
            this.cmsView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmIView = new System.Windows.Forms.ToolStripMenuItem();
            this.gvDocumentList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcIDocID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRevNo = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gcDocuemntList)).BeginInit();
            this.cmsView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvDocumentList)).BeginInit();
            this.SuspendLayout();
            // 
            // gcDocuemntList
            // 
            this.gcDocuemntList.ContextMenuStrip = this.cmsView;
            this.gcDocuemntList.Location = new System.Drawing.Point(0, 0);
            this.gcDocuemntList.MainView = this.gvDocumentList;
            this.gcDocuemntList.Name = "gcDocuemntList";
            this.gcDocuemntList.Size = new System.Drawing.Size(558, 200);
            this.gcDocuemntList.TabIndex = 0;
            this.gcDocuemntList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvDocumentList});
            this.gcDocuemntList.DoubleClick += new System.EventHandler(this.gcDocuemntList_DoubleClick);
            // 
            // cmsView
            // 
            this.cmsView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmIView});
            this.cmsView.Name = "cmsView";
            this.cmsView.Size = new System.Drawing.Size(153, 48);
            // 
            // tsmIView
            // 
            this.tsmIView.Name = "tsmIView";
            this.tsmIView.Size = new System.Drawing.Size(152, 22);
            this.tsmIView.Text = "View";
            this.tsmIView.Click += new System.EventHandler(this.tsmIView_Click);
            // 
            // gvDocumentList
            // 
            this.gvDocumentList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcIDocID,
            this.gcDocNo,
            this.gcRevNo});
            this.gvDocumentList.GridControl = this.gcDocuemntList;
            this.gvDocumentList.Name = "gvDocumentList";
            this.gvDocumentList.OptionsBehavior.Editable = false;
            this.gvDocumentList.OptionsMenu.EnableColumnMenu = false;
            // 
            // gcIDocID
            // 
            this.gcIDocID.Caption = "gridColumn1";
            this.gcIDocID.FieldName = "IDOC_ID";
            this.gcIDocID.Name = "gcIDocID";
            // 
            // gcDocNo
            // 
            this.gcDocNo.Caption = "Document Number";
            this.gcDocNo.FieldName = "DOC_NO";
            this.gcDocNo.Name = "gcDocNo";
            this.gcDocNo.OptionsColumn.AllowEdit = false;
            this.gcDocNo.OptionsColumn.ShowInCustomizationForm = false;
            this.gcDocNo.Visible = true;
            this.gcDocNo.VisibleIndex = 0;
            // 
            // gcRevNo
            // 
            this.gcRevNo.FieldName = "REVISION_NO";
            this.gcRevNo.Name = "gcRevNo";
            // 
            // frmDocumentList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(559, 201);
            this.Controls.Add(this.gcDocuemntList);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDocumentList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Document List";
            this.Load += new System.EventHandler(this.frmDocumentList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gcDocuemntList)).EndInit();
            this.cmsView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvDocumentList)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraGrid.GridControl gcDocuemntList;
        private DevExpress.XtraGrid.Views.Grid.GridView gvDocumentList;
        private System.Windows.Forms.ContextMenuStrip cmsView;
        private System.Windows.Forms.ToolStripMenuItem tsmIView;
        private DevExpress.XtraGrid.Columns.GridColumn gcIDocID;
        private DevExpress.XtraGrid.Columns.GridColumn gcDocNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcRevNo;
    }
}
