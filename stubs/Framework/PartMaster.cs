// Stand-in declarations of the framework namespace PartMaster (skeleton).
namespace PartMaster
{
    public partial class frmPartDetails
    {
    }
    public partial class frmPartSearch
    {
    }
}
