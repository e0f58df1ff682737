// Stand-in declarations of the framework namespace ChangeManagement (skeleton).
namespace ChangeManagement
{
    public partial class CChangeManagement
    {
    }
    public partial class EDCR_ORIGINS
    {
    }
    public partial class frmDCN
    {
    }
    public partial class frmDCR
    {
    }
}
