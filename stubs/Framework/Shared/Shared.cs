// Stand-in declarations of the framework namespace Shared (skeleton).
namespace Shared
{
    public partial class DCRArgs
    {
    }
    public partial class IShowObjects
    {
    }
    public partial class Tools
    {
    }
}
