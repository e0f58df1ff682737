// Replacement of the framework's Workflow namespace on the database's workflow tables (WF_TEAM_*, WF_RUN*):
// workflow state (cWorkFlow), starting a run (frmAssignWF), routing a workspace on (CommonSearch.BulkRoute), and plain stand-ins for the host program's
// workflow screens: the workflow window (CommonSearch.ShowWorkFlow shows the object's workflow rows), the
// team search (Get_WFTeam) and the design picker (frmSelWorkFlow), the reason dialog (frmReqRejRes shows the
// values it was handed, Transmittal.StandInForm) and the comment dialog (frmHoldingComment: a comment, OK). Only the
// members GarraVo calls; cWorkFlow.SendClientCommNotification (mail to the client) sends nothing and returns 0.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using Shared;

namespace Workflow
{
    /// <summary>Values read by the workflow and security replacements (their SQL runs through Shared.ServerSql).</summary>
    internal static class RowValue
    {
        /// <summary>The column's value as an int, -1 when it is NULL.</summary>
        internal static int Int(DataRow voRow, string vsColumn)
        {
            return voRow[vsColumn] == DBNull.Value ? -1 : Convert.ToInt32(voRow[vsColumn]);
        }
    }

    public class cWorkFlow
    {
        #region Enums
        public enum DefaultWorkflowTab { Guided, ActiveStages, History }
        public enum SendUIOption { Send }
        #endregion

        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public cWorkFlow(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Workflow state
        /// <summary>The object's active run (WF_RUN STATUS 0), or null.</summary>
        internal static DataRow ActiveRun(Tools voTools, int viObjectId, string vsObjectType)
        {
            DataTable oDt = ServerSql.Table(voTools, "SELECT RUN_ID, WF_TEAM_ID, GUIDED_UNGUIDED FROM WF_RUN WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = @p1 AND STATUS = 0 ORDER BY RUN_ID DESC LIMIT 1", viObjectId, vsObjectType);
            return oDt.Rows.Count > 0 ? oDt.Rows[0] : null;
        }

        /// <summary>rbIsFixedWorkFlow: the document has an active run, so its routing can be named. 1 or -1.</summary>
        public int HasWorkFlow(int viDocId, ref bool rbIsFixedWorkFlow, ref string rsErr)
        {
            try
            {
                rbIsFixedWorkFlow = ActiveRun(oTools, viDocId, "DOC") != null;
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>rbHasWorkFlow: the object ("DOC", "TSK", ...) has an active run; riTaskNo: that run's RUN_ID
        /// (-1 without one). 1 or -1.</summary>
        public int HasWorkFlow(int viObjectId, string vsObjectType, ref bool rbHasWorkFlow, ref int riTaskNo, ref string rsErr)
        {
            try
            {
                DataRow oRun = ActiveRun(oTools, viObjectId, vsObjectType);
                rbHasWorkFlow = oRun != null;
                riTaskNo = oRun == null ? -1 : RowValue.Int(oRun, "RUN_ID");
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>As HasWorkFlow; rbIsGuided: the run follows its team's stages (GUIDED_UNGUIDED 1); riStageId:
        /// its current stage. 1 or -1.</summary>
        public int HasWorkFlowIsGuidedWorkflow(int viObjectId, string vsObjectType, ref bool rbHasWorkFlow, ref bool rbIsGuided, ref int riStageId, ref string rsErr)
        {
            try
            {
                DataRow oRun = ActiveRun(oTools, viObjectId, vsObjectType);
                rbHasWorkFlow = oRun != null;
                rbIsGuided = oRun != null && RowValue.Int(oRun, "GUIDED_UNGUIDED") == 1;
                riStageId = -1;
                if (oRun != null)
                {
                    DataTable oDt = ServerSql.Table(oTools, "SELECT STAGE_ID FROM WF_RUN_STAGE_STATUS WHERE RUN_ID = @p0 AND STATUS = 0 ORDER BY STAGE_ID LIMIT 1", RowValue.Int(oRun, "RUN_ID"));
                    if (oDt.Rows.Count > 0) riStageId = RowValue.Int(oDt.Rows[0], "STAGE_ID");
                }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>The active run and its open routing (the one sent to the current user first). 1, or -1 with
        /// the reason when there is none.</summary>
        public int GetRunId_RoutingId_RoutingsubId(int viObjectId, string vsObjectType, ref int riRunId, ref int riRoutingId, ref int riRoutingSubId, ref string rsErr)
        {
            try
            {
                DataRow oRun = ActiveRun(oTools, viObjectId, vsObjectType);
                if (oRun == null) throw new Exception("The object has no active workflow.");
                DataTable oDt = ServerSql.Table(oTools, "SELECT ROUTING_ID, ROUTING_SUB_ID FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = @p0 AND STATUS = 0 ORDER BY (SENT_TO = @p1) DESC, ROUTING_ID DESC, ROUTING_SUB_ID LIMIT 1", RowValue.Int(oRun, "RUN_ID"), oTools.LoginName ?? "");
                if (oDt.Rows.Count == 0) throw new Exception("The workflow of the object has no open routing.");
                riRunId = RowValue.Int(oRun, "RUN_ID");
                riRoutingId = RowValue.Int(oDt.Rows[0], "ROUTING_ID");
                riRoutingSubId = RowValue.Int(oDt.Rows[0], "ROUTING_SUB_ID");
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>rbInActiveStage: the current user is a resource of a current stage of the object's active run,
        /// or has an open routing of it. An object without a workflow gives false. 1 or -1.</summary>
        public int CurrUsrInActStage(int viObjectId, string vsObjectType, ref bool rbInActiveStage, ref string rsErr)
        {
            try
            {
                rbInActiveStage = ServerSql.Table(oTools, @"SELECT 1 FROM WF_RUN WR WHERE WR.OBJECT_ID = @p0 AND WR.OBJECT_TYPE = @p1 AND WR.STATUS = 0
                    AND (EXISTS (SELECT 1 FROM WF_RUN_STAGE_STATUS SS INNER JOIN WF_RUN_STAGE_RES_LIST RL ON RL.RUN_ID = SS.RUN_ID AND RL.STAGE_ID = SS.STAGE_ID
                                 WHERE SS.RUN_ID = WR.RUN_ID AND SS.STATUS = 0 AND RL.LOGIN_NAME = @p2)
                      OR EXISTS (SELECT 1 FROM WF_RUN_ROUTING_HISTORY RH WHERE RH.RUN_ID = WR.RUN_ID AND RH.STATUS = 0 AND RH.SENT_TO = @p2))",
                    viObjectId, vsObjectType, oTools.LoginName ?? "").Rows.Count > 0;
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Keeps in rlstObjectIds the objects that have an active run; rbWorkFlowDetails: any is left. 1 or -1.</summary>
        public int GetWorkFlowDetails(string vsObjectType, ref List<string> rlstObjectIds, ref bool rbWorkFlowDetails, ref string rsErr)
        {
            try
            {
                List<string> lKept = new List<string>();
                foreach (string sId in rlstObjectIds)
                {
                    int iId;
                    if (int.TryParse(sId, out iId) && ActiveRun(oTools, iId, vsObjectType) != null) lKept.Add(sId);
                }
                rlstObjectIds = lKept;
                rbWorkFlowDetails = lKept.Count > 0;
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>The workflow team of the object: its active run's, else the one assigned to the document or
        /// task. 1, or -1 when it has none.</summary>
        public int GetTeamId(int viObjectId, string vsObjectType, ref int riWfTeamId, ref string rsErr)
        {
            try
            {
                DataRow oRun = ActiveRun(oTools, viObjectId, vsObjectType);
                riWfTeamId = oRun == null ? -1 : RowValue.Int(oRun, "WF_TEAM_ID");
                if (riWfTeamId < 1 && (vsObjectType == "DOC" || vsObjectType == "TSK"))
                {
                    DataTable oDt = ServerSql.Table(oTools, vsObjectType == "DOC" ? "SELECT DOC_WF_TEAM_ID FROM DOC_INFO WHERE IDOC_ID = @p0" : "SELECT WF_TEAM_ID FROM WBS_DETAILS WHERE TASK_ID = @p0", viObjectId);
                    if (oDt.Rows.Count > 0) riWfTeamId = RowValue.Int(oDt.Rows[0], oDt.Columns[0].ColumnName);
                }
                if (riWfTeamId < 1) throw new Exception("The object has no workflow team.");
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Notifying the client is mail, the mail module's own: nothing is sent; 0.</summary>
        public int SendClientCommNotification(int viType, bool vbFlag, DataTable voDtObjects, ref string rsErr)
        {
            return 0;
        }
        #endregion

        #region Starting a run
        /// <summary>
        /// Starts a guided run of team viWfTeamId on the object: the run, its first stage (the lowest STAGE_ID)
        /// as the current one with that stage's resources (WF_TEAM_STAGE_RES), and one open routing to each of
        /// them, sent by the current user. 1, or -1 with the reason (the object already has a workflow, the
        /// team has no stage or its first stage no resource).
        /// </summary>
        internal static int StartRun(Tools voTools, int viObjectId, string vsObjectType, int viWfTeamId, ref string rsErr)
        {
            try
            {
                if (ActiveRun(voTools, viObjectId, vsObjectType) != null) throw new Exception("The object already has a workflow.");
                DataTable oDtStage = ServerSql.Table(voTools, "SELECT STAGE_ID FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = @p0 ORDER BY STAGE_ID LIMIT 1", viWfTeamId);
                if (oDtStage.Rows.Count == 0) throw new Exception("The workflow team has no stages.");
                int iStageId = RowValue.Int(oDtStage.Rows[0], "STAGE_ID");
                DataTable oDtRes = ServerSql.Table(voTools, "SELECT LOGIN_NAME FROM WF_TEAM_STAGE_RES WHERE WF_TEAM_ID = @p0 AND STAGE_ID = @p1 ORDER BY LOGIN_NAME", viWfTeamId, iStageId);
                if (oDtRes.Rows.Count == 0) throw new Exception("The first stage of the workflow team has no resources.");
                using (NpgsqlConnection oCon = voTools.OpenConnection())
                using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
                {
                    int iRunId = Convert.ToInt32(ServerSql.Command(oCon, oTrn, "INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE, WF_TEAM_ID, GUIDED_UNGUIDED, STATUS) SELECT COALESCE(MAX(RUN_ID), 0) + 1, @p0, @p1, @p2, 1, 0 FROM WF_RUN RETURNING RUN_ID", new object[] { viObjectId, vsObjectType, viWfTeamId }).ExecuteScalar());
                    SendToStage(oCon, oTrn, iRunId, iStageId, oDtRes, 1, null, voTools.LoginName ?? "");
                    if (vsObjectType == "DOC")
                        ServerSql.Command(oCon, oTrn, "UPDATE DOC_INFO SET DOC_WF_TEAM_ID = @p1 WHERE IDOC_ID = @p0", new object[] { viObjectId, viWfTeamId }).ExecuteNonQuery();
                    else if (vsObjectType == "TSK")
                        ServerSql.Command(oCon, oTrn, "UPDATE WBS_DETAILS SET WF_TEAM_ID = @p1 WHERE TASK_ID = @p0", new object[] { viObjectId, viWfTeamId }).ExecuteNonQuery();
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

        /// <summary>Makes viStageId a current stage of the run (under a new ROUTING_ID) and sends one open routing
        /// to each of its resources (voDtRes, LOGIN_NAME), from voFromStageId (null for none), in the caller's transaction.</summary>
        internal static void SendToStage(NpgsqlConnection voCon, NpgsqlTransaction voTrn, int viRunId, int viStageId, DataTable voDtRes, int viSequence, object voFromStageId, string vsSentBy)
        {
            int iRoutingId = Convert.ToInt32(ServerSql.Command(voCon, voTrn, "SELECT COALESCE(MAX(ROUTING_ID), 0) + 1 FROM WF_RUN_ROUTING_HISTORY").ExecuteScalar());
            ServerSql.Command(voCon, voTrn, "INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, STAGE_ID, ROUTING_ID, STATUS) VALUES (@p0, @p1, @p2, 0)", viRunId, viStageId, iRoutingId).ExecuteNonQuery();
            for (int i = 0; i < voDtRes.Rows.Count; i++)
            {
                string sLogin = voDtRes.Rows[i]["LOGIN_NAME"].ToString();
                ServerSql.Command(voCon, voTrn, "INSERT INTO WF_RUN_STAGE_RES_LIST (RUN_ID, STAGE_ID, LOGIN_NAME) VALUES (@p0, @p1, @p2)", viRunId, viStageId, sLogin).ExecuteNonQuery();
                ServerSql.Command(voCon, voTrn, @"INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, ROUTING_SUB_ID, RUN_ID, SEQUENCE, GUIDED_UNGUIDED, ROUTE_SUB_TYPE, FROM_STAGE_ID, SENT_TO_STAGE_ID, SENT_BY, SENT_TO, SENT_DATE, STATUS, ROUTE_STATUS)
                    VALUES (@p0, @p1, @p2, @p3, 1, 2, @p4, @p5, @p6, @p7, LOCALTIMESTAMP, 0, 0)", iRoutingId, i, viRunId, viSequence, voFromStageId, viStageId, vsSentBy, sLogin).ExecuteNonQuery();
            }
        }
        #endregion
    }

    /// <summary>Stand-in base of the host program's pick lists: the rows it was handed in a list, OK and Cancel.</summary>
    public class frmWFPickList : Form
    {
        protected ListBox lstRows = new ListBox { Left = 12, Top = 12, Width = 360, Height = 200, Name = "lstRows" };
        protected Button btnOK = new Button { Left = 216, Top = 220, Text = "OK", Name = "btnOK" };
        protected Button btnCancel = new Button { Left = 297, Top = 220, Text = "Cancel", Name = "btnCancel", DialogResult = DialogResult.Cancel };
        private DataTable oDtRows;
        private int iPreselectId = -1;

        public frmWFPickList()
        {
            ClientSize = new Size(384, 256);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.AddRange(new Control[] { lstRows, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += (s, e) => { if (Picked().Rows.Count > 0 && Accept()) { DialogResult = DialogResult.OK; Close(); } };
            Load += (s, e) =>
            {
                lstRows.DataSource = oDtRows;
                int iIndex = oDtRows == null || Preselect() < 0 ? -1 : oDtRows.Rows.IndexOf(oDtRows.Rows.Cast<DataRow>().FirstOrDefault(r => RowValue.Int(r, oDtRows.Columns[0].ColumnName) == Preselect()));
                lstRows.ClearSelected();
                if (lstRows.Items.Count > 0) lstRows.SelectedIndex = Math.Max(iIndex, 0);
            };
        }

        /// <summary>Shows the rows; vsDisplay is the text; the row whose first column is viPreselectId (an int id, -1 for
        /// none) is picked first.</summary>
        protected void SetRows(DataTable voDtRows, string vsDisplay, bool vbMultiple, int viPreselectId)
        {
            oDtRows = voDtRows;
            iPreselectId = viPreselectId;
            lstRows.DisplayMember = vsDisplay;
            lstRows.SelectionMode = vbMultiple ? SelectionMode.MultiExtended : SelectionMode.One;
        }

        /// <summary>The id picked first when the window opens.</summary>
        protected virtual int Preselect()
        {
            return iPreselectId;
        }

        /// <summary>The picked rows, in a table of the same columns.</summary>
        public DataTable Picked()
        {
            DataTable oDt = oDtRows == null ? new DataTable() : oDtRows.Clone();
            foreach (object oItem in lstRows.SelectedItems) oDt.ImportRow(((DataRowView)oItem).Row);
            return oDt;
        }

        /// <summary>Runs on OK with a pick; false keeps the window open.</summary>
        protected virtual bool Accept()
        {
            return true;
        }

        /// <summary>Workflow teams (WF_TEAM_ID, WF_TEAM_NAME, WF_ID), those of vsIds (a comma list) when given.</summary>
        internal static DataTable Teams(Tools voTools, string vsIds, string vsName)
        {
            int[] aiIds = (vsIds ?? "").Split(',').Select(s => { int i; return int.TryParse(s.Trim(), out i) ? i : 0; }).Where(i => i > 0).ToArray();
            return ServerSql.Table(voTools, "SELECT WF_TEAM_ID, WF_TEAM_NAME, WF_ID FROM WF_TEAM_MST WHERE (cardinality(@p0) = 0 OR WF_TEAM_ID = ANY(@p0)) AND WF_TEAM_NAME LIKE @p1 ORDER BY WF_TEAM_NAME",
                aiIds, "%" + (vsName ?? "").Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%");
        }
    }

    public class CommonSearch
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Properties
        public int ICalledFrom { get; set; }
        public bool ForMultySearch { get; set; }
        public string WFT_IDs { get; set; } = "";
        public bool bCanChangeWFName { get; set; }
        public int iSelectedSequence { get; set; }
        #endregion

        #region Constructor
        public CommonSearch(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Workflow team search
        public int Get_WFTeam(ref DataSet roDs, ref string rsErr)
        {
            string sName = "";
            return Get_WFTeam(ref roDs, ref sName, false, ref rsErr, -1, ForMultySearch);
        }

        public int Get_WFTeam(ref DataSet roDs, ref string rsName, bool vbFlag, ref string rsErr)
        {
            return Get_WFTeam(ref roDs, ref rsName, vbFlag, ref rsErr, -1, ForMultySearch);
        }

        /// <summary>The team search: the teams (of WFT_IDs when set) whose name holds rsName; the picked ones go
        /// to roDs table 0 (WF_TEAM_ID, WF_TEAM_NAME, WF_ID) and rsName. 1 = picked, 0 = cancelled, -1 = error.</summary>
        public int Get_WFTeam(ref DataSet roDs, ref string rsName, bool vbFlag, ref string rsErr, int viWFTeamId, bool vbMultiple)
        {
            try
            {
                using (frmWFTeamSearch oFrm = new frmWFTeamSearch(oTools, WFT_IDs, bCanChangeWFName ? "" : rsName, vbMultiple || ForMultySearch, viWFTeamId))
                {
                    if (oFrm.ShowDialog() != DialogResult.OK) return 0;
                    roDs = new DataSet();
                    roDs.Tables.Add(oFrm.Picked());
                    rsName = roDs.Tables[0].Rows[0]["WF_TEAM_NAME"].ToString();
                    return 1;
                }
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }
        #endregion

        #region Workflow window and routing
        /// <summary>The workflow window of one object: its runs and routings. 1 = closed with OK, 0 = cancelled,
        /// -1 with the reason when the object has no workflow.</summary>
        public int ShowWorkFlow(cWorkFlow.DefaultWorkflowTab veTab, int viObjectId, string vsObjectType, ref string rsErr)
        {
            try
            {
                DataTable oDt = ServerSql.Table(oTools, @"SELECT WR.RUN_ID, WTM.WF_TEAM_NAME, WTSD.STAGE_NAME, RH.ROUTING_ID, RH.ROUTING_SUB_ID, RH.SENT_BY, RH.SENT_TO,
                        RH.SENT_DATE, RH.REQUEST, RH.STATUS
                    FROM WF_RUN WR LEFT JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID = WR.WF_TEAM_ID
                    LEFT JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID = WR.RUN_ID
                    LEFT JOIN WF_TEAM_STAGE_DET WTSD ON WTSD.WF_TEAM_ID = WR.WF_TEAM_ID AND WTSD.STAGE_ID = RH.SENT_TO_STAGE_ID
                    WHERE WR.OBJECT_ID = @p0 AND WR.OBJECT_TYPE = @p1 ORDER BY WR.RUN_ID, RH.ROUTING_ID, RH.ROUTING_SUB_ID", viObjectId, vsObjectType);
                if (oDt.Rows.Count == 0) throw new Exception("The object has no workflow.");
                return Show(veTab, vsObjectType + " " + viObjectId, oDt) ? 1 : 0;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        public int ShowWorkFlow(cWorkFlow.DefaultWorkflowTab veTab, DataSet voDs, cWorkFlow.SendUIOption veOption, ref string rsErr)
        {
            int iSentStatus = 0;
            return ShowWorkFlow(veTab, voDs, veOption, ref iSentStatus, ref rsErr);
        }

        /// <summary>The workflow window of the workspace rows handed in (table 0). 1 (riSentStatus 1) = closed
        /// with OK, 0 = cancelled, -1 with the reason when no row was handed.</summary>
        public int ShowWorkFlow(cWorkFlow.DefaultWorkflowTab veTab, DataSet voDs, cWorkFlow.SendUIOption veOption, ref int riSentStatus, ref string rsErr)
        {
            try
            {
                if (voDs == null || voDs.Tables.Count == 0 || voDs.Tables[0].Rows.Count == 0) throw new Exception("No workflow object was given.");
                riSentStatus = Show(veTab, veOption.ToString(), voDs.Tables[0]) ? 1 : 0;
                return riSentStatus;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        private bool Show(cWorkFlow.DefaultWorkflowTab veTab, string vsWhat, DataTable voDt)
        {
            using (frmWorkFlow oFrm = new frmWorkFlow(veTab, vsWhat, voDt))
                return oFrm.ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// Sends on (accepts) each open routing of the workspace rows (table 0: RUN_ID, ROUTING_ID, ROUTING_SUB_ID)
        /// that is the current user's: the routing closes; when its stage has no open routing left, the run goes
        /// to the stage the team's stage names for ACCEPTED (its resources get a routing each), or completes when
        /// there is none. 2 = all sent; -3 = some objects failed (roDsErrors table 0, OBJECT_ID, with the
        /// reason in rsMsg); -1 = error or nothing to send.
        /// </summary>
        public int BulkRoute(ref DataSet roDsWorkspace, string vsObjectType, ref DataSet roDsErrors, ref string rsMsg)
        {
            try
            {
                if (roDsWorkspace == null || roDsWorkspace.Tables.Count == 0 || roDsWorkspace.Tables[0].Rows.Count == 0) throw new Exception("Nothing to send.");
                DataTable oDtErrors = new DataTable();
                oDtErrors.Columns.Add("OBJECT_ID", typeof(int));
                foreach (DataRow oRow in roDsWorkspace.Tables[0].Rows)
                {
                    DataTable oDt = ServerSql.Table(oTools, @"SELECT WR.OBJECT_ID, WR.WF_TEAM_ID, RH.SENT_TO_STAGE_ID, RH.SENT_TO, RH.STATUS, RH.SEQUENCE FROM WF_RUN_ROUTING_HISTORY RH
                        INNER JOIN WF_RUN WR ON WR.RUN_ID = RH.RUN_ID WHERE RH.RUN_ID = @p0 AND RH.ROUTING_ID = @p1 AND RH.ROUTING_SUB_ID = @p2",
                        Convert.ToInt32(oRow["RUN_ID"]), Convert.ToInt32(oRow["ROUTING_ID"]), Convert.ToInt32(oRow["ROUTING_SUB_ID"]));
                    if (oDt.Rows.Count == 0) continue;
                    DataRow oRh = oDt.Rows[0];
                    if (RowValue.Int(oRh, "STATUS") != 0 || !string.Equals(oRh["SENT_TO"].ToString(), oTools.LoginName, StringComparison.OrdinalIgnoreCase))
                    {
                        oDtErrors.Rows.Add(RowValue.Int(oRh, "OBJECT_ID"));
                        rsMsg = "The routing is not open for you.";
                        continue;
                    }
                    Route(Convert.ToInt32(oRow["RUN_ID"]), Convert.ToInt32(oRow["ROUTING_ID"]), Convert.ToInt32(oRow["ROUTING_SUB_ID"]), oRh);
                }
                if (oDtErrors.Rows.Count == 0) return 2;
                roDsErrors = new DataSet();
                roDsErrors.Tables.Add(oDtErrors);
                return -3;
            }
            catch (Exception eX)
            {
                rsMsg = eX.Message;
                return -1;
            }
        }

        /// <summary>Closes one routing and, when it was the last open one of its stage, moves the run on.</summary>
        private void Route(int viRunId, int viRoutingId, int viRoutingSubId, DataRow voRh)
        {
            int iStageId = RowValue.Int(voRh, "SENT_TO_STAGE_ID"), iTeamId = RowValue.Int(voRh, "WF_TEAM_ID");
            DataTable oDtNext = ServerSql.Table(oTools, "SELECT COALESCE(ACCEPTED, 0) AS ACCEPTED FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = @p0 AND STAGE_ID = @p1", iTeamId, iStageId);
            int iNext = oDtNext.Rows.Count == 0 ? 0 : RowValue.Int(oDtNext.Rows[0], "ACCEPTED");
            DataTable oDtRes = ServerSql.Table(oTools, "SELECT LOGIN_NAME FROM WF_TEAM_STAGE_RES WHERE WF_TEAM_ID = @p0 AND STAGE_ID = @p1 ORDER BY LOGIN_NAME", iTeamId, iNext);
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
            {
                ServerSql.Command(oCon, oTrn, "UPDATE WF_RUN_ROUTING_HISTORY SET STATUS = 1, ROUTE_STATUS = 1 WHERE RUN_ID = @p0 AND ROUTING_ID = @p1 AND ROUTING_SUB_ID = @p2", viRunId, viRoutingId, viRoutingSubId).ExecuteNonQuery();
                if (Convert.ToInt32(ServerSql.Command(oCon, oTrn, "SELECT COUNT(*) FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = @p0 AND SENT_TO_STAGE_ID = @p1 AND STATUS = 0", viRunId, iStageId).ExecuteScalar()) == 0)
                {
                    ServerSql.Command(oCon, oTrn, "UPDATE WF_RUN_STAGE_STATUS SET STATUS = 1 WHERE RUN_ID = @p0 AND STAGE_ID = @p1", viRunId, iStageId).ExecuteNonQuery();
                    if (iNext < 1 || oDtRes.Rows.Count == 0)
                        ServerSql.Command(oCon, oTrn, "UPDATE WF_RUN SET STATUS = 1 WHERE RUN_ID = @p0", viRunId).ExecuteNonQuery();
                    else
                        cWorkFlow.SendToStage(oCon, oTrn, viRunId, iNext, oDtRes, Math.Max(RowValue.Int(voRh, "SEQUENCE"), 0) + 1, iStageId, oTools.LoginName ?? "");
                }
                oTrn.Commit();
            }
        }
        #endregion
    }

    /// <summary>Stand-in for the framework's workflow window: shows the rows it was handed; OK or Cancel.</summary>
    public class frmWorkFlow : Form
    {
        public frmWorkFlow(cWorkFlow.DefaultWorkflowTab veTab, string vsWhat, DataTable voDt)
        {
            Text = "Workflow - " + vsWhat + " (" + veTab + ")";
            ClientSize = new Size(640, 300);
            StartPosition = FormStartPosition.CenterScreen;
            DataGridView grdRows = new DataGridView { Left = 12, Top = 12, Width = 616, Height = 240, Name = "grdRows", ReadOnly = true, DataSource = voDt };
            Button btnOK = new Button { Left = 472, Top = 262, Text = "OK", Name = "btnOK", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Left = 553, Top = 262, Text = "Cancel", Name = "btnCancel", DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { grdRows, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }

    /// <summary>Stand-in for the framework's workflow team search.</summary>
    public class frmWFTeamSearch : frmWFPickList
    {
        public frmWFTeamSearch(Tools voTools, string vsIds, string vsName, bool vbMultiple, int viTeamId)
        {
            Text = "Workflow teams";
            SetRows(Teams(voTools, vsIds, vsName), "WF_TEAM_NAME", vbMultiple, viTeamId);
        }
    }

    /// <summary>Stand-in for the host program's workflow-design picker: the teams; oDsRes holds the picked one.</summary>
    public class frmSelWorkFlow : frmWFPickList
    {
        private Tools oTools;

        public bool bNonTransWF { get; set; }
        public DataSet oDsRes { get; set; }

        public frmSelWorkFlow(int viMode, ref Tools roTools)
        {
            oTools = roTools;
            Text = "Select workflow";
            SetRows(Teams(oTools, "", ""), "WF_TEAM_NAME", false, -1);
        }

        protected override bool Accept()
        {
            oDsRes = new DataSet();
            oDsRes.Tables.Add(Picked());
            return true;
        }
    }

    /// <summary>
    /// Stand-in for the host program's workflow-assignment screen: the teams, the given one picked first. On
    /// OK with objects (OBJECT_ID, else IDOC_ID, else the first column of the table handed in) it starts a run
    /// of the team on each (iAssignSuccess 1, or -1 when one failed); without objects (a document being
    /// added, or a table without columns) it only hands back the team.
    /// </summary>
    public class frmAssignWF : frmWFPickList
    {
        #region Fields
        private Tools oTools;
        private DataTable oDtObjects;
        #endregion

        #region Properties
        public int iSystemId { get; set; }
        public int iAreaCodeId { get; set; }
        public int iOrderID { get; set; }
        public int iWorkFlowTeamID { get; set; }
        public int iAssignSuccess { get; set; }
        public int iDefMail { get; set; }
        public int AreaCodeForDoc { get; set; }
        public string sObjectType { get; set; } = "";
        public string sTeamName { get; set; } = "";
        public string sAppType { get; set; } = "";
        public bool bIsMultipleAssign { get; set; }
        public bool ShowWorkflowsWithExternalStages { get; set; }
        public bool BypassOnStartWorkFlow { get; set; }
        public bool bCallforSingleAdd { get; set; }
        public bool bSelectedTab { get; set; }
        public DataSet oDsGuidedUsers { get; set; }
        public DataSet oDsUnGuidedUsers { get; set; }
        public DataSet oDsConfigMail { get; set; }
        public DataTable oDtToBeReplyUser { get; set; }
        #endregion

        #region Constructors
        public frmAssignWF(ref DataTable roDtObjects, ref Tools roTools)
        {
            oDtObjects = roDtObjects;
            oTools = roTools;
            Init();
        }

        public frmAssignWF(int viOrderId, int viGenoKey, ref Tools roTools)
        {
            iOrderID = viOrderId;
            oTools = roTools;
            Init();
        }
        #endregion

        private void Init()
        {
            Text = "Assign workflow";
            SetRows(Teams(oTools, "", ""), "WF_TEAM_NAME", false, -1);
            Shown += (s, e) => { if (lstRows.Items.Count == 0) MessageBox.Show("No workflow team is defined.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation); };
        }

        protected override int Preselect()
        {
            return iWorkFlowTeamID;
        }

        protected override bool Accept()
        {
            DataRow oTeam = Picked().Rows[0];
            iWorkFlowTeamID = RowValue.Int(oTeam, "WF_TEAM_ID");
            sTeamName = oTeam["WF_TEAM_NAME"].ToString();
            iAssignSuccess = 1;
            if (oDtObjects == null || oDtObjects.Columns.Count == 0) return true;
            string sCol = oDtObjects.Columns.Contains("OBJECT_ID") ? "OBJECT_ID" : oDtObjects.Columns.Contains("IDOC_ID") ? "IDOC_ID" : oDtObjects.Columns[0].ColumnName;
            foreach (DataRow oRow in oDtObjects.Rows)
            {
                string sErr = "";
                if (cWorkFlow.StartRun(oTools, RowValue.Int(oRow, sCol), sObjectType, iWorkFlowTeamID, ref sErr) != 1) iAssignSuccess = -1;
            }
            return true;
        }
    }

    /// <summary>Stand-in for the host program's reason dialog (request, reject, revise).</summary>
    public class frmReqRejRes : Transmittal.StandInForm
    {
        public string RejectReason { get; set; } = "";

        public frmReqRejRes(ref Tools roTools, string vsMode) : base(roTools, vsMode) { }
    }

    /// <summary>Stand-in for the host program's comment dialog shown when a workflow activity ends: a comment box,
    /// OK and Cancel.</summary>
    public class frmHoldingComment : Form
    {
        private TextBox txtComment = new TextBox { Left = 12, Top = 12, Width = 360, Height = 120, Multiline = true, Name = "txtComment" };

        public bool bFromCP { get; set; }
        public bool bRemarks { get; set; }
        /// <summary>true when the user confirmed with OK.</summary>
        public bool btnoK { get; set; }
        public string sComment { get; set; } = "";

        public frmHoldingComment(string vsMode, ref Tools roTools)
        {
            Text = "Comments - " + vsMode;
            ClientSize = new Size(384, 176);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Button btnOK = new Button { Left = 216, Top = 140, Text = "OK", Name = "btnOK" };
            Button btnCancel = new Button { Left = 297, Top = 140, Text = "Cancel", Name = "btnCancel", DialogResult = DialogResult.Cancel };
            btnOK.Click += (s, e) => { sComment = txtComment.Text; btnoK = true; DialogResult = DialogResult.OK; Close(); };
            Controls.AddRange(new Control[] { txtComment, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
