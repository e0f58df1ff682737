// Replacement of the framework's WSecurity namespace: object security checks (CSecurity) and level security
// (LevelSecurity). Only the members GarraVo calls; a later issue gives their work.
using System;
using System.Data;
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
        /// <summary>true = vsLoginName has veAccess on the object; false = denied, the reason in rsErr.
        /// Done so far for what frmOpen's Open needs (a document, eCheckOutFile and eCopy): the user's row for the
        /// document's level in SEC_GENEALOGY_USER denies when its CAN_EDIT (check-out) or CAN_COPY (copy) is 0;
        /// no row denies nothing. The other objects and rights come with the security issue.</summary>
        public bool SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects veObject, int viObjectId, string vsLoginName, SecurityAccess veAccess, ref string rsErr)
        {
            if (veObject != NucleusEnumerators.Nucleus_Objects.DOC || (veAccess != SecurityAccess.eCheckOutFile && veAccess != SecurityAccess.eCopy))
                throw new NotImplementedException();
            string sRight = veAccess == SecurityAccess.eCopy ? "CAN_COPY" : "CAN_EDIT";
            using (Npgsql.NpgsqlConnection oCon = oTools.OpenConnection())
            {
                Npgsql.NpgsqlCommand oCmd = new Npgsql.NpgsqlCommand("SELECT S." + sRight + " FROM DOC_INFO DI INNER JOIN SEC_GENEALOGY_USER S ON S.GENO_KEY = DI.GENO_KEY " +
                    "AND S.OBJECT_TYPE = 0 AND S.LOGIN_NAME = @login WHERE DI.IDOC_ID = @id", oCon);
                oCmd.Parameters.AddWithValue("login", vsLoginName);
                oCmd.Parameters.AddWithValue("id", viObjectId);
                object oRight = oCmd.ExecuteScalar();
                if (oRight != null && Convert.ToInt32(oRight) == 0)
                {
                    rsErr = (veAccess == SecurityAccess.eCopy ? "You have no right to copy this document." : "You have no right to check out this document.");
                    return false;
                }
            }
            return true;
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
        /// <summary>1 = vsLoginName is in the admin group.</summary>
        public int GetAdminAccess(string vsLoginName, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
