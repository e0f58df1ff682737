// Replacement of the framework's work-breakdown (WBS) helpers on the database's task and workflow tables
// (WBS_DETAILS, WBS_OBJECTS, WBS_TASK_*, WF_*): a task's workflow details and resources, starting and
// bypassing task workflows, its rule set and document genealogy. Stand-ins for the module's screens (host
// program's): the template selecter frmGenerateTemplate lists the object type's fields (TEMPLATE_FIELD_MSTR) and
// hands back those picked, nothing on Cancel (Workflow.frmWFPickList); the other forms GarraVo opens, the
// customer workspace among them, show the values they were handed.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using Nucleus_GateWay;
using Shared;
using Transmittal;
using Workflow;

namespace WorkBreakdown
{
    #region Helpers

    public class WBSTools
    {
        private Tools oTools;

        public WBSTools(ref Tools roTools) { oTools = roTools; }
        /// <summary>vbAssignRequired is accepted; a task without a workflow team fails StartWF either way.</summary>
        public WBSTools(ref Tools roTools, bool vbAssignRequired) { oTools = roTools; }

        /// <summary>Bypasses the workflow of the tasks (after the user confirms, when asked): each task's active run
        /// ends where it stands, its open routings and current stages closed. A task without a workflow is skipped.</summary>
        public void BypassTasks(string[] vsTaskIds, bool vbAskConfirmation, int viCalledFor)
        {
            if (vbAskConfirmation && MessageBox.Show("Do you want to bypass the workflow of the selected task(s)?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
            {
                foreach (int iTaskId in Ids(vsTaskIds))
                {
                    const string sRun = "(SELECT RUN_ID FROM WF_RUN WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 'TSK' AND STATUS = 0)";
                    ServerSql.Command(oCon, oTrn, "UPDATE WF_RUN_ROUTING_HISTORY SET STATUS = 1, ROUTE_STATUS = 1 WHERE STATUS = 0 AND RUN_ID IN " + sRun, iTaskId).ExecuteNonQuery();
                    ServerSql.Command(oCon, oTrn, "UPDATE WF_RUN_STAGE_STATUS SET STATUS = 1 WHERE STATUS = 0 AND RUN_ID IN " + sRun, iTaskId).ExecuteNonQuery();
                    ServerSql.Command(oCon, oTrn, "UPDATE WF_RUN SET STATUS = 1 WHERE RUN_ID IN " + sRun, iTaskId).ExecuteNonQuery();
                }
                oTrn.Commit();
            }
        }

        /// <summary>Starts a guided run of its workflow team (WBS_DETAILS.WF_TEAM_ID) on each task of table 0 (TASK_ID).
        /// 1 with rbRouteSuccess true when every task was routed; -1 with the reasons when one failed (the others are
        /// routed). riRetBypass stays 0: no task is bypassed on start.</summary>
        public int StartWF(DataSet voDsCopiedRows, int viOrderId, ref string rsErr, ref bool rbRouteSuccess, ref int riRetBypass, ref bool rbEnableMenu)
        {
            List<string> lErr = new List<string>();
            try
            {
                riRetBypass = 0;
                foreach (DataRow oRow in voDsCopiedRows.Tables[0].Rows)
                {
                    int iTaskId = Convert.ToInt32(oRow["TASK_ID"]), iTeamId = -1;
                    string sErr = "";
                    if (new cWorkFlow(ref oTools).GetTeamId(iTaskId, "TSK", ref iTeamId, ref sErr) != 1 || cWorkFlow.StartRun(oTools, iTaskId, "TSK", iTeamId, ref sErr) != 1)
                        lErr.Add("Task " + iTaskId + ": " + sErr);
                }
            }
            catch (Exception eX)
            {
                lErr.Add(eX.Message);
            }
            rbRouteSuccess = lErr.Count == 0;
            rbEnableMenu = true;
            if (rbRouteSuccess) return 1;
            rsErr = string.Join(Environment.NewLine, lErr);
            return -1;
        }

        /// <summary>The users of workflow team viWFTeamId for a task: roDsResources (STAGE_ID, STAGE_NAME, LOGIN_NAME,
        /// USER_NAME), roDsResGrpDetails their groups (GROUP_CODE, LOGIN_NAME), roDsCopyTaskRes the task's present
        /// resources (TASK_ID, LOGIN_NAME); rdTotalLeadTime the stages' allotted time (TIME_ALLOT). The budget
        /// figures stay as handed: the schema keeps no rates. rsErr holds the reason of a failure.</summary>
        public void Get_UsersFromWorkflow(int viWFTeamId, int viTaskId, int viTaskRevNo, bool vbDocumentTask, int viDocGenealogyId, int viOrderId, int viSystemId, int viAreaId, int viDoNotCalculateBudgetted
            , ref decimal rdBudgettedCost, ref decimal rdBudgettedHrs, ref decimal rdTotalLeadTime, ref DataSet roDsResources, ref DataSet roDsResGrpDetails, ref DataSet roDsCopyTaskRes, ref string rsErr)
        {
            try
            {
                roDsResources = Set(ServerSql.Table(oTools, @"SELECT R.STAGE_ID, S.STAGE_NAME, R.LOGIN_NAME, U.USER_NAME FROM WF_TEAM_STAGE_RES R
                    INNER JOIN WF_TEAM_STAGE_DET S ON S.WF_TEAM_ID = R.WF_TEAM_ID AND S.STAGE_ID = R.STAGE_ID LEFT JOIN USER_MSTR U ON U.LOGIN_NAME = R.LOGIN_NAME
                    WHERE R.WF_TEAM_ID = @p0 ORDER BY R.STAGE_ID, R.LOGIN_NAME", viWFTeamId));
                roDsResGrpDetails = Set(ServerSql.Table(oTools, @"SELECT DISTINCT UG.GROUP_CODE, UG.LOGIN_NAME FROM USERS_IN_GROUP UG
                    INNER JOIN WF_TEAM_STAGE_RES R ON R.LOGIN_NAME = UG.LOGIN_NAME WHERE R.WF_TEAM_ID = @p0 ORDER BY UG.LOGIN_NAME, UG.GROUP_CODE", viWFTeamId));
                roDsCopyTaskRes = Set(ServerSql.Table(oTools, "SELECT DISTINCT TASK_ID, LOGIN_NAME FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID = @p0 ORDER BY LOGIN_NAME", viTaskId));
                rdTotalLeadTime = Convert.ToDecimal(ServerSql.Scalar(oTools, "SELECT COALESCE(SUM(TIME_ALLOT), 0) FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = @p0", viWFTeamId));
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
            }
        }

        /// <summary>rsInsertQueries: one INSERT into WBS_TASK_RESOURCE_DUR for each user of table 0 (LOGIN_NAME) who is
        /// not yet a resource of the task; the caller runs them.</summary>
        public void AddResources(int viTaskId, int viTaskRevNo, DataSet voDsResource, ref string[] rsInsertQueries, ref string rsErr)
        {
            try
            {
                HashSet<string> oHave = new HashSet<string>(ServerSql.Table(oTools, "SELECT LOGIN_NAME FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID = @p0", viTaskId)
                    .Rows.Cast<DataRow>().Select(r => r[0].ToString()), StringComparer.OrdinalIgnoreCase);
                rsInsertQueries = voDsResource.Tables[0].Rows.Cast<DataRow>().Select(r => r["LOGIN_NAME"].ToString()).Where(s => oHave.Add(s))
                    .Select(s => "INSERT INTO WBS_TASK_RESOURCE_DUR (TASK_ID, LOGIN_NAME) VALUES (" + viTaskId + ", N'" + oTools.CompileSQL(s) + "')").ToArray();
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
            }
        }

        /// <summary>The customer's workspace screen (a stand-in) on the rows handed in; 1 once it is closed.</summary>
        public int ShowCustomerWorkspace(DataSet voDsTaskWSDetails, ref string rsErr)
        {
            using (frmCustomerWorkspace oForm = new frmCustomerWorkspace(ref oTools, voDsTaskWSDetails)) oForm.ShowDialog();
            return 1;
        }

        /// <summary>Gives the task, at its current revision, the rule set of its workflow team: WBS_TASK_RULE_SET and one
        /// WBS_TASK_RULES row per stage (STAGE_NAME; the dates are left to scheduling). 1, or -1 with the reason.</summary>
        public int SetRuleset(int viTaskId, ref string rsErr)
        {
            try
            {
                DataTable oDt = ServerSql.Table(oTools, "SELECT TASK_REVNO, WF_TEAM_ID FROM WBS_DETAILS WHERE TASK_ID = @p0", viTaskId);
                if (oDt.Rows.Count == 0) throw new Exception("The task " + viTaskId + " does not exist.");
                if (oDt.Rows[0]["WF_TEAM_ID"] == DBNull.Value) throw new Exception("The task has no workflow team.");
                using (NpgsqlConnection oCon = oTools.OpenConnection())
                using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
                {
                    object[] aoKey = { viTaskId, oDt.Rows[0]["TASK_REVNO"], oDt.Rows[0]["WF_TEAM_ID"] };
                    ServerSql.Command(oCon, oTrn, "DELETE FROM WBS_TASK_RULES WHERE TASK_ID = @p0 AND TASK_REV_NO = @p1; DELETE FROM WBS_TASK_RULE_SET WHERE TASK_ID = @p0 AND TASK_REV_NO = @p1", aoKey).ExecuteNonQuery();
                    ServerSql.Command(oCon, oTrn, @"INSERT INTO WBS_TASK_RULE_SET (TASK_ID, TASK_REV_NO) VALUES (@p0, @p1);
                        INSERT INTO WBS_TASK_RULES (TASK_ID, TASK_REV_NO, STAGE_NAME) SELECT @p0, @p1, STAGE_NAME FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = @p2 ORDER BY STAGE_ID", aoKey).ExecuteNonQuery();
                    oTrn.Commit();
                }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>The current user's open routings of the tasks (the task workspace rows, SEQUENCE among them). 1, or
        /// -1 with the reason.</summary>
        public int GetWorkFolwDetails(List<string> vlsTaskIds, ref DataSet roDsWFDetails, ref string rsErr)
        {
            return new cWorkBreakdownStructure(ref oTools).GetTaskWorkspace(oTools.CompileSQL(oTools.LoginName), 0, "", " AND OBJECT_ID IN(" + string.Join(",", Ids(vlsTaskIds.ToArray()).Concat(new[] { -1 })) + ")",
                ref roDsWFDetails, ref rsErr) == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS ? 1 : -1;
        }

        /// <summary>The ids that parse as numbers.</summary>
        private static IEnumerable<int> Ids(string[] vsIds)
        {
            List<int> lIds = new List<int>();
            foreach (string sId in vsIds ?? new string[0])
            {
                int iId;
                if (int.TryParse((sId ?? "").Trim(), out iId)) lIds.Add(iId);
            }
            return lIds;
        }

        private static DataSet Set(DataTable voDt)
        {
            DataSet oDs = new DataSet();
            oDs.Tables.Add(voDt);
            return oDs;
        }
    }

    public class WBSFunctions
    {
        private Tools oTools;

        public WBSFunctions(ref Tools roTools) { oTools = roTools; }

        /// <summary>Sets the task's document genealogy (WBS_DETAILS.DOC_GENO_KEY) to the level of its linked document
        /// (the first of WBS_OBJECTS, a document link). 1 when set, 0 when the task links no document, -1 with the reason.</summary>
        public int AssignDocumentGenealogyintoTask(int viTaskId, ref string rsErr)
        {
            try
            {
                if (ServerSql.Scalar(oTools, "SELECT 1 FROM WBS_DETAILS WHERE TASK_ID = @p0", viTaskId) == null) throw new Exception("The task " + viTaskId + " does not exist.");
                return ServerSql.Execute(oTools, @"UPDATE WBS_DETAILS SET DOC_GENO_KEY = DI.GENO_KEY, LAST_EDITED_ON = LOCALTIMESTAMP FROM DOC_INFO DI
                    WHERE WBS_DETAILS.TASK_ID = @p0 AND DI.IDOC_ID = (SELECT MIN(OBJECT_ID) FROM WBS_OBJECTS WHERE TASK_ID = @p0 AND OBJECT_TYPE = 0 AND LINK_TYPE = 0)
                    AND DI.GENO_KEY IS NOT NULL", viTaskId) > 0 ? 1 : 0;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }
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

    /// <summary>The customer's workspace of a task: shows the workspace rows it was handed.</summary>
    public class frmCustomerWorkspace : StandInForm
    {
        public frmCustomerWorkspace(ref Tools roTools, DataSet voDsTaskWSDetails) : base(roTools, voDsTaskWSDetails) { }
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
