// Stand-in for the framework's business-logic gateway (WBizLogics): the access gateway, its enumerations and
// the BOM lookups that GarraVo calls.
using System;
using System.Collections;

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

        public static ArrayList Get_SearchValueFromCache(SearhModule eModule) { throw new NotImplementedException(); }

        public static void Save_SearchValueToCache(string vsValue, SearhModule eModule) { throw new NotImplementedException(); }
    }

    public class CBom
    {
        public CEnum.ReturnCodes GetBOMCategoryGenoKey(int viBOMID, ref int riBOMCategory, ref int riGenoKey, ref string rsErr) { throw new NotImplementedException(); }

        public CEnum.ReturnCodes GetPartGenokeyByBOM(int viBOMID, ref int riLinkObjectID, ref string rsPartNo, ref string rsErr) { throw new NotImplementedException(); }

        public CEnum.ReturnCodes GetPartDetailsByBOM(int viBOMID, ref int riLinkObjectID, ref int riPartID, ref string rsPartNo, ref string rsErr) { throw new NotImplementedException(); }

        public CEnum.ReturnCodes GetPartIDByBOM(int viBOMID, ref int riPartID, ref string rsPartNo, ref string rsErr) { throw new NotImplementedException(); }
    }
}
