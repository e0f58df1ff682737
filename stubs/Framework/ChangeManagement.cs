// Stand-in for the framework's change-management module (host program's screens and helper): the
// change request and change note forms show the values they were handed; the change request's mandatory
// property check reads the custom characteristics (CUSTOM_* tables). CChangeManagement.FastTrackDCR is not
// written (NotImplementedException).
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Shared;
using Transmittal;

namespace ChangeManagement
{
    #region Helpers

    public class CChangeManagement
    {
        public CChangeManagement(ref Tools roTools) { }

        public void FastTrackDCR(DataTable voDtObjects, int viCalledFrom) { throw new NotImplementedException(); }
    }

    #endregion Helpers

    #region Forms

    public class frmDCR : StandInForm
    {
        private Tools oTools;
        private int iDCRId;

        public frmDCR(ref Tools roTools, int viDCRId) : base(roTools, viDCRId) { oTools = roTools; iDCRId = viDCRId; }
        public frmDCR(ref Tools roTools, Enumerators.ChangeManagement.EDCR_ORIGINS veOrigin, int viDCRId) : base(roTools, veOrigin, viDCRId) { oTools = roTools; iDCRId = viDCRId; }

        public int LockEdit { get; set; }

        /// <summary>Checks that the change request holds a value for each mandatory characteristic of the change-request
        /// classes (CUSTOM_CLASS_CHAR_MSTR.IS_MANDATORY 1; values in CUSTOM_CHANGE_REQUEST_CHAR_DETAILS). 1 when all are
        /// given; 0 after naming the missing ones to the user.</summary>
        public int CheckMandatoryCustomProperties()
        {
            const int iCR = (int)Enumerators.Objects.ChangeRequest;
            List<string> lMissing = new List<string>();
            DataTable oValues = ServerSql.Table(oTools, "SELECT * FROM CUSTOM_CHANGE_REQUEST_CHAR_DETAILS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = @p1", iDCRId, iCR);
            foreach (DataRow oRow in ServerSql.Table(oTools, @"SELECT DISTINCT CCM.CHAR_NAME, COT.FIELD_NAME FROM CUSTOM_CHAR_MSTR CCM
                INNER JOIN CUSTOM_CLASS_CHAR_MSTR CCCM ON CCM.CHAR_ID = CCCM.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COTCL ON CCCM.CLASS_ID = COTCL.CLASS_ID
                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COTCL.FIELD_OBJECT_TYPE
                WHERE COTCL.OBJ_TYPE = @p0 AND CCCM.IS_MANDATORY = 1 ORDER BY CCM.CHAR_NAME", iCR).Rows)
            {
                string sField = oRow["FIELD_NAME"].ToString();
                if (oValues.Rows.Count == 0 || !oValues.Columns.Contains(sField) || oValues.Rows[0][sField].ToString().Trim() == "") lMissing.Add(oRow["CHAR_NAME"].ToString());
            }
            if (lMissing.Count == 0) return 1;
            MessageBox.Show("Enter the mandatory properties: " + string.Join(", ", lMissing), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return 0;
        }
    }

    public class frmDCN : StandInForm
    {
        public frmDCN(ref Tools roTools, int viDCNId) : base(roTools, viDCNId) { }

        public int LockEdit { get; set; }
    }

    #endregion Forms
}
