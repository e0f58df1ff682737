// Stand-in declarations of the framework namespace Transmittal (skeleton).
namespace Transmittal
{
    public partial class UICalledFrom
    {
    }
    public partial class frmTransmittal
    {
    }
}
