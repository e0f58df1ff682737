// Replacement of the framework's WSecurity namespace: object security checks (CSecurity) on the rights of
// the user on the object's genealogy level (SEC_GENEALOGY_USER), and level security (LevelSecurity). Only the
// members GarraVo calls.
using System;
using System.Data;
using Shared;
using Workflow;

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
        /// <summary>
        /// true = vsLoginName has veAccess on the object: its genealogy level's SEC_GENEALOGY_USER row for the
        /// user grants the right the access needs (CAN_VIEW to view, CAN_EDIT to check out, check in or edit,
        /// CAN_ADD to add an associated document, CAN_COPY to copy). No row grants nothing. false = denied, the
        /// reason in rsErr.
        /// </summary>
        public bool SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects veObject, int viObjectId, string vsLoginName, SecurityAccess veAccess, ref string rsErr)
        {
            try
            {
                string sMsg = Check(veObject, viObjectId, vsLoginName, veAccess);
                if (sMsg == null) return true;
                rsErr = sMsg;
                return false;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return false;
            }
        }

        /// <summary>Checks every OBJECT_ID of table 0 and writes OBJECT_PERMISSION (1 = allowed, 0 = denied) and
        /// SEC_MESSAGE on its row. false when any row is denied.</summary>
        public bool SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects veObject, ref DataSet roDsObjects, string vsLoginName, SecurityAccess veAccess)
        {
            bool bAll = true;
            DataTable oDt = roDsObjects.Tables[0];
            if (!oDt.Columns.Contains("OBJECT_PERMISSION")) oDt.Columns.Add("OBJECT_PERMISSION", typeof(int));
            if (!oDt.Columns.Contains("SEC_MESSAGE")) oDt.Columns.Add("SEC_MESSAGE", typeof(string));
            foreach (DataRow oRow in oDt.Rows)
            {
                string sMsg = "";
                int iId;
                bool bAllowed = int.TryParse(oRow["OBJECT_ID"].ToString(), out iId) && SM_CheckSecurity(veObject, iId, vsLoginName, veAccess, ref sMsg);
                oRow["OBJECT_PERMISSION"] = bAllowed ? 1 : 0;
                oRow["SEC_MESSAGE"] = bAllowed ? "" : sMsg;
                bAll = bAll && bAllowed;
            }
            oDt.AcceptChanges();
            return bAll;
        }

        /// <summary>null = granted, else the reason of the refusal.</summary>
        private string Check(NucleusEnumerators.Nucleus_Objects veObject, int viObjectId, string vsLoginName, SecurityAccess veAccess)
        {
            string sRight, sAction;
            switch (veAccess)
            {
                case SecurityAccess.View: case SecurityAccess.eViewDoc: case SecurityAccess.BOMShow: case SecurityAccess.ViewPart:
                    sRight = "CAN_VIEW"; sAction = "view"; break;
                case SecurityAccess.DAASDoc: case SecurityAccess.DocAsAssociatedAdd:
                    sRight = "CAN_ADD"; sAction = "add associated documents to"; break;
                case SecurityAccess.eCopy:
                    sRight = "CAN_COPY"; sAction = "copy"; break;
                case SecurityAccess.CreateCheckOut: case SecurityAccess.eCheckOutFile: case SecurityAccess.eCheckOutReviseDoc:
                    sRight = "CAN_EDIT"; sAction = "check out"; break;
                default:
                    sRight = "CAN_EDIT"; sAction = "edit"; break;
            }
            string sObject, sSql;
            if (veObject == NucleusEnumerators.Nucleus_Objects.BOM)
            {
                sObject = "BOM";
                sSql = "SELECT PM.PART_NO AS OBJECT_NO, PM.GENO_KEY FROM BOM_HDR B INNER JOIN PART_MASTER PM ON PM.PART_ID = B.PARENT_PART_ID WHERE B.BOM_ID = @p0";
            }
            else if (veObject == NucleusEnumerators.Nucleus_Objects.PART)
            {
                sObject = "part";
                sSql = "SELECT PART_NO AS OBJECT_NO, GENO_KEY FROM PART_MASTER WHERE PART_ID = @p0";
            }
            else
            {
                sObject = "document";
                sSql = "SELECT DOC_NO AS OBJECT_NO, GENO_KEY FROM DOC_INFO WHERE IDOC_ID = @p0";
            }
            DataTable oDt = ServerSql.Table(oTools, "SELECT O.OBJECT_NO, S." + sRight + " AS GRANTED FROM (" + sSql + ") O LEFT JOIN GENEALOGY G ON G.GENO_KEY = O.GENO_KEY " +
                "LEFT JOIN SEC_GENEALOGY_USER S ON S.GENO_KEY = O.GENO_KEY AND S.OBJECT_TYPE = G.OBJECT AND S.LOGIN_NAME = @p1", viObjectId, vsLoginName ?? "");
            if (oDt.Rows.Count == 0) return string.Format("The {0} (id {1}) does not exist.", sObject, viObjectId);
            if (RowValue.Int(oDt.Rows[0], "GRANTED") == 1) return null;
            return string.Format("You do not have the rights to {0} the {1} '{2}'.", sAction, sObject, oDt.Rows[0]["OBJECT_NO"]);
        }

        /// <summary>Join and OR-condition that let the project's view resources see its objects: a LEFT JOIN
        /// (vsJoinType) of ORDER_VIEW_RESOURCES for the user on vsTableAlias.ORDER_ID, and the condition that the
        /// user is one of them or the project is open to all. 1.</summary>
        public int ProjectViewResourcesSecurity(ref string rsJoin, ref string rsWhere, string vsJoinType, string vsLoginName, string vsTableAlias)
        {
            rsJoin = " " + vsJoinType + " ORDER_VIEW_RESOURCES OVR_SEC ON OVR_SEC.ORDER_ID = " + vsTableAlias + ".ORDER_ID AND OVR_SEC.LOGIN_NAME = N'" + oTools.CompileSQL(vsLoginName) + "' ";
            rsWhere = " OR OVR_SEC.LOGIN_NAME IS NOT NULL OR " + vsTableAlias + ".ORDER_VIEW_ALL_RESOURCES = 1 ";
            return 1;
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
                return Convert.ToInt32(ServerSql.Scalar(oTools, "SELECT COUNT(*) FROM USERS_IN_GROUP WHERE GROUP_CODE = 'ADMIN' AND LOGIN_NAME = @p0", vsLoginName ?? "")) > 0 ? 1 : 0;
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
