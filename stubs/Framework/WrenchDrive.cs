// Replacement of the framework's WrenchDrive namespace: the shared-drive integration class (WrenchDrive) on the
// product-drive tables (CONFIG_WRENCH_DRIVE, WRENCH_DRIVE_PATH_STATIC(_DET), WRENCH_DRIVE_SECURITY_FLAG); the
// result object it returns (FunctionReturn) is in Shared/Shared.cs. Only the members GarraVo calls. The schema
// keeps no dynamic product-drive setup (the code names no table for it): its count is 0.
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
        /// <summary>Counts the selections configured for a genealogy level in the product-drive setups: static, the
        /// custom values (WRENCH_DRIVE_PATH_STATIC_DET) of its static paths while static path creation is in use
        /// (a CONFIG_WRENCH_DRIVE row with PATH_CREATION_TYPE 1, as frmAddCentralFile reads the paths); dynamic, 0
        /// (no dynamic setup is kept). 1, or -1 with the reason.</summary>
        public int CheckWrenchDriveConfigured(int viGenoKey, ref int riDynamicCount, ref int riStaticCount, ref string rsErr)
        {
            try
            {
                riStaticCount = Convert.ToInt32(ServerSql.Scalar(oTools, @"SELECT COUNT(*) FROM WRENCH_DRIVE_PATH_STATIC S INNER JOIN WRENCH_DRIVE_PATH_STATIC_DET D
                    ON D.PATH_ID = S.PATH_ID WHERE S.GENO_KEY = @p0 AND EXISTS(SELECT 1 FROM CONFIG_WRENCH_DRIVE WHERE PATH_CREATION_TYPE = @p1)", viGenoKey, 1));
                riDynamicCount = 0;
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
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
