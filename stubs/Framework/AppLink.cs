// Stand-in declarations of the framework namespace AppLink (skeleton).
namespace AppLink
{
    public partial class WrenchExcelLink
    {
    }
}
