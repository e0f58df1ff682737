// Stand-in declarations of the framework namespace Search (skeleton).
namespace Search
{
    public partial class CommomSearch
    {
    }
    public partial class frmSelectProject
    {
    }
}
