// Stand-in for the framework's work-breakdown (WBS) module (host program's screens and helpers):
// the template selecter frmGenerateTemplate lists the object type's fields (TEMPLATE_FIELD_MSTR) and hands
// back those picked, nothing on Cancel (Workflow.frmWFPickList); the other forms GarraVo opens show the
// values they were handed; the helpers' framework work is not written (NotImplementedException).
using System;
using System.Collections.Generic;
using System.Data;
using Shared;
using Transmittal;

namespace WorkBreakdown
{
    #region Helpers

    public class WBSTools
    {
        public WBSTools(ref Tools roTools) { }
        public WBSTools(ref Tools roTools, bool vbAssignRequired) { }

        public void BypassTasks(string[] vsTaskIds, bool vbAskConfirmation, int viCalledFor) { throw new NotImplementedException(); }

        public int StartWF(DataSet voDsCopiedRows, int viOrderId, ref string rsErr, ref bool rbRouteSuccess, ref int riRetBypass, ref bool rbEnableMenu) { throw new NotImplementedException(); }

        public void Get_UsersFromWorkflow(int viWFTeamId, int viTaskId, int viTaskRevNo, bool vbDocumentTask, int viDocGenealogyId, int viOrderId, int viSystemId, int viAreaId, int viDoNotCalculateBudgetted
            , ref decimal rdBudgettedCost, ref decimal rdBudgettedHrs, ref decimal rdTotalLeadTime, ref DataSet roDsResources, ref DataSet roDsResGrpDetails, ref DataSet roDsCopyTaskRes, ref string rsErr) { throw new NotImplementedException(); }

        public void AddResources(int viTaskId, int viTaskRevNo, DataSet voDsResource, ref string[] rsInsertQueries, ref string rsErr) { throw new NotImplementedException(); }

        public int ShowCustomerWorkspace(DataSet voDsTaskWSDetails, ref string rsErr) { throw new NotImplementedException(); }

        public int SetRuleset(int viTaskId, ref string rsErr) { throw new NotImplementedException(); }

        public int GetWorkFolwDetails(List<string> vlsTaskIds, ref DataSet roDsWFDetails, ref string rsErr) { throw new NotImplementedException(); }
    }

    public class WBSFunctions
    {
        public WBSFunctions(ref Tools roTools) { }

        public int AssignDocumentGenealogyintoTask(int viTaskId, ref string rsErr) { throw new NotImplementedException(); }
    }

    #endregion Helpers

    #region Forms

    public class frmTaskDetails : StandInForm
    {
        public enum OperationMode { Completed, Checking }

        public frmTaskDetails(ref Tools roTools) : base(roTools) { }

        public int iTask_ID { get; set; }
        public int iCalledFromWS { get; set; }
        public int iCalledSend { get; set; }
        public bool bCalledFromTask { get; set; }
        public bool CallForWfDetals { get; set; }
        public OperationMode eOperationMode { get; set; }
    }

    /// <summary>Task genealogy picker; until the user picks, the selection is the one handed in.</summary>
    public class frmTaskGenealogy : StandInForm
    {
        public frmTaskGenealogy(ref Tools roTools, ref string rsGeno, ref string rsTskLevels, bool vbIsSingle) : base(roTools, rsGeno, rsTskLevels, vbIsSingle)
        {
            sTaskGeno = rsGeno;
            sTskLevels = rsTskLevels;
        }

        public bool bCancelled { get; set; }
        public string sTaskGeno { get; set; }
        public string sTskLevels { get; set; }
    }

    public class frmScheduling : StandInForm
    {
        public frmScheduling(ref Tools roTools, int viRuleSetID, int viTaskId, int viOrderID, string vsCalledFrom) : base(roTools, viRuleSetID, viTaskId, viOrderID, vsCalledFrom) { }
    }

    public class frmExportTemplate : StandInForm
    {
        public frmExportTemplate(ref Tools roTools, int viObjectType) : base(roTools, viObjectType) { }
    }

    /// <summary>Template selecter: the fields of the object type; on OK bOk is set, oDsTemplateFiels holds the
    /// picked fields (FIELD_ID, FIELD_NAME, FIELD_CAPTION) and bChooseCols tells that columns were chosen.</summary>
    public class frmGenerateTemplate : Workflow.frmWFPickList
    {
        public frmGenerateTemplate(ref Tools roTools, int viObjectType)
        {
            Text = "Generate template";
            SetRows(ServerSql.Table(roTools, "SELECT FIELD_ID, FIELD_NAME, FIELD_CAPTION FROM TEMPLATE_FIELD_MSTR WHERE OBJECT_TYPE = @p0 ORDER BY FIELD_ID", viObjectType), "FIELD_CAPTION", true, -1);
        }

        protected override bool Accept()
        {
            oDsTemplateFiels = new DataSet();
            oDsTemplateFiels.Tables.Add(Picked());
            bChooseCols = bOk = true;
            return true;
        }

        public bool bOk { get; set; }
        public DataSet oDsTemplateFiels { get; set; } = new DataSet();
        public bool bChooseCols { get; set; }
        public bool bBasic { get; set; }
        public string sFilePath { get; set; } = "";
    }

    #endregion Forms
}
