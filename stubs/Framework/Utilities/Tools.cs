// Replacement of the framework's Utilities.WBSPublicTools (the task a document is linked to, from WBS_OBJECTS)
// and stand-in for Utilities.MailTools (external mail, the mail module's own: SendExternalMail sends nothing and
// fails): the members GarraVo calls.
using System;
using System.Data;
using Shared;

namespace Utilities
{
    public class WBSPublicTools
    {
        private Tools oTools;

        public WBSPublicTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>The task the document is linked to (WBS_OBJECTS, OBJECT_TYPE 0, LINK_TYPE 0, a task not
        /// deleted). 1 = looked up; riTaskId stays at or below 0 when the object belongs to no task; -1 on error.</summary>
        public int Get_Task_ID(int viObjectID, NucleusEnumerators.Nucleus_Objects eObject, ref int riTaskId, ref string rsErr)
        {
            return Get_Task_ID_LinkItem(viObjectID, ref riTaskId, "DOC", ref rsErr);
        }

        /// <summary>As Get_Task_ID for an object named by type ("DOC"). Below 1 = failure; riTaskId stays -1 when
        /// the object belongs to no task.</summary>
        public int Get_Task_ID_LinkItem(int viObjectID, ref int riTaskId, string vsObjectType, ref string rsErr)
        {
            try
            {
                riTaskId = -1;
                if (vsObjectType != "DOC") return 1;
                DataTable oDt = ServerSql.Table(oTools, "SELECT WO.TASK_ID FROM WBS_OBJECTS WO INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = WO.TASK_ID " +
                    "WHERE WO.OBJECT_ID = @p0 AND WO.OBJECT_TYPE = 0 AND WO.LINK_TYPE = 0 AND WD.IS_DELETED = 0 ORDER BY WO.TASK_ID LIMIT 1", viObjectID);
                if (oDt.Rows.Count > 0) riTaskId = Workflow.RowValue.Int(oDt.Rows[0], "TASK_ID");
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }
    }

    public class MailTools
    {
        public MailTools(ref Tools roTools) { }

        /// <summary>No mail server is joined: nothing is sent; -1 with the reason.</summary>
        public int SendExternalMail(int viMailID, ref string rsErr)
        {
            rsErr = "External mail is not sent: no mail server is configured.";
            return -1;
        }
    }
}
