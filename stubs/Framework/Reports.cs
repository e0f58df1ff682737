// Stand-in for the framework's namespace Reports.CustomReports. It exists only so the namespace
// named by a using in cInterfaceImpl exists; nothing from it is used.
namespace Reports.CustomReports
{
    public class CustomReport
    {
    }
}
