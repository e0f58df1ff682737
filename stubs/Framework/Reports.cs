// Stand-in declarations of the framework namespace Reports (skeleton).
namespace Reports.CustomReports
{
    public partial class CustomReport
    {
    }
}
