// Replacement of the framework's WrenchDrive namespace: the shared-drive integration class (WrenchDrive) and
// the result object it returns (FunctionReturn). Only the members GarraVo calls; a later issue gives their work.
using System;
using Shared;

namespace WrenchDrive
{
    public class WrenchDrive
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public WrenchDrive(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Shared drive
        /// <summary>Counts the dynamic and static shared-drive paths configured for a genealogy level.</summary>
        public int CheckWrenchDriveConfigured(int viGenoKey, ref int riDynamicCount, ref int riStaticCount, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        /// <summary>Writes the shared-drive security flag of an object for vsLoginName.</summary>
        public FunctionReturn CreateWrenchDriveSecurityFlag(int viObjectId, NucleusEnumerators.Nucleus_Objects veObjectType, int viOrderId,
            NucleusEnumerators.Utilities.WrenchDriveSecurityOperation veOperation, string vsLoginName, string vsRemark)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

}
