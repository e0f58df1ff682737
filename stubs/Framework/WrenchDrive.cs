// Replacement of the framework's WrenchDrive namespace: the shared-drive integration class (WrenchDrive); the
// result object it returns (FunctionReturn) is in Shared/Shared.cs. Only the members GarraVo calls; those no job
// reaches throw NotImplementedException.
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

        /// <summary>Writes the shared-drive security flag of an object for vsLoginName (WRENCH_DRIVE_SECURITY_FLAG).
        /// Invalid when vsLoginName is no user of the server, Failure when the row can't be written.</summary>
        public FunctionReturn CreateWrenchDriveSecurityFlag(int viObjectId, NucleusEnumerators.Nucleus_Objects veObjectType, int viOrderId,
            NucleusEnumerators.Utilities.WrenchDriveSecurityOperation veOperation, string vsLoginName, string vsRemark)
        {
            FunctionReturn oReturn = new FunctionReturn { FunctionResult = FunctionReturn.Result.Success };
            try
            {
                if (ServerSql.Execute(oTools, @"INSERT INTO WRENCH_DRIVE_SECURITY_FLAG (OBJECT_ID, OBJECT_TYPE, ORDER_ID, OPERATION, LOGIN_NAME, REMARK, CREATED_ON)
                    SELECT @p0, @p1, @p2, @p3, LOGIN_NAME, @p4, LOCALTIMESTAMP FROM USER_MSTR WHERE LOGIN_NAME = @p5",
                    viObjectId, (int)veObjectType, viOrderId, (int)veOperation, vsRemark ?? "", vsLoginName ?? "") == 0)
                {
                    oReturn.FunctionResult = FunctionReturn.Result.Invalid;
                    oReturn.Message = "The user " + vsLoginName + " is not a user of this server.";
                }
            }
            catch (Exception eX)
            {
                oReturn.FunctionResult = FunctionReturn.Result.Failure;
                oReturn.Message = eX.Message;
            }
            return oReturn;
        }
        #endregion
    }

}
