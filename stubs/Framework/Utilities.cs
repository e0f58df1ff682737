// Stand-in declarations of the framework namespace Utilities (skeleton).
namespace Utilities
{
    public partial class DocumentTools
    {
    }
    public partial class MailTools
    {
    }
    public partial class WBSPublicTools
    {
    }
    public partial class frmHelpContext
    {
    }
    public partial class frmHelpGrid
    {
    }
    public partial class frmLogin
    {
    }
    public partial class frmReferenceHandler
    {
    }
}
