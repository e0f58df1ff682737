// Stand-in declarations of the framework namespace LevelManager (skeleton).
namespace LevelManager
{
    public partial class LevelTools
    {
    }
}
