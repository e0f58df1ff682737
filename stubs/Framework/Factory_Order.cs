// Stand-in declarations of the framework namespace Factory_Order (skeleton).
namespace Factory_Order
{
    public partial class frmSearchFO
    {
    }
}
