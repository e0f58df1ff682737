// Stand-in for the framework's Search namespace: the host program's lookups (CommomSearch: the origin pickers list
// their master table's rows and hand back the one picked) and its search screens: frmSearchPicker, the base of
// the pickers (here frmSelectProject; the BOM, factory order, part, order and list-of-values pickers are in their
// modules' files), lists the rows of its table and hands back the one picked, nothing on Cancel;
// frmAdvancedSearch shows the values it was handed (Transmittal.StandInForm; the order search frmOrderSearch is in
// WorkOrder.cs). Only the members GarraVo calls.
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Search
{
    public class CommomSearch
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public CommomSearch(ref Tools roTools) { oTools = roTools; }
        #endregion

        #region Origin lookups
        /// <summary>The customer picker (CUSTOMER_MSTR: CUSTOMER_CODE, NAME): roDs table 0 holds the row picked, none on
        /// Cancel. 1, or -1 with the reason.</summary>
        public int Get_Customer(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Customers", "SELECT CUSTOMER_CODE, NAME FROM CUSTOMER_MSTR ORDER BY NAME", "NAME", ref roDs, ref rsErr);
        }

        /// <summary>The vendor picker (VENDOR_HDR_MST: VENDOR_CODE, VENDOR_NAME), as Get_Customer.</summary>
        public int Get_Vendor(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Vendors", "SELECT VENDOR_CODE, VENDOR_NAME FROM VENDOR_HDR_MST ORDER BY VENDOR_NAME", "VENDOR_NAME", ref roDs, ref rsErr);
        }

        /// <summary>The other-unit picker (OTHUNIT_HDR_MSTR: OTHER_UNIT_CODE, OTHER_UNIT_NAME), as Get_Customer.</summary>
        public int Get_OtherUnit(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Other units", "SELECT OTHER_UNIT_CODE, OTHER_UNIT_NAME FROM OTHUNIT_HDR_MSTR ORDER BY OTHER_UNIT_NAME", "OTHER_UNIT_NAME", ref roDs, ref rsErr);
        }

        /// <summary>The discipline picker (DISCIPLINE_MSTR: DISPLN_CODE, DISPLN_NAME), as Get_Customer; viFlag is accepted.</summary>
        public int Get_Discipline(ref DataSet roDs, int viFlag, ref string rsErr)
        {
            return Pick("Disciplines", "SELECT DISPLN_CODE, DISPLN_NAME FROM DISCIPLINE_MSTR ORDER BY DISPLN_NAME", "DISPLN_NAME", ref roDs, ref rsErr);
        }

        private int Pick(string vsTitle, string vsSql, string vsShowCol, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                using (frmOriginPicker oPicker = new frmOriginPicker(oTools, vsTitle, vsShowCol, vsSql))
                {
                    bool bPicked = oPicker.ShowDialog() == DialogResult.OK;
                    DataTable oPicked = oPicker.Picked();
                    if (!bPicked) oPicked.Clear();
                    roDs = new DataSet();
                    roDs.Tables.Add(oPicked);
                }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Stand-in for the host program's origin search: the rows of its master table.</summary>
        private class frmOriginPicker : frmSearchPicker
        {
            public frmOriginPicker(Tools voTools, string vsTitle, string vsShowCol, string vsSql) : base(voTools, vsTitle, vsShowCol, vsSql) { }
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
