// Stand-in declarations of the framework namespace Mail (skeleton).
namespace Mail
{
    public partial class frmExternalMailConfigure
    {
    }
}
