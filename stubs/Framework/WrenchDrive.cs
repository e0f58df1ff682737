// Stand-in declarations of the framework namespace WrenchDrive (skeleton).
namespace WrenchDrive
{
    public partial class WrenchDrive
    {
    }
}
