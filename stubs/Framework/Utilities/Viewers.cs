// Stand-ins for the framework's own viewer screens in namespace Utilities (host program's screens): each shows
// the values it was handed (Transmittal.StandInForm).
using Shared;

namespace Utilities
{
    /// <summary>Stand-in for the framework's PDF viewer: shows the vault file and the local viewing copy it was handed.</summary>
    public class frmPDFViewer : Transmittal.StandInForm
    {
        public frmPDFViewer(ref Tools roTools, int viFileID, string vsLocalFile) : base(roTools, viFileID, vsLocalFile)
        {
            Text = "PDF Viewer - " + System.IO.Path.GetFileName(vsLocalFile);
        }
    }
}
