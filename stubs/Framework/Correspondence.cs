// Stand-in declarations of the framework namespace Correspondence (skeleton).
namespace Correspondence
{
    public partial class frmNewCorrespondence
    {
    }
}
