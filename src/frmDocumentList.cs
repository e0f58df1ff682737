/*
 * Shows a read-only grid of documents and opens the details dialog for the one the user picks. The
 * grid is bound in the Load handler to the first table of the DataSet given to the constructor, so
 * that DataSet must be set before the form is shown. The grid shows DOC_NO. The View context-menu
 * item and a double-click both read IDOC_ID and REVISION_NO from the DataRow behind the focused
 * row. They pass these, with the shared Tools object, to Document.frmDocDetails. Exceptions in
 * every handler are caught and not reported.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;


namespace GarraVo
{
    /// <summary>
    /// Displays the list of documents 
    /// </summary>
    /// <category>Docs</category>
    /// <param name="Tools">NUCLEUS Tools object</param>
    /// <example>
    /// frmDocumentList ofrmDocList = new frmDocumentList(ref m_oTools, odsDocs); 
    /// ofrmDocList.ShowDialog();
    /// </example>
    /// 
    public partial class frmDocumentList : Form
    {
        /// <summary>
        /// Tools object from the caller, handed on to each frmDocDetails opened from this list.
        /// </summary>
        private Shared.Tools oTools = null;
        private string[] sList = null;
        private bool bIsLogin = false;
        /// <summary>
        /// Starts as an empty DataSet. Only the DataSet constructor replaces it, and the Load
        /// handler binds its first table.
        /// </summary>
        DataSet oDsDocList = new DataSet();


        /// <category>Docs</category>
        ///<param name="rTools">Nucleaus Tools object</param>
        /// <example>
        /// frmDocumentList ofrmDocList = new frmDocumentList(ref m_oTools); 
        /// ofrmDocList.ShowDialog();
        /// </example>
        public frmDocumentList(ref Shared.Tools rTools)
        {
            InitializeComponent();

            oTools = rTools;
        }

        /// <category>Docs</category>
        ///<param name="roTools">Nucleaus Tools object</param>
        ///<param name="rsList">Documents List</param>
        /// <example>
        /// frmDocumentList ofrmDocList = new frmDocumentList(ref m_oTools, arrDocs); 
        /// ofrmDocList.ShowDialog();
        /// </example>
        public frmDocumentList(ref Shared.Tools roTools, string[] rsList)
        {
            sList = rsList;

            oTools = roTools;

            InitializeComponent();
        }

        /// <category>Docs</category>
        ///<param name="roTools">Nucleaus Tools object</param>
        ///<param name="roDsDocList">Documents List DATASETc</param>
        /// <example>
        /// frmDocumentList ofrmDocList = new frmDocumentList(ref m_oTools, odsDocs); 
        /// ofrmDocList.ShowDialog();
        /// </example>
        public frmDocumentList(ref Shared.Tools roTools, DataSet roDsDocList)
        {
            // Assigning this before InitializeComponent is fine, because the grid is bound later,
            // in the Load handler.
            oDsDocList = roDsDocList;

            oTools = roTools;

            InitializeComponent();
        }

        private void frmDocumentList_Load(object sender, EventArgs e)
        {
            try
            {
                // If the DataSet has no tables, as with the field's initial empty DataSet,
                // Tables[0] throws and the empty catch leaves the grid without a data source.
                gcDocuemntList.DataSource = oDsDocList.Tables[0].DefaultView;
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }
        }

        private void tsmIView_Click(object sender, EventArgs e)
        {
            string sError = string.Empty;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                int iDocID = 0;
                int iRev = 0;
                DataRow oDrDoc = null;
                // TryParse leaves a value at 0 when it is empty or not numeric. For example, a
                // DBNull IDOC_ID becomes the empty string, fails to parse, gives 0, and no dialog
                // opens.
                oDrDoc = gvDocumentList.GetDataRow(gvDocumentList.FocusedRowHandle);
                int.TryParse(oDrDoc["IDOC_ID"].ToString(), out iDocID);
                int.TryParse(oDrDoc["REVISION_NO"].ToString(), out iRev);

                if (iDocID > 0)
                {
                    Document.frmDocDetails ofrmDoc = new Document.frmDocDetails(ref oTools, iDocID, iRev);

                    // ShowDialog blocks until the details form closes, so the wait cursor is reset
                    // only afterwards, and only on this path.
                    ofrmDoc.ShowDialog();
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {

            }
        }

        private void gcDocuemntList_DoubleClick(object sender, EventArgs e)
        {
            string sError = string.Empty;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                int iDocID = 0;
                int iRev = 0;
                DataRow oDrDoc = null;
                // Same steps as the View menu item, so a double-click and View open the same
                // details dialog for the focused row; keep both in step when changing either.
                oDrDoc = gvDocumentList.GetDataRow(gvDocumentList.FocusedRowHandle);
                int.TryParse(oDrDoc["IDOC_ID"].ToString(), out iDocID);
                int.TryParse(oDrDoc["REVISION_NO"].ToString(), out iRev);

                if (iDocID > 0)
                {
                    Document.frmDocDetails ofrmDoc = new Document.frmDocDetails(ref oTools, iDocID, iRev);

                    ofrmDoc.ShowDialog();
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {

            }
        }
    }
}
