// Stand-in for the framework's correspondence module (host program's screen): the new
// correspondence form shows the values it was handed.
using System.Data;
using Shared;
using Transmittal;

namespace Correspondence
{
    #region Forms

    public class frmNewCorrespondence : StandInForm
    {
        public frmNewCorrespondence(ref Tools roTools) : base(roTools) { }

        public int DocumentID { get; set; }
        public DataSet ODsRef { get; set; }
        public int DocGenKey { get; set; }
        public int FolderID { get; set; }
        public int CallingFromExplore { get; set; }
        public int OrderID { get; set; }
        public string OrderNo { get; set; } = "";
        public int CallingFromWorksspace { get; set; }
        public string FilePath { get; set; } = "";
        public bool bGenoFromPFExist { get; set; }
        public bool bOrderFromPFExist { get; set; }
    }

    #endregion Forms
}
