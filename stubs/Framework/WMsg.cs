// Stand-in declarations of the framework namespace WMsg (skeleton).
namespace WMsg
{
    public partial class MsgManager
    {
    }
}
