// Stand-in declarations of the framework namespace MultiThreadControl (skeleton).
namespace MultiThreadControl
{
    public partial class DownloadContainer
    {
    }
}
