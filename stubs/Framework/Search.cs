// Stand-in for the framework's Search namespace: the host program's lookups (CommomSearch) and its search
// screens (frmSelectProject, frmAdvancedSearch: they show the values they were handed, Transmittal.StandInForm;
// the order search frmOrderSearch is in WorkOrder.cs). Only the members GarraVo calls; the lookups, which no job
// reaches, throw NotImplementedException.
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Search
{
    public class CommomSearch
    {
        #region Constructor
        public CommomSearch(ref Tools roTools) { }
        #endregion

        #region Origin lookups
        public int Get_Customer(ref DataSet roDs, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Get_Vendor(ref DataSet roDs, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Get_OtherUnit(ref DataSet roDs, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Get_Discipline(ref DataSet roDs, int viFlag, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    /// <summary>Project picker: after ShowDialog, ProjectNo and iOrderID hold the chosen project.</summary>
    public class frmSelectProject : Transmittal.StandInForm
    {
        public string ProjectNo { get; set; } = "";
        public int iOrderID { get; set; } = -1;

        public frmSelectProject(ref Tools roTools) : base(roTools) { }
    }

    /// <summary>Stand-in for the host program's document search; coDs holds the chosen documents.</summary>
    public class frmAdvancedSearch : Transmittal.StandInForm
    {
        public int MDI_ChildMode { get; set; }
        public int iCalledForSerachAndSelect { get; set; }
        public int CallFromCorrespondence { get; set; }
        public bool bIsMultiple { get; set; }
        public DataSet coDs { get; set; }

        public frmAdvancedSearch(ref Tools roTools) : base(roTools) { }
    }

}
