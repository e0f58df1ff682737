// Stand-in declarations of the framework namespace Dash_Board (skeleton).
namespace Dash_Board
{
    public partial class frmCompareDashBoard
    {
    }
}
