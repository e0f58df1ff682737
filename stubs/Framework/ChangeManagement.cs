// Stand-in for the framework's change-management module (host program's screens and helper): the
// change request and change note forms show the values they were handed; the framework work is
// not written (NotImplementedException).
using System;
using System.Data;
using Shared;
using Transmittal;

namespace ChangeManagement
{
    #region Helpers

    public class CChangeManagement
    {
        public CChangeManagement(ref Tools roTools) { }

        public void FastTrackDCR(DataTable voDtObjects, int viCalledFrom) { throw new NotImplementedException(); }
    }

    #endregion Helpers

    #region Forms

    public class frmDCR : StandInForm
    {
        public frmDCR(ref Tools roTools, int viDCRId) : base(roTools, viDCRId) { }
        public frmDCR(ref Tools roTools, Enumerators.ChangeManagement.EDCR_ORIGINS veOrigin, int viDCRId) : base(roTools, veOrigin, viDCRId) { }

        public int LockEdit { get; set; }

        public int CheckMandatoryCustomProperties() { throw new NotImplementedException(); }
    }

    public class frmDCN : StandInForm
    {
        public frmDCN(ref Tools roTools, int viDCNId) : base(roTools, viDCNId) { }

        public int LockEdit { get; set; }
    }

    #endregion Forms
}
