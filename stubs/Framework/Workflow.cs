// Stand-in declarations of the framework namespace Workflow (skeleton).
namespace Workflow
{
    public partial class CommonSearch
    {
    }
    public partial class cWorkFlow
    {
    }
    public partial class frmSelWorkFlow
    {
    }
}
