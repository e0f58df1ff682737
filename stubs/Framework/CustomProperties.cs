// Stand-in declarations of the framework namespace CustomProperties (skeleton).
namespace CustomProperties
{
    public partial class Custom
    {
    }
    public partial class frmSearchLOV
    {
    }
}
