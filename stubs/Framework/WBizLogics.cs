// Replacement of the framework's business-logic gateway (WBizLogics): the access gateway, its enumerations and
// the BOM lookups that GarraVo calls (on the database, through the gateway's session). The gateway's search
// cache keeps one value list per module for the process's life.
using System;
using System.Collections;
using System.Data;

namespace WBizLogics
{
    public class CEnum
    {
        public enum AppLocation { Plugin, Client, WorkArea, WRENCH_CORE, WAInterface, DESKTOP }
        public enum Action { VIEW }
        public enum BOMCategory { MAINREV = 0, EXECUTION = 1 }
        public enum MultipleDocumentAccessMode { AddDocument }
        public enum ReturnCodes { SUCCESS = 1, FAILURE = -1 }
    }

    public static class CAccessGateway
    {
        public enum SearhModule { TreeViewActions }

        /// <summary>Where the business logic runs and with which session; the last call wins.</summary>
        public static CEnum.AppLocation AppLocation { get; private set; }
        public static Shared.Tools Tools { get; private set; }

        public static void Initialise(CEnum.AppLocation eLocation, ref Shared.Tools roTools)
        {
            AppLocation = eLocation;
            Tools = roTools;
        }

        private static readonly System.Collections.Generic.Dictionary<SearhModule, ArrayList> oSearchCache = new System.Collections.Generic.Dictionary<SearhModule, ArrayList>();

        /// <summary>The values saved for the module, newest first; empty when none was saved.</summary>
        public static ArrayList Get_SearchValueFromCache(SearhModule eModule)
        {
            lock (oSearchCache) return oSearchCache.ContainsKey(eModule) ? new ArrayList(oSearchCache[eModule]) : new ArrayList();
        }

        public static void Save_SearchValueToCache(string vsValue, SearhModule eModule)
        {
            lock (oSearchCache)
            {
                if (!oSearchCache.ContainsKey(eModule)) oSearchCache[eModule] = new ArrayList();
                oSearchCache[eModule].Remove(vsValue);
                oSearchCache[eModule].Insert(0, vsValue);
            }
        }
    }

    /// <summary>
    /// BOM lookups on the session the gateway was initialised with (CAccessGateway.Tools): a BOM (BOM_HDR) is
    /// the structure of its parent part (PARENT_PART_ID in PART_MASTER), whose genealogy level is the BOM's.
    /// SUCCESS with the values, FAILURE with the reason when the BOM or its part is not there.
    /// </summary>
    public class CBom
    {
        public CEnum.ReturnCodes GetBOMCategoryGenoKey(int viBOMID, ref int riBOMCategory, ref int riGenoKey, ref string rsErr)
        {
            DataRow oRow = Bom(viBOMID, false, ref rsErr);
            if (oRow == null) return CEnum.ReturnCodes.FAILURE;
            riBOMCategory = Convert.ToInt32(oRow["BOM_CATEGORY_ID"]);
            if (oRow["GENO_KEY"] != DBNull.Value) riGenoKey = Convert.ToInt32(oRow["GENO_KEY"]);
            return CEnum.ReturnCodes.SUCCESS;
        }

        /// <summary>riLinkObjectID: the genealogy key of the BOM's part; FAILURE when the part has none.</summary>
        public CEnum.ReturnCodes GetPartGenokeyByBOM(int viBOMID, ref int riLinkObjectID, ref string rsPartNo, ref string rsErr)
        {
            DataRow oRow = Bom(viBOMID, true, ref rsErr);
            if (oRow == null) return CEnum.ReturnCodes.FAILURE;
            if (oRow["GENO_KEY"] == DBNull.Value) { rsErr = "The part " + oRow["PART_NO"] + " has no genealogy level."; return CEnum.ReturnCodes.FAILURE; }
            riLinkObjectID = Convert.ToInt32(oRow["GENO_KEY"]);
            rsPartNo = oRow["PART_NO"].ToString();
            return CEnum.ReturnCodes.SUCCESS;
        }

        public CEnum.ReturnCodes GetPartDetailsByBOM(int viBOMID, ref int riLinkObjectID, ref int riPartID, ref string rsPartNo, ref string rsErr)
        {
            if (GetPartGenokeyByBOM(viBOMID, ref riLinkObjectID, ref rsPartNo, ref rsErr) != CEnum.ReturnCodes.SUCCESS) return CEnum.ReturnCodes.FAILURE;
            return GetPartIDByBOM(viBOMID, ref riPartID, ref rsPartNo, ref rsErr);
        }

        public CEnum.ReturnCodes GetPartIDByBOM(int viBOMID, ref int riPartID, ref string rsPartNo, ref string rsErr)
        {
            DataRow oRow = Bom(viBOMID, true, ref rsErr);
            if (oRow == null) return CEnum.ReturnCodes.FAILURE;
            riPartID = Convert.ToInt32(oRow["PART_ID"]);
            rsPartNo = oRow["PART_NO"].ToString();
            return CEnum.ReturnCodes.SUCCESS;
        }

        /// <summary>The BOM's row with its part's PART_ID, PART_NO and GENO_KEY; null with the reason when the BOM
        /// (or, with vbPart, its part) does not exist or the lookup fails.</summary>
        private DataRow Bom(int viBOMID, bool vbPart, ref string rsErr)
        {
            try
            {
                DataTable oDt = Shared.ServerSql.Table(CAccessGateway.Tools, @"SELECT B.BOM_CATEGORY_ID, PM.PART_ID, PM.PART_NO, PM.GENO_KEY
                    FROM BOM_HDR B LEFT JOIN PART_MASTER PM ON PM.PART_ID = B.PARENT_PART_ID WHERE B.BOM_ID = @p0", viBOMID);
                if (oDt.Rows.Count == 0) { rsErr = "The BOM " + viBOMID + " does not exist."; return null; }
                if (vbPart && oDt.Rows[0]["PART_ID"] == DBNull.Value) { rsErr = "The part of the BOM " + viBOMID + " does not exist."; return null; }
                return oDt.Rows[0];
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return null;
            }
        }
    }
}
