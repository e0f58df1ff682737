// Stand-in declarations of the framework namespace WorkBreakdown (skeleton).
namespace WorkBreakdown
{
    public partial class WBSTools
    {
    }
    public partial class frmExportTemplate
    {
    }
    public partial class frmGenerateTemplate
    {
    }
    public partial class frmTaskDetails
    {
    }
}
