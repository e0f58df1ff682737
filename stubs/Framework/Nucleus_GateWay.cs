// Stand-in declarations of the framework namespace Nucleus_GateWay (skeleton).
namespace Nucleus_GateWay
{
    public partial class CNucleusTools
    {
    }
    public partial class cDocument
    {
    }
    public partial class cFileManager
    {
    }
}
namespace Nucleus_GateWay.Nucleus_FileManager
{
    public partial class FileManager
    {
    }
}
