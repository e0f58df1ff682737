// Stand-in declarations of the framework namespace ImportWizard (skeleton).
namespace ImportWizard
{
    public partial class frmImportWizard
    {
    }
}
