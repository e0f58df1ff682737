/*
 * Builds the SQL text behind the explorer's object lists and runs it for personal folders.
 * GetObjectTypeSQL is the core: for one object kind it fills separate field, join, where and
 * order-by strings, then lets the current-stage, planning-template, advanced,
 * custom-characteristic and project-security helpers append to them in that fixed order.
 * GetPersonalFolderContents then adds folder membership, the caller's condition, the stored folder
 * rules, the joins those rules need and the selected-items clause, and hands the main query plus a
 * sub-folder query to Shared.Tools.GetData. The custom characteristic metadata is cached in one
 * DataSet field shared by GetCustomCharSQL, AppendAddJoins and FillCustomChar. The include flags
 * and the selected-items clause are instance state set through properties before these calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace GarraVo
{
    /// <summary>
    /// Built around one Shared.Tools instance. The include flags, the selected-items clause and the
    /// custom characteristic cache all live on the instance, so later calls see whatever earlier
    /// calls or callers cached or set.
    /// </summary>
    public class FrameworkTools
    {
        /// <summary>
        /// Exposes the cached custom characteristic metadata. GetCustomCharSQL and AppendAddJoins
        /// query the database only when this set is null or its first table has no rows, so a
        /// caller can preload it or set it to null to force a reload. The cache is not keyed by
        /// object type or genealogy key, so a set already loaded for one call is reused by later
        /// calls whatever kind they ask for.
        /// </summary>
        public DataSet DsCustom
        {
            get { return oDsCustom; }
            set { oDsCustom = value; }
        }

        /// <summary>
        /// Only the value 1 makes GetObjectTypeSQL append the planning template columns and the WSD
        /// join for WBS lists. AppendAddJoins reads the same flag and skips its own WSD join when
        /// it is 1, because the alias would otherwise be defined twice.
        /// </summary>
        public int IncludePlanningTamplate
        {
            get { return iIncludePlanningTamplate; }
            set { iIncludePlanningTamplate = value; }
        }

        /// <summary>
        /// Only the value 1 makes GetObjectTypeSQL append CURRENT_STAGE and CURRENT_USER_NAME
        /// through GetCurrentStageSQL, for the kinds that method handles.
        /// </summary>
        public int IncludeCurrentStage
        {
            get { return iIncludeCurrentStage; }
            set { iIncludeCurrentStage = value; }
        }

        /// <summary>
        /// Raw SQL condition that GetPersonalFolderContents adds last, after the folder rules,
        /// joined with ' and ' when a where clause already exists. Whitespace-only text is ignored.
        /// When no where clause exists, the text is placed straight after the joins and no WHERE
        /// keyword is added in front of it.
        /// </summary>
        public string WhereClauseForSelectedItems
        {
            get { return WhereClauseForSelectedData; }
            set { WhereClauseForSelectedData = value; }
        }

        /// <summary>
        /// Shared helper used by every method for data access, error logging, the login name and
        /// feature switches. A null reference makes each public method fail into its catch block
        /// and return -1.
        /// </summary>
        private Shared.Tools oTools = null;
        private DataSet oDsCustom = null;
        private int iIncludePlanningTamplate = 0;
        private int iIncludeCurrentStage = 0;
        private string WhereClauseForSelectedData = string.Empty;

        /// <summary>
        /// Folder content modes compared against stored integers. GetPersonalFolderContents
        /// compares ShowManual with PERSONAL_FOLDER.VIEW_MODE to make the membership join INNER,
        /// and GetPersonalFolderRules compares ShowRuleBased with
        /// EXPLORER_FOLDER.MANUALY_ADDED_ONLY to skip loading manually added IDs. ShowBoth is never
        /// compared here and behaves like the default in both checks.
        /// </summary>
        public enum ShowPFContentsMode
        {
            ShowBoth = 0,
            ShowManual = 1,
            ShowRuleBased = 2
        }

        /// <summary>
        /// Stores the caller's Shared.Tools reference once; the ref parameter is only read, and
        /// nothing is written back to the caller's variable.
        /// </summary>
        public FrameworkTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Returns 1 after filling the four SQL pieces for eObjectType, or -1 with rsErr set to the
        /// message of the first failing step, which is also logged. sFields always starts with the
        /// '*,' prefix that every query handed to oTools.GetData in this class carries, followed by
        /// SELECT, so callers concatenate sFields + sJoins + sWhere + sOrderBy.
        /// iGenoKey_OR_BOMCategory is a genealogy key for Document, Part and Project (used only
        /// when positive) and a category 0 or 1 for ProductStructure; other kinds ignore it. Kinds
        /// without a case leave all four strings as passed in.
        /// </summary>
        public int GetObjectTypeSQL(Shared.Enumerators.Objects eObjectType, int iGenoKey_OR_BOMCategory, Shared.Enumerators.EnumExplorerView eExplorerView, string ViewColumns, ref string sFields, ref string sJoins, ref string sWhere, ref string sOrderBy, ref string rsErr)
        {
            // Stays -1 unless every step in the try block finishes; only the last statement there
            // sets 1.
            int iReturn = -1;
            int ret = -1;
            // Collects the CHAR_ names requested in ViewColumns as a comma list. It is handed to
            // GetCustomCharSQL so only those custom fields are selected, and when it stays empty
            // for a document column list the custom columns are skipped entirely.
            string customCharFields = string.Empty;

            // The two excluded document brands are cast to int and embedded as plain numbers in
            // the Document where clause further down.
            Shared.Enumerators.Document.DocumentBrand nDocTypeBOM;
            nDocTypeBOM = Shared.Enumerators.Document.DocumentBrand.BOM;

            Shared.Enumerators.Document.DocumentBrand nDocTypeRefDoc;
            nDocTypeRefDoc = Shared.Enumerators.Document.DocumentBrand.REFERENCE_DOC;

            try
            {
                switch (eObjectType)
                {
                    case Shared.Enumerators.Objects.Document:
                        // The five interactive views (Simple, Explorer, Personal, Advanced,
                        // QuickSearch) cap the list at 1500 rows with TOP; other views such as
                        // FullTextSearch or SavedSearch get no cap. For documents only the capped
                        // form uses DISTINCT, so in the uncapped form rows repeated by one-to-many
                        // joins are not collapsed.
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT ";

                        // With an explicit column list only the requested columns are emitted,
                        // each mapped to its source table and alias; with an empty list the long
                        // fixed list below is used. The list is split on commas without trimming
                        // and the switch compares the untrimmed upper-cased piece, so 'DOC_NO,
                        // CREATED_ON' sends ' CREATED_ON' to the default branch, which trims it
                        // and emits the bare name CREATED_ON instead of the date conversion.
                        if (ViewColumns.Length > 0)
                        {
                            string ActOnColumn = string.Empty;
                            string[] columns = ViewColumns.Split(',');
                            for (int i = 0; i < columns.Length; i++)
                            {
                                // Cleared for every column, so a name that maps to nothing, such
                                // as the TRANS_ group or a CHAR_ field, adds no text to sFields.
                                ActOnColumn = string.Empty;
                                switch (columns[i].ToUpper())
                                {
                                    // Every name in this group, ITEM_NO and ITEM_ID included,
                                    // emits WF_RUN_TD.WF_OBJ, the 'Document' or 'Task' label
                                    // produced by the workflow union in the joins. In a custom
                                    // list ITEM_ID and ITEM_NO come from IDOC_ID and DOC_NO, and
                                    // OBJECT, LEVEL_NUMBER, SHORTCUT, OBJECT_KEY, IMAGE_INDEX,
                                    // DETAILS and DOC_VIEW come from the constant tail after the
                                    // loop.
                                    case "ITEM_NO":
                                    case "ITEM_ID":
                                    case "OBJECT":
                                    case "LEVEL_NUMBER":
                                    case "SHORTCUT":
                                    case "OBJECT_KEY":
                                    case "IMAGE_INDEX":
                                    case "DETAILS":
                                    case "DOC_VIEW":
                                    case "ADDED_BY_USER":
                                    case "WF_OBJ":
                                        ActOnColumn = @"WF_RUN_TD.WF_OBJ";
                                        break;
                                    // Emits the current stage ID and that stage's resource logins
                                    // as one sorted comma list: FOR XML PATH('') concatenates
                                    // ',login' values and STUFF(...,1,1,'') removes the first
                                    // comma, so logins b and a give 'a,b'. WFRSS and WF_RUN_TD are
                                    // aliases defined in the Document joins.
                                    case "CURRENT_STAGE_RESOURCES":
                                        ActOnColumn = @" WFRSS.STAGE_ID, STUFF((SELECT (','+ WFRRL.LOGIN_NAME)  FROM WF_RUN_STAGE_RES_LIST WFRRL WHERE WFRRL.STAGE_ID=WFRSS.STAGE_ID AND WFRRL.RUN_ID =  WF_RUN_TD.RUN_ID ORDER BY WFRRL.LOGIN_NAME FOR XML PATH ('')),1,1,'') AS CURRENT_STAGE_RESOURCES ";
                                        break;
                                    case "CURRENT_STAGE":
                                        // WFTD is the stage detail row matching the stage-status
                                        // row (STATUS=0) and the workflow team of the joined run.
                                        ActOnColumn = @"  WFTD.STAGE_NAME CURRENT_STAGE";
                                        break;
                                    case "STAGE_ID":
                                        ActOnColumn = @" WFRSS.STAGE_ID";
                                        break;
                                    case "WF_TEAM_NAME":
                                        // WM is the workflow team master row of the run found
                                        // through WF_RUN_TD.
                                        ActOnColumn = @"WM.WF_TEAM_NAME";
                                        break;
                                    // These transmittal names map to nothing here; the transmittal
                                    // values are exposed under the _CT names produced by the OUTER
                                    // APPLY in the joins.
                                    case "TRANS_REF_NO":
                                    case "TRANS_CREATED_ON":
                                    case "TRANS_RELEASED_ON":
                                    case "TRANSMITTAL_TYPE_CODE":
                                        break;
                                    // Plain DOC_INFO columns. IDOC_ID and DOC_NO are re-aliased to
                                    // ITEM_ID and ITEM_NO, the key and number columns every object
                                    // list in this class exposes; for example DOC_NO becomes '
                                    // DOC_INFO.DOC_NO AS ITEM_NO'.
                                    case "IDOC_ID":
                                    case "DOC_NO":
                                    case "USER_REV_NO_INDEX":
                                    case "USER_REV_SERIES_ID":
                                    case "REV_NO_VALUE":
                                    case "INT_REV_NO":
                                    case "LAST_EDITED_BY":
                                    case "APR_REQ_CODE":
                                    case "OBSOLETE_BY":
                                    case "OBSOLETE_ON":
                                    case "CREATED_BY":
                                    case "ASSOCIATION_STATUS":
                                    case "RELEASED_BY":
                                    case "EXT_AGENCY_TRN_RCPT_DATE":
                                    case "FILE_ID":
                                        if (columns[i].ToUpper().Trim() != "ITEM_NO")
                                            ActOnColumn = " DOC_INFO." + columns[i].ToUpper().Trim();
                                        if (columns[i].ToUpper() == "IDOC_ID")
                                            ActOnColumn += " AS ITEM_ID";
                                        else if (columns[i].ToUpper() == "DOC_NO")
                                            ActOnColumn += " AS ITEM_NO";
                                        break;
                                    // Project columns from ORDER_MASTER, aliased OM and
                                    // left-joined, so documents without a project give NULLs here.
                                    // ORDER_DESCRIPTION and ORDER_NAME both yield the description
                                    // under the alias ORDER_NAME.
                                    case "ORDER_ID":
                                    case "ORDER_NO":
                                        ActOnColumn = " OM." + columns[i].ToUpper().Trim();
                                        break;
                                    case "ORDER_DESCRIPTION":
                                    case "ORDER_NAME":
                                        ActOnColumn = @"OM.ORDER_DESCRIPTION AS ORDER_NAME";
                                        break;
                                    // FILE_INDEX is left-joined, but the Document where clause
                                    // compares FILE_INDEX.DOC_TYPE, and a NULL comparison is never
                                    // true, so documents without a FILE_INDEX row are not listed
                                    // at all.
                                    case "DOC_TYPE":
                                    case "ORIGINAL_F_NAME":
                                    case "VAULT_PATH":
                                    case "SERVER_ID":
                                    case "IS_ENCRYPTED":
                                    case "TN_STATUS":
                                    case "TN_FILE_PATH":
                                        ActOnColumn = " FILE_INDEX." + columns[i].ToUpper().Trim();
                                        break;
                                    // G is the document's own genealogy row; the project's
                                    // genealogy comes from G1 and is emitted as PROJECT_GENEALOGY.
                                    case "GENEALOGY_STRING":
                                    case "GENO_KEY":
                                        ActOnColumn = " G." + columns[i].ToUpper().Trim();
                                        break;
                                    // Correspondence columns from the left-joined
                                    // DOC_CORRESPONDENCE row; documents without one get NULLs.
                                    case "REPLAY_EXPECTED_FROM":
                                    case "TO_BE_REPLIED_BY":
                                    case "MAIL_FROM":
                                    case "MAIL_TO":
                                        ActOnColumn = " DOC_CORRESPONDENCE." + columns[i].ToUpper().Trim();
                                        break;
                                    // The _CT columns come from the OUTER APPLY that takes the
                                    // transmittal with the latest CREATED_ON for the document, so
                                    // each document shows at most one transmittal and no extra
                                    // rows.
                                    case "TRANS_REF_NO_CT":
                                    case "CREATED_ON_CT":
                                    case "RELEASED_ON_CT":
                                    case "TRANS_TYPE_CODE_CT":
                                        ActOnColumn = " TRANSMITTAL_DETIALS." + columns[i].ToUpper().Trim();
                                        break;
                                    // Style 106 turns the date into 'dd mon yyyy' text and
                                    // converting back to DATETIME keeps the column typed as a date
                                    // while dropping the time of day, so 14:30 on a given day
                                    // becomes midnight of that day.
                                    case "CREATED_ON":
                                    case "RELEASED_ON":
                                    case "LAST_EDITED_ON":
                                    case "RECIVE_BACK_ON":
                                    case "EXPECTED_RCPT_DATE":
                                        ActOnColumn = @"CONVERT(DATETIME,CONVERT(VARCHAR,DOC_INFO." + columns[i].ToUpper() + @",106)) AS " + columns[i].ToUpper();
                                        break;
                                    // Same date-only conversion applied to the correspondence
                                    // dates.
                                    case "EXPECTED_REPLY_DATE":
                                    case "EXPECTED_REPLY_RECEIPT_DATE":
                                    case "LETTER_DATE":
                                    case "CORR_ISSUE_DATE":
                                    case "CORR_RECEIPT_DATE":
                                    case "REPLAY_RECEIPT_DATE":
                                        ActOnColumn = @"CONVERT(DATETIME,CONVERT(VARCHAR,DOC_CORRESPONDENCE." + columns[i].ToUpper() + @",106))as " + columns[i].ToUpper();
                                        break;
                                    // These numeric columns are emitted as VARCHAR text under
                                    // their own names, matching the default list.
                                    case "SHEET_NO":
                                    case "VERSION_NO":
                                    case "NO_OF_SHEETS":
                                    case "PERCENTAGE_COMPLETED_DOC":
                                        ActOnColumn = @"CONVERT(VARCHAR, DOC_INFO." + columns[i].ToUpper() + ") AS " + columns[i].ToUpper();
                                        break;
                                    // NULL and empty values both become an empty string, so the
                                    // list never shows NULL for these codes and numbers.
                                    case "CLIENT_REF":
                                    case "CLIENT_DOC_NO":
                                    case "VENDOR_DOC_NO":
                                    case "APP_STAT_CODE":
                                    case "EXT_AGENCY_TRN_NO":
                                    case "INT_APPR_STATUS_CODE":
                                        ActOnColumn = "CASE WHEN ISNULL(DOC_INFO." + columns[i].ToUpper() + @",'')= '' then '' else DOC_INFO." + columns[i].ToUpper() + @" END AS " + columns[i].ToUpper();
                                        break;
                                    case "ITEM_DESCR":
                                        ActOnColumn = @"CASE WHEN ISNULL(DOC_INFO.DOC_DESCRIPTION,'')='' THEN '' ELSE DOC_INFO.DOC_DESCRIPTION END AS ITEM_DESCR";
                                        break;
                                    case "ORDER_SHORT_DESCRIPTION":
                                    case "ORDER_DESC":
                                        ActOnColumn = " CASE WHEN ISNULL(OM.ORDER_SHORT_DESCRIPTION,'')= '' then '' else OM.ORDER_SHORT_DESCRIPTION END AS ORDER_DESC";
                                        break;
                                    // 1 when the document has a positive ASSOCIATION_STATUS,
                                    // referenced documents for its current internal revision (DRD)
                                    // or cross links for that revision (DXREF); 0 when the status
                                    // is zero or missing and neither count exists. DRD and DXREF
                                    // are grouped counts defined in the joins.
                                    case "ATTACHMENTS":
                                        ActOnColumn = @" (CASE WHEN ISNULL(DOC_INFO.ASSOCIATION_STATUS,0) = 0 AND DRD.DOC_COUNT IS NULL AND DXREF.XREF_COUNT IS NULL THEN 0  WHEN ISNULL(DOC_INFO.ASSOCIATION_STATUS,0) > 0 OR DRD.DOC_COUNT > 0	OR DXREF.XREF_COUNT  > 0 THEN 1  ELSE '0' END) as ATTACHMENTS";
                                        break;
                                    case "FILE_ICONS":
                                        // Picks the icon key: '.CHECKOUTICON' when COUT_BY is set;
                                        // otherwise '.UNKNOWN' without a file type, '.FOLDER' when
                                        // FILE_COMPOSITION is 1, else the file type itself. The
                                        // result is upper-cased, so a file type 'docx' gives
                                        // 'DOCX'.
                                        ActOnColumn = "UPPER(CASE ISNULL(FILE_INDEX.COUT_BY,'') WHEN '' THEN (CASE ISNULL(FILE_INDEX.FILE_TYPE,'') WHEN '' THEN '.UNKNOWN' ELSE CASE FILE_COMPOSITION WHEN 1 THEN '.FOLDER' ELSE FILE_TYPE END END) ELSE '.CHECKOUTICON' END) AS FILE_ICONS";
                                        break;
                                    case "REFERRED_DOC_COUNT":
                                        ActOnColumn = @"DRD.DOC_COUNT REFERRED_DOC_COUNT";
                                        break;
                                    case "USER_REV_NO_VALUE":
                                        // Falls back to the internal REV_NO_VALUE when no user
                                        // revision value is stored.
                                        ActOnColumn = @"CASE ISNULL(DOC_INFO.USER_REV_NO_VALUE,'') WHEN '' THEN DOC_INFO.REV_NO_VALUE ELSE DOC_INFO.USER_REV_NO_VALUE END AS USER_REV_NO_VALUE";
                                        break;
                                    case "FILE_TYPE":
                                        ActOnColumn = @"LOWER(FILE_INDEX.FILE_TYPE) AS FILE_TYPE";
                                        break;
                                    case "COUT_STATUS":
                                        // A NULL checkout user reads as 'IN', any other value as
                                        // 'OUT'.
                                        ActOnColumn = @"CASE ISNULL(COUT_BY,'-1') WHEN '-1' THEN 'IN' ELSE 'OUT' END AS COUT_STATUS";
                                        break;
                                    case "COUT_ON":
                                        ActOnColumn = @"CONVERT(DATETIME,CONVERT(VARCHAR,COUT_ON,106))AS COUT_ON";
                                        break;
                                    case "PROJECT_GENEALOGY":
                                        ActOnColumn = @"G1.GENEALOGY_STRING AS PROJECT_GENEALOGY";
                                        break;
                                    // DSM comes from an INNER JOIN to DOC_STATUS_MSTR, so
                                    // documents whose DOC_STATUS has no master row never appear in
                                    // the list.
                                    case "DOC_STATUS":
                                        ActOnColumn = @"DSM.DOC_STATUS_DESC AS DOC_STATUS";
                                        break;
                                    case "STATUS_DESC":
                                        // Uses the project's own lifecycle description for the
                                        // document's LCS_CODE when one exists, otherwise shows the
                                        // raw code.
                                        ActOnColumn = "CASE WHEN ISNULL(ORDER_LCS.STATUS_DESC,'')= '' then DOC_INFO.LCS_CODE else ORDER_LCS.STATUS_DESC END AS STATUS_DESC";
                                        break;
                                    case "SHEET_SIZE":
                                        ActOnColumn = @"DOC_SIZE_MSTR.SHT_DESC AS SHEET_SIZE";
                                        break;
                                    case "SHEET_SIZE_VAL":
                                        ActOnColumn = @"DOC_INFO.SHEET_SIZE SHEET_SIZE_VAL";
                                        break;
                                    case "IS_PUBLISHED":
                                        ActOnColumn = "case when isnull(DOC_INFO.IS_PUBLISHED,0)=0 then 'No' else 'Yes' end as IS_PUBLISHED";
                                        break;
                                    case "DESCRIPTION":
                                        // The project-specific approval status description wins;
                                        // the global APPROV_STAT_MSTR description is the fallback.
                                        ActOnColumn = "CASE WHEN ISNULL(ORDER_APP_STATUS_CODES.DESCRIPTION,'')=  '' THEN APPROV_STAT_MSTR.DESCRIPTION ELSE ORDER_APP_STATUS_CODES.DESCRIPTION END DESCRIPTION";
                                        break;
                                    case "CLIENT_CODE":
                                        // Documents without a project (no OM row, so ISNULL yields
                                        // -2) take the client code from DM, matched on genealogy
                                        // key and approval code; documents with a project take it
                                        // from the project's approval status codes. Either way an
                                        // empty or missing code becomes ''.
                                        ActOnColumn = "CASE WHEN ISNULL(OM.ORDER_ID,-2)=-2 THEN CASE WHEN ISNULL(DM.CLIENT_CODE,'')='' THEN '' ELSE  DM.CLIENT_CODE END ELSE CASE WHEN ISNULL(ORDER_APP_STATUS_CODES.CLIENT_CODE,'')='' THEN '' ELSE  ORDER_APP_STATUS_CODES.CLIENT_CODE END END AS CLIENT_CODE";
                                        break;
                                    case "DOC_BRAND":
                                        // MAIL_DIRECTION 0 reads 'Incoming' and 1 'Outgoing'; NULL
                                        // is replaced by 2, which like any other value passes
                                        // neither check and yields NULL.
                                        ActOnColumn = "CASE WHEN isnull(DOC_CORRESPONDENCE.MAIL_DIRECTION,2)=0 THEN 'Incoming' ELSE (CASE WHEN isnull(DOC_CORRESPONDENCE.MAIL_DIRECTION,2)=1 then  'Outgoing' end) END as DOC_BRAND";
                                        break;
                                    case "REPLY_REQUIRED":
                                        ActOnColumn = "case when isnull(DOC_CORRESPONDENCE.REPLY_REQUIRED,0)=0 then 'No' else 'Yes' end as REPLY_REQUIRED";
                                        break;
                                    case "SYSTEM_CODE_DESCRIPTION":
                                        // TEMP_TABLE, defined at the end of the joins, gives the
                                        // system code and part group description of the task the
                                        // document is linked to through WBS_OBJECTS.
                                        ActOnColumn = "TEMP_TABLE.GROUP_CODE AS SYSTEM_CODE_DESCRIPTION";
                                        break;
                                    case "SYSTEM_DESCRIPTION":
                                        ActOnColumn = "TEMP_TABLE.DESCRIPTION AS SYSTEM_DESCRIPTION";
                                        break;
                                    default:
                                        // Unlisted names: CHAR_ names are custom characteristic
                                        // fields and are collected for GetCustomCharSQL instead of
                                        // being selected here; any other name is emitted as the
                                        // bare trimmed upper-case column, which must resolve to
                                        // exactly one of the joined tables or the query fails.
                                        if (columns[i].ToUpper().Trim().StartsWith("CHAR_"))
                                        {
                                            if (customCharFields.Length > 0)
                                                customCharFields = customCharFields + "," + columns[i].ToUpper().Trim();
                                            else
                                                customCharFields = columns[i].ToUpper().Trim();
                                        }
                                        else
                                            ActOnColumn = columns[i].ToUpper().Trim();
                                        break;
                                }
                                // Only non-blank mappings are added, each followed by a comma.
                                // Example: 'DOC_NO,CREATED_ON,CHAR_7' adds ' DOC_INFO.DOC_NO AS
                                // ITEM_NO,' and the CREATED_ON date conversion with its comma,
                                // then the tail, while customCharFields becomes 'CHAR_7'.
                                if (ActOnColumn.Trim().Length > 0)
                                    sFields = sFields + ActOnColumn + ",";
                            }
                            // Constant tail supplying the columns every document row carries; it
                            // also absorbs the trailing comma left by the loop, so the column list
                            // stays valid even when every requested column mapped to nothing.
                            sFields = sFields + "0 AS OBJECT ,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,-999 AS OBJECT_KEY,1 AS IMAGE_INDEX, '' AS DETAILS, '' AS DOC_VIEW ";
                        }
                        else
                        {
                            // Default document column list used when no columns are requested. It
                            // holds the same expressions as the per-column mapping plus extra
                            // columns such as XREF_COUNT, the COUT_ columns and INTR_STAT_DESC,
                            // which falls back from the project's internal status description to
                            // INT_STAT_MSTR.
                            sFields = sFields + @" DOC_INFO.IDOC_ID AS ITEM_ID,  (CASE  WHEN ISNULL(DOC_INFO.ASSOCIATION_STATUS,0) = 0 AND DRD.DOC_COUNT IS NULL	AND DXREF.XREF_COUNT  IS NULL THEN 0  WHEN ISNULL(DOC_INFO.ASSOCIATION_STATUS,0) > 0 OR DRD.DOC_COUNT > 0		OR DXREF.XREF_COUNT  > 0	  THEN 1  ELSE '0' END)as ATTACHMENTS, UPPER(CASE ISNULL(FILE_INDEX.COUT_BY,'') WHEN '' THEN (CASE ISNULL(FILE_INDEX.FILE_TYPE,'') WHEN '' THEN '.UNKNOWN' ELSE CASE FILE_COMPOSITION WHEN 1 THEN '.FOLDER' ELSE FILE_TYPE END END) ELSE '.CHECKOUTICON' END) AS FILE_ICONS, DRD.DOC_COUNT REFERRED_DOC_COUNT ,XREF_COUNT ,  DOC_INFO.DOC_NO AS ITEM_NO,OM.ORDER_ID,DOC_INFO.USER_REV_NO_INDEX,DOC_INFO.USER_REV_SERIES_ID,  CASE WHEN ISNULL(DOC_INFO.DOC_DESCRIPTION,'')='' THEN '' ELSE DOC_INFO.DOC_DESCRIPTION END AS ITEM_DESCR, 0 AS OBJECT ,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,-999 AS OBJECT_KEY,1 AS IMAGE_INDEX, DOC_INFO.REV_NO_VALUE,DOC_INFO.INT_REV_NO,FILE_INDEX.DOC_TYPE,CASE ISNULL(DOC_INFO.USER_REV_NO_VALUE,'') WHEN '' THEN DOC_INFO.REV_NO_VALUE ELSE DOC_INFO.USER_REV_NO_VALUE END AS USER_REV_NO_VALUE,CONVERT(VARCHAR,DOC_INFO.SHEET_NO)SHEET_NO,FILE_INDEX.ORIGINAL_F_NAME,  LOWER(FILE_INDEX.FILE_TYPE) AS FILE_TYPE,CASE WHEN  ISNULL(DOC_INFO.CLIENT_DOC_NO,'')= '' then '' else DOC_INFO.CLIENT_DOC_NO END AS CLIENT_DOC_NO,  CASE WHEN  ISNULL(DOC_INFO.VENDOR_DOC_NO,'')= '' then '' else DOC_INFO.VENDOR_DOC_NO END AS VENDOR_DOC_NO,CASE WHEN ISNULL(DOC_INFO.CLIENT_REF,'')='' THEN '' ELSE DOC_INFO.CLIENT_REF END AS CLIENT_REF,   CASE ISNULL(COUT_BY,'-1') WHEN '-1' THEN 'IN' ELSE 'OUT' END AS COUT_STATUS,COUT_BY,CONVERT(DATETIME,CONVERT(VARCHAR,COUT_ON,106))AS COUT_ON, COUT_MCID,COUT_PATH,G.GENEALOGY_STRING,G.GENO_KEY,G1.GENEALOGY_STRING AS PROJECT_GENEALOGY ,OM.ORDER_NO, DSM.DOC_STATUS_DESC AS DOC_STATUS, DOC_INFO.LAST_EDITED_BY,DOC_INFO.APR_REQ_CODE, DOC_INFO.OBSOLETE_BY, DOC_INFO.OBSOLETE_ON, CONVERT(DATETIME,CONVERT(VARCHAR,DOC_INFO.LAST_EDITED_ON,106)) AS LAST_EDITED_ON,DOC_INFO.CREATED_BY,DOC_INFO.ASSOCIATION_STATUS, CONVERT(DATETIME,CONVERT(VARCHAR,DOC_INFO.CREATED_ON,106)) AS CREATED_ON,DOC_INFO.RELEASED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_INFO.RELEASED_ON,106))AS RELEASED_ON,  CASE WHEN  ISNULL(ORDER_LCS.STATUS_DESC,'')= '' then DOC_INFO.LCS_CODE else ORDER_LCS.STATUS_DESC END AS STATUS_DESC,CONVERT(VARCHAR,DOC_INFO.VERSION_NO) AS VERSION_NO,OM.ORDER_DESCRIPTION AS ORDER_NAME,CASE WHEN ISNULL(OM.ORDER_SHORT_DESCRIPTION,'')= '' then '' else OM.ORDER_SHORT_DESCRIPTION END AS ORDER_DESC,CONVERT(VARCHAR,DOC_INFO.NO_OF_SHEETS)AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_SIZE ,DOC_INFO.SHEET_SIZE SHEET_SIZE_VAL,CONVERT(VARCHAR, DOC_INFO.PERCENTAGE_COMPLETED_DOC) AS PERCENTAGE_COMPLETED_DOC,CASE WHEN  ISNULL(DOC_INFO.INT_APPR_STATUS_CODE,'')= '' then '' else DOC_INFO.INT_APPR_STATUS_CODE END AS INT_APPR_STATUS_CODE, ISNULL(ORDER_INT_STATUS_CODES.INT_STATUS_DESC,INT_STAT_MSTR.INTR_STAT_DESC) AS INTR_STAT_DESC , CASE WHEN  ISNULL(DOC_INFO.EXT_AGENCY_TRN_NO,'')= '' then '' else DOC_INFO.EXT_AGENCY_TRN_NO END AS EXT_AGENCY_TRN_NO,  DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_INFO.EXPECTED_RCPT_DATE,106))AS EXPECTED_RCPT_DATE,case when isnull(DOC_INFO.IS_PUBLISHED,0)=0 then 'No' else 'Yes' end as IS_PUBLISHED, CONVERT(DATETIME,CONVERT(VARCHAR,DOC_INFO.RECIVE_BACK_ON,106))AS RECIVE_BACK_ON,CASE WHEN  ISNULL(DOC_INFO.APP_STAT_CODE,'')= '' then '' else DOC_INFO.APP_STAT_CODE END AS APP_STAT_CODE,CASE WHEN ISNULL(ORDER_APP_STATUS_CODES.DESCRIPTION,'')=  '' THEN APPROV_STAT_MSTR.DESCRIPTION ELSE ORDER_APP_STATUS_CODES.DESCRIPTION END DESCRIPTION ,CASE WHEN ISNULL(OM.ORDER_ID,-2)=-2 THEN CASE WHEN ISNULL(DM.CLIENT_CODE,'')='' THEN '' ELSE  DM.CLIENT_CODE END ELSE CASE WHEN ISNULL(ORDER_APP_STATUS_CODES.CLIENT_CODE,'')='' THEN '' ELSE  ORDER_APP_STATUS_CODES.CLIENT_CODE END END AS CLIENT_CODE, CASE WHEN isnull(DOC_CORRESPONDENCE.MAIL_DIRECTION,2)=0 THEN 'Incoming' ELSE (CASE WHEN isnull(DOC_CORRESPONDENCE.MAIL_DIRECTION,2)=1 then  'Outgoing' end) END as DOC_BRAND,case when isnull(DOC_CORRESPONDENCE.REPLY_REQUIRED,0)=0 then 'No' else 'Yes' end as REPLY_REQUIRED,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_CORRESPONDENCE.EXPECTED_REPLY_DATE ,106))as EXPECTED_REPLY_DATE ,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_CORRESPONDENCE.EXPECTED_REPLY_RECEIPT_DATE ,106))AS EXPECTED_REPLY_RECEIPT_DATE ,DOC_CORRESPONDENCE.REPLAY_EXPECTED_FROM,DOC_CORRESPONDENCE.TO_BE_REPLIED_BY,DOC_CORRESPONDENCE.MAIL_FROM,DOC_CORRESPONDENCE.MAIL_TO,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_CORRESPONDENCE.LETTER_DATE,106))as LETTER_DATE,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_CORRESPONDENCE.CORR_ISSUE_DATE,106))as CORR_ISSUE_DATE,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_CORRESPONDENCE.CORR_RECEIPT_DATE,106))as CORR_RECEIPT_DATE,CONVERT(DATETIME,CONVERT(VARCHAR,DOC_CORRESPONDENCE.REPLAY_RECEIPT_DATE,106))as REPLAY_RECEIPT_DATE,  TEMP_TABLE.GROUP_CODE AS SYSTEM_CODE_DESCRIPTION, TEMP_TABLE.DESCRIPTION AS SYSTEM_DESCRIPTION,  FILE_INDEX.VAULT_PATH,FILE_INDEX.SERVER_ID,FILE_INDEX.IS_ENCRYPTED,FILE_INDEX.TN_STATUS,FILE_INDEX.TN_FILE_PATH, DOC_INFO.FILE_ID,'' AS DETAILS, '' AS DOC_VIEW  ,TRANSMITTAL_DETIALS.TRANS_REF_NO_CT,TRANSMITTAL_DETIALS.CREATED_ON_CT,TRANSMITTAL_DETIALS.RELEASED_ON_CT,TRANSMITTAL_DETIALS.TRANS_TYPE_CODE_CT, WFRSS.STAGE_ID, STUFF((SELECT (','+ WFRRL.LOGIN_NAME)  FROM WF_RUN_STAGE_RES_LIST WFRRL WHERE WFRRL.STAGE_ID=WFRSS.STAGE_ID AND WFRRL.RUN_ID =  WF_RUN_TD.RUN_ID ORDER BY WFRRL.LOGIN_NAME FOR XML PATH ('')),1,1,'') AS CURRENT_STAGE_RESOURCES,WFTD.STAGE_NAME CURRENT_STAGE,WM.WF_TEAM_NAME,WF_RUN_TD.WF_OBJ";
                        }

                        // Document joins. The OUTER APPLY keeps only the newest transmittal per
                        // document; WF_RUN_TD unions workflow runs on the document itself ('DOC')
                        // with runs on tasks linked to it through WBS_OBJECTS ('TSK'); WFRSS keeps
                        // stage-status rows with STATUS=0. DRD and DXREF count referenced
                        // documents and cross links per document and internal revision. Every
                        // alias used in the field lists must be defined here, and the helpers
                        // appended later rely on DOC_INFO, OM, WF_RUN_TD and WFRSS.
                        sJoins = @" FROM DOC_INFO LEFT JOIN ORDER_MASTER OM ON DOC_INFO.ORDER_ID=OM.ORDER_ID  INNER JOIN DOC_STATUS_MSTR DSM ON DOC_INFO.DOC_STATUS = DSM.DOC_STATUS_ID  OUTER APPLY (SELECT TOP 1 TM.TRANS_REF_NO AS TRANS_REF_NO_CT, CONVERT(DATETIME,CONVERT(VARCHAR,TM.CREATED_ON,106))  AS CREATED_ON_CT,  CONVERT(DATETIME,CONVERT(VARCHAR,TM.RELEASED_ON,106)) AS RELEASED_ON_CT, TM.TRANS_TYPE_CODE AS TRANS_TYPE_CODE_CT  FROM TRANS_DOC_DET TDD LEFT OUTER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID=TDD.TRANS_ID  WHERE TDD.IDOC_ID = DOC_INFO.IDOC_ID  ORDER BY TM.CREATED_ON DESC ) AS TRANSMITTAL_DETIALS     left JOIN  (  SELECT R_1.OBJECT_ID IDOC_ID, R_1.OBJECT_ID,R_1.OBJECT_TYPE,R_1.WF_TEAM_ID,R_1.RUN_ID,R_1.STATUS,'Document' as WF_OBJ  FROM WF_RUN R_1    INNER JOIN DOC_INFO DI ON DI.IDOC_ID=R_1.OBJECT_ID    where R_1.OBJECT_TYPE=N'DOC'    UNION    SELECT WO.OBJECT_ID IDOC_ID, R_1.OBJECT_ID,R_1.OBJECT_TYPE,R_1.WF_TEAM_ID,R_1.RUN_ID,R_1.STATUS,'Task'  as WF_OBJ   FROM   WF_RUN R_1    INNER JOIN WBS_OBJECTS WO ON WO.TASK_ID=R_1.OBJECT_ID AND WO.LINK_TYPE=0 AND WO.OBJECT_TYPE=0   INNER JOIN DOC_INFO DI ON DI.IDOC_ID=WO.OBJECT_ID    where R_1.OBJECT_TYPE=N'TSK' ) WF_RUN_TD ON WF_RUN_TD.IDOC_ID=DOC_INFO.IDOC_ID  LEFT JOIN WF_RUN_STAGE_STATUS WFRSS ON WF_RUN_TD.RUN_ID=WFRSS.RUN_ID AND WFRSS.STATUS=0  LEFT JOIN WF_TEAM_STAGE_DET WFTD ON WFTD.STAGE_ID=WFRSS.STAGE_ID AND  WFTD.WF_TEAM_ID=WF_RUN_TD.WF_TEAM_ID   LEFT JOIN WF_TEAM_MST WM ON  WM.WF_TEAM_ID=WF_RUN_TD.WF_TEAM_ID   LEFT JOIN GENEALOGY G ON DOC_INFO.GENO_KEY=G.GENO_KEY  LEFT JOIN GENEALOGY G1 ON OM.GENO_KEY=G1.GENO_KEY  LEFT JOIN FILE_INDEX ON DOC_INFO.FILE_ID = FILE_INDEX.FILE_ID  LEFT OUTER JOIN INT_STAT_MSTR on DOC_INFO.INT_APPR_STATUS_CODE=INT_STAT_MSTR.INTR_STAT_CODE  LEFT OUTER JOIN ORDER_INT_STATUS_CODES ON ORDER_INT_STATUS_CODES.ORDER_ID=DOC_INFO.ORDER_ID AND ORDER_INT_STATUS_CODES.INT_STATUS_CODE=DOC_INFO.INT_APPR_STATUS_CODE LEFT OUTER JOIN DOC_CORRESPONDENCE ON DOC_INFO.IDOC_ID = DOC_CORRESPONDENCE.IDOC_ID LEFT OUTER JOIN USER_MSTR ON USER_MSTR.LOGIN_NAME = DOC_CORRESPONDENCE.REPLY_RECEIVED_BY LEFT OUTER JOIN ORDER_LCS ON ORDER_LCS.ORDER_ID=OM.ORDER_ID AND  DOC_INFO.LCS_CODE= ORDER_LCS.STATUS_CODE LEFT OUTER JOIN ORDER_APP_STATUS_CODES ON  DOC_INFO.APP_STAT_CODE = ORDER_APP_STATUS_CODES.APP_STAT_CODE and DOC_INFO.ORDER_ID = ORDER_APP_STATUS_CODES.ORDER_ID LEFT OUTER JOIN  DP_LEVEL_DOC_APPR_MAP DM ON DOC_INFO.GENO_KEY = DM.GENO_KEY and DM.APP_STAT_CODE = DOC_INFO.APP_STAT_CODE LEFT OUTER JOIN DOC_SIZE_MSTR ON SHT_SIZE=DOC_INFO.SHEET_SIZE  LEFT OUTER JOIN APPROV_STAT_MSTR ON DOC_INFO.APP_STAT_CODE=APPROV_STAT_MSTR.APP_STAT_CODE  LEFT OUTER JOIN (SELECT COUNT(IDOC_ID) AS DOC_COUNT,IDOC_ID,DOC_INT_REV_NO FROM DOC_REF_DOC GROUP BY IDOC_ID,DOC_INT_REV_NO) AS DRD ON DRD.IDOC_ID=DOC_INFO.IDOC_ID AND DRD.DOC_INT_REV_NO = DOC_INFO.INT_REV_NO LEFT OUTER JOIN (SELECT COUNT(IDOC_ID) AS XREF_COUNT ,IDOC_ID,INT_REV_NO from DOC_INFO_LINKS  GROUP BY IDOC_ID,INT_REV_NO) AS DXREF ON DXREF.IDOC_ID=DOC_INFO.IDOC_ID  AND DXREF.INT_REV_NO =DOC_INFO.INT_REV_NO   left JOIN(SELECT  OBJECT_ID ,ORDER_SYSTEM.SYSTEM_CODE AS GROUP_CODE,PART_GROUP_MSTR.GROUP_DESC  DESCRIPTION FROM   WBS_OBJECTS INNER JOIN  WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID  INNER JOIN ORDER_SYSTEM  ON WBS_DETAILS.SYSTEM_ID =  ORDER_SYSTEM.ORD_SYS_ID  inner join PART_GROUP_MSTR on PART_GROUP_MSTR.GROUP_CODE = ORDER_SYSTEM.SYSTEM_CODE  WHERE WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0 AND WBS_DETAILS.SYSTEM_ID IS NOT NULL  ) AS TEMP_TABLE ON TEMP_TABLE.OBJECT_ID=DOC_INFO.IDOC_ID ";

                        // The Document where clause is always assigned here, replacing whatever
                        // the caller passed in. GetProjectSecuritySQL depends on it being
                        // non-empty, because its Document text begins with AND.
                        sWhere = " WHERE FILE_INDEX.DOC_TYPE <> " + (int)nDocTypeBOM + " and  FILE_INDEX.DOC_TYPE <> " + (int)nDocTypeRefDoc;

                        // Only a positive key filters by genealogy; 0, or the -1 passed by
                        // GetPersonalFolderContents, lists documents from every genealogy.
                        if (iGenoKey_OR_BOMCategory > 0)
                        {
                            sWhere = sWhere + " AND DOC_INFO.GENO_KEY = " + iGenoKey_OR_BOMCategory;
                        }
                        // Only documents whose IS_DEPENDENT flag is 0 are listed.
                        sWhere = sWhere + " AND DOC_INFO.IS_DEPENDENT=0";
                        sOrderBy = " ORDER BY CREATED_ON DESC";
                        break;
                    case Shared.Enumerators.Objects.Part:
                        // Unlike documents, the part list uses DISTINCT in both the capped and the
                        // uncapped form.
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT DISTINCT ";
                        // PART_STATUS and the Yes/No flags compare stored codes with '0' and '1'.
                        // LINK_REFER and IMAGE_INDEX test the joined PD row, so a part with a
                        // linked document gets image index 26 instead of 3; LINK_DOC and REFER_DOC
                        // count PART_DOCUMENTS rows with LINK_TYPE 0 and 1. Because PD is joined
                        // once per linked document, DISTINCT folds those identical rows back to
                        // one per part. ERP_STATUS codes 0 to 2 get a text and anything else reads
                        // 'Data Error'.
                        sFields = sFields + @" PART_MASTER.PART_ID AS ITEM_ID, PART_NO AS ITEM_NO,  PART_DESC AS ITEM_DESCR, 2 AS OBJECT ,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,-999 AS OBJECT_KEY,'' as  COUT_STATUS,CONVERT(DATETIME,ISNULL(PART_MASTER.LAST_EDITED_ON,PART_MASTER.CREATED_ON),106) AS LAST_EDITED_ON,  PART_LONG_DESC,PLM.PLANT_DESC,GENEALOGY_STRING,EXTERNAL_REV_NO,UOM_MSTR.UOM,SOURCE_MASTER.SOURCE_NAME,PART_TYPE_MASTER.PART_TYPE_CODE,  (SELECT CASE PART_MASTER.PART_STATUS WHEN '0' THEN 'WORK IN PROGRESS' WHEN '1' THEN  'Approved' WHEN '2' THEN  'Released' WHEN '3' THEN  'Obsoleted' ELSE 'WIP' END) AS PART_STATUS,  CASE WHEN  ISNULL(OLD_PART_NO,'')= '' then '' else OLD_PART_NO END AS OLD_PART_NO,CONVERT(DATETIME,CONVERT(VARCHAR,PART_MASTER.END_OF_LIFE,106)) as END_OF_LIFE,CLBTR_PART_NO,MANUFACTURER_PART_NO,COST,SHAPE_DESC, SHAPE_CODE,(SELECT CASE PART_MASTER.IS_UNDER_REV WHEN '1' THEN 'Yes' ELSE 'No' END) AS IS_UNDER_REV,  (SELECT CASE PART_MASTER.IS_DESIGN_DRIVEN WHEN '1' THEN 'Yes' ELSE 'No' END) AS IS_DESIGN_DRIVEN,  (SELECT CASE PART_MASTER.IS_CONFIGURABLE WHEN '1' THEN 'Yes' ELSE 'No' END) AS IS_CONFIGURABLE,  (SELECT CASE PART_MASTER.IS_APPROVAL_REQD WHEN '1' THEN 'Yes' ELSE 'No' END) AS IS_APPROVAL_REQD,  (SELECT CASE PART_MASTER.IS_CIR_REF_REQD WHEN '1' THEN 'Yes' ELSE 'No' END) AS IS_CIR_REF_REQD,  (SELECT CASE PART_MASTER.IS_ASSEMBLY WHEN '1' THEN 'Yes' ELSE 'No' END) AS IS_ASSEMBLY,  (SELECT CASE PART_MASTER.IS_WF_REQD WHEN '1' THEN 'Yes' ELSE 'No' END) AS IS_WF_REQD,  PART_MASTER.CREATED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,PART_MASTER.CREATED_ON,106))as CREATED_ON, PART_MASTER.LAST_EDITED_BY, PART_MASTER.APPROVED_BY, CONVERT(DATETIME,CONVERT(VARCHAR,PART_MASTER.APPROVED_ON,106))as APPROVED_ON , PART_MASTER.REJECTED_BY, CONVERT(DATETIME,CONVERT(VARCHAR,PART_MASTER.REJECTED_ON,106))as REJECTED_ON,  PART_MASTER.RELEASED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,PART_MASTER.RELEASED_ON,106))as RELEASED_ON , PART_MASTER.REVISED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,PART_MASTER.REVISED_ON,106))as REVISED_ON, PART_MASTER.OBSOLETED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,PART_MASTER.OBSOLETED_ON,106))as OBSOLETED_ON  ,CASE WHEN(SELECT TOP 1 PD.IDOC_ID)>0 THEN 1 ELSE 0 END AS LINK_REFER, CASE WHEN(SELECT COUNT( PD_LINK.IDOC_ID) FROM PART_DOCUMENTS PD_LINK  WHERE PD_LINK.LINK_TYPE=0  AND PD_LINK.PART_ID =PD.PART_ID )>0  THEN 1 ELSE 0 END AS LINK_DOC ,  CASE WHEN (SELECT COUNT( PD_REFER.IDOC_ID) FROM PART_DOCUMENTS PD_REFER  WHERE PD_REFER.LINK_TYPE=1 AND PD_REFER.PART_ID =PD.PART_ID)>0  THEN 1 ELSE 0 END AS REFER_DOC, CASE WHEN(SELECT TOP 1 PD.IDOC_ID)>0 THEN 26 ELSE 3 END AS IMAGE_INDEX  ,PART_MASTER.ERP_STATUS, CASE PART_MASTER.ERP_STATUS WHEN 0 then 'Created in Wrench' when 1 then 'Available in Wrench and ERP' when 2 then 'Available in Interface Tables' else 'Data Error' END AS ERP_STATUS_DESC ";
                        // PLANT_OBJECTS is matched on OPERATION_TYPE 0 and the Part enum value, so
                        // only plant links recorded for parts are joined; a part in several such
                        // plants appears once per plant.
                        sJoins = @" FROM PART_MASTER LEFT OUTER JOIN SHAPE_MASTER  ON SHAPE_MASTER.SHAPE_ID=PART_MASTER.SHAPE_ID  LEFT OUTER JOIN SOURCE_MASTER  ON SOURCE_MASTER.SOURCE_ID=PART_MASTER.SOURCE_ID LEFT OUTER JOIN REV_SERIES_DTL_MSTR   ON REV_SERIES_DTL_MSTR.REV_SERIES_ID=PART_MASTER.REV_SERIES_ID and REV_SERIES_DTL_MSTR.INTERNAL_REV_NO=PART_MASTER.INT_REV_NO_INDEX  LEFT OUTER JOIN PART_TYPE_MASTER  ON PART_TYPE_MASTER.PART_TYPE_ID=PART_MASTER.PART_TYPE_ID  LEFT OUTER JOIN UOM_MSTR  ON UOM_MSTR.UOM_CODE=PART_MASTER.UOM_CODE  LEFT OUTER JOIN REV_SERIES_HDR_MST  ON REV_SERIES_HDR_MST.REV_SERIES_ID=PART_MASTER.REV_SERIES_ID  LEFT OUTER JOIN GENEALOGY ON PART_MASTER.GENO_KEY = GENEALOGY.GENO_KEY  LEFT OUTER JOIN PLANT_OBJECTS PO ON PART_MASTER.PART_ID=PO.OBJECT_ID AND PO.OPERATION_TYPE= 0 AND PO.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Part + " LEFT OUTER JOIN PLANT_MASTER PLM ON PO.PLANT_ID=PLM.PLANT_ID  LEFT OUTER JOIN PART_DOCUMENTS PD ON PART_MASTER.PART_ID=PD.PART_ID   LEFT OUTER JOIN DOC_INFO DI ON DI.IDOC_ID=PD.IDOC_ID ";

                        // Unlike the Document case, sWhere is assigned only when a positive key is
                        // given; otherwise the caller's sWhere is kept unchanged.
                        if (iGenoKey_OR_BOMCategory > 0)
                        {
                            sWhere = @" WHERE PART_MASTER.GENO_KEY= " + iGenoKey_OR_BOMCategory;
                        }

                        sOrderBy = @" ORDER BY PART_MASTER.PART_ID DESC ";
                        break;
                    case Shared.Enumerators.Objects.WBS:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT DISTINCT ";
                        // WBS tasks (WD) under their header (WH). IS_DOCUMENTTASK is recomputed: 3
                        // for a task with IS_DOCUMENTTASK 0 that has WBS_OBJECTS links, 2 for a
                        // document task with links, otherwise the stored value, so a document task
                        // without links keeps 1. ORIGIN_NAME looks ORGIN_NAME_CODE up in the
                        // customer, vendor, discipline or other-unit master chosen by
                        // DOC_ORGIN_CODE, and TASK_STATUS turns status codes 0 to 4 into text.
                        sFields = sFields + @" WD.TASK_ID AS ITEM_ID, WD.TASK_NAME AS ITEM_NO,  OM.ORDER_NO AS ITEM_DESCR, 1 AS OBJECT ,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,  -999 AS OBJECT_KEY, '' AS  COUT_STATUS ,CONVERT(DATETIME,WD.LAST_EDITED_ON,106) AS LAST_EDITED_ON,OM.ORDER_ID,  OM.ORDER_DESCRIPTION AS ORDER_DESC,WD.STATUS,WD.WF_TEAM_ID,WD.IS_SUMMARY ,WD.TASK_LEVEL, CASE WHEN (((SELECT COUNT(*) FROM WBS_OBJECTS WHERE WBS_OBJECTS.TASK_ID = WD.TASK_ID) > 0 ) AND WD.IS_DOCUMENTTASK = 0 ) THEN 3 ELSE(CASE WHEN (((SELECT COUNT(*) FROM WBS_OBJECTS WHERE WBS_OBJECTS.TASK_ID = WD.TASK_ID) > 0 ) AND WD.IS_DOCUMENTTASK = 1 ) THEN 2 ELSE WD.IS_DOCUMENTTASK END)END AS IS_DOCUMENTTASK, WD.TASK_CODE,OM.ORDER_NO AS WBS_REF_NO,OM.ORDER_DESCRIPTION AS WBS_NAME,WH.WBS_ID,WH.STATUS WBS_STATUS,  WD.FORECAST_START_DATE,WD.FORECAST_FINISH_DATE,WD.PERCENT_COMPLETED,WD.WORK_PERCENT,WD.PLANNED_PERCENT, WD.ACT_START_DATE,WD.ACT_FINISH_DATE,G2.GENEALOGY_STRING AS TASK_GENEALOGY,G2.GENO_KEY,  OAC.AREA_DESCRIPTION,WD.TASK_REVNO,WD.DOC_NO, WD.SHEET_NO,G3.GENEALOGY_STRING AS DOC_GENEALOGY,  WD.VENDOR_DOC_NO,WD.CLIENT_DOC_NO,WD.BUDGETED_DURATION,G4.GENEALOGY_STRING AS PART_GENEALOGY,  PGM.GROUP_DESC,CASE WD.DOC_ORGIN_CODE WHEN 0 THEN 'Customer' WHEN 1 THEN 'Vendor'  WHEN 3 THEN 'Internal' WHEN 2 THEN 'Other Unit' END AS ORIGIN_TYPE,  CASE WD.DOC_ORGIN_CODE WHEN 0 THEN  (SELECT  NAME FROM  CUSTOMER_MSTR WHERE CUSTOMER_CODE = WD.ORGIN_NAME_CODE)  WHEN 1 THEN (SELECT VENDOR_NAME FROM VENDOR_HDR_MST  WHERE VENDOR_CODE = WD.ORGIN_NAME_CODE)  WHEN 3 THEN (SELECT DISPLN_NAME FROM DISCIPLINE_MSTR WHERE DISPLN_CODE = WD.ORGIN_NAME_CODE)  WHEN 2 THEN (SELECT OTHER_UNIT_NAME FROM OTHUNIT_HDR_MSTR WHERE OTHER_UNIT_CODE = WD.ORGIN_NAME_CODE) END AS ORIGIN_NAME,  WD.APP_STATUS_CODE,ARM.DESCRIPTION AS APP_REQ_DESCRIPTION,WD.RECIVE_BACK_ON,  WD.INTR_START_DATE,WD.INTR_FINISH_DATE,  CASE WD.PRIORITY WHEN 0 THEN 'High' WHEN 1 THEN 'Low' WHEN 2 THEN 'Medium' END AS PRIORITY, WD.IS_MILESTONE, WD.IS_CUST_SCH,WD.CUST_WEIGHTAGE,WD.REMARKS,WTM.WF_TEAM_NAME,  WD.BUDGETED_COST,WD.BASELINE_START_DATE,WD.BASELINE_FINISH_DATE,WD.APPROVED_BY,WD.DOC_CREATED_ON,  WD.ACT_START_DATE_MANUAL,WD.ACT_FINISH_DATE_MANUAL,WD.NEXT_MAND_DATE,CASE WD.STATUS WHEN 0 THEN 'Un Scheduled' WHEN 1 THEN 'Scheduled' WHEN 2 THEN 'Work In Progress' WHEN 3 THEN 'Issued' WHEN 4 THEN 'Completed' END AS TASK_STATUS ";
                        // A task row carries its own, its document's and its part's genealogy
                        // keys, which is why GENEALOGY is joined as G2, G3 and G4 besides the
                        // project's G1.
                        sJoins = @" FROM WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID = WD.WBS_ID  LEFT JOIN ORDER_MASTER OM ON WH.ORDER_ID = OM.ORDER_ID  LEFT JOIN GENEALOGY G1 ON G1.GENO_KEY = OM.GENO_KEY  LEFT JOIN GENEALOGY G2 ON G2.GENO_KEY = WD.GENO_KEY  LEFT JOIN GENEALOGY G3 ON G3.GENO_KEY = WD.DOC_GENO_KEY   LEFT JOIN GENEALOGY G4 ON G4.GENO_KEY = WD.PART_GENO_KEY  LEFT JOIN ORDER_AREA OAC ON OAC.ORD_AREA_ID = WD.AREACODE_ID  LEFT OUTER JOIN ORDER_SYSTEM  OS ON WD.SYSTEM_ID = OS.ORD_SYS_ID  LEFT OUTER JOIN PART_GROUP_MSTR  PGM ON OS.SYSTEM_CODE = PGM.GROUP_CODE  LEFT JOIN APPROV_STAT_MSTR ASM ON WD.APP_STATUS_CODE = ASM.APP_STAT_CODE  LEFT JOIN APPROV_STAT_MSTR ARM ON WD.APR_REQ_CODE = ARM.APP_STAT_CODE  LEFT JOIN WBS_TASK_RULE_SET WTRS ON WD.TASK_ID = WTRS.TASK_ID AND WD.TASK_REVNO = WTRS.TASK_REV_NO  LEFT JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID = WD.WF_TEAM_ID ";
                        // The WBS case never touches sWhere, so iGenoKey_OR_BOMCategory has no
                        // effect on task lists.
                        sOrderBy = " ORDER BY WD.TASK_ID DESC ";
                        break;
                    case Shared.Enumerators.Objects.ChangeRequest:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT DISTINCT ";
                        // Change requests carry no description; CRCM supplies CATEGORY_DESCR
                        // through REVISE_AS_BUILT. CR_STATUS reads 'Unknown' for any status
                        // outside 0 to 5.
                        sFields = sFields + @" CR_MST.CR_ID AS ITEM_ID, CR_MST.CR_REF_NO AS ITEM_NO,  '' AS ITEM_DESCR, 3 AS OBJECT ,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,-999 AS OBJECT_KEY,'' as  COUT_STATUS, CONVERT(DATETIME,CONVERT(VARCHAR,CR_MST.RAISED_ON,106)) AS RAISED_ON,  CONVERT(DATETIME,CONVERT(VARCHAR,CR_MST.LAST_EDITED_ON,106)) AS LAST_EDITED_ON,CR_MST.RAISED_BY ,CR_MST.REMARKS,CATEGORY_DESCR,  CASE CR_MST.STATUS WHEN 0 THEN 'Open' WHEN 1 THEN 'Forwarded' WHEN 2 THEN 'Approved' WHEN 3 THEN 'Rejected' WHEN 4 THEN 'Submitted' WHEN 5 THEN 'Closed' ELSE 'Unknown' END AS CR_STATUS,CR_MST.RAISED_BY ";
                        sJoins = @" FROM CR_MST    LEFT JOIN CR_CATEGORY_MSTR CRCM ON CR_MST.REVISE_AS_BUILT = CRCM.CATEGORY_ID ";
                        sOrderBy = @" ORDER BY CR_MST.CR_ID DESC ";
                        break;
                    case Shared.Enumerators.Objects.ChangeNote:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT DISTINCT ";
                        sFields = sFields + @" DCN_MST.DCN_ID AS ITEM_ID, DCN_MST.DCN_REF_NO AS ITEM_NO,  '' AS ITEM_DESCR, 4 AS OBJECT ,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,-999 AS OBJECT_KEY,'' as  COUT_STATUS, CONVERT(DATETIME,CONVERT(VARCHAR,DCN_MST.RAISED_ON,106)) AS RAISED_ON, CONVERT(DATETIME,CONVERT(VARCHAR,DCN_MST.LAST_EDITED_ON,106)) AS LAST_EDITED_ON,  CASE DCN_MST.STATUS WHEN 0 THEN 'Open' WHEN 1 THEN 'Work In Progress' WHEN 2 THEN 'Approved' WHEN 3 THEN 'Rejected' ELSE 'Unkown' END AS CN_STATUS,DCN_MST.RAISED_BY,CR_MST.CR_REF_NO,CASE WHEN  ISNULL(DCN_MST.REMARKS,'')= '' then '' else DCN_MST.REMARKS END AS REMARKS , CASE CR_MST.STATUS WHEN 0 THEN 'Action Pending' WHEN 1 THEN 'Work in Progress' WHEN 2 THEN 'Approved' WHEN 3 THEN 'Rejected' WHEN 4 THEN 'Submitted' WHEN 5 THEN 'Closed' ELSE 'Unknown' END AS CR_STATUS ";
                        // DCN_OBJECTS is inner-joined, so change notes without any linked object
                        // are not listed, and DISTINCT folds the one row per linked object back to
                        // one per note.
                        sJoins = @" FROM DCN_MST  INNER JOIN DCN_OBJECTS ON DCN_OBJECTS.DCN_ID=DCN_MST.DCN_ID  LEFT JOIN CR_MST ON DCN_MST.CR_ID=CR_MST.CR_ID ";
                        sOrderBy = @" ORDER BY DCN_MST.DCN_ID DESC ";
                        break;
                    case Shared.Enumerators.Objects.Project:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT DISTINCT ";
                        // TOTAL_PERCENT shows a missing completion percentage as 0.00. CUSTOMER
                        // falls back to the free-text CUSTOMER_NAME when no customer code is set,
                        // and CUSTOEMR_NAME does the same with the master's NAME.
                        sFields = sFields + @" OM.ORDER_ID AS ITEM_ID, OM.ORDER_NO AS ITEM_NO, OM.ORDER_DESCRIPTION AS ITEM_DESCR,  5 AS OBJECT ,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,-999 AS OBJECT_KEY,'' as  COUT_STATUS,CONVERT(DATETIME,CONVERT(VARCHAR,OM.LAST_EDITED_ON,106)) AS LAST_EDITED_ON,OM.LAST_EDITED_ON AS LAST_MODIFIED,OM.ORDER_SHORT_DESCRIPTION,ISNULL(convert(decimal(10,2),OM.PERCENTAGE_COMPLETED_ORDER),0.00) AS TOTAL_PERCENT,  CASE OM.ORDER_STATUS WHEN 0 THEN 'Work in Progress' WHEN 2 THEN 'Approved' ELSE 'Completed' END AS ORDER_STATUS,OM.PROJECT_MANAGER AS PROJECT_MANAGER,CONVERT(DATETIME,CONVERT(VARCHAR,OM.START_DATE,106))AS START_DATE,CONVERT(DATETIME,CONVERT(VARCHAR,OM.END_DATE,106))AS END_DATE,  CASE WHEN OM.CUSTOMER  IS NULL  THEN OM.CUSTOMER_NAME ELSE OM.CUSTOMER END AS CUSTOMER, CASE WHEN OM.CUSTOMER  IS NULL  THEN OM.CUSTOMER_NAME ELSE CU.NAME  END CUSTOEMR_NAME,G1.GENEALOGY_STRING AS PROJECT_GENEALOGY,OM.PROJECT_ENQUIRY ,CASE OM.PROJECT_ENQUIRY WHEN 0 THEN 'Project' ELSE 'Enquiry' END AS PROJECT_ENQUIRY_DESC ,TBL_CAT.ORDER_TYPE_DESC ";
                        // TBL_CAT concatenates all order types of a project into one ',
                        // '-separated string, SUBSTRING from position 3 dropping the leading
                        // separator and keeping at most 1000 characters. It is built from every
                        // ORDER_MASTER row, so the INNER JOIN keeps each project once, with
                        // ORDER_TYPE_DESC NULL when the project has no types.
                        sJoins = @" FROM ORDER_MASTER OM LEFT JOIN CUSTOMER_MSTR CU ON OM.CUSTOMER=CU.CUSTOMER_CODE  LEFT JOIN GENEALOGY G1 ON OM.GENO_KEY=G1.GENO_KEY  INNER JOIN( SELECT ORDER_ID,  SUBSTRING((SELECT (', ' + ORDER_TYPE_DESC )   FROM   (SELECT  ORDER_TYPE_DESC ,ORDER_TYPE_MSTR.ORDER_TYPE_ID,ORDER_ID   FROM ORDER_TYPE  INNER JOIN ORDER_TYPE_MSTR ON ORDER_TYPE.ORDER_TYPE_ID =ORDER_TYPE_MSTR.ORDER_TYPE_ID )  TBL_TPYPE  WHERE TBL_TPYPE.ORDER_ID = TBL_TPYPE_MST.ORDER_ID  FOR XML PATH ('')),3,1000) AS ORDER_TYPE_DESC  FROM ORDER_MASTER TBL_TPYPE_MST ) As TBL_CAT ON TBL_CAT.ORDER_ID  =  OM.ORDER_ID ";

                        // Only a positive key filters projects by genealogy; otherwise sWhere
                        // keeps its incoming value.
                        if (iGenoKey_OR_BOMCategory > 0)
                        {
                            sWhere = @" WHERE OM.GENO_KEY=" + iGenoKey_OR_BOMCategory;
                        }

                        sOrderBy = @" ORDER BY OM.ORDER_ID ";
                        break;
                    case Shared.Enumerators.Objects.ProjectIssue:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT TOP 1500 ";
                        else
                            sFields = @"*, SELECT ";
                        // Project issues are WBS headers shown with their project's number as
                        // ITEM_NO and the WBS name as description; ISSUE_LEVEL is the WBS revision
                        // number as text.
                        sFields = sFields + @" WBS.WBS_ID AS ITEM_ID, OM.ORDER_NO /*AS WBS_REF_NO */AS ITEM_NO,  WBS.WBS_NAME AS ITEM_DESCR,ISNULL(convert(decimal(10,2),OM.PERCENTAGE_COMPLETED_ORDER),0.00) AS TOTAL_PERCENT , 6 AS OBJECT,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT ,-999 AS OBJECT_KEY,'' as  COUT_STATUS,CONVERT(DATETIME,CONVERT(VARCHAR,WBS.LAST_EDITED_ON,106)) AS LAST_EDITED_ON,WBS.LAST_EDITED_ON AS LAST_MODIFIED,  G1.GENEALOGY_STRING AS PROJECT_GENEALOGY,OM.ORDER_NO AS PROJECT_ID, OM.ORDER_DESCRIPTION AS ORDER_DESC, CASE WHEN OM.CUSTOMER IS NULL  THEN OM.CUSTOMER_NAME ELSE CU.NAME  END  CUSTOEMR_NAME,OM.PROJECT_MANAGER ,CONVERT(VARCHAR,WBS.WBS_REVNO,50) AS ISSUE_LEVEL,  CASE WBS.STATUS WHEN 0 THEN 'CREATED' WHEN 1 THEN 'SCHEDULED and BASELINED' ELSE 'CLOSED' END ISSUE_STATUS,OM.START_DATE,CASE WHEN  ISNULL(WBS.REMARKS,'')= '' then '' else WBS.REMARKS END AS REMARKS ";
                        sJoins = @" FROM WBS_HEADER WBS  LEFT JOIN ORDER_MASTER OM ON WBS.ORDER_ID=OM.ORDER_ID  LEFT JOIN GENEALOGY G1 ON OM.GENO_KEY=G1.GENO_KEY  LEFT JOIN CUSTOMER_MSTR CU ON OM.CUSTOMER=CU.CUSTOMER_CODE";
                        sOrderBy = @" ORDER BY  WBS.WBS_ID DESC";
                        break;
                    case Shared.Enumerators.Objects.ProductStructure:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT TOP 1500 ";
                        else
                            sFields = @"*, SELECT ";
                        // ITEM_NO is the parent part number plus the BOM usage, and for
                        // BOM_CATEGORY_ID 1 also the alternate or variant number depending on
                        // IS_VARIANT. Example: part 'P100', usage 'U', category 1, IS_VARIANT 0,
                        // BOM_ALT 2 gives 'P100 (U) (ALT: 2) '. ITEM_DESCR follows the same
                        // pattern with longer labels, and BOM_ERP_STATUS codes outside 0 to 2 read
                        // 'Data Error'.
                        sFields = sFields + @" BOM_ID AS ITEM_ID, PM.PART_NO + ' ('+ BOM_USAGE +')' + CASE BOM_CATEGORY_ID WHEN 1 THEN CASE IS_VARIANT WHEN 0 THEN ' (ALT: '+CONVERT(NVARCHAR(20), BOM_ALT)+') ' ELSE	' (VAR: '+CONVERT(NVARCHAR(20), BOM_ALT)+') ' END	ELSE '' END ITEM_NO,    PM.PART_DESC + ' (BOM Usage - '+ BOM_USAGE +')' + CASE BOM_CATEGORY_ID	WHEN 1 THEN CASE IS_VARIANT WHEN 0 THEN ' (Alternate No.: '+CONVERT(NVARCHAR(20), BOM_ALT)+') ' ELSE ' (Variant No.: '+CONVERT(NVARCHAR(20), BOM_ALT)+') ' END	ELSE ''	END ITEM_DESCR,  8 AS OBJECT,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,-999 AS OBJECT_KEY ,'' as  COUT_STATUS,  CONVERT(DATETIME,CONVERT(VARCHAR,ISNULL(BH.LAST_EDITED_ON,BH.CREATED_ON),106)) AS LAST_EDITED_ON,  PM.PART_NO,PM.PART_DESC,PLM.PLANT_DESC,BUM.BOM_USAGE,BGM.BOM_GROUP,EXTERNAL_REV_NO, 7 AS IMAGE_INDEX,  CASE BOM_STATUS WHEN 0 THEN 'WORK IN PROGRESS' WHEN 1 THEN 'COMPLETED' ELSE 'RELEASED' END BOM_STATUS, CASE BH.IS_VARIANT WHEN 0 THEN 'ALTERNATE' ELSE 'VARIANT' END BOM_TYPE,CONVERT(NVARCHAR(20),BOM_ALT) AS BOM_ALT,BH.CREATED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,BH.CREATED_ON,106))AS CREATED_ON,BH.APPROVED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,BH.APPROVED_ON,106))AS APPROVED_ON,BH.RELEASED_BY,CONVERT(DATETIME,CONVERT(VARCHAR,BH.RELEASED_ON,106)) AS RELEASED_ON  ,BH.BOM_ERP_STATUS, CASE BH.BOM_ERP_STATUS WHEN 0 then 'Created in Wrench' when 1 then 'Available in Wrench and ERP' when 2 then 'Available in Interface Tables' else 'Data Error' END AS BOM_ERP_STATUS_DESC ";
                        sJoins = @" FROM BOM_HDR BH INNER JOIN PART_MASTER PM ON BH.PARENT_PART_ID = PM.PART_ID  LEFT JOIN BOM_USAGE_MASTER BUM ON BH.BOM_USAGE_ID= BUM.BOM_USAGE_ID   LEFT JOIN BOM_GROUP_MASTER BGM ON BH.BOM_GROUP_ID= BGM.BOM_GROUP_ID  LEFT JOIN PLANT_MASTER PLM on BH.PLANT_ID = PLM.PLANT_ID  LEFT JOIN REV_SERIES_DTL_MSTR RM ON BH.REV_SERIES_ID= RM.REV_SERIES_ID AND BH.INT_REV_NO_INDEX=RM.INTERNAL_REV_NO ";

                        // Categories 1 and 0 add a BOM_CATEGORY_ID filter; any other value, such
                        // as the -1 from GetPersonalFolderContents, lists every category. The text
                        // begins with WHERE and is appended to the incoming sWhere, so sWhere has
                        // to be empty on entry.
                        if (iGenoKey_OR_BOMCategory == 1)
                        {
                            sWhere = sWhere + " WHERE BOM_CATEGORY_ID =" + 1;
                        }
                        else if (iGenoKey_OR_BOMCategory == 0)
                        {
                            sWhere = sWhere + " WHERE BOM_CATEGORY_ID =" + 0;
                        }

                        // Newest first by the date-only last-edit date, falling back to the
                        // creation date when the header was never edited.
                        sOrderBy = @" ORDER BY CONVERT(DATETIME,CONVERT(VARCHAR,ISNULL(BH.LAST_EDITED_ON,BH.CREATED_ON),106)) DESC ";
                        break;
                    case Shared.Enumerators.Objects.CostBreakDown:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT TOP 1500 ";
                        else
                            sFields = @"*, SELECT ";
                        // Cost breakdown headers expose only the common columns; LAST_EDITED_ON
                        // keeps its time of day here, unlike most other lists.
                        sFields = sFields + @" CBS.CBS_ID AS ITEM_ID, CBS_REF_NO AS ITEM_NO, CBS_NAME AS ITEM_DESCR, 17 AS OBJECT,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT ,-999 AS OBJECT_KEY,'' AS  COUT_STATUS, CBS.LAST_EDITED_ON AS LAST_EDITED_ON ";
                        sJoins = " FROM CBS_HEADER CBS ";
                        sOrderBy = "  ORDER BY CBS.CBS_ID DESC ";
                        break;
                    case Shared.Enumerators.Objects.FrontOffice:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT TOP 1500 ";
                        else
                            sFields = @"*, SELECT ";
                        // Front office headers show the project number as description and their
                        // creation date as LAST_EDITED_ON; FO_STATUS codes outside 1 to 3 give
                        // NULL because the CASE has no ELSE.
                        sFields = sFields + @" FO_ID AS ITEM_ID, FO_NO AS ITEM_NO,  OM.ORDER_NO AS ITEM_DESCR, 26 AS OBJECT,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT , -999 AS OBJECT_KEY,'' as  COUT_STATUS, CREATED_ON AS LAST_EDITED_ON,  CREATED_BY, RELEASED_BY, RELEASED_ON, CASE FO_STATUS WHEN 1 THEN 'OPEN' WHEN 2 THEN 'RELEASED' WHEN 3 then 'CANCELLED' END FO_STATUS ";
                        sJoins = @" FROM FO_HDR LEFT OUTER JOIN ORDER_MASTER OM ON OM.ORDER_ID = FO_HDR.ORDER_ID ";
                        sOrderBy = @" ORDER BY FO_ID DESC ";
                        break;
                    case Shared.Enumerators.Objects.Transmittal:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT DISTINCT ";
                        // TO, CC and DL list the recipients with TO_CC_DL 0, 1 and 2, each sorted
                        // and ', '-joined, SUBSTRING from position 3 removing the leading
                        // separator. The TDD and three TRANS_TO_CC_DL_DET joins can repeat a
                        // transmittal, and DISTINCT folds the copies because none of their columns
                        // are selected.
                        sFields = sFields + @" TM.TRANS_ID AS ITEM_ID, TM.TRANS_REF_NO AS ITEM_NO,OM.ORDER_NO AS ITEM_DESCR, 13 AS OBJECT,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT , -999 AS OBJECT_KEY,'' as  COUT_STATUS, TM.LAST_EDITED_ON,  CASE TM.TRANS_CATEGORY WHEN 1 THEN 'General' WHEN 2 THEN 'Released' WHEN 3 THEN 'Final Released' END AS TRANS_CATEGORY ,  TTM.TRANS_DESC AS TRANS_TYPE_DESC,LCSM.STATUS_DESC,  SUBSTRING((SELECT (', '+TRANS_TO_CC_DL_DET.USER_ID)  FROM TRANS_TO_CC_DL_DET WHERE TRANS_TO_CC_DL_DET.TRANS_ID = TM.TRANS_ID AND TO_CC_DL = 0 ORDER BY  USER_ID FOR XML PATH ('')),3,10000) AS [TO],  SUBSTRING((SELECT (', '+TRANS_TO_CC_DL_DET.USER_ID)  FROM TRANS_TO_CC_DL_DET WHERE TRANS_TO_CC_DL_DET.TRANS_ID = TM.TRANS_ID AND TO_CC_DL = 1 ORDER BY  USER_ID FOR XML PATH ('')),3,10000) AS CC,  SUBSTRING((SELECT (', '+TRANS_TO_CC_DL_DET.USER_ID)  FROM TRANS_TO_CC_DL_DET WHERE TRANS_TO_CC_DL_DET.TRANS_ID = TM.TRANS_ID AND TO_CC_DL = 2 ORDER BY  USER_ID FOR XML PATH ('')),3,10000) AS DL,  TM.TRANS_DESC,TM.CREATED_BY,TM.CREATED_ON,TM.RELEASED_BY,TM.RELEASED_ON,  CASE TM.TRANS_STATUS WHEN 0 THEN 'Not Released' WHEN 1 THEN 'Released' WHEN 2 THEN 'Acknowledged' WHEN 3 THEN 'Deleted' END AS STATUS ";
                        sJoins = @" FROM TRANSMITTAL_MST TM LEFT JOIN TRANS_DOC_DET TDD ON TM.TRANS_ID = TDD.TRANS_ID  LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = TM.PROJECT_ID  LEFT JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_CODE = TM.TRANS_TYPE_CODE  LEFT JOIN TRANS_TO_CC_DL_DET TRANS_TO ON TRANS_TO.TRANS_ID = TM.TRANS_ID AND TRANS_TO.TO_CC_DL = 0  LEFT JOIN TRANS_TO_CC_DL_DET TRANS_CC ON TRANS_CC.TRANS_ID = TM.TRANS_ID AND TRANS_CC.TO_CC_DL = 1  LEFT JOIN TRANS_TO_CC_DL_DET TRANS_DL ON TRANS_DL.TRANS_ID = TM.TRANS_ID AND TRANS_DL.TO_CC_DL = 2  LEFT JOIN LIFECYCLE_STATUS_MASTER LCSM ON LCSM.STATUS_CODE = TM.LCS_CODE  LEFT JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID  LEFT JOIN GENEALOGY G ON G.GENO_KEY = DI.GENO_KEY ";
                        sOrderBy = @" ORDER BY TM.TRANS_ID DESC ";
                        break;
                    case Shared.Enumerators.Objects.ReportView:
                        if (eExplorerView == Shared.Enumerators.EnumExplorerView.Simple || eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced
                            || eExplorerView == Shared.Enumerators.EnumExplorerView.QuickSearch)
                            sFields = @"*, SELECT DISTINCT TOP 1500 ";
                        else
                            sFields = @"*, SELECT DISTINCT ";
                        // Saved report views; LAST_MODIFIED repeats LAST_EDITED_ON under a second
                        // alias.
                        sFields = sFields + @" RCV.VIEW_ID AS ITEM_ID, RCV.VIEW_NAME AS ITEM_NO,RCV.VIEW_DES AS ITEM_DESCR, 16 AS OBJECT,'-999' AS LEVEL_NUMBER,0 AS SHORTCUT , -999 AS OBJECT_KEY,'' as  COUT_STATUS, RCV.LAST_EDITED_ON, RCV.LAST_EDITED_ON LAST_MODIFIED ";
                        sJoins = @" FROM REPORT_CONFIG_VIEW RCV ";
                        sOrderBy = @" ORDER BY RCV.VIEW_ID DESC ";
                        break;
                }

                // The helpers run in a fixed order, each appending to the strings built above, so
                // they depend on the aliases of this kind's joins. A helper returning anything but
                // 1 is turned into an exception, making the whole call return -1 with that
                // helper's message.
                if (iIncludeCurrentStage == 1)
                {
                    ret = GetCurrentStageSQL(eObjectType, ref sFields, ref sJoins, ref rsErr);
                    if (ret != 1) throw (new Exception(rsErr));
                }
                // Only WBS lists are affected; for other kinds GetPlanningTemplateSQL returns 1
                // without changes.
                if (iIncludePlanningTamplate == 1)
                {
                    ret = GetPlanningTemplateSQL(eObjectType, ref sFields, ref sJoins, ref rsErr);
                    if (ret != 1) throw (new Exception(rsErr));
                }

                // Advanced, full-text and saved searches also get the aggregated columns from
                // GetAdvancedSQL and the custom characteristic columns and joins. Other views get
                // custom joins only from AppendAddJoins, which GetPersonalFolderContents calls
                // when a where clause exists.
                if (eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced || eExplorerView == Shared.Enumerators.EnumExplorerView.FullTextSearch
                    || eExplorerView == Shared.Enumerators.EnumExplorerView.SavedSearch)
                {
                    ret = GetAdvancedSQL(eObjectType, ref sFields, ref rsErr);
                    if (ret != 1) throw (new Exception(rsErr));

                    // to avoid loading the custom char data in some circumstances where it is not needed
                    bool bCharDataNeeded = true;
                    // A document list with an explicit column list but no CHAR_ column selects no
                    // custom columns; GetCustomCharSQL still appends the custom detail joins in
                    // that case.
                    if (eObjectType == Shared.Enumerators.Objects.Document && ViewColumns.Length > 0 && customCharFields.Length == 0)
                    {
                        bCharDataNeeded = false;
                    }

                    // iGenoKey_OR_BOMCategory narrows the metadata only when the cache is empty
                    // and FillCustomChar actually runs.
                    ret = GetCustomCharSQL(eObjectType, iGenoKey_OR_BOMCategory, bCharDataNeeded, customCharFields, ref sFields, ref sJoins, ref rsErr);
                    if (ret != 1) throw (new Exception(rsErr));
                }

                // ProjectSecurity 1 restricts the list by the current login; it runs last so its
                // conditions extend the where clause built so far.
                if (oTools.ProjectSecurity == 1)
                {
                    ret = GetProjectSecuritySQL(eObjectType, ref sJoins, ref sWhere, ref rsErr);
                    if (ret != 1) throw (new Exception(rsErr));
                }

                iReturn = 1;
            }
            catch (Exception exc)
            {
                // A failure while logging is swallowed so the original message still reaches the
                // caller through rsErr.
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetObjectTypeSQL", "FrameWorkTools", "FrameWork"); }
                catch { }
                rsErr = exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Appends aggregated per-row columns for WBS tasks, change requests and change notes;
        /// other kinds are left unchanged and still return 1. Every column is a correlated subquery
        /// on an alias (WD, CR_MST, DCN_MST) defined by GetObjectTypeSQL's joins, so it only works
        /// after that call. Errors are appended to sErr instead of replacing it and are not logged
        /// here.
        /// </summary>
        private int GetAdvancedSQL(Shared.Enumerators.Objects eObjectType, ref string sFields, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                switch (eObjectType)
                {
                    case Shared.Enumerators.Objects.WBS:
                        // LINK_DOC_NO, LINK_CLIENT_DOC_NO and LINK_VENDOR_DOC_NO list the numbers
                        // of the documents linked to the task, each sorted and ', '-joined,
                        // SUBSTRING from position 3 removing the first separator and keeping at
                        // most 10000 characters; empty client and vendor numbers add nothing.
                        // TASK_RESOURCE lists the distinct logins of the task's resource rows.
                        sFields = sFields + @" ,SUBSTRING((SELECT (', '+DI1.DOC_NO)  FROM WBS_OBJECTS WO1 LEFT JOIN DOC_INFO DI1 ON DI1.IDOC_ID = WO1.OBJECT_ID AND WO1.OBJECT_TYPE = 0  AND WO1.LINK_TYPE = 0 WHERE WO1.TASK_ID =WD.TASK_ID  ORDER BY  DI1.DOC_NO FOR XML PATH ('')),3,10000) AS LINK_DOC_NO  ,SUBSTRING((SELECT (CASE WHEN ISNULL(DI1.CLIENT_DOC_NO,'')='' THEN '' ELSE ', '+DI1.CLIENT_DOC_NO END)  FROM WBS_OBJECTS WO1 LEFT JOIN DOC_INFO DI1 ON DI1.IDOC_ID = WO1.OBJECT_ID AND WO1.OBJECT_TYPE = 0  AND WO1.LINK_TYPE = 0 WHERE WO1.TASK_ID = WD.TASK_ID  ORDER BY  DI1.CLIENT_DOC_NO FOR XML PATH ('')),3,10000) AS LINK_CLIENT_DOC_NO  ,SUBSTRING((SELECT (CASE WHEN ISNULL(DI1.VENDOR_DOC_NO,'')='' THEN '' ELSE ', '+DI1.VENDOR_DOC_NO END)  FROM WBS_OBJECTS WO1 LEFT JOIN DOC_INFO DI1 ON DI1.IDOC_ID = WO1.OBJECT_ID AND WO1.OBJECT_TYPE = 0  AND WO1.LINK_TYPE = 0 WHERE WO1.TASK_ID = WD.TASK_ID  ORDER BY  DI1.VENDOR_DOC_NO FOR XML PATH ('')),3,10000) AS LINK_VENDOR_DOC_NO  ,SUBSTRING(( SELECT ', '+ RES.LOGIN_NAME FROM(SELECT DISTINCT  RD.LOGIN_NAME FROM WBS_TASK_RESOURCE_DUR RD WHERE RD.TASK_ID = WD.TASK_ID) RES ORDER BY RES.LOGIN_NAME FOR XML PATH ('')),3,10000) AS TASK_RESOURCE ";
                        break;
                    case Shared.Enumerators.Objects.ChangeRequest:
                        // PENDING_USERS lists SENT_TO of the request's routing rows with STATUS=0
                        // as a ',' list, SUBSTRING from position 2 dropping the single leading
                        // comma; DCN_REF_NO lists the change notes raised against the request,
                        // sorted and ', '-joined.
                        sFields = sFields + @" ,SUBSTRING((SELECT (','+WF_RH.SENT_TO) FROM WF_RUN LEFT JOIN WF_RUN_ROUTING_HISTORY WF_RH ON WF_RUN.RUN_ID=WF_RH.RUN_ID WHERE WF_RUN.OBJECT_TYPE='DCR' AND WF_RUN.OBJECT_ID=CR_MST.CR_ID AND WF_RH.STATUS=0  FOR XML PATH ('')),2,10000) AS PENDING_USERS  ,SUBSTRING((SELECT (', '+DCN.DCN_REF_NO)  FROM DCN_MST DCN  WHERE DCN.CR_ID=CR_MST.CR_ID  ORDER BY  DCN.DCN_REF_NO  FOR XML PATH ('')),3,10000) AS DCN_REF_NO ";
                        break;
                    case Shared.Enumerators.Objects.ChangeNote:
                        // Change notes only get the pending users, looked up through runs of type
                        // 'DCN'.
                        sFields = sFields + @" ,SUBSTRING((SELECT (','+WF_RH.SENT_TO) FROM WF_RUN LEFT JOIN WF_RUN_ROUTING_HISTORY WF_RH ON WF_RUN.RUN_ID=WF_RH.RUN_ID WHERE WF_RUN.OBJECT_TYPE='DCN' AND WF_RUN.OBJECT_ID=DCN_MST.DCN_ID AND WF_RH.STATUS=0  FOR XML PATH ('')),2,10000) AS PENDING_USERS ";
                        break;
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                sErr = sErr + exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Returns 1 after appending custom characteristic columns (only when FetchColumns is true)
        /// and the kind's custom detail join to sFields and sJoins, or -1 with rsErr set and the
        /// error logged. The metadata comes from the oDsCustom cache, filled through FillCustomChar
        /// only when it is empty; if it is still empty afterwards nothing is appended and 1 is
        /// returned. Kinds without a join case get columns but no join.
        /// </summary>
        public int GetCustomCharSQL(Shared.Enumerators.Objects eObjectType, int iGenoKey_OR_BOMCategory, bool FetchColumns, string NeededCustomFields, ref string sFields, ref string sJoins, ref string rsErr)
        {
            int iReturn = -1;
            int iRes = -1;
            int df_size = 0;
            string[] sCustomFields = null;
            DataTable customCharTable = new DataTable();
            DataView dvCustomChar = new DataView();
            string sCustomTable = string.Empty;

            try
            {
                // The returned table name prefixes every custom column expression built below.
                sCustomTable = oTools.GetCustomObjectTableName((int)eObjectType, false);

                if (oDsCustom == null || oDsCustom.Tables.Count == 0 || oDsCustom.Tables[0].Rows.Count == 0)
                {
                    // Passing the field by ref lets FillCustomChar replace the cache directly; a
                    // failure there is rethrown so the method returns -1.
                    iRes = FillCustomChar(eObjectType, iGenoKey_OR_BOMCategory, ref oDsCustom, ref rsErr);
                    if (iRes != 1) throw (new Exception(rsErr));
                }

                if (oDsCustom != null && oDsCustom.Tables.Count > 0 && oDsCustom.Tables[0].Rows.Count > 0)
                {
                    if (NeededCustomFields.Length > 0)
                        sCustomFields = NeededCustomFields.Split(',');

                    dvCustomChar = oDsCustom.Tables[0].DefaultView;

                    // ToTable(true, ...) keeps one row per distinct combination of the listed
                    // columns, leaving CLASS_ID out, so a characteristic linked through several
                    // classes yields one column instead of one per class and no alias is emitted
                    // twice.
                    customCharTable = dvCustomChar.ToTable(true, "CHAR_NAME", "FIELD_NAME", "CHAR_ID", "TABLE_ID", "DATA_TYPE", "FIELD_SIZE", "DECIMAL_SIZE", "LOV_TYPE");

                    if (FetchColumns)
                    {
                        // add custom char columns
                        foreach (DataRow oDRow in customCharTable.Rows)
                        {
                            // With a needed-field list, only rows whose FIELD_NAME is in it are
                            // emitted. The match is exact and case-sensitive, and GetObjectTypeSQL
                            // passes the names upper-cased and trimmed; an empty list means every
                            // field.
                            if (sCustomFields != null && sCustomFields.Length != 0
                                && !sCustomFields.Contains(oDRow["FIELD_NAME"].ToString()))
                            {
                                continue;
                            }

                            // Conversion by type: DATA_TYPE 3 becomes a date-only DATETIME, 0
                            // becomes INT, and 2 with a positive DECIMAL_SIZE becomes
                            // DECIMAL(FIELD_SIZE,DECIMAL_SIZE), each only when LOV_TYPE is present
                            // and not above 0. Example: DATA_TYPE 2, FIELD_SIZE 10, DECIMAL_SIZE
                            // 2, LOV_TYPE 0, FIELD_NAME CHAR_5 in a custom table T appends
                            // ',CONVERT(DECIMAL(10,2), T.CHAR_5) AS CHAR_5'. A non-numeric
                            // LOV_TYPE or DECIMAL_SIZE makes Convert.ToInt16 throw, and the method
                            // returns -1.
                            if (oDRow["DATA_TYPE"].ToString() == "3"
                                && oDRow["LOV_TYPE"].ToString().Length > 0 && Convert.ToInt16(oDRow["LOV_TYPE"].ToString()) <= 0)
                                sFields = sFields + @",CONVERT(DATETIME,CONVERT(VARCHAR, "
                                        + sCustomTable + "." + oDRow["FIELD_NAME"].ToString() + @",106)) AS " + oDRow["FIELD_NAME"].ToString();
                            else if (oDRow["DATA_TYPE"].ToString() == "0"
                                && oDRow["LOV_TYPE"].ToString().Length > 0 && Convert.ToInt16(oDRow["LOV_TYPE"].ToString()) <= 0)
                                sFields = sFields + @",CONVERT(INT, " + sCustomTable + "." + oDRow["FIELD_NAME"].ToString() + @") AS " + oDRow["FIELD_NAME"].ToString();
                            else if (oDRow["DATA_TYPE"].ToString() == "2"
                                && oDRow["DECIMAL_SIZE"].ToString().Length > 0 && Convert.ToInt16(oDRow["DECIMAL_SIZE"].ToString()) > 0
                                && oDRow["LOV_TYPE"].ToString().Length > 0 && Convert.ToInt16(oDRow["LOV_TYPE"].ToString()) <= 0)
                                sFields = sFields + @",CONVERT(DECIMAL(" + oDRow["FIELD_SIZE"].ToString() + @"," + oDRow["DECIMAL_SIZE"].ToString()
                                                    + @"), " + sCustomTable + "." + oDRow["FIELD_NAME"].ToString() + @") AS " + oDRow["FIELD_NAME"].ToString();
                            else
                            {
                                // Everything else: LOV_TYPE 1 values are right-trimmed text, and
                                // the rest become VARCHAR of FIELD_SIZE. An empty LOV_TYPE also
                                // ends up here, since every typed branch above requires it.
                                if (oDRow["LOV_TYPE"].ToString().Length > 0 && Convert.ToInt16(oDRow["LOV_TYPE"].ToString()) == 1)
                                {
                                    sFields = sFields + @", RTRIM( " + sCustomTable + "." + oDRow["FIELD_NAME"].ToString() + @") AS " + oDRow["FIELD_NAME"].ToString();
                                }
                                else
                                {
                                    // A missing, non-numeric or non-positive FIELD_SIZE leaves
                                    // df_size at 0, giving a plain VARCHAR, which SQL Server sizes
                                    // to its default of 30 characters in CONVERT.
                                    int.TryParse(oDRow["FIELD_SIZE"].ToString(), out df_size);

                                    sFields = sFields + @",CONVERT(VARCHAR" + (df_size > 0 ? "(" + oDRow["FIELD_SIZE"].ToString() + ")" : "")
                                    + ", " + sCustomTable + "." + oDRow["FIELD_NAME"].ToString() + @") AS " + oDRow["FIELD_NAME"].ToString();
                                }
                            }
                        }
                    }

                    // MAX(TABLE_ID) is taken over all cached rows; when every TABLE_ID is NULL,
                    // Compute returns DBNull, whose text is empty, and Convert.ToInt32 throws, so
                    // the method returns -1.
                    int iMaxTableId = Convert.ToInt32(oDsCustom.Tables[0].Compute("MAX(TABLE_ID)", "").ToString());

                    for (int i = 1; i <= iMaxTableId; i++)
                    {
                        switch (eObjectType)
                        {
                            // Task custom values are matched on task ID, the WBS type value and
                            // the task's current revision, so only values of that revision are
                            // shown.
                            case Shared.Enumerators.Objects.WBS:
                                sJoins = sJoins + @" LEFT JOIN CUSTOM_TASK_CHAR_DETAILS";
                                sJoins = sJoins + @" ON CUSTOM_TASK_CHAR_DETAILS.OBJECT_ID=WD.TASK_ID ";
                                sJoins = sJoins + @"   AND CUSTOM_TASK_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.WBS;
                                sJoins = sJoins + @" AND CUSTOM_TASK_CHAR_DETAILS.OBJECT_REV_NO=WD.TASK_REVNO ";
                                break;
                            // Project custom values are matched on the project's ORDER_ID and the
                            // Project type value, with no revision condition.
                            case Shared.Enumerators.Objects.Project:
                                sJoins = sJoins + @" LEFT JOIN CUSTOM_PROJECT_CHAR_DETAILS ";
                                sJoins = sJoins + @" ON CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_ID=OM.ORDER_ID ";
                                sJoins = sJoins + @"   AND CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Project;
                                break;
                            // Project issues reuse the project custom table, keyed on the issue's
                            // project ORDER_ID and the Project type value, so each issue shows its
                            // project's custom values.
                            case Shared.Enumerators.Objects.ProjectIssue:
                                sJoins = sJoins + @" LEFT JOIN CUSTOM_PROJECT_CHAR_DETAILS ";
                                sJoins = sJoins + @" ON CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_ID=OM.ORDER_ID ";
                                sJoins = sJoins + @"   AND CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Project;
                                break;
                            // Document custom values are matched on the document ID, the Document
                            // type value and the current internal revision.
                            case Shared.Enumerators.Objects.Document:
                                sJoins = sJoins + " LEFT JOIN CUSTOM_DOC_CHAR_DETAILS";
                                sJoins = sJoins + " ON CUSTOM_DOC_CHAR_DETAILS.OBJECT_ID=DOC_INFO.IDOC_ID ";
                                sJoins = sJoins + "   AND CUSTOM_DOC_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Document;
                                sJoins = sJoins + " AND CUSTOM_DOC_CHAR_DETAILS.OBJECT_REV_NO=DOC_INFO.INT_REV_NO ";
                                break;
                            case Shared.Enumerators.Objects.ChangeRequest:
                                sJoins = sJoins + " LEFT JOIN CUSTOM_CHANGE_REQUEST_CHAR_DETAILS";
                                sJoins = sJoins + " ON CUSTOM_CHANGE_REQUEST_CHAR_DETAILS.OBJECT_ID=CR_MST.CR_ID"
                                                 + " AND CUSTOM_CHANGE_REQUEST_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.ChangeRequest;
                                break;
                            case Shared.Enumerators.Objects.ChangeNote:
                                sJoins = sJoins + " LEFT JOIN CUSTOM_CHANGE_NOTE_CHAR_DETAILS";
                                sJoins = sJoins + " ON CUSTOM_CHANGE_NOTE_CHAR_DETAILS.OBJECT_ID=DCN_MST.DCN_ID"
                                                + " AND CUSTOM_CHANGE_NOTE_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.ChangeNote;
                                break;
                            // Part custom values are matched on part ID, the Part type value and
                            // the part's current internal revision.
                            case Shared.Enumerators.Objects.Part:
                                sJoins = sJoins + " LEFT JOIN CUSTOM_PART_CHAR_DETAILS";
                                sJoins = sJoins + " ON CUSTOM_PART_CHAR_DETAILS.OBJECT_ID=PART_MASTER.PART_ID "
                                                + " AND CUSTOM_PART_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Part;
                                sJoins = sJoins + " AND CUSTOM_PART_CHAR_DETAILS.OBJECT_REV_NO=PART_MASTER.INT_REV_NO ";
                                break;
                            // Product structure custom values are matched on the BOM header ID,
                            // which the base joins alias BH.
                            case Shared.Enumerators.Objects.ProductStructure:
                                sJoins = sJoins + " LEFT JOIN CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS";
                                sJoins = sJoins + " ON CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS.OBJECT_ID=BH.BOM_ID"
                                                + " AND CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.ProductStructure;
                                break;
                            case Shared.Enumerators.Objects.Transmittal:
                                sJoins = sJoins + " LEFT JOIN CUSTOM_TRANSMITTAL_CHAR_DETAILS";
                                sJoins = sJoins + " ON CUSTOM_TRANSMITTAL_CHAR_DETAILS.OBJECT_ID=TM.TRANS_ID "
                                                + " AND CUSTOM_TRANSMITTAL_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Transmittal;
                                break;
                        }
                    }
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetCustomCharSQL", "FrameWorkTools", "FrameWork"); }
                catch { }
                rsErr = exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Returns 1 after adding per-login visibility conditions, and for some kinds joins, to
        /// sJoins and sWhere, or -1 with rsErr set and the error logged. The login name is passed
        /// through oTools.CompileSQL before being placed in each N'' literal. Part and kinds
        /// without a case are left unrestricted.
        /// </summary>
        public int GetProjectSecuritySQL(Shared.Enumerators.Objects eObjectType, ref string sJoins, ref string sWhere, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                // CSecurity supplies a join and an extra condition around the alias OM; only the
                // WBS, Project and Transmittal cases use them.
                WSecurity.CSecurity oSec = new WSecurity.CSecurity(ref oTools);
                string sProjectViewJoin = string.Empty, sProjectView = string.Empty;
                oSec.ProjectViewResourcesSecurity(ref sProjectViewJoin, ref sProjectView, "LEFT JOIN", oTools.LoginName.ToString(), "OM");

                switch (eObjectType)
                {
                    // A document is visible when its project lists the login as a resource or view
                    // resource, when that project has ORDER_VIEW_ALL_RESOURCES set, or when the
                    // login created it. UNION ALL may repeat an ID, which IN ignores. The text
                    // begins with AND because the Document where clause from GetObjectTypeSQL is
                    // never empty.
                    case Shared.Enumerators.Objects.Document:
                        sWhere = sWhere + @" AND DOC_INFO.IDOC_ID IN ("
                                        + "SELECT IDOC_ID FROM DOC_INFO DI1 INNER JOIN ORDER_MASTER OM1 ON OM1.ORDER_ID = DI1.ORDER_ID "
                                        + " INNER JOIN "
                                        + " (SELECT ORDER_ID,LOGIN_NAME FROM  ORDER_RESOURCES UNION  SELECT ORDER_ID,LOGIN_NAME FROM  ORDER_VIEW_RESOURCES) ORV"
                                        + " ON ORV.ORDER_ID = OM1.ORDER_ID"
                                        + " WHERE (ORV.LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + @"'"
                                        + " OR OM1.ORDER_VIEW_ALL_RESOURCES =1 )"
                                        + " UNION ALL"
                                        + " SELECT IDOC_ID FROM DOC_INFO WHERE CREATED_BY" + " = N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                        // ShowProjIndependentDocs 1 also shows every document without a project,
                        // whoever created it; ISNULL maps a missing ORDER_ID to -2 so it counts as
                        // no project.
                        if (oTools.ShowProjIndependentDocs == 1)
                        {
                            sWhere = sWhere + " UNION ALL"
                                + " SELECT IDOC_ID FROM DOC_INFO WHERE ISNULL(DOC_INFO.ORDER_ID,-2) <= 0 ";
                        }
                        sWhere = sWhere + " ) ";
                        break;
                    case Shared.Enumerators.Objects.WBS:
                        // RES is left-joined, but the where clause then requires its login to
                        // match, so a task row survives through a matching resource row or through
                        // the CSecurity text, which is placed inside the same parentheses right
                        // after that comparison. DISTINCT in the WBS select folds rows repeated by
                        // several resources.
                        sJoins = sJoins + @" LEFT JOIN ORDER_RESOURCES RES ON OM.ORDER_ID=RES.ORDER_ID  ";
                        sJoins = sJoins + sProjectViewJoin;
                        if (sWhere == string.Empty)
                        {
                            sWhere = sWhere + @" WHERE (RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' " + sProjectView + ") ";
                        }
                        else
                        {
                            sWhere = sWhere + @" AND (RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' " + sProjectView + ") ";
                        }
                        break;
                    case Shared.Enumerators.Objects.ChangeRequest:
                        // Without project-independent documents, a change request is visible when
                        // it refers, at the matching revision, to a current or revised document
                        // (DOC_INFO or DOC_INFO_REV) that has no project and was created by the
                        // login, or that belongs to a project listing the login as a resource, or
                        // when it refers to no document at all. The text begins with 'where', so
                        // sWhere has to be empty on entry; values other than 0 and 1 add nothing.
                        if (oTools.ShowProjIndependentDocs == 0)
                        {
                            sWhere = sWhere + @" where CR_MST.CR_ID in "
                                            + @" ( select distinct CR_ID from CR_OBJECTS CO inner join DOC_INFO DI "
                                            + @" on object_id=idoc_id and object_type=0 and  CREATED_BY=N'" + oTools.CompileSQL(oTools.LoginName)
                                            + @"' and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 "
                                            + @"  union "
                                            + @" select distinct CR_ID from CR_OBJECTS CO inner join DOC_INFO DI "
                                            + @" on object_id=idoc_id and object_type=0"
                                            + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                                            + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 "
                                            + @" union " +
                                              @" select distinct CR_ID from CR_OBJECTS CO " +
                                              @" inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                                              + @" and CREATED_BY=N'" + oTools.CompileSQL(oTools.LoginName) + @"' and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0" +
                                             @" union " +
                                             @" select distinct CR_ID from CR_OBJECTS CO inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                                             + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                                             + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                                             @" UNION " +
                                             @"(SELECT DISTINCT CR_OBJECTS.CR_ID FROM CR_OBJECTS" +
                                             @" WHERE CR_ID NOT IN(SELECT DISTINCT " +
                                             @" CR_OBJECTS.CR_ID  FROM CR_OBJECTS WHERE OBJECT_TYPE=0))" +
                                             @" ) ";
                        }
                        else if (oTools.ShowProjIndependentDocs == 1)
                        {
                            // With project-independent documents shown, the creator check is
                            // dropped, so every document without a project makes its change
                            // requests visible to any login.
                            sWhere = sWhere + @" where CR_MST.CR_ID in "
                                            + @"( select distinct CR_ID from CR_OBJECTS CO inner join DOC_INFO DI on object_id=idoc_id "
                                            + @" and object_type=0  "
                                            + @" and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 "
                                            + @"  union "
                                            + @" select distinct CR_ID from CR_OBJECTS CO inner join DOC_INFO DI "
                                            + @" on object_id=idoc_id and object_type=0"
                                            + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                                            + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0" +
                                              @" union " +
                                              @" select distinct CR_ID from CR_OBJECTS CO " +
                                              @" inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                                              + @"  and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0" +
                                             @" union " +
                                             @" select distinct CR_ID from CR_OBJECTS CO inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                                             + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                                             + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                                             @" UNION " +
                                             @"(SELECT DISTINCT CR_OBJECTS.CR_ID FROM CR_OBJECTS" +
                                             @" WHERE CR_ID NOT IN(SELECT DISTINCT " +
                                             @" CR_OBJECTS.CR_ID  FROM CR_OBJECTS WHERE OBJECT_TYPE=0))" +
                                             @" ) ";
                        }
                        break;
                    case Shared.Enumerators.Objects.ChangeNote:
                        if (oTools.ShowProjIndependentDocs == 0)
                        {
                            // Change notes follow the change request rules through DCN_OBJECTS:
                            // creator check for documents without a project, resource check for
                            // project documents, and notes with no document objects always
                            // visible. This text also begins with 'where' and therefore expects an
                            // empty sWhere.
                            sWhere = sWhere + @"  where  DCN_MST.DCN_ID in(" +
                                 @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO DI on object_id=idoc_id and object_type=0"
                                 + @" and CREATED_BY=N'" + oTools.CompileSQL(oTools.LoginName) + @"' and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                                 @" union " +
                                 @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO DI on object_id=idoc_id and object_type=0"
                                 + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                                 + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                                 @" union" +
                                 @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                                 + @" and CREATED_BY=N'" + oTools.CompileSQL(oTools.LoginName) + @"' and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                                 @" union " +
                                 @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                                 + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                                 + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                                 @" UNION " +
                                 @" SELECT DISTINCT DCN_OBJECTS.DCN_ID FROM DCN_OBJECTS WHERE DCN_OBJECTS.DCN_ID NOT IN" +
                                 @" (SELECT DISTINCT DCN_OBJECTS.DCN_ID FROM DCN_OBJECTS WHERE OBJECT_TYPE=0))";
                        }
                        else if (oTools.ShowProjIndependentDocs == 1)
                        {
                            // Creator check dropped when project-independent documents are shown,
                            // as for change requests.
                            sWhere = sWhere + @"  where  DCN_MST.DCN_ID in(" +
                            @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO DI on object_id=idoc_id and object_type=0 "
                            + @" and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                            @" union " +
                            @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO DI on object_id=idoc_id and object_type=0"
                            + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                            + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                            @" union" +
                            @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                            + @" and ORDER_ID <1 and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                            @" union " +
                            @" select distinct DCN_ID from DCN_OBJECTS CO inner join DOC_INFO_REV DI on object_id=idoc_id and object_type=0"
                            + @" and ORDER_ID >0 and ORDER_ID in (select ORDER_RESOURCES.order_id "
                            + @" from ORDER_RESOURCES where ORDER_RESOURCES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ) and  CO.REVISION_NO = Di.INT_REV_NO and CO.OBJECT_TYPE=0 " +
                            @" UNION " +
                            @" SELECT DISTINCT DCN_OBJECTS.DCN_ID FROM DCN_OBJECTS WHERE DCN_OBJECTS.DCN_ID NOT IN" +
                            @" (SELECT DISTINCT DCN_OBJECTS.DCN_ID FROM DCN_OBJECTS WHERE OBJECT_TYPE=0))";
                        }
                        break;
                    case Shared.Enumerators.Objects.Project:
                        // The INNER JOIN to ORDER_RESOURCES drops projects that have no resource
                        // rows at all, before the where condition is evaluated; DISTINCT in the
                        // Project select folds the rows repeated per resource.
                        sJoins = sJoins + @" INNER JOIN ORDER_RESOURCES RES ON OM.ORDER_ID=RES.ORDER_ID ";
                        sJoins = sJoins + sProjectViewJoin;
                        if (sWhere == string.Empty)
                            sWhere = @" WHERE ( RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"'" + sProjectView + @" )";
                        else
                            sWhere = sWhere + @" AND ( RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"'" + sProjectView + @" )";
                        break;
                    case Shared.Enumerators.Objects.ProjectIssue:
                        // Adds WHERE or AND depending on what is already present. A header is
                        // visible when the login is a resource or view resource of its project,
                        // when the outer row's project (OM, from GetObjectTypeSQL) has
                        // ORDER_VIEW_ALL_RESOURCES set, or when the header has no project ID.
                        if (sWhere != string.Empty)
                            sWhere = sWhere + @" AND ";
                        else
                            sWhere = @" WHERE ";
                        sWhere = sWhere + @" WBS.WBS_ID IN ( SELECT W_H.WBS_ID FROM WBS_HEADER W_H "
                                 + @"  INNER JOIN (SELECT ORDER_ID,LOGIN_NAME FROM  ORDER_RESOURCES UNION  SELECT ORDER_ID,LOGIN_NAME FROM  ORDER_VIEW_RESOURCES) ORV"
                                 + @" on ORV.ORDER_ID=W_H.ORDER_ID "
                                 + @" AND (ORV.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' OR OM.ORDER_VIEW_ALL_RESOURCES =1)" +
                                    @"  UNION SELECT WBS_ID FROM  WBS_HEADER W_H1 WHERE ISNULL(W_H1.ORDER_ID,'')=''"
                                 + @")";
                        break;
                    case Shared.Enumerators.Objects.CostBreakDown:
                        // The INNER JOIN to CBS_RESOURCES plus the login condition limits the list
                        // to cost breakdowns that name the login as a resource.
                        sJoins = sJoins + @"  INNER JOIN CBS_RESOURCES RES ON RES.CBS_ID=CBS.CBS_ID ";
                        if (sWhere == string.Empty)
                            sWhere = @" WHERE RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ";
                        else
                            sWhere = sWhere + @" AND RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' ";
                        break;
                    case Shared.Enumerators.Objects.Transmittal:
                        // RES hangs off the transmittal's project (OM), so transmittals without a
                        // project have no RES row and pass only through the CSecurity condition.
                        sJoins = sJoins + @" LEFT JOIN ORDER_RESOURCES RES ON OM.ORDER_ID=RES.ORDER_ID ";
                        sJoins = sJoins + sProjectViewJoin;
                        if (sWhere == string.Empty)
                            sWhere = @" WHERE ( RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' " + sProjectView + ")";
                        else
                            sWhere = sWhere + @" AND ( RES.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + @"' " + sProjectView + ")";
                        break;
                    // Parts have an explicit empty case: project security adds no restriction to
                    // part lists.
                    case Shared.Enumerators.Objects.Part:
                        break;
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetProjectSecuritySQL", "FrameWorkTools", "FrameWork"); }
                catch { }
                rsErr = exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Builds, into PersonalFolderSql, the query for the sub-folders of iPersonalFoderId that
        /// the login owns, that are published to the login, or that are published to a group the
        /// login belongs to. UNION removes a folder reachable through more than one of these
        /// routes. The rows reuse the aliases of the object lists (ITEM_ID, ITEM_NO, OBJECT and so
        /// on). On failure the error is logged and PersonalFolderSql keeps its previous value.
        /// </summary>
        public void GetPersonalFolderSQL(int iPersonalFoderId, ref string PersonalFolderSql)
        {
            StringBuilder oSbQry = new StringBuilder();
            try
            {
                oSbQry.Append("*,");
                // Each folder row gets OBJECT 27 and an IMAGE_INDEX one above its OBJECT_TYPE, so
                // type 0 gives 1; only type 0 gets '.DOCUMENT' as file type and icon, others an
                // empty string.
                string sFields = @"SELECT DISTINCT 27 AS OBJECT, EP.FOLDER_ID AS ITEM_ID,EP.FOLDER_NAME AS ITEM_NO, EP.FOLDER_NAME AS ITEM_DESCR,"
                         + @"'-999' AS LEVEL_NUMBER,0 AS SHORTCUT,  -999 AS OBJECT_KEY,'' AS COUT_STATUS, '' AS LAST_EDITED_ON ,'' AS  CREATED_BY, '' AS RELEASED_BY, '' AS RELEASED_ON,"
                         + @"EP.OBJECT_TYPE + 1 AS IMAGE_INDEX,  CASE EP.OBJECT_TYPE "
                         + @"WHEN 0 THEN '.DOCUMENT' "
                         + @"ELSE '' "
                         + @"END FILE_TYPE, CASE EP.OBJECT_TYPE "
                         + @"WHEN 0 THEN '.DOCUMENT'"
                         + @" ELSE ''"
                         + @" END FILE_ICONS ";
                string sFrom = @" FROM PERSONAL_FOLDER EP ";
                // The shared filter is appended after each branch's own condition, so the parent
                // folder and feature switches apply to all three routes.
                string sWhere = " EP.PARENT_FOLDER_ID = " + iPersonalFoderId;
                // IntegratePart 0 hides folders whose OBJECT_TYPE is the Part value, and
                // IntegrateBOM 0 those with the ProductStructure value.
                if (oTools.IntegratePart == 0)
                {
                    sWhere = sWhere + " AND OBJECT_TYPE <> " + (int)Shared.Enumerators.Objects.Part;
                }
                if (oTools.IntegrateBOM == 0)
                {
                    sWhere = sWhere + " AND OBJECT_TYPE <> " + (int)Shared.Enumerators.Objects.ProductStructure;
                }

                oSbQry.Append(sFields);
                oSbQry.Append(sFrom);

                // Owned folders are matched by user ID, obtained from the login name through the
                // database function DBO.FNGETUSERID.
                oSbQry.Append(" WHERE EP.CREATED_USER_ID=DBO.FNGETUSERID(N'" + oTools.CompileSQL(oTools.LoginName) + @"') AND "
                    + sWhere);
                oSbQry.Append(" union ");
                oSbQry.Append(sFields);
                oSbQry.Append(sFrom);
                oSbQry.Append(" INNER JOIN PUBLISH_FOLDER_USER PU ON EP.FOLDER_ID= PU.FOLDER_ID ");
                oSbQry.Append(" WHERE PU.LOGIN_NAME =N'" + oTools.CompileSQL(oTools.LoginName) + @"' AND "
                    + sWhere);
                oSbQry.Append(" union ");
                oSbQry.Append(sFields);
                oSbQry.Append(sFrom);
                // Group publishing goes through USERS_IN_GROUP; the inner join to USER_MSTR also
                // requires the login to exist there.
                oSbQry.Append(" INNER JOIN PUBLISH_FOLDER_GROUP PG ON EP.FOLDER_ID= PG.FOLDER_ID ");
                oSbQry.Append(" INNER JOIN USERS_IN_GROUP UIG ON UIG.GROUP_CODE = PG.GROUP_CODE ");
                oSbQry.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME ");
                oSbQry.Append(" WHERE UIG.LOGIN_NAME =N'" + oTools.CompileSQL(oTools.LoginName) + @"' AND "
                    + sWhere);

                PersonalFolderSql = oSbQry.ToString();
            }
            catch (Exception e)
            {
                try { oTools.ErrorLog(e.ToString(), e.Message, "GetPersonalFolderSQL", "FrameWorkTools", "FrameWork"); }
                catch { }
            }
            finally
            {
                oSbQry = null;
            }
        }

        /// <summary>
        /// Convenience overload that discards the generated SQL: it passes a scratch array to the
        /// full overload and returns its result.
        /// </summary>
        public int GetPersonalFolderContents(Shared.Enumerators.Objects eObjectType, int iPersonalFoderId, Shared.Enumerators.EnumExplorerView eExplorerView, string ViewColumns, ref DataSet oDsObjectItems,
            string sCondition, ref string rsErr)
        {
            string[] sqlQry = new string[2];
            return GetPersonalFolderContents(eObjectType, iPersonalFoderId, eExplorerView, ViewColumns, ref oDsObjectItems,
                                        sCondition, ref sqlQry, ref rsErr);
        }

        /// <summary>
        /// Returns 1 after loading one kind's items for a personal folder into oDsObjectItems, or
        /// -1 with rsErr set; sSql receives the statements that were run. The object query from
        /// GetObjectTypeSQL, built without genealogy or category filter, gains the folder
        /// membership join, optional workflow stage columns, the caller's sCondition, the folder's
        /// stored rules, the joins those rules need and the selected-items clause, in that order. A
        /// non-positive folder ID skips the view mode lookup, the rules and the sub-folder query.
        /// </summary>
        public int GetPersonalFolderContents(Shared.Enumerators.Objects eObjectType, int iPersonalFoderId, Shared.Enumerators.EnumExplorerView eExplorerView,
            string ViewColumns, ref DataSet oDsObjectItems,
            string sCondition, ref string[] sSql, ref string rsErr)
        {
            int iRetVal = -1;
            int iRetValue = -1;
            string sFields = "";
            string sJoins = "";
            string sWhere = "";
            string sOrderBy = "";
            string sErr = string.Empty;

            // The caller's array is replaced, not filled; index 1 stays null when no folder ID is
            // given.
            sSql = new string[2];

            string sViewMode = string.Empty;
            string sJoinType = string.Empty;

            try
            {
                // LEFT keeps every object of the kind and marks folder membership in
                // ADDED_BY_USER; a VIEW_MODE equal to ShowManual switches to INNER so only objects
                // placed in the folder remain. The lookup's error text in sErr is not examined, so
                // a failed lookup keeps the LEFT join.
                sJoinType = " LEFT ";
                if (iPersonalFoderId > 0)
                {
                    oTools.GetFieldValue("SELECT VIEW_MODE MANUALY_ADDED_ONLY FROM PERSONAL_FOLDER WHERE FOLDER_ID=" + iPersonalFoderId, ref sViewMode, ref sErr);
                    if (sViewMode.Trim() == ((int)ShowPFContentsMode.ShowManual).ToString())
                    {
                        sJoinType = " INNER ";
                    }
                }
                // The key -1 turns off the genealogy and category filters, and sWhere starts
                // empty, which the change request and change note security text, beginning with
                // 'where', requires.
                iRetValue = GetObjectTypeSQL(eObjectType, -1, eExplorerView, ViewColumns, ref sFields, ref sJoins, ref sWhere, ref sOrderBy, ref rsErr);
                if (iRetValue != 1) throw (new Exception(rsErr));

                if (sFields != string.Empty)
                {
                    if (eObjectType == Shared.Enumerators.Objects.WBS)
                    {
                        // WBS folder lists are ordered by the task's serial number, replacing the
                        // task ID ordering from GetObjectTypeSQL.
                        sFields = sFields + ",  WD.SLNO AS ITEM_SLNO, WD.FORECAST_PERCENT ";
                        sOrderBy = " ORDER BY ITEM_SLNO ";
                    }
                    string sObjectIdFieldName = string.Empty;
                    string sObjectType = string.Empty;
                    // Picks the key column used to match folder membership and workflow runs;
                    // sObjectType is the workflow OBJECT_TYPE code and stays empty for kinds that
                    // get no workflow columns here.
                    switch (eObjectType)
                    {
                        case Shared.Enumerators.Objects.Document:
                            sObjectIdFieldName = " DOC_INFO.IDOC_ID ";
                            sObjectType = "DOC";
                            break;
                        case Shared.Enumerators.Objects.ChangeRequest:
                            sObjectIdFieldName = " CR_MST.CR_ID ";
                            sObjectType = "DCR";
                            break;
                        case Shared.Enumerators.Objects.ChangeNote:
                            sObjectIdFieldName = " DCN_MST.DCN_ID ";
                            sObjectType = "DCN";
                            break;
                        case Shared.Enumerators.Objects.Part:
                            sObjectIdFieldName = " PART_MASTER.PART_ID";
                            sObjectType = "PRT";
                            break;
                        case Shared.Enumerators.Objects.WBS:
                            sObjectIdFieldName = " WD.TASK_ID";
                            sObjectType = "TSK";
                            break;
                        case Shared.Enumerators.Objects.Project:
                            sObjectIdFieldName = " OM.ORDER_ID";
                            break;
                        case Shared.Enumerators.Objects.ProjectIssue:
                            sObjectIdFieldName = " WBS.WBS_ID";
                            break;
                        case Shared.Enumerators.Objects.ProductStructure:
                            sObjectIdFieldName = " BOM_ID";
                            sObjectType = "BOM";
                            break;
                        case Shared.Enumerators.Objects.Transmittal:
                            sObjectIdFieldName = " TM.TRANS_ID";
                            break;
                        case Shared.Enumerators.Objects.ReportView:
                            sObjectIdFieldName = " RCV.VIEW_ID";
                            break;
                        default:
                            // Kinds without a case, such as CostBreakDown and FrontOffice, use the
                            // constant -999, so the membership join compares EPS.OBJECT_ID with a
                            // fixed value instead of a column.
                            sObjectIdFieldName = "-999";
                            break;
                    }

                    // ADDED_BY_USER is 1 for objects with a matching EPS row and -1 otherwise;
                    // with the INNER join every remaining row reads 1.
                    sFields = sFields + @" , (CASE WHEN EPS.FOLDER_ID IS NULL THEN -1 ELSE 1 END) AS ADDED_BY_USER";

                    // The membership join matches folder, folder type and object ID. Example:
                    // folder 7 and the Document kind give 'JOIN EXPLORER_PF_SEND_TO EPS ON
                    // EPS.FOLDER_ID= 7 AND EPS.FOLDER_TYPE=' followed by the Document enum value
                    // and 'AND EPS.OBJECT_ID=  DOC_INFO.IDOC_ID '.
                    sJoins = sJoins + sJoinType + @"  JOIN EXPLORER_PF_SEND_TO EPS ON EPS.FOLDER_ID= " + iPersonalFoderId + @" AND EPS.FOLDER_TYPE= " + (int)eObjectType + @" AND EPS.OBJECT_ID= ";
                    sJoins = sJoins + sObjectIdFieldName;

                    if (eExplorerView == Shared.Enumerators.EnumExplorerView.Explorer || eExplorerView == Shared.Enumerators.EnumExplorerView.Personal
                        || eExplorerView == Shared.Enumerators.EnumExplorerView.Advanced)
                    {

                        // In the explorer, personal and advanced views, change notes, change
                        // requests, tasks, parts and product structures get the current stage and
                        // its resource logins from the object's workflow run (WFR), using the same
                        // STUFF and FOR XML list as the document column CURRENT_STAGE_RESOURCES.
                        // Documents are left out; their lists get these columns from WF_RUN_TD in
                        // the base query.
                        if (eObjectType == Shared.Enumerators.Objects.ChangeNote || eObjectType == Shared.Enumerators.Objects.ChangeRequest
                            || eObjectType == Shared.Enumerators.Objects.WBS || eObjectType == Shared.Enumerators.Objects.Part
                            || eObjectType == Shared.Enumerators.Objects.ProductStructure)
                        {
                            //stage Id, Resource
                            sFields = sFields + @" , WFRSS.STAGE_ID, STUFF((SELECT (','+ WFRRL.LOGIN_NAME)  FROM WF_RUN_STAGE_RES_LIST WFRRL WHERE WFRRL.STAGE_ID=WFRSS.STAGE_ID AND WFRRL.RUN_ID = WFR.RUN_ID ORDER BY WFRRL.LOGIN_NAME FOR XML PATH ('')),1,1,'') AS CURRENT_STAGE_RESOURCES,WFTD.STAGE_NAME CURRENT_STAGE";
                            // WFR matches the object's key and workflow type code; an object with
                            // several runs or stage-status rows produces one row per combination.
                            sJoins = sJoins + " LEFT JOIN WF_RUN WFR ON WFR.OBJECT_ID = " + sObjectIdFieldName + " AND WFR.OBJECT_TYPE=N'" + sObjectType + @"' LEFT JOIN WF_RUN_STAGE_STATUS WFRSS ON WFR.RUN_ID=WFRSS.RUN_ID AND WFRSS.STATUS=0  LEFT JOIN WF_TEAM_STAGE_DET WFTD ON WFTD.STAGE_ID=WFRSS.STAGE_ID AND WFTD.WF_TEAM_ID=WFR.WF_TEAM_ID  ";
                        }
                    }
                }

                // sCondition either starts the where clause or is ANDed onto the one
                // GetObjectTypeSQL produced.
                if (sCondition != string.Empty)
                {
                    if (sWhere == string.Empty)
                    {
                        sWhere = " WHERE " + sCondition;
                    }
                    else
                    {
                        sWhere = sWhere + " AND " + sCondition;
                    }
                }

                // Folder rules are added after sCondition, so both must hold for a row to appear.
                if (iPersonalFoderId > 0)
                {
                    iRetValue = GetPersonalFolderRules(eObjectType, iPersonalFoderId, ref sWhere, ref rsErr);
                    if (iRetValue != 1) throw (new Exception(rsErr));
                }

                // AppendAddJoins scans the assembled where text for aliases the base joins do not
                // define and appends joins for them; it runs once every condition is in place.
                if (sWhere != string.Empty)
                {
                    iRetValue = AppendAddJoins(sWhere, ref sJoins, eObjectType, eExplorerView, ref rsErr);
                }
                // The selected-items clause is added after AppendAddJoins, so aliases it uses get
                // no joins from that scan.
                if (WhereClauseForSelectedData.Trim().Length > 0)
                {
                    sWhere = sWhere + (sWhere.Length > 0 ? " and " : "") + WhereClauseForSelectedData;
                }

                // The main statement is the four pieces concatenated in order; the field string
                // carries the '*,' prefix and SELECT.
                sSql[0] = sFields + sJoins + sWhere + sOrderBy;

                sFields = string.Empty;
                sJoins = string.Empty;
                sWhere = string.Empty;
                sOrderBy = string.Empty;

                if (iPersonalFoderId > 0)
                {
                    // Index 1 receives the sub-folder query, so the array handed to GetData holds
                    // both statements when a folder ID is given.
                    GetPersonalFolderSQL(iPersonalFoderId, ref sSql[1]);
                }

                // A result other than 1 is turned into an exception, so the method returns -1 with
                // GetData's message.
                iRetValue = oTools.GetData(oTools.Native, sSql, ref oDsObjectItems, ref rsErr);

                if (iRetValue != 1) throw (new Exception(rsErr));
                iRetVal = 1;
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetPersonalFolderContents", "FrameWorkTools", "FrameWork"); }
                catch { }
                rsErr = exc.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Adds the joins that stored rule conditions rely on: it looks for alias-qualified names
        /// in sRuleQuery (for example WRRH.SENT_TO or WFTS.STAGE_NAME) and appends joins that
        /// define those aliases for the object kind. For views other than Advanced, FullTextSearch
        /// and SavedSearch it also adds the custom characteristic joins that GetCustomCharSQL
        /// already adds for those three. Returns 1, or -1 with rsErr set and the error logged.
        /// </summary>
        private int AppendAddJoins(string sRuleQuery, ref string sJoins, Shared.Enumerators.Objects eObjectType, Shared.Enumerators.EnumExplorerView eExplorerView, ref string rsErr)
        {
            int iReturn = -1;
            int ret = -1;
            try
            {
                switch (eObjectType)
                {
                    case Shared.Enumerators.Objects.Document:
                        // Document runs are reached through WF_RUN_TD from the base joins; WRRH
                        // keeps routing rows with STATUS=0, ROUTE_SUB_TYPE 2 and the routing ID of
                        // the stage-status row WFRSS.
                        if (sRuleQuery.Contains("WRRH.SENT_TO"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WF_RUN_TD.OBJECT_ID AND WR.OBJECT_TYPE=WF_RUN_TD.OBJECT_TYPE AND WR.STATUS=0" +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH ON WR.RUN_ID=WRRH.RUN_ID AND WRRH.STATUS=0 AND WRRH.ROUTE_SUB_TYPE = 2 AND WFRSS.ROUTING_ID=WRRH.ROUTING_ID";
                        }
                        // WRRH1 and WRRH2 join every routing history row of every run on the
                        // object without status filters, so an object with several routing rows
                        // appears once per row.
                        if (sRuleQuery.Contains("WRRH1.SENT_BY"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR1 ON WR1.OBJECT_ID=WF_RUN_TD.OBJECT_ID AND WR1.OBJECT_TYPE=WF_RUN_TD.OBJECT_TYPE " +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH1 ON WR1.RUN_ID=WRRH1.RUN_ID";
                        }
                        if (sRuleQuery.Contains("WRRH2.REQUEST"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR2 ON WR2.OBJECT_ID=WF_RUN_TD.OBJECT_ID AND WR2.OBJECT_TYPE=WF_RUN_TD.OBJECT_TYPE " +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH2 ON WR2.RUN_ID=WRRH2.RUN_ID";
                        }
                        // WTM gives the team name of the workflow team found through WF_RUN_TD.
                        if (sRuleQuery.Contains("WTM.WF_TEAM_NAME"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID=WF_RUN_TD.WF_TEAM_ID ";
                        }
                        // WFTS needs WR and WRRH; they are added only when the join text does not
                        // already contain them, so a rule using both WRRH.SENT_TO and
                        // WFTS.STAGE_NAME gets a single pair, and WFTS is the stage the routing
                        // row was sent to.
                        if (sRuleQuery.Contains("WFTS.STAGE_NAME"))
                        {
                            if (!sJoins.Contains("WF_RUN WR"))
                            {
                                sJoins = sJoins + " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WF_RUN_TD.OBJECT_ID AND WR.OBJECT_TYPE=WF_RUN_TD.OBJECT_TYPE AND WR.STATUS=0 ";
                            }
                            if (!sJoins.Contains("WF_RUN_ROUTING_HISTORY WRRH"))
                            {
                                sJoins = sJoins + " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH ON WR.RUN_ID=WRRH.RUN_ID AND WRRH.STATUS=0 AND WR.OBJECT_TYPE = WF_RUN_TD.OBJECT_TYPE ";
                            }
                            sJoins = sJoins + " LEFT JOIN WF_TEAM_STAGE_DET WFTS ON WRRH.SENT_TO_STAGE_ID=WFTS.STAGE_ID AND WR.WF_TEAM_ID=WFTS.WF_TEAM_ID";
                        }
                        break;
                    case Shared.Enumerators.Objects.WBS:
                        // Task runs are matched on the task ID, with the 'TSK' type check placed
                        // on the routing history join instead of on the run.
                        if (sRuleQuery.Contains("WRRH.SENT_TO"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WD.TASK_ID AND WR.STATUS=0" +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH ON WR.RUN_ID=WRRH.RUN_ID AND WRRH.STATUS=0" +
                                " AND WR.OBJECT_TYPE = N'TSK'";
                        }
                        if (sRuleQuery.Contains("WRRH1.SENT_BY"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR1 ON WR1.OBJECT_ID=WD.TASK_ID " +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH1 ON WR1.RUN_ID=WRRH1.RUN_ID AND WR1.OBJECT_TYPE = N'TSK'";
                        }
                        if (sRuleQuery.Contains("WRRH2.REQUEST"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR2 ON WR2.OBJECT_ID=WD.TASK_ID " +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH2 ON WR2.RUN_ID=WRRH2.RUN_ID AND WR2.OBJECT_TYPE = N'TSK'";
                        }
                        if (sRuleQuery.Contains("WFTS.STAGE_NAME"))
                        {
                            if (!sJoins.Contains("WF_RUN WR"))
                            {
                                sJoins = sJoins + " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WD.TASK_ID AND WR.STATUS=0";
                            }
                            if (!sJoins.Contains("WF_RUN_ROUTING_HISTORY WRRH"))
                            {
                                sJoins = sJoins + " LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH ON WR.RUN_ID=WRRH.RUN_ID AND WRRH.STATUS=0 AND WR.OBJECT_TYPE = N'TSK'";
                            }
                            sJoins = sJoins + " LEFT JOIN WF_TEAM_STAGE_DET WFTS ON WRRH.SENT_TO_STAGE_ID=WFTS.STAGE_ID AND WR.WF_TEAM_ID=WFTS.WF_TEAM_ID";
                        }
                        // WSD is joined here only when the planning template is off, because
                        // GetPlanningTemplateSQL adds the same alias when it is on and a duplicate
                        // alias makes the query fail.
                        if ((sRuleQuery.Contains("WSD.PLAN_FINISH_DATE") || sRuleQuery.Contains("WSD.FORECAST_FINISH_DATE") || sRuleQuery.Contains("WSD.ACT_FINISH_DATE"))
                            && iIncludePlanningTamplate != 1)
                        {
                            sJoins = sJoins + " LEFT JOIN WBS_TASK_RULES WSD ON WD.TASK_ID=WSD.TASK_ID AND WD.TASK_REVNO = WSD.TASK_REV_NO";
                        }
                        break;
                    case Shared.Enumerators.Objects.ChangeRequest:
                        // WF_RH holds the pending routing rows of the change request's 'DCR' runs,
                        // matching the alias used by PENDING_USERS.
                        if (sRuleQuery.Contains("WF_RH.SENT_TO"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=CR_MST.CR_ID " +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WF_RH ON WR.RUN_ID=WF_RH.RUN_ID AND WR.OBJECT_TYPE = N'DCR' AND WF_RH.STATUS=0";
                        }
                        break;
                    case Shared.Enumerators.Objects.ChangeNote:
                        // Same pending routing join for change notes, with runs of type 'DCN'.
                        if (sRuleQuery.Contains("WF_RH.SENT_TO"))
                        {
                            sJoins = sJoins + " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=DCN_MST.DCN_ID " +
                                " LEFT JOIN WF_RUN_ROUTING_HISTORY WF_RH ON WR.RUN_ID=WF_RH.RUN_ID AND WR.OBJECT_TYPE = N'DCN' AND WF_RH.STATUS=0";
                        }
                        break;
                }
                // In the three search views GetObjectTypeSQL has already added these custom joins
                // through GetCustomCharSQL, so they are added here only for the other views,
                // keeping each alias defined once.
                if (eExplorerView != Shared.Enumerators.EnumExplorerView.Advanced && eExplorerView != Shared.Enumerators.EnumExplorerView.FullTextSearch
                    && eExplorerView != Shared.Enumerators.EnumExplorerView.SavedSearch)
                {
                    // An empty cache is filled with every custom characteristic of the kind: key
                    // -1 applies no class filter.
                    if (oDsCustom == null || oDsCustom.Tables.Count == 0 || oDsCustom.Tables[0].Rows.Count == 0)
                    {
                        ret = FillCustomChar(eObjectType, -1, ref oDsCustom, ref rsErr);
                        if (ret != 1) throw (new Exception(rsErr));
                    }
                    if (oDsCustom != null && oDsCustom.Tables.Count > 0 && oDsCustom.Tables[0].Rows.Count > 0)
                    {
                        int iMaxTableId = Convert.ToInt32(oDsCustom.Tables[0].Compute("MAX(TABLE_ID)", "").ToString());
                        for (int i = 1; i <= iMaxTableId; i++)
                        {
                            switch (eObjectType)
                            {
                                case Shared.Enumerators.Objects.Project:
                                    sJoins = sJoins + @" LEFT JOIN CUSTOM_PROJECT_CHAR_DETAILS";
                                    sJoins = sJoins + @" ON CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_ID=OM.ORDER_ID ";
                                    sJoins = sJoins + @"   AND CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Project;
                                    break;
                                case Shared.Enumerators.Objects.ProjectIssue:
                                    sJoins = sJoins + @" LEFT JOIN CUSTOM_PROJECT_CHAR_DETAILS";
                                    sJoins = sJoins + @" ON CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_ID=OM.ORDER_ID ";
                                    sJoins = sJoins + @"   AND CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Project;
                                    break;
                                case Shared.Enumerators.Objects.Document:
                                    sJoins = sJoins + " LEFT JOIN CUSTOM_DOC_CHAR_DETAILS";
                                    sJoins = sJoins + " ON CUSTOM_DOC_CHAR_DETAILS.OBJECT_ID=DOC_INFO.IDOC_ID ";
                                    sJoins = sJoins + "   AND CUSTOM_DOC_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Document;
                                    sJoins = sJoins + " AND CUSTOM_DOC_CHAR_DETAILS.OBJECT_REV_NO=DOC_INFO.INT_REV_NO ";
                                    break;
                                case Shared.Enumerators.Objects.WBS:
                                    sJoins = sJoins + @" LEFT JOIN CUSTOM_TASK_CHAR_DETAILS";
                                    sJoins = sJoins + @" ON CUSTOM_TASK_CHAR_DETAILS.OBJECT_ID=WD.TASK_ID ";
                                    sJoins = sJoins + @"   AND CUSTOM_TASK_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.WBS;
                                    sJoins = sJoins + @" AND CUSTOM_TASK_CHAR_DETAILS.OBJECT_REV_NO=WD.TASK_REVNO ";
                                    break;
                                case Shared.Enumerators.Objects.ChangeRequest:
                                    sJoins = sJoins + " LEFT JOIN CUSTOM_CHANGE_REQUEST_CHAR_DETAILS";
                                    sJoins = sJoins + " ON CUSTOM_CHANGE_REQUEST_CHAR_DETAILS.OBJECT_ID=CR_MST.CR_ID"
                                                     + " AND CUSTOM_CHANGE_REQUEST_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.ChangeRequest;
                                    break;
                                case Shared.Enumerators.Objects.ChangeNote:
                                    sJoins = sJoins + " LEFT JOIN CUSTOM_CHANGE_NOTE_CHAR_DETAILS";
                                    sJoins = sJoins + " ON CUSTOM_CHANGE_NOTE_CHAR_DETAILS.OBJECT_ID=DCN_MST.DCN_ID"
                                                    + " AND CUSTOM_CHANGE_NOTE_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.ChangeNote;
                                    break;
                                case Shared.Enumerators.Objects.Part:
                                    sJoins = sJoins + " LEFT JOIN CUSTOM_PART_CHAR_DETAILS";
                                    sJoins = sJoins + " ON CUSTOM_PART_CHAR_DETAILS.OBJECT_ID=PART_MASTER.PART_ID "
                                                    + " AND CUSTOM_PART_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Part;
                                    break;
                                case Shared.Enumerators.Objects.ProductStructure:
                                    sJoins = sJoins + " LEFT JOIN CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS";
                                    sJoins = sJoins + " ON CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS.OBJECT_ID=BH.BOM_ID"
                                                    + " AND CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.ProductStructure;
                                    break;
                                case Shared.Enumerators.Objects.Transmittal:
                                    sJoins = sJoins + " LEFT JOIN CUSTOM_TRANSMITTAL_CHAR_DETAILS";
                                    sJoins = sJoins + " ON CUSTOM_TRANSMITTAL_CHAR_DETAILS.OBJECT_ID=TM.TRANS_ID "
                                                    + " AND CUSTOM_TRANSMITTAL_CHAR_DETAILS.OBJECT_TYPE=" + (int)Shared.Enumerators.Objects.Transmittal;
                                    break;
                            }
                        }
                    }
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetPersonalFolderContents", "FrameWorkTools", "FrameWork"); }
                catch { }
                rsErr = exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Returns 1 after ANDing the folder's membership condition onto sWhere, or -1 with rsErr
        /// set and the error logged. The condition combines the stored rule text
        /// (EXPLORER_FOLDER.RULE_DESC) with the IDs of objects sent to the folder. Kinds without a
        /// case, such as CostBreakDown and FrontOffice, leave sWhere unchanged.
        /// </summary>
        public int GetPersonalFolderRules(Shared.Enumerators.Objects eObjectType, int iPersonalFoderId, ref string sWhere, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                string sManualObjectIDs = string.Empty;
                string sRuleCondition = string.Empty;
                string query = string.Empty;
                string sFinalRuleQry = string.Empty;
                int iContentsMode = -1;
                string[] sSql = new string[1];
                DataSet oDSTemp = new DataSet();
                // Rule text and content mode come from EXPLORER_FOLDER, whereas
                // GetPersonalFolderContents reads its view mode from PERSONAL_FOLDER.
                sSql[0] = "*,SELECT RULE_DESC,MANUALY_ADDED_ONLY FROM  EXPLORER_FOLDER WHERE FOLDER_ID=" + iPersonalFoderId;
                // A missing folder row or an unparsable mode leaves iContentsMode at -1 and the
                // rule empty; -1 is not ShowRuleBased, so manual IDs are still loaded.
                if (oTools.GetData(oTools.Native, sSql, ref oDSTemp, ref rsErr) > 0)
                {
                    if (oDSTemp != null && oDSTemp.Tables.Count > 0 && oDSTemp.Tables[0].Rows.Count > 0)
                    {
                        sRuleCondition = oDSTemp.Tables[0].Rows[0]["RULE_DESC"].ToString();
                        int.TryParse(oDSTemp.Tables[0].Rows[0]["MANUALY_ADDED_ONLY"].ToString(), out iContentsMode);
                    }
                }
                if (iContentsMode != (int)ShowPFContentsMode.ShowRuleBased)
                {
                    // Also lists objects sent to the folder named in SOURCE_FOLDER_ID when this
                    // folder has IS_PUBLISHED_FOLDER 1; UNION ALL may repeat an ID, which the IN
                    // list tolerates.
                    sSql[0] = string.Format(@"*, SELECT	OBJECT_ID, FOLDER_TYPE FROM EXPLORER_PF_SEND_TO 
                        WHERE	FOLDER_ID = {0}
                        UNION	ALL 
                        SELECT	OBJECT_ID,FOLDER_TYPE FROM EXPLORER_PF_SEND_TO 
                        WHERE	FOLDER_ID IN(
			                        SELECT	SOURCE_FOLDER_ID FROM EXPLORER_FOLDER 
			                        WHERE	FOLDER_ID = {0} 
					                        AND IS_PUBLISHED_FOLDER = 1 
					                        
		                        )", iPersonalFoderId.ToString());
                    if (oTools.GetData(oTools.Native, sSql, ref oDSTemp, ref rsErr) > 0)
                    {
                        if (oDSTemp != null && oDSTemp.Tables.Count > 0 && oDSTemp.Tables[0].Rows.Count > 0)
                        {
                            // IDs are joined with commas and the trailing comma removed, so rows
                            // 12 and 40 give '12,40'.
                            foreach (DataRow dr in oDSTemp.Tables[0].Rows)
                            {
                                sManualObjectIDs = sManualObjectIDs + dr["OBJECT_ID"].ToString() + ",";
                            }
                            if (sManualObjectIDs.Length > 0)
                            {
                                sManualObjectIDs = sManualObjectIDs.Substring(0, sManualObjectIDs.Length - 1);
                            }
                        }
                    }
                }
                else
                {
                    // A rule-based folder ignores its manually sent objects entirely.
                    sManualObjectIDs = string.Empty;
                }

                switch (eObjectType)
                {
                    case Shared.Enumerators.Objects.Document:
                        // Occurrences of ORDER_MASTER in the rule text are replaced with OM, the
                        // alias under which the Document joins bring in that table; the other
                        // kinds use the rule text unchanged.
                        if (sRuleCondition != string.Empty)
                            sRuleCondition = sRuleCondition.Replace("ORDER_MASTER", "OM");
                        // Rule and manual IDs are ORed, so an object qualifies through either:
                        // rule 'DOC_INFO.DOC_STATUS=1' with IDs '12,40' gives ' (
                        // DOC_INFO.DOC_STATUS=1 OR  DOC_INFO.IDOC_ID IN (12,40))'. Only IDs gives
                        // an IN list alone, only a rule gives the rule in parentheses.
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  DOC_INFO.IDOC_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( DOC_INFO.IDOC_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        // With neither rule nor IDs the key is compared with -999, so the folder
                        // is filtered by a fixed value instead of being left unfiltered.
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (DOC_INFO.IDOC_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.WBS:
                        // Tasks and every kind below repeat the same four-way combination with
                        // their own key column, the one GetPersonalFolderContents uses for the
                        // membership join.
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  WD.TASK_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( WD.TASK_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (WD.TASK_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.ChangeRequest:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  CR_MST.CR_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( CR_MST.CR_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (CR_MST.CR_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.ChangeNote:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  DCN_MST.DCN_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( DCN_MST.DCN_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (DCN_MST.DCN_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.Project:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  OM.ORDER_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( OM.ORDER_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (OM.ORDER_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.ProjectIssue:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  WBS.WBS_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( WBS.WBS_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (WBS.WBS_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.Part:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  PART_MASTER.PART_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( PART_MASTER.PART_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (PART_MASTER.PART_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.ProductStructure:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  BOM_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( BOM_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (BOM_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.Transmittal:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  TM.TRANS_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( TM.TRANS_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (TM.TRANS_ID =-999)";
                        }
                        break;
                    case Shared.Enumerators.Objects.ReportView:
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length > 0)
                        {
                            query = " OR  RCV.VIEW_ID IN (" + sManualObjectIDs + ")";
                            sFinalRuleQry = " ( " + sRuleCondition + query + ")";
                        }
                        if (sManualObjectIDs.Length > 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " ( RCV.VIEW_ID IN (" + sManualObjectIDs + "))";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length > 0)
                        {
                            sFinalRuleQry = " ( " + sRuleCondition + ")";
                        }
                        if (sManualObjectIDs.Length == 0 && sRuleCondition.Length == 0)
                        {
                            sFinalRuleQry = " (RCV.VIEW_ID =-999)";
                        }
                        break;
                }

                // The combined condition either starts the where clause or is ANDed onto it,
                // narrowing sCondition and the kind's filters rather than replacing them.
                if (sFinalRuleQry != string.Empty)
                {
                    if (sWhere == string.Empty)
                    {
                        sWhere = " WHERE " + sFinalRuleQry;
                    }
                    else
                    {
                        sWhere = sWhere + " AND " + sFinalRuleQry;
                    }
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetPersonalFolderRules", "FrameWorkTools", "FrameWork"); }
                catch { }
                rsErr = exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Loads, into oDsCustomChar and the oDsCustom cache, the custom characteristics linked to
        /// an object kind: name, field name, IDs, table, data type, sizes and list type, one row
        /// per characteristic and class. A positive key narrows to class links with that
        /// OBJ_TYPE_ID; for ProductStructure the key is a BOM category instead. oDsCustomChar is
        /// replaced by a new empty DataSet first, so kinds without a case come back empty, run no
        /// query and return 1.
        /// </summary>
        public int FillCustomChar(Shared.Enumerators.Objects eObjectType, int iGenoKey_OR_BOMCategory, ref DataSet oDsCustomChar, ref string rsErr)
        {
            int iRetVal = -1;
            string[] sSql = null;
            StringBuilder oSbSql = null;
            StringBuilder oSbWhere = null;
            try
            {
                oSbSql = new StringBuilder();
                oSbWhere = new StringBuilder();

                oDsCustomChar = new DataSet();
                // oSbWhere holds the shared SELECT and FROM; each case copies it into oSbSql and
                // adds its own WHERE. The inner join on COT.OBJECT_TYPE = COTCL.FIELD_OBJECT_TYPE
                // keeps only characteristics with a class link, since NULLs from the left joins
                // cannot satisfy that equality.
                oSbWhere.Append(@"*, SELECT DISTINCT CCM.CHAR_NAME, COT.FIELD_NAME, CCCM.CHAR_ID, CCCM.CLASS_ID, CCM.TABLE_ID, CCM.DATA_TYPE, CCM.FIELD_SIZE, CCM.DECIMAL_SIZE, CCM.LOV_TYPE ");
                oSbWhere.Append(" FROM dbo.CUSTOM_CHAR_MSTR AS CCM LEFT OUTER JOIN dbo.CUSTOM_CLASS_CHAR_MSTR AS CCCM ON CCM.CHAR_ID = CCCM.CHAR_ID ");
                oSbWhere.Append(" LEFT OUTER JOIN dbo.CUSTOM_OBJ_TYPE_CLASS_LINK AS COTCL ON CCCM.CLASS_ID = COTCL.CLASS_ID ");
                oSbWhere.Append(" INNER JOIN dbo.CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COTCL.FIELD_OBJECT_TYPE ");

                switch (eObjectType)
                {
                    case Shared.Enumerators.Objects.Document:
                        oSbSql.Append(oSbWhere);
                        // A positive key narrows the class links to that OBJ_TYPE_ID; 0 or -1
                        // takes every class link of the Document type.
                        if (iGenoKey_OR_BOMCategory > 0)
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Document + " AND COTCL.OBJ_TYPE_ID = " + iGenoKey_OR_BOMCategory + ")");
                        else
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Document + ")");
                        break;
                    case Shared.Enumerators.Objects.WBS:
                        oSbSql.Append(oSbWhere);
                        if (iGenoKey_OR_BOMCategory > 0)
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.WBS + " AND COTCL.OBJ_TYPE_ID = " + iGenoKey_OR_BOMCategory + ")");
                        else
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.WBS + ")");
                        break;
                    case Shared.Enumerators.Objects.Part:
                        oSbSql.Append(oSbWhere);
                        if (iGenoKey_OR_BOMCategory > 0)
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Part + " AND COTCL.OBJ_TYPE_ID = " + iGenoKey_OR_BOMCategory + ")");
                        else
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Part + ")");
                        break;
                    case Shared.Enumerators.Objects.Project:
                        oSbSql.Append(oSbWhere);
                        if (iGenoKey_OR_BOMCategory > 0)
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Project + " AND COTCL.OBJ_TYPE_ID = " + iGenoKey_OR_BOMCategory + ")");
                        else
                            oSbSql.Append(@"WHERE COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Project);
                        break;
                    case Shared.Enumerators.Objects.ProjectIssue:
                        oSbSql.Append(oSbWhere);
                        // Project issues query the Project type, matching the project custom table
                        // used in their joins.
                        if (iGenoKey_OR_BOMCategory > 0)
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Project + " AND COTCL.OBJ_TYPE_ID = " + iGenoKey_OR_BOMCategory + ")");
                        else
                            oSbSql.Append(@"WHERE COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.Project);
                        break;
                    case Shared.Enumerators.Objects.ProductStructure:
                        oSbSql.Append(oSbWhere);
                        // Product structure characteristics are linked through BOM usage: class
                        // links whose OBJ_TYPE_ID equals a BOM header's usage ID, with a fixed
                        // OBJ_TYPE and an optional BOM_CATEGORY_ID filter for category 1 or 0.
                        oSbSql.Append(@"INNER JOIN BOM_HDR AS BH ON BH.BOM_USAGE_ID=COTCL.OBJ_TYPE_ID ");
                        oSbSql.Append(@"WHERE(COTCL.OBJ_TYPE =502)");
                        if (iGenoKey_OR_BOMCategory == 1)
                            oSbSql.Append(@"AND BOM_CATEGORY_ID=1");
                        else if (iGenoKey_OR_BOMCategory == 0)
                            oSbSql.Append(@"AND BOM_CATEGORY_ID=0");
                        break;
                    case Shared.Enumerators.Objects.ChangeNote:
                        oSbSql.Append(oSbWhere);
                        if (iGenoKey_OR_BOMCategory > 0)
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.ChangeNote + " AND COTCL.OBJ_TYPE_ID = " + iGenoKey_OR_BOMCategory + ")");
                        else
                            oSbSql.Append(@"WHERE COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.ChangeNote);
                        break;
                    case Shared.Enumerators.Objects.ChangeRequest:
                        oSbSql.Append(oSbWhere);
                        if (iGenoKey_OR_BOMCategory > 0)
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.ChangeRequest + " AND COTCL.OBJ_TYPE_ID = " + iGenoKey_OR_BOMCategory + ")");
                        else
                            oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = " + (int)Shared.Enumerators.Objects.ChangeRequest + ")");
                        break;
                    case Shared.Enumerators.Objects.Transmittal:
                        oSbSql.Append(oSbWhere);
                        // Transmittals use a fixed OBJ_TYPE literal and ignore the key.
                        oSbSql.Append(@"WHERE (COTCL.OBJ_TYPE = 23)");
                        break;
                }
                if (oSbSql.Length > 0)
                {
                    sSql = new string[1];
                    sSql[0] = oSbSql.ToString();
                    // A failed GetData throws; when the field itself was passed by ref it then
                    // holds the empty set created above.
                    if (oTools.GetData(oTools.Native, sSql, ref oDsCustomChar, ref rsErr) != 1) throw (new Exception(rsErr));
                    // The result also becomes the cache, so a call made with another DataSet still
                    // updates oDsCustom.
                    oDsCustom = oDsCustomChar;
                }
                iRetVal = 1;

            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "FillCustomChar", "FrameWorkTools", "FrameWork"); }
                catch { }
                rsErr = exc.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// For WBS only, appends the task rule columns (stage, forecast, actual and planned finish
        /// dates, rule description) and the WSD join on task and revision; other kinds are
        /// unchanged. Returns 1, or -1 with the message appended to rsErr.
        /// </summary>
        private int GetPlanningTemplateSQL(Shared.Enumerators.Objects eObjectType, ref string sFields, ref string sJoins, ref string rsErr)
        {
            int iReturn = -1;

            try
            {
                if (eObjectType == Shared.Enumerators.Objects.WBS)
                {
                    sFields = sFields + " ,WSD.STAGE_NAME,WSD.FORECAST_FINISH_DATE,WSD.ACT_FINISH_DATE,WSD.PLAN_FINISH_DATE,WSD.RULE_DESCRIPTION ";
                    sJoins = sJoins + " LEFT JOIN WBS_TASK_RULES WSD ON WD.TASK_ID=WSD.TASK_ID AND WD.TASK_REVNO = WSD.TASK_REV_NO";
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = rsErr + exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Appends CURRENT_STAGE and CURRENT_USER_NAME for documents, tasks, change requests,
        /// change notes, parts and product structures by joining the object's workflow run with the
        /// matching type code, its routing rows with STATUS=0 and the stage those rows were sent
        /// to. The _S suffix keeps these aliases apart from WR, WRRH and WFTS added by
        /// AppendAddJoins. An object with several STATUS=0 routing rows appears once per row; other
        /// kinds are unchanged. Returns 1, or -1 with the message appended to rsErr.
        /// </summary>
        private int GetCurrentStageSQL(Shared.Enumerators.Objects eObjectType, ref string sFields, ref string sJoins, ref string rsErr)
        {
            int iReturn = -1;

            try
            {
                switch (eObjectType)
                {
                    case Shared.Enumerators.Objects.Document:
                        sFields = sFields + " ,WTSD_S.STAGE_NAME AS CURRENT_STAGE,WRRH_S.SENT_TO AS CURRENT_USER_NAME ";
                        sJoins = sJoins + @" LEFT JOIN WF_RUN WR_S ON DOC_INFO.IDOC_ID = WR_S.OBJECT_ID
                                            AND WR_S.OBJECT_TYPE = 'DOC' 
                                            LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH_S ON WRRH_S.RUN_ID = WR_S.RUN_ID
                                            AND WRRH_S.STATUS = 0 
                                            LEFT JOIN WF_TEAM_STAGE_DET WTSD_S ON WTSD_S.STAGE_ID = 
                                            WRRH_S.SENT_TO_STAGE_ID AND WTSD_S.WF_TEAM_ID = WR_S.WF_TEAM_ID ";
                        break;
                    case Shared.Enumerators.Objects.WBS:
                        sFields = sFields + " ,WTSD_S.STAGE_NAME  AS CURRENT_STAGE,WRRH_S.SENT_TO AS CURRENT_USER_NAME ";
                        sJoins = sJoins + @" LEFT JOIN WF_RUN WR_S ON WD.TASK_ID = WR_S.OBJECT_ID
		                                    AND WR_S.OBJECT_TYPE = 'TSK' 
		                                    LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH_S ON WRRH_S.RUN_ID = WR_S.RUN_ID
		                                    AND WRRH_S.STATUS = 0 
		                                    LEFT JOIN WF_TEAM_STAGE_DET WTSD_S ON WTSD_S.STAGE_ID = 
		                                    WRRH_S.SENT_TO_STAGE_ID AND WTSD_S.WF_TEAM_ID = WR_S.WF_TEAM_ID ";
                        break;
                    case Shared.Enumerators.Objects.ChangeRequest:
                        sFields = sFields + " ,WTSD_S.STAGE_NAME  AS CURRENT_STAGE,WRRH_S.SENT_TO AS CURRENT_USER_NAME ";
                        sJoins = sJoins + @" LEFT JOIN WF_RUN WR_S ON CR_MST.CR_ID = WR_S.OBJECT_ID
		                                    AND WR_S.OBJECT_TYPE = 'DCR' 
		                                    LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH_S ON WRRH_S.RUN_ID = WR_S.RUN_ID
		                                    AND WRRH_S.STATUS = 0 
		                                    LEFT JOIN WF_TEAM_STAGE_DET WTSD_S ON WTSD_S.STAGE_ID = 
		                                    WRRH_S.SENT_TO_STAGE_ID AND WTSD_S.WF_TEAM_ID = WR_S.WF_TEAM_ID ";
                        break;
                    case Shared.Enumerators.Objects.ChangeNote:
                        sFields = sFields + " ,WTSD_S.STAGE_NAME  AS CURRENT_STAGE,WRRH_S.SENT_TO AS CURRENT_USER_NAME ";
                        sJoins = sJoins + @" LEFT JOIN WF_RUN WR_S ON DCN_MST.DCN_ID = WR_S.OBJECT_ID
		                                    AND WR_S.OBJECT_TYPE = 'DCN' 
		                                    LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH_S ON WRRH_S.RUN_ID = WR_S.RUN_ID
		                                    AND WRRH_S.STATUS = 0 
		                                    LEFT JOIN WF_TEAM_STAGE_DET WTSD_S ON WTSD_S.STAGE_ID = 
		                                    WRRH_S.SENT_TO_STAGE_ID AND WTSD_S.WF_TEAM_ID = WR_S.WF_TEAM_ID ";
                        break;
                    case Shared.Enumerators.Objects.Part:
                        sFields = sFields + " ,WTSD_S.STAGE_NAME  AS CURRENT_STAGE,WRRH_S.SENT_TO AS CURRENT_USER_NAME ";
                        sJoins = sJoins + @" LEFT JOIN WF_RUN WR_S ON PART_MASTER.PART_ID = WR_S.OBJECT_ID
		                                    AND WR_S.OBJECT_TYPE = 'PRT' 
		                                    LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH_S ON WRRH_S.RUN_ID = WR_S.RUN_ID
		                                    AND WRRH_S.STATUS = 0 
		                                    LEFT JOIN WF_TEAM_STAGE_DET WTSD_S ON WTSD_S.STAGE_ID = 
		                                    WRRH_S.SENT_TO_STAGE_ID AND WTSD_S.WF_TEAM_ID = WR_S.WF_TEAM_ID ";
                        break;
                    case Shared.Enumerators.Objects.ProductStructure:
                        sFields = sFields + " ,WTSD_S.STAGE_NAME  AS CURRENT_STAGE,WRRH_S.SENT_TO AS CURRENT_USER_NAME ";
                        // BOM_ID is unqualified here and resolves to the BOM header column of the
                        // product structure joins.
                        sJoins = sJoins + @" LEFT JOIN WF_RUN WR_S ON BOM_ID = WR_S.OBJECT_ID
		                                    AND WR_S.OBJECT_TYPE = 'BOM' 
		                                    LEFT JOIN WF_RUN_ROUTING_HISTORY WRRH_S ON WRRH_S.RUN_ID = WR_S.RUN_ID
		                                    AND WRRH_S.STATUS = 0 
		                                    LEFT JOIN WF_TEAM_STAGE_DET WTSD_S ON WTSD_S.STAGE_ID = 
		                                    WRRH_S.SENT_TO_STAGE_ID AND WTSD_S.WF_TEAM_ID = WR_S.WF_TEAM_ID ";
                        break;
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = rsErr + exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Picks a free name for a copied folder among the folders in oExistPub that belong to
        /// sLogin_name: the original name if unused, else '_Copy', else '_Copy(1)', '_Copy(2)' and
        /// so on. Example: with 'Specs', 'Specs_Copy' and 'Specs_Copy(1)' taken, the result is
        /// 'Specs_Copy(2)'. An empty table or no rows for the login returns the original name; on
        /// an error the message is logged and sNewFolderName keeps its incoming value.
        /// </summary>
        private void GetNewCopyFolderName(DataTable oExistPub, string sLogin_name, string sOrgFolderName, ref string sNewFolderName)
        {
            try
            {
                DataTable oTempTable = new DataTable();
                bool boFound = false;
                DataRow[] dRows = null;
                DataSet oTempDs = new DataSet();
                if (oExistPub == null || oExistPub.Rows.Count == 0)
                {
                    sNewFolderName = sOrgFolderName;
                    return;
                }
                else
                {
                    // DataTable.Select filter expressions need LOGIN_NAME and FOLDER_NAME columns;
                    // the values go through oTools.CompileSQL before being placed between quotes.
                    dRows = oExistPub.Select("LOGIN_NAME='" + oTools.CompileSQL(sLogin_name) + "'");
                    oTempTable = oExistPub.Clone();
                    // Merging the login's rows creates a table in oTempDs holding only that
                    // login's folders, which the later Select calls search.
                    if (dRows != null && dRows.Length != 0)
                        oTempDs.Merge(dRows);
                    else
                    {
                        sNewFolderName = sOrgFolderName;
                        return;
                    }
                    dRows = oTempDs.Tables[0].Select("FOLDER_NAME ='" + oTools.CompileSQL(sOrgFolderName) + "'");
                    if (dRows.Length < 1)
                    {
                        sNewFolderName = sOrgFolderName;
                        return;
                    }
                    dRows = oTempDs.Tables[0].Select("FOLDER_NAME ='" + oTools.CompileSQL(sOrgFolderName + "_Copy") + "'");
                    if (dRows.Length < 1)
                    {
                        sNewFolderName = sOrgFolderName + "_Copy";
                        return;
                    }
                    // The counter starts at 1 and stops at the first unused suffix; the login's
                    // finite rows guarantee one is found.
                    int i = 1;
                    while (boFound == false)
                    {
                        dRows = oTempDs.Tables[0].Select("FOLDER_NAME ='" + oTools.CompileSQL(sOrgFolderName + "_Copy(" + i + ")") + "'");
                        if (dRows.Length < 1)
                        {
                            sNewFolderName = sOrgFolderName + "_Copy(" + i + ")";
                            boFound = true;
                            break;
                        }
                        else
                            i = i + 1;
                    }
                }
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetNewFolderName", "", "Explorer"); }
                catch { }
            }
        }

        /// <summary>
        /// Parses a rule condition of the form 'PREFIX.COLUMN = value And ...' into a table with
        /// TABLE_PREFIX, PROPERTY_FIELD_NAME (prefix plus column), PROPERTY_COLUMN_NAME and
        /// PROPERTY_VALUE. Only Document and WBS prefixes are defined; any other type leaves
        /// listseperators null, the loop throws and -1 is returned with the message in
        /// sErr_GetITSplit. The table is added to oDsPFProperties2Inherit in the finally block, so
        /// even a failed parse hands back the rows found so far.
        /// </summary>
        private int GetItSplit(string vsIN, int iPFObjectType, ref DataSet oDsPFProperties2Inherit, ref string sErr_GetITSplit)
        {
            int iRet = -1;
            int iPos = 0;
            int i = 0;
            int j = 0;
            string[] listseperators = null;
            string sToken = "";
            string sSplitChar = " And";
            string sQuotedSplitText = "' And";
            string sFieldNameToken = "";
            string sColumnNameToken = "";
            string sValToken = "";
            DataRow oDRow = null;
            DataRow[] oDrSelect = null;
            DataTable tblPFProp2Inherit = null;
            List<string> olstProperty = null;
            List<string> olstPropertyRepeated = null;
            try
            {
                oDsPFProperties2Inherit = new DataSet();
                tblPFProp2Inherit = new DataTable();
                tblPFProp2Inherit.Columns.Add("TABLE_PREFIX", typeof(string));
                tblPFProp2Inherit.Columns.Add("PROPERTY_FIELD_NAME", typeof(string));
                tblPFProp2Inherit.Columns.Add("PROPERTY_COLUMN_NAME", typeof(string));
                tblPFProp2Inherit.Columns.Add("PROPERTY_VALUE", typeof(string));

                olstProperty = new List<string>();
                olstPropertyRepeated = new List<string>();

                // Doubled single quotes are collapsed first, so a stored value 'it''s' is parsed
                // as it's.
                vsIN = vsIN.Replace("''", "'");
                if (iPFObjectType == (int)Shared.Enumerators.Objects.Document)
                {
                    // This two-value status condition is rewritten as a single spaced equality,
                    // since the parser needs a space on each side of '='; it then records
                    // DOC_STATUS with value 1.
                    if (vsIN.Contains("(DOC_INFO.DOC_STATUS=3 or  DOC_INFO.DOC_STATUS=1)"))
                    {
                        vsIN = vsIN.Replace("(DOC_INFO.DOC_STATUS=3 or  DOC_INFO.DOC_STATUS=1)", "DOC_INFO.DOC_STATUS = 1 ");
                    }
                    listseperators = new string[] { "G.", "DOC_INFO.", "CUSTOM_OBJECT_CHAR_DETAILS.", "DOC_CORRESPONDENCE.", "OM.", "WTM." };
                }
                else if (iPFObjectType == (int)Shared.Enumerators.Objects.WBS)
                {
                    // G2 and G3 both end in GENEALOGY_STRING; the rename gives them distinct
                    // column names, TASK_GENEALOGY_STRING and DOC_GENEALOGY_STRING, in the result.
                    if (vsIN.Contains("G2.GENEALOGY_STRING"))
                    {
                        vsIN = vsIN.Replace("G2.GENEALOGY_STRING", "G2.TASK_GENEALOGY_STRING");
                    }
                    if (vsIN.Contains("G3.GENEALOGY_STRING"))
                    {
                        vsIN = vsIN.Replace("G3.GENEALOGY_STRING", "G3.DOC_GENEALOGY_STRING");
                    }
                    listseperators = new string[] { "G2.", "G3.", "CUSTOM_OBJECT_CHAR_DETAILS.", "OM.", "WD.", "WH.", "PGM.", "OAC.", "WTM." };
                }

                // Each prefix is searched separately over the whole text, restarting from position
                // 0.
                for (int memb = 0; memb < listseperators.Length; memb++)
                {
                    sToken = listseperators[memb];
                    iPos = 0;
                    i = 0;
                    j = 0;
                    //Loop through the string to get all substring between these parameters
                    while (iPos >= 0)
                    {
                        // The scan expects exactly one space before '=' and one after: j is the
                        // first space after the prefix, the '=' must follow it, and the value
                        // starts two characters later. A condition such as 'DOC_INFO.DOC_NO='A''
                        // without spaces is skipped by moving iPos to the next space.
                        iPos = vsIN.IndexOf(sToken, iPos);
                        if (iPos >= 0)
                        {
                            j = vsIN.IndexOf(" ", iPos + sToken.Length, StringComparison.CurrentCultureIgnoreCase);
                            if (vsIN.Substring(j + 1, 1) == "=")
                            {
                                // Unquoted values run to the next ' And' in any case, or to the
                                // end of the text; quoted values skip the opening quote and run to
                                // the quote before the next "' And", or stop one character before
                                // the end to drop the closing quote. Example: "DOC_INFO.DOC_NO =
                                // 'A-1' And DOC_INFO.SHEET_NO = 3" gives DOC_NO with value A-1 and
                                // SHEET_NO with value 3.
                                if (vsIN.Substring(j + 3, 1) != "'")
                                {
                                    i = vsIN.IndexOf(sSplitChar, j + 3, StringComparison.CurrentCultureIgnoreCase);
                                    if (i < 0) i = vsIN.Length;

                                    sFieldNameToken = vsIN.Substring(iPos, j - iPos);
                                    sValToken = vsIN.Substring(j + 3, i - (j + 3));
                                }
                                else
                                {
                                    i = vsIN.IndexOf(sQuotedSplitText, j + 4, StringComparison.CurrentCultureIgnoreCase);
                                    if (i < 0) i = vsIN.Length - 1;

                                    sFieldNameToken = vsIN.Substring(iPos, j - iPos);
                                    sValToken = vsIN.Substring(j + 4, i - (j + 4));
                                }
                                // The column name is the text between prefix and space, for
                                // example DOC_NO in DOC_INFO.DOC_NO; scanning resumes where the
                                // value ended.
                                sColumnNameToken = vsIN.Substring(iPos + sToken.Length, j - iPos - sToken.Length);
                                iPos = i;
                                // A field seen a second time has its row removed and stays in
                                // olstProperty, so every later occurrence is dropped as well: only
                                // fields that appear exactly once end up in the table.
                                if (olstProperty.Contains(sFieldNameToken) == true)
                                {
                                    olstPropertyRepeated.Add(sFieldNameToken);
                                    //remove the record from custom properties to inherit dataset
                                    oDrSelect = tblPFProp2Inherit.Select("PROPERTY_FIELD_NAME = '" + sFieldNameToken + "' and TABLE_PREFIX ='" + sToken + "'");
                                    if (oDrSelect != null && oDrSelect.Length > 0)
                                    {
                                        oDrSelect[0].Delete();
                                        tblPFProp2Inherit.AcceptChanges();
                                    }
                                }
                                else
                                {
                                    olstProperty.Add(sFieldNameToken);
                                    oDRow = tblPFProp2Inherit.NewRow();
                                    oDRow["TABLE_PREFIX"] = sToken;
                                    oDRow["PROPERTY_FIELD_NAME"] = sFieldNameToken;
                                    oDRow["PROPERTY_COLUMN_NAME"] = sColumnNameToken;
                                    oDRow["PROPERTY_VALUE"] = sValToken;
                                    tblPFProp2Inherit.Rows.Add(oDRow);
                                }
                            }
                            else
                            {
                                iPos = j;
                            }
                        }
                    }
                }
                iRet = 1;
            }
            catch (Exception exc)
            {
                iRet = -1;
                sErr_GetITSplit = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetItSplit", "FrameworkTools", "Framework"); }
                catch { }
            }
            finally
            {
                listseperators = null;
                olstProperty = null;
                olstPropertyRepeated = null;
                oDrSelect = null;
                try
                {
                    // Runs even after an exception, handing back whatever rows were collected; a
                    // failure here is ignored.
                    oDsPFProperties2Inherit.Tables.Add(tblPFProp2Inherit);
                    oDsPFProperties2Inherit.AcceptChanges();
                }
                catch { }
                tblPFProp2Inherit = null;
            }

            return iRet;
        }

    }
}
