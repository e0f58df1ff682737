// Stand-in declarations of the framework namespace FileManager (skeleton).
namespace FileManager
{
    public partial class Copy
    {
    }
    public partial class FileManager
    {
    }
    public partial class asmx
    {
    }
}
