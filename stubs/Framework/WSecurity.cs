// Replacement of the framework's WSecurity namespace: object security checks (CSecurity) and level security
// (LevelSecurity), on the database's permission tables. Only the members GarraVo calls; the ones still throwing
// NotImplementedException get their work from a later issue.
using System;
using System.Data;
using Npgsql;
using Shared;

namespace WSecurity
{
    public class CSecurity
    {
        #region Enums
        public enum SecurityAccess
        {
            View, CreateCheckOut, EditCheckin, BOMShow, ViewPart, DAASDoc, DocAsAssociatedAdd, DocAsInplaceEditAllow,
            eViewDoc, eCheckInDoc, eCheckOutReviseDoc, eCheckOutFile, eCopy
        }
        #endregion

        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public CSecurity(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Checks
        /// <summary>true = vsLoginName has veAccess on the object; false = denied, the reason in rsErr.</summary>
        public bool SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects veObject, int viObjectId, string vsLoginName, SecurityAccess veAccess, ref string rsErr)
        {
            // Documents: the user's row for the document's genealogy level (SEC_GENEALOGY_USER, OBJECT_TYPE 0) denies
            // when its CAN_VIEW (viewing) or CAN_EDIT (every other access) is 0; no row denies nothing.
            bool bView = veAccess == SecurityAccess.View || veAccess == SecurityAccess.eViewDoc;
            try
            {
                object oRight = ServerSql.Scalar(oTools, @"SELECT CASE WHEN @p2 THEN S.CAN_VIEW ELSE S.CAN_EDIT END FROM DOC_INFO DI
                    INNER JOIN SEC_GENEALOGY_USER S ON S.GENO_KEY = DI.GENO_KEY AND S.OBJECT_TYPE = 0 WHERE DI.IDOC_ID = @p0 AND S.LOGIN_NAME = @p1",
                    viObjectId, vsLoginName, bView);
                if (oRight == null || Convert.ToInt32(oRight) > 0) return true;
                rsErr = bView ? "You have no right to view this document." : "You have no right to check out this document.";
                return false;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return false;
            }
        }

        /// <summary>Checks every OBJECT_ID of table 0 and writes OBJECT_PERMISSION (1 = allowed) and SEC_MESSAGE
        /// on its row. false when any row is denied.</summary>
        public bool SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects veObject, ref DataSet roDsObjects, string vsLoginName, SecurityAccess veAccess)
        {
            throw new NotImplementedException();
        }

        /// <summary>Join and OR-condition that let the project's view resources see its objects.</summary>
        public int ProjectViewResourcesSecurity(ref string rsJoin, ref string rsWhere, string vsJoinType, string vsLoginName, string vsTableAlias)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    public class LevelSecurity
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public LevelSecurity(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Checks
        /// <summary>1 = vsLoginName is in the administrators' group (USERS_IN_GROUP, GROUP_CODE 'ADMIN'), 0 = not,
        /// -1 with the reason when the check fails.</summary>
        public int GetAdminAccess(string vsLoginName, ref string rsErr)
        {
            try
            {
                using (NpgsqlConnection oCon = oTools.OpenConnection())
                {
                    NpgsqlCommand oCmd = new NpgsqlCommand("SELECT COUNT(*) FROM USERS_IN_GROUP WHERE GROUP_CODE = 'ADMIN' AND LOGIN_NAME = @login", oCon);
                    oCmd.Parameters.AddWithValue("login", vsLoginName ?? "");
                    return Convert.ToInt32(oCmd.ExecuteScalar()) > 0 ? 1 : 0;
                }
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }
        #endregion
    }
}
