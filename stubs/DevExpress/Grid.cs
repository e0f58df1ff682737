// Replacement of the DevExpress grid (GridControl, GridView, GridColumn) that GarraVo's screens use,
// written on Windows Forms: a GridControl is a Control holding a DataGridView, and its GridView shows the
// bound rows through a DataView of its own (so the caller's DataView is never re-sorted).
// Called members only (frmOpen, frmDocumentList).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>The grid control: a Control holding a DataGridView that its main view fills.</summary>
    public class GridControl : Control, ISupportInitialize
    {
        #region Fields
        internal readonly DataGridView oDgv = new DataGridView();
        private BaseView oMainView = null;
        private object oDataSource = null;
        #endregion

        public GridControl()
        {
            oDgv.Dock = DockStyle.Fill;
            oDgv.AutoGenerateColumns = false;
            oDgv.AllowUserToAddRows = false;
            oDgv.AllowUserToDeleteRows = false;
            oDgv.MultiSelect = false;
            oDgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            oDgv.DoubleClick += oDgv_DoubleClick;
            Controls.Add(oDgv);
        }

        #region Properties
        /// <summary>The view that shows the data (set by the designer code).</summary>
        public BaseView MainView
        {
            get { return oMainView; }
            set
            {
                oMainView = value;
                if (value != null && value.GridControl != this)
                    value.GridControl = this;
                Rebind();
            }
        }

        public BaseViewCollection ViewCollection { get; } = new BaseViewCollection();

        /// <summary>The view that has the focus: the main view (no detail views here).</summary>
        public BaseView FocusedView
        {
            get { return oMainView; }
        }

        /// <summary>A DataView or a DataTable; get returns the very object that was set.</summary>
        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                oDataSource = value;
                Rebind();
            }
        }
        #endregion

        #region Methods
        public void BeginInit() { }

        public void EndInit() { }

        private void Rebind()
        {
            if (oMainView == null)
                return;
            DataView oView = oDataSource as DataView;
            if (oView == null && oDataSource is DataTable)
                oView = ((DataTable)oDataSource).DefaultView;
            oMainView.Bind(oView);
        }

        /// <summary>The context menu of the grid also opens over the rows.</summary>
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            oDgv.ContextMenuStrip = ContextMenuStrip;
            base.OnContextMenuStripChanged(e);
        }

        /// <summary>A double-click on the rows is a double-click on the grid and on its view.</summary>
        private void oDgv_DoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
            if (oMainView != null)
                oMainView.RaiseDoubleClick(e);
        }
        #endregion
    }

    /// <summary>The views registered with a grid control.</summary>
    public class BaseViewCollection
    {
        private readonly List<BaseView> lViews = new List<BaseView>();

        public void AddRange(BaseView[] voViews)
        {
            lViews.AddRange(voViews);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Base of the grid's views.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl oGrid = null;

        #region Properties
        public string Name { get; set; } = "";

        /// <summary>The grid control that shows this view.</summary>
        public GridControl GridControl
        {
            get { return oGrid; }
            set
            {
                oGrid = value;
                if (value != null && value.MainView == null)
                    value.MainView = this;
                OnGridControlChanged();
            }
        }

        /// <summary>Number of rows the view shows.</summary>
        public abstract int RowCount { get; }
        #endregion

        /// <summary>Raised when the view is double-clicked.</summary>
        public event EventHandler DoubleClick;

        #region Methods
        public void BeginInit() { }

        public void EndInit() { }

        internal void RaiseDoubleClick(EventArgs e)
        {
            DoubleClick?.Invoke(this, e);
        }

        internal abstract void Bind(DataView voSource);

        internal abstract void OnGridControlChanged();
        #endregion
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>
    /// The table view: columns (created from the data when none were added), focused row, single selection.
    /// Row handles are the indexes of the rows in the displayed order. Grouping sorts the rows by the grouped
    /// columns and hides those columns; no group rows are drawn, so every handle is a data row.
    /// </summary>
    public class GridView : BaseView
    {
        #region Fields
        private const int InvalidRowHandle = -2147483648;
        private DataView oView = null;
        internal readonly List<GridColumn> lVisible = new List<GridColumn>();
        #endregion

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        #region Properties
        public GridColumnCollection Columns { get; }
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();

        public override int RowCount
        {
            get { return oView == null ? 0 : oView.Count; }
        }

        /// <summary>Handle of the focused row: the grid's current row, else the first row once data is bound.</summary>
        public int FocusedRowHandle
        {
            get
            {
                if (oView == null || oView.Count == 0)
                    return InvalidRowHandle;
                DataGridView oDgv = GridControl == null ? null : GridControl.oDgv;
                if (oDgv != null && oDgv.DataSource == oView && oDgv.CurrentRow != null && oDgv.CurrentRow.Index < oView.Count)
                    return oDgv.CurrentRow.Index;
                return 0;
            }
        }

        /// <summary>Single selection: the focused row is the selected row.</summary>
        public int SelectedRowsCount
        {
            get { return GetSelectedRows().Length; }
        }
        #endregion

        #region Methods
        public int[] GetSelectedRows()
        {
            int iHandle = FocusedRowHandle;
            if (iHandle == InvalidRowHandle)
                return new int[0];
            return new int[] { iHandle };
        }

        /// <summary>The data row shown at the handle; null when the handle shows no data row.</summary>
        public DataRow GetDataRow(int viRowHandle)
        {
            if (oView == null || viRowHandle < 0 || viRowHandle >= oView.Count)
                return null;
            return oView[viRowHandle].Row;
        }

        internal override void Bind(DataView voSource)
        {
            if (voSource == null)
                oView = null;
            else
            {
                oView = new DataView(voSource.Table, voSource.RowFilter, voSource.Sort, voSource.RowStateFilter);
                // Columns come from the data only when none were added beforehand (designer columns stay).
                if (Columns.Count == 0)
                {
                    foreach (DataColumn oCol in voSource.Table.Columns)
                    {
                        GridColumn oGridCol = new GridColumn();
                        oGridCol.FieldName = oCol.ColumnName;
                        oGridCol.Name = "col" + oCol.ColumnName;
                        Columns.Add(oGridCol);
                        oGridCol.Visible = true;
                    }
                }
                ApplyGrouping();
            }
            // The grid's columns get their field names before the rows are bound to them.
            Sync();
            if (GridControl != null)
                GridControl.oDgv.DataSource = oView;
        }

        internal override void OnGridControlChanged()
        {
            Sync();
        }

        /// <summary>Moves a column to a place among the visible columns; -1 hides it.</summary>
        internal void SetVisibleIndex(GridColumn voCol, int viIndex)
        {
            lVisible.Remove(voCol);
            if (viIndex >= 0)
                lVisible.Insert(Math.Min(viIndex, lVisible.Count), voCol);
            Sync();
        }

        /// <summary>Sorts the displayed rows by the grouped columns (in GroupIndex order).</summary>
        internal void ApplyGrouping()
        {
            if (oView == null)
                return;
            List<GridColumn> lGrouped = new List<GridColumn>();
            foreach (GridColumn oCol in Columns.lColumns)
                if (oCol.GroupIndex >= 0 && oView.Table.Columns.Contains(oCol.FieldName))
                    lGrouped.Add(oCol);
            lGrouped.Sort((a, b) => a.GroupIndex.CompareTo(b.GroupIndex));
            List<string> lSort = new List<string>();
            foreach (GridColumn oCol in lGrouped)
                lSort.Add("[" + oView.Table.Columns[oCol.FieldName].ColumnName + "] ASC");
            DataView oSource = GridControl == null ? null : GridControl.DataSource as DataView;
            string sBaseSort = oSource != null && oSource.Table == oView.Table ? oSource.Sort : "";
            if (!string.IsNullOrEmpty(sBaseSort))
                lSort.Add(sBaseSort);
            oView.Sort = string.Join(", ", lSort.ToArray());
        }

        /// <summary>Sets a column's width to fit its caption and the values of the bound rows.</summary>
        internal void BestFit(GridColumn voCol)
        {
            Font oFont = GridControl != null ? GridControl.Font : Control.DefaultFont;
            int iWidth = TextRenderer.MeasureText(voCol.DisplayCaption, oFont).Width;
            if (oView != null && oView.Table.Columns.Contains(voCol.FieldName))
            {
                foreach (DataRowView oRow in oView)
                {
                    string sText = Convert.ToString(oRow[voCol.FieldName], CultureInfo.CurrentCulture);
                    iWidth = Math.Max(iWidth, TextRenderer.MeasureText(sText, oFont).Width);
                }
            }
            // room for the cell padding and the header's sort glyph
            voCol.Width = iWidth + 20;
        }

        /// <summary>Brings the DataGridView in line with the view's columns and options.</summary>
        internal void Sync()
        {
            if (GridControl == null)
                return;
            DataGridView oDgv = GridControl.oDgv;
            oDgv.ReadOnly = !OptionsBehavior.Editable;
            oDgv.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            oDgv.RowHeadersVisible = OptionsView.ShowIndicator;
            oDgv.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            foreach (GridColumn oCol in Columns.lColumns)
            {
                // The table's own spelling of the field (PostgreSQL gives lower-case names).
                string sField = oCol.FieldName;
                if (oView != null && oView.Table.Columns.Contains(sField))
                    sField = oView.Table.Columns[sField].ColumnName;
                if (oCol.oDgvColumn == null || oCol.oDgvColumn.DataGridView != oDgv)
                {
                    oCol.oDgvColumn = new DataGridViewTextBoxColumn();
                    oCol.oDgvColumn.DataPropertyName = sField;
                    oDgv.Columns.Add(oCol.oDgvColumn);
                }
                DataGridViewColumn oDgvCol = oCol.oDgvColumn;
                if (oDgvCol.DataPropertyName != sField)
                    oDgvCol.DataPropertyName = sField;
                oDgvCol.HeaderText = oCol.DisplayCaption;
                oDgvCol.Width = Math.Max(oCol.Width, oDgvCol.MinimumWidth);
                oDgvCol.ReadOnly = !oCol.OptionsColumn.AllowEdit;
                oDgvCol.Visible = oCol.VisibleIndex >= 0 && oCol.GroupIndex < 0;
            }
            int iDisplay = 0;
            foreach (GridColumn oCol in lVisible)
                if (oCol.GroupIndex < 0)
                    oCol.oDgvColumn.DisplayIndex = iDisplay++;
            foreach (GridColumn oCol in Columns.lColumns)
                if (!(oCol.VisibleIndex >= 0 && oCol.GroupIndex < 0))
                    oCol.oDgvColumn.DisplayIndex = iDisplay++;
        }
        #endregion
    }

    #region Options and appearance of the view
    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; } = false;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class GridViewAppearances
    {
        public DevExpress.Utils.AppearanceObject GroupButton { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject GroupPanel { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject GroupRow { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject HeaderPanel { get; } = new DevExpress.Utils.AppearanceObject();
    }
    #endregion
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// A column of a GridView. A new column is hidden (VisibleIndex -1) until Visible or VisibleIndex shows it;
    /// VisibleIndex places it among the visible columns.
    /// </summary>
    public class GridColumn
    {
        #region Fields
        internal GridView oView = null;
        internal DataGridViewColumn oDgvColumn = null;
        private int iPendingVisibleIndex = -1;
        private string sCaption = "";
        private int iWidth = 75;
        private int iGroupIndex = -1;
        #endregion

        #region Properties
        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        public string Caption
        {
            get { return sCaption; }
            set { sCaption = value ?? ""; Changed(); }
        }

        public int Width
        {
            get { return iWidth; }
            set { iWidth = value; Changed(); }
        }

        public int VisibleIndex
        {
            get { return oView == null ? iPendingVisibleIndex : oView.lVisible.IndexOf(this); }
            set
            {
                if (oView == null)
                    iPendingVisibleIndex = value < 0 ? -1 : value;
                else
                    oView.SetVisibleIndex(this, value);
            }
        }

        public bool Visible
        {
            get { return VisibleIndex >= 0; }
            set
            {
                if (value == Visible)
                    return;
                VisibleIndex = value ? int.MaxValue : -1;
            }
        }

        /// <summary>0, 1, ... groups the rows by this column (in that order); -1 ungroups.</summary>
        public int GroupIndex
        {
            get { return iGroupIndex; }
            set
            {
                iGroupIndex = value < 0 ? -1 : value;
                if (oView != null)
                {
                    oView.ApplyGrouping();
                    oView.Sync();
                }
            }
        }

        /// <summary>The caption shown: the Caption, or the field name when none is given.</summary>
        internal string DisplayCaption
        {
            get { return sCaption.Length > 0 ? sCaption : FieldName; }
        }
        #endregion

        #region Methods
        public void BestFit()
        {
            if (oView != null)
                oView.BestFit(this);
        }

        internal void AttachTo(GridView voView)
        {
            oView = voView;
            if (iPendingVisibleIndex >= 0)
                voView.SetVisibleIndex(this, iPendingVisibleIndex);
        }

        private void Changed()
        {
            if (oView != null)
                oView.Sync();
        }
        #endregion
    }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    /// <summary>The columns of a GridView; the string indexer finds a column by its field name (any case).</summary>
    public class GridColumnCollection
    {
        private readonly GridView oView;
        internal readonly List<GridColumn> lColumns = new List<GridColumn>();

        internal GridColumnCollection(GridView voView)
        {
            oView = voView;
        }

        public GridColumn this[string vsFieldName]
        {
            get
            {
                foreach (GridColumn oCol in lColumns)
                    if (string.Equals(oCol.FieldName, vsFieldName, StringComparison.OrdinalIgnoreCase))
                        return oCol;
                return null;
            }
        }

        internal int Count
        {
            get { return lColumns.Count; }
        }

        public void AddRange(GridColumn[] voColumns)
        {
            foreach (GridColumn oCol in voColumns)
                Add(oCol);
        }

        internal void Add(GridColumn voCol)
        {
            lColumns.Add(voCol);
            voCol.AttachTo(oView);
            oView.Sync();
        }
    }
}
