// Replacement of the DevExpress TreeList that GarraVo's frmOpen uses, written on Windows Forms: a TreeList is
// a Control holding a TreeView, bound to a DataView whose rows are linked by a key field and a parent field.
// Rows added to the data later show up (the tree follows the DataView's ListChanged). Called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public enum ScrollVisibility
    {
        Auto,
        Always
    }

    /// <summary>
    /// A data-bound tree. A row is a root when its parent value equals RootValue, is its own key, or is no
    /// row's key. A node shows the value of the first visible column and the image whose index is in the
    /// ImageIndexFieldName field. Selection holds the focused node.
    /// </summary>
    public class TreeList : Control, ISupportInitialize
    {
        #region Fields
        internal readonly TreeView oTv = new TreeView();
        private object oDataSource = null;
        private DataView oView = null;
        private object oSelectImageList = null;
        private bool bRebuildPending = false;
        #endregion

        public TreeList()
        {
            oTv.Dock = DockStyle.Fill;
            oTv.HideSelection = false;
            oTv.MouseDown += oTv_MouseDown;
            oTv.MouseClick += oTv_MouseClick;
            Controls.Add(oTv);
            Columns = new TreeListColumnCollection();
            Selection = new TreeListMultiSelection(this);
        }

        #region Properties
        public ScrollVisibility HorzScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public string ImageIndexFieldName { get; set; } = "";
        public string KeyFieldName { get; set; } = "";
        public string ParentFieldName { get; set; } = "";
        public object RootValue { get; set; }
        public TreeListColumnCollection Columns { get; }
        public TreeListMultiSelection Selection { get; }

        /// <summary>The images of the nodes (an ImageList).</summary>
        public object SelectImageList
        {
            get { return oSelectImageList; }
            set
            {
                oSelectImageList = value;
                oTv.ImageList = value as ImageList;
            }
        }

        /// <summary>A DataView or a DataTable. Columns and nodes are made at once when it is set.</summary>
        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                if (oView != null)
                    oView.ListChanged -= oView_ListChanged;
                oDataSource = value;
                oView = value as DataView;
                if (oView == null && value is DataTable)
                    oView = ((DataTable)value).DefaultView;
                if (oView != null)
                {
                    oView.ListChanged += oView_ListChanged;
                    // Columns come from the data only when there are none yet; key and parent fields get none.
                    if (Columns.Count == 0)
                    {
                        foreach (DataColumn oCol in oView.Table.Columns)
                        {
                            if (string.Equals(oCol.ColumnName, KeyFieldName, StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(oCol.ColumnName, ParentFieldName, StringComparison.OrdinalIgnoreCase))
                                continue;
                            Columns.Add(new TreeListColumn(this, oCol.ColumnName));
                        }
                    }
                }
                Rebuild();
            }
        }

        /// <summary>The focused node, or null.</summary>
        internal TreeListNode FocusedNode
        {
            get { return oTv.SelectedNode == null ? null : oTv.SelectedNode.Tag as TreeListNode; }
        }
        #endregion

        #region Methods
        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>The tree stops following the data when it is disposed.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && oView != null)
                oView.ListChanged -= oView_ListChanged;
            base.Dispose(disposing);
        }

        public void CollapseAll()
        {
            oTv.CollapseAll();
        }

        /// <summary>Rows were added, changed or removed: rebuild once the current event is over.</summary>
        private void oView_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (!IsHandleCreated)
            {
                Rebuild();
                return;
            }
            if (bRebuildPending)
                return;
            bRebuildPending = true;
            BeginInvoke((MethodInvoker)delegate
            {
                bRebuildPending = false;
                Rebuild();
            });
        }

        private static string KeyText(object voValue)
        {
            return voValue == null || voValue is DBNull ? "" : Convert.ToString(voValue, CultureInfo.InvariantCulture);
        }

        /// <summary>Makes the nodes from the rows, keeping the focused and expanded nodes (by key).</summary>
        internal void Rebuild()
        {
            bRebuildPending = false;
            HashSet<string> hsExpanded = new HashSet<string>();
            CollectExpanded(oTv.Nodes, hsExpanded);
            string sFocusedKey = FocusedNode == null ? null : FocusedNode.sKey;

            oTv.BeginUpdate();
            try
            {
                oTv.Nodes.Clear();
                if (oView == null)
                    return;
                DataColumnCollection oCols = oView.Table.Columns;
                bool bLinked = oCols.Contains(KeyFieldName) && oCols.Contains(ParentFieldName);
                List<TreeListNode> lAll = new List<TreeListNode>();
                Dictionary<string, TreeListNode> dByKey = new Dictionary<string, TreeListNode>();
                foreach (DataRowView oRowView in oView)
                {
                    TreeListNode oNode = new TreeListNode(oRowView.Row);
                    if (bLinked)
                    {
                        oNode.sKey = KeyText(oRowView.Row[KeyFieldName]);
                        if (!dByKey.ContainsKey(oNode.sKey))
                            dByKey.Add(oNode.sKey, oNode);
                    }
                    lAll.Add(oNode);
                }
                List<TreeListNode> lRoots = new List<TreeListNode>();
                foreach (TreeListNode oNode in lAll)
                {
                    TreeListNode oParent = null;
                    if (bLinked)
                    {
                        string sParent = KeyText(oNode.oRow[ParentFieldName]);
                        if (sParent != KeyText(RootValue) && sParent != oNode.sKey)
                            dByKey.TryGetValue(sParent, out oParent);
                    }
                    if (oParent == null)
                        lRoots.Add(oNode);
                    else
                        oParent.Nodes.lNodes.Add(oNode);
                }
                // Nodes on a loop of parents are reached from no root and are left out.
                AddTreeNodes(oTv.Nodes, lRoots);
                TreeNode oFocus = null;
                RestoreState(oTv.Nodes, hsExpanded, sFocusedKey, ref oFocus);
                if (oFocus == null && oTv.Nodes.Count > 0)
                    oFocus = oTv.Nodes[0];
                oTv.SelectedNode = oFocus;
            }
            finally
            {
                oTv.EndUpdate();
            }
        }

        private void AddTreeNodes(TreeNodeCollection voTarget, List<TreeListNode> vlNodes)
        {
            foreach (TreeListNode oNode in vlNodes)
            {
                TreeNode oTreeNode = new TreeNode(NodeText(oNode));
                oTreeNode.Tag = oNode;
                if (oNode.oRow.Table.Columns.Contains(ImageIndexFieldName))
                {
                    int iImage;
                    if (int.TryParse(KeyText(oNode.oRow[ImageIndexFieldName]), out iImage))
                    {
                        oTreeNode.ImageIndex = iImage;
                        oTreeNode.SelectedImageIndex = iImage;
                    }
                }
                voTarget.Add(oTreeNode);
                AddTreeNodes(oTreeNode.Nodes, oNode.Nodes.lNodes);
            }
        }

        private void CollectExpanded(TreeNodeCollection voNodes, HashSet<string> vhsKeys)
        {
            foreach (TreeNode oTreeNode in voNodes)
            {
                TreeListNode oNode = oTreeNode.Tag as TreeListNode;
                if (oTreeNode.IsExpanded && oNode != null && oNode.sKey != null)
                    vhsKeys.Add(oNode.sKey);
                CollectExpanded(oTreeNode.Nodes, vhsKeys);
            }
        }

        private void RestoreState(TreeNodeCollection voNodes, HashSet<string> vhsExpanded, string vsFocusedKey, ref TreeNode roFocus)
        {
            foreach (TreeNode oTreeNode in voNodes)
            {
                TreeListNode oNode = (TreeListNode)oTreeNode.Tag;
                if (oNode.sKey != null && vhsExpanded.Contains(oNode.sKey))
                    oTreeNode.Expand();
                if (vsFocusedKey != null && oNode.sKey == vsFocusedKey && roFocus == null)
                    roFocus = oTreeNode;
                RestoreState(oTreeNode.Nodes, vhsExpanded, vsFocusedKey, ref roFocus);
            }
        }

        /// <summary>The value of the first visible column.</summary>
        private string NodeText(TreeListNode voNode)
        {
            TreeListColumn oCol = Columns.FirstVisible();
            if (oCol == null || !voNode.oRow.Table.Columns.Contains(oCol.FieldName))
                return "";
            return Convert.ToString(voNode.oRow[oCol.FieldName], CultureInfo.CurrentCulture);
        }

        /// <summary>The visible columns changed: show the new first column's values.</summary>
        internal void RefreshTexts()
        {
            RefreshTexts(oTv.Nodes);
        }

        private void RefreshTexts(TreeNodeCollection voNodes)
        {
            foreach (TreeNode oTreeNode in voNodes)
            {
                oTreeNode.Text = NodeText((TreeListNode)oTreeNode.Tag);
                RefreshTexts(oTreeNode.Nodes);
            }
        }

        /// <summary>A press on a node's row focuses the node before the click is reported.</summary>
        private void oTv_MouseDown(object sender, MouseEventArgs e)
        {
            TreeViewHitTestInfo oHit = oTv.HitTest(e.Location);
            if (oHit.Node != null && oHit.Location != TreeViewHitTestLocations.PlusMinus)
                oTv.SelectedNode = oHit.Node;
        }

        private void oTv_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }
        #endregion
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class TreeListOptionsView
    {
        public bool ShowColumns { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    /// <summary>The selected nodes: the focused node (single selection).</summary>
    public class TreeListMultiSelection
    {
        private readonly TreeList oTree;

        internal TreeListMultiSelection(TreeList voTree)
        {
            oTree = voTree;
        }

        public TreeListNode this[int viIndex]
        {
            get
            {
                TreeListNode oNode = oTree.FocusedNode;
                if (oNode == null || viIndex != 0)
                    throw new ArgumentOutOfRangeException("viIndex");
                return oNode;
            }
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>A column of a TreeList; VisibleIndex places it among the visible columns, -1 hides it.</summary>
    public class TreeListColumn
    {
        private readonly TreeList oTree;

        internal TreeListColumn(TreeList voTree, string vsFieldName)
        {
            oTree = voTree;
            FieldName = vsFieldName;
        }

        internal string FieldName { get; }

        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

        public int VisibleIndex
        {
            get { return oTree.Columns.lVisible.IndexOf(this); }
            set
            {
                List<TreeListColumn> lVisible = oTree.Columns.lVisible;
                lVisible.Remove(this);
                if (value >= 0)
                    lVisible.Insert(Math.Min(value, lVisible.Count), this);
                oTree.RefreshTexts();
            }
        }
    }

    public class TreeListOptionsColumn
    {
        public bool AllowFocus { get; set; } = true;
    }

    /// <summary>The columns of a TreeList; the string indexer finds a column by its field name (any case).</summary>
    public class TreeListColumnCollection
    {
        private readonly List<TreeListColumn> lColumns = new List<TreeListColumn>();
        internal readonly List<TreeListColumn> lVisible = new List<TreeListColumn>();

        public TreeListColumn this[string vsFieldName]
        {
            get
            {
                foreach (TreeListColumn oCol in lColumns)
                    if (string.Equals(oCol.FieldName, vsFieldName, StringComparison.OrdinalIgnoreCase))
                        return oCol;
                return null;
            }
        }

        internal int Count
        {
            get { return lColumns.Count; }
        }

        /// <summary>Adds a visible column at the end.</summary>
        internal void Add(TreeListColumn voCol)
        {
            lColumns.Add(voCol);
            lVisible.Add(voCol);
        }

        internal TreeListColumn FirstVisible()
        {
            return lVisible.Count > 0 ? lVisible[0] : null;
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node of a TreeList: one data row; the indexer reads a field of the row by name.</summary>
    public class TreeListNode
    {
        internal readonly DataRow oRow;
        internal string sKey = null;

        internal TreeListNode(DataRow voRow)
        {
            oRow = voRow;
        }

        /// <summary>The child nodes.</summary>
        public TreeListNodes Nodes { get; } = new TreeListNodes();

        /// <summary>The value of a field of the node's row (also of fields without a visible column); null when the data has no such field.</summary>
        public object this[string vsFieldName]
        {
            get { return oRow.Table.Columns.Contains(vsFieldName) ? oRow[vsFieldName] : null; }
        }
    }

    /// <summary>The child nodes of a node.</summary>
    public class TreeListNodes
    {
        internal readonly List<TreeListNode> lNodes = new List<TreeListNode>();

        public int Count
        {
            get { return lNodes.Count; }
        }
    }
}
