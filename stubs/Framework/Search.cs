// Stand-in for the framework's Search namespace: the host program's lookups (CommomSearch) and its search
// screens: frmSearchPicker, the base of the pickers (here frmSelectProject; the BOM, factory order, part, order
// and list-of-values pickers are in their modules' files), lists the rows of its table and hands back the one
// picked, nothing on Cancel; frmAdvancedSearch shows the values it was handed (Transmittal.StandInForm;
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

    /// <summary>
    /// Base of the host program's search pickers: the rows of its table (the query's first column the id, vsDisplay
    /// the text shown); OK hands the picked row to Accept, Cancel leaves the results as they were.
    /// </summary>
    public class frmSearchPicker : Workflow.frmWFPickList
    {
        protected frmSearchPicker(Tools voTools, string vsTitle, string vsDisplay, string vsSql, params object[] voValues)
        {
            Text = vsTitle;
            SetRows(ServerSql.Table(voTools, vsSql, voValues), vsDisplay, false, -1);
        }

        /// <summary>The picked row, in a DataSet of one table.</summary>
        protected DataSet PickedSet()
        {
            DataSet oDs = new DataSet();
            oDs.Tables.Add(Picked());
            return oDs;
        }
    }

    /// <summary>Project picker: the projects of ORDER_MASTER; after OK, ProjectNo and iOrderID hold the picked one
    /// (empty and -1 on Cancel).</summary>
    public class frmSelectProject : frmSearchPicker
    {
        public string ProjectNo { get; set; } = "";
        public int iOrderID { get; set; } = -1;

        public frmSelectProject(ref Tools roTools)
            : base(roTools, "Select project", "ORDER_NO", "SELECT ORDER_ID, ORDER_NO, ORDER_DESCRIPTION FROM ORDER_MASTER WHERE PROJECT_ENQUIRY = 0 ORDER BY ORDER_NO") { }

        protected override bool Accept()
        {
            DataRow oRow = Picked().Rows[0];
            iOrderID = Convert.ToInt32(oRow["ORDER_ID"]);
            ProjectNo = oRow["ORDER_NO"].ToString();
            return true;
        }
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
