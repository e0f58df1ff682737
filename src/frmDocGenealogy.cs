using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraEditors.Repository;

namespace GarraVo
{
    /// <summary>
    /// Displays the genealogy context in a tree style view. Need to use OnFormLoad() in plugin when using this form. Refer WrenchNative plugin REserve work order or create work order. 
    /// </summary>
    /// <category>Docs</category>
    /// <example>
    /// string aoGeno = "";
    /// string aoDocLevel = "";
    /// frmDocGenealogy ofrmGeno = new frmDocGenealogy(ref oTools, ref aoGeno, ref aoDocLevel, 1, true);
    /// ofrmGeno.ShowDialog();
    /// </example>
    public partial class frmDocGenealogy : Form
    {
        #region Variables
        public Shared.Tools oTools = null;
        public string sGeno = string.Empty;
        public string sDocLevels = string.Empty;
        /// <summary>
        /// Static, so the static FindNode can read it; RecurseRows must assign it before each
        /// list.Find call, and all open instances of this form share it.
        /// </summary>
        private static int GenoKey = 0;
        private int? iObject = null;
        private DataSet oDsDocLevels = new DataSet();
        private int iReportType = 0; // 1 - Reserve 2 - Create Schedule
        private bool IsSingle = false;
        //Reserver document GenoKey;
        public int iGenoKey = -1;
        DataSet oDsGeno = new DataSet();
        /// <summary>
        /// Incremented once for every row RecurseRows visits, including rows reached through
        /// recursion.
        /// </summary>
        int iCount = 0;
        #endregion
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <category>Docs</category>
        public frmDocGenealogy()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor will launch the dialog to create genealogy context.
        /// </summary>
        /// <category>Docs</category>
        /// <param name="roTools">Environment object for Wrench plugins</param>
        /// <param name="rsGeno">XREf key of the document genealogy</param>
        /// <param name="rsDocLevel">Document Level of the document</param>
        /// <param name="riReportType">Indicates whether implemeneted in Create Schedule or Reseve Docuemnt Dialog. 1- Reserve Document Ddialog . 2- Created Schedul Dialog</param>
        /// <param name="rIsSingle">Enable or disable multi select in Tree View</param>
        /// <example>
        /// string aoGeno = "";
        /// string aoDocLevel = "";
        /// frmDocGenealogy ofrmGeno = new frmDocGenealogy(ref oTools, ref aoGeno, ref aoDocLevel, 1, true);
        /// ofrmGeno.ShowDialog();
        /// </example>
        public frmDocGenealogy(ref Shared.Tools roTools, ref string rsGeno, ref string rsDocLevel, int riReportType, bool rIsSingle)
        {
            // The ref arguments are copied into fields, so the caller's variables are not updated;
            // the caller reads sGeno and iGenoKey from this form after ShowDialog returns.
            InitializeComponent();
            oTools = roTools;
            sGeno = rsGeno;
            sDocLevels = rsDocLevel;
            iReportType = riReportType;
            IsSingle = rIsSingle;
        }
        /// <summary>The 3-argument form cInterfaceImpl.ShowDocGenoKeys calls; it takes the defaults of the example above.</summary>
        public frmDocGenealogy(ref Shared.Tools roTools, ref string rsGeno, ref string rsDocLevel) : this(ref roTools, ref rsGeno, ref rsDocLevel, 1, true) { }
        /// <summary>
        /// Constructor to be used in Reseve Document Function in WrenchClass (wpWrkFlwReserve) this constructor will disply the dialog only and does not take any values from the caller. Gets the genealogy key from the Return parameter.
        /// </summary>
        /// <param name="roTools">Environment Object</param>
        /// <param name="iGeno">Genealoy Key</param>
        /// <category>Docs</category>
        /// <example>
        /// frmDocGenealogy ofrmGeno = new frmDocGenealogy(ref oTools, ref i); 
        /// ofrmGeno.ShowDialog();
        /// </example>
        public frmDocGenealogy(ref Shared.Tools roTools, ref int iGeno)
        {
            InitializeComponent();
            oTools = roTools;
            // iGenoKey keeps the caller's value unless a leaf node is confirmed, so cancelling
            // returns the key that was passed in.
            iGenoKey = iGeno;
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside an SQL string literal.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            // A null value becomes an empty string; for example it's becomes it''s.
            return (sValue ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// FIlls the Genealogy TreeView.
        /// </summary>
        /// <category>Docs</category>
        private void FillGenealogy()
        {
            try
            {
                // create the sql statements
                string[] sArrQuery = new string[5];

                string sError = string.Empty;
                int iRetrieveAllLevels = 0;
                int iAutoGenNumbering = 0;

                // CreateNodes and the selection handlers read only Tables[0]; both flags are
                // passed to the procedures as 0.
                sArrQuery[0] = "*,COLLECT_GENEALOGY_LEVELS_DOC N'" + EscapeSql(oTools.LoginName) + "'," + iRetrieveAllLevels + "," + iAutoGenNumbering + " ";
                sArrQuery[1] = "*,COLLECT_GENEALOGY_TREE N'" + EscapeSql(oTools.LoginName) + "'," + iRetrieveAllLevels + " ";
                sArrQuery[2] = "*,SELECT USER_MSTR.XREF_GENO_KEY AS GENO_KEY FROM USER_MSTR WHERE USER_MSTR.LOGIN_NAME = N'" + EscapeSql(oTools.LoginName) + "'";
                sArrQuery[3] = "*,SELECT GENO_KEY FROM DOC_LINK_DEFAULTS";
                sArrQuery[4] = "*, SELECT DEF_GENO_KEY_CORRES FROM SYS_CONFIG";

                // get the data sets
                oTools.GetData(oTools.Native, sArrQuery, ref oDsGeno, ref sError);

                // sort them accoringly 
                oDsGeno.Tables[0].DefaultView.Sort = "LEVEL_CODE";

                // now put them in the tree view
                CreateNodes();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        /// <summary>
        /// Creates the genealogy nodes
        /// </summary>
        /// <category>Docs</category>
        private void CreateNodes()
        {
            // Only the rows whose parent is not in the result are roots, in LEVEL_CODE order; the
            // others come under their parents.
            HashSet<string> hsKeys = new HashSet<string>(oDsGeno.Tables[0].Rows.Cast<DataRow>().Select(r => r["GENO_KEy"].ToString()));
            DataRow[] genealogyRows = oDsGeno.Tables[0].Select("", "LEVEL_CODE").Where(r => !hsKeys.Contains(r["PARENT_GENO_KEy"].ToString())).ToArray();

            tvGenealogy.BeginUpdate();
            // Clearing first keeps a second fill from adding the nodes twice.
            tvGenealogy.Nodes.Clear();

            tvGenealogy.Nodes.AddRange(RecurseRows(genealogyRows));

            tvGenealogy.EndUpdate();
        }

        /// <summary>
        /// Recursive method to add all the Nodes to the Tree View
        /// </summary>
        /// <param name="rows">Data Rows of the Nodes</param>
        /// <category>Docs</category>
        /// <returns>Tree Nodes</returns>
        private TreeNode[] RecurseRows(DataRow[] rows)
        {
            List<TreeNode> list = new List<TreeNode>();
            foreach (DataRow row in rows)
            {
                iCount++;
                // create the node for the node 
                TreeNode ln = new TreeNode(row["LEVEL_CODE"].ToString());
                // Name holds the key as text; SelectGenealogy parses it back with int.Parse, and
                // the OK and double-click handlers use it to look up child rows.
                GenoKey = Convert.ToInt32(row["GENO_KEy"]);
                ln.Name = GenoKey.ToString();
                ln.ToolTipText = GenoKey.ToString();
                // ln is identical to the 'original' child node from the original data source
                if (list.Find(FindNode) == null)
                {
                    DataRow[] childRows = oDsGeno.Tables[0].Select("PARENT_GENO_KEy = " + row["GENO_KEy"]);
                    if (childRows.Length > 0)
                    {
                        TreeNode[] childNodes = RecurseRows(childRows); // recursive call
                        ln.Nodes.AddRange(childNodes);
                    }

                    list.Add(ln);
                }
            }

            TreeNode[] tnChildren = list.ToArray();
            return tnChildren; // return child nodes
        }

        /// <summary>
        /// Finds for lowet level children Genealogy key
        /// </summary>
        /// <param name="n"></param>
        /// <returns>True or False</returns>
        private static bool FindNode(TreeNode n)
        {

            // A leaf node matches only on its own key.
            if (n.Nodes.Count == 0) return n.Name == GenoKey.ToString();
            else
            {
                while (n.Nodes.Count > 0)
                {
                    foreach (TreeNode n1 in n.Nodes)
                    {
                        if (n1.Name == GenoKey.ToString())
                            return true;
                        n = n1;
                    }
                }
                return false;
            }

        }

        /// <summary>
        /// oTools must be assigned before the form loads, because FillGenealogy and the error
        /// message both read it.
        /// </summary>
        private void frmDocGenealogy_Load(object sender, EventArgs e)
        {
            try
            {
                FillGenealogy();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (tvGenealogy.SelectedNode != null)
                {
                    // Only a node with no child rows can be chosen; confirming on a branch node
                    // leaves the dialog open.
                    DataRow[] genoRows = oDsGeno.Tables[0].Select("PARENT_GENO_KEy = '" + tvGenealogy.SelectedNode.Name + "'");
                    if (genoRows.Length == 0)
                    {
                        SelectGenealogy();
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void tvGenealogy_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (tvGenealogy.SelectedNode != null)
                {
                    // Uses the same leaf-only rule as the OK button.
                    DataRow[] genoRows = oDsGeno.Tables[0].Select("PARENT_GENO_KEy = '" + tvGenealogy.SelectedNode.Name + "'");
                    if (genoRows.Length == 0)
                    {
                        SelectGenealogy();
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void SelectGenealogy()
        {
            try
            {
                if (tvGenealogy.SelectedNode != null)
                {
                    TreeNode node = tvGenealogy.SelectedNode;
                    if (node != null)
                    {
                        iGenoKey = int.Parse(node.Name);
                        // FullPath joins node texts with the tree's path separator, which is a
                        // backslash by default; for example A\B\C becomes A-->B-->C.
                        sGeno = node.FullPath.Replace("\\", "-->");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
    }
}
