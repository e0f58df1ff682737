// Replacement of the DevExpress appearance objects used by the grid, and of the DevExpress namespaces that
// GarraVo's frmDocGenealogy only imports (it uses none of their types): each namespace holds one type so the
// `using` directives compile.
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>Colours of one element of a view (a plain property bag).</summary>
    public class AppearanceObject
    {
        public Color BackColor { get; set; } = Color.Empty;
        public Color BackColor2 { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    /// <summary>Which colours of an AppearanceObject apply.</summary>
    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBorderColor { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>Imported only (frmDocGenealogy.cs:7).</summary>
    public class XtraForm : System.Windows.Forms.Form
    {
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>Imported only (frmDocGenealogy.cs:8).</summary>
    public class ComboBoxItem
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Imported only (frmDocGenealogy.cs:11).</summary>
    public class RepositoryItem
    {
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>Imported only (frmDocGenealogy.cs:10).</summary>
    public class BandedGridView : DevExpress.XtraGrid.Views.Grid.GridView
    {
    }
}
