// Stand-in declarations of the framework namespace WBizLogics (skeleton).
namespace WBizLogics
{
    public partial class CAccessGateway
    {
    }
    public partial class CBom
    {
    }
    public partial class CEnum
    {
    }
}
