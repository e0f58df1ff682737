// Stand-in declarations of the framework namespace DevExpress (skeleton).
namespace DevExpress.XtraGrid
{
    public partial class GridControl
    {
    }
}
namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView
    {
    }
}
namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumn
    {
    }
}
namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public partial class BandedGridView
    {
    }
}
namespace DevExpress.XtraTreeList
{
    public partial class ScrollVisibility
    {
    }
    public partial class TreeList
    {
    }
}
namespace DevExpress.XtraTreeList.Nodes
{
    public partial class TreeListNode
    {
    }
}
namespace DevExpress.XtraEditors
{
    public partial class XtraForm
    {
    }
}
namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItem
    {
    }
}
namespace DevExpress.XtraEditors.Controls
{
    public partial class ComboBoxItem
    {
    }
}
namespace DevExpress.Utils
{
    public partial class AppearanceObject
    {
    }
}
