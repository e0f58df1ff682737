// Stand-in declarations of the framework namespace BOM (skeleton).
namespace BOM
{
    public partial class BOMUtilities
    {
    }
    public partial class frmBOMDetails
    {
    }
    public partial class frmBOMDisplay
    {
    }
    public partial class frmBOMPropertyValues
    {
    }
}
