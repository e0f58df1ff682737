// Stand-in declarations of the framework namespace WorkOrder (skeleton).
namespace WorkOrder
{
    public partial class Reopen
    {
    }
    public partial class frmOrder
    {
    }
}
