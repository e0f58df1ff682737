// Replacement of the framework's Utilities.WBSPublicTools (task of a document) and stand-in for
// Utilities.MailTools (external mail): the members GarraVo calls.
using System;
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

        /// <summary>1 = looked up; riTaskId stays at or below 0 when the object belongs to no task.</summary>
        public int Get_Task_ID(int viObjectID, NucleusEnumerators.Nucleus_Objects eObject, ref int riTaskId, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        /// <summary>Below 1 = failure; riTaskId stays -1 when the object belongs to no task.</summary>
        public int Get_Task_ID_LinkItem(int viObjectID, ref int riTaskId, string vsObjectType, ref string rsErr)
        {
            throw new NotImplementedException();
        }
    }

    public class MailTools
    {
        private Tools oTools;

        public MailTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        public int SendExternalMail(int viMailID, ref string rsErr)
        {
            throw new NotImplementedException();
        }
    }
}
