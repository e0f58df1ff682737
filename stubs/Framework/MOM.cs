// Stand-in declarations of the framework namespace MOM (skeleton).
namespace MOM
{
    public partial class frmMOMPointsAdd
    {
    }
}
