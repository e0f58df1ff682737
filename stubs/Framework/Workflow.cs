// Replacement of the framework's Workflow namespace: workflow state (cWorkFlow), the workflow search and send
// window (CommonSearch) and the host program's workflow screens (frmSelWorkFlow, frmAssignWF).
// Only the members GarraVo calls; a later issue gives their work.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Workflow
{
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
        public int HasWorkFlow(int viDocId, ref bool rbIsFixedWorkFlow, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int HasWorkFlow(int viObjectId, string vsObjectType, ref bool rbHasWorkFlow, ref int riTaskNo, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int HasWorkFlowIsGuidedWorkflow(int viObjectId, string vsObjectType, ref bool rbHasWorkFlow, ref bool rbIsGuided, ref int riStageId, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int GetRunId_RoutingId_RoutingsubId(int viObjectId, string vsObjectType, ref int riRunId, ref int riRoutingId, ref int riRoutingSubId, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int CurrUsrInActStage(int viObjectId, string vsObjectType, ref bool rbInActiveStage, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int GetWorkFlowDetails(string vsObjectType, ref List<string> rlstObjectIds, ref bool rbWorkFlowDetails, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int GetTeamId(int viObjectId, string vsObjectType, ref int riWfTeamId, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int SendClientCommNotification(int viType, bool vbFlag, DataTable voDtObjects, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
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
            throw new NotImplementedException();
        }

        public int Get_WFTeam(ref DataSet roDs, ref string rsName, bool vbFlag, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int Get_WFTeam(ref DataSet roDs, ref string rsName, bool vbFlag, ref string rsErr, int viWFTeamId, bool vbMultiple)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Workflow window and routing
        public int ShowWorkFlow(cWorkFlow.DefaultWorkflowTab veTab, int viObjectId, string vsObjectType, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int ShowWorkFlow(cWorkFlow.DefaultWorkflowTab veTab, DataSet voDs, cWorkFlow.SendUIOption veOption, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public int ShowWorkFlow(cWorkFlow.DefaultWorkflowTab veTab, DataSet voDs, cWorkFlow.SendUIOption veOption, ref int riSentStatus, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        /// <summary>2 = sent; -3 = some objects failed (roDsErrors table 0, OBJECT_ID); -2/-1 = error.</summary>
        public int BulkRoute(ref DataSet roDsWorkspace, string vsObjectType, ref DataSet roDsErrors, ref string rsMsg)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    /// <summary>Stand-in for the host program's workflow-design picker: shows the values it was handed; oDsRes
    /// (the chosen design) stays null until a design is picked.</summary>
    public class frmSelWorkFlow : Transmittal.StandInForm
    {
        public bool bNonTransWF { get; set; }
        public DataSet oDsRes { get; set; }

        public frmSelWorkFlow(int viMode, ref Tools roTools) : base(viMode, roTools) { }
    }

    /// <summary>Stand-in for the host program's workflow-assignment screen.</summary>
    public class frmAssignWF : Form
    {
        #region Fields
        private Tools oTools;
        private DataTable oDtObjects;
        private int iGenoKey = -1;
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
        }

        public frmAssignWF(int viOrderId, int viGenoKey, ref Tools roTools)
        {
            iOrderID = viOrderId;
            iGenoKey = viGenoKey;
            oTools = roTools;
        }
        #endregion
    }

    /// <summary>Stand-in for the host program's reason dialog (request, reject, revise).</summary>
    public class frmReqRejRes : Form
    {
        private Tools oTools;
        private string sMode;

        public string RejectReason { get; set; } = "";

        public frmReqRejRes(ref Tools roTools, string vsMode)
        {
            oTools = roTools;
            sMode = vsMode;
        }
    }

    /// <summary>Stand-in for the host program's comment dialog shown when a workflow activity ends.</summary>
    public class frmHoldingComment : Form
    {
        private Tools oTools;
        private string sMode;

        public bool bFromCP { get; set; }
        public bool bRemarks { get; set; }
        /// <summary>true when the user confirmed with OK.</summary>
        public bool btnoK { get; set; }
        public string sComment { get; set; } = "";

        public frmHoldingComment(string vsMode, ref Tools roTools)
        {
            sMode = vsMode;
            oTools = roTools;
        }
    }
}
