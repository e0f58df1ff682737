-- Replacement of the document-management server's database, written for PostgreSQL from the SQL that
-- GarraVo sends (src/*.cs).
-- Loaded by db/pg.sh into the database "garravo" (the citext extension is created first).
--
-- Conventions
-- * Names are unquoted, so PostgreSQL folds them to lower case; the code's upper-case names find them.
-- * Text columns are citext: SQL Server compares text without case and the code relies on it (login
--   names, Windows paths, file names). Ids are int, dates timestamp, flags int (the code compares them
--   with 0/1 and reads them with int.TryParse / Field<int>).
-- * The code's T-SQL reaches these tables through the data layer's one adapter (N'..', TOP, ISNULL,
--   dbo., [name], APPLY, FOR XML PATH, CONVERT, +, IF EXISTS, GETDATE, bare procedure calls). A stored
--   procedure the code calls as `NAME args` is a set-returning function here, `SELECT * FROM name(args)`.
-- * A column name that the code uses unqualified in a join exists in only one of the joined tables
--   (e.g. ORIGINAL_F_NAME, FILE_TYPE and the COUT_* columns only in FILE_INDEX, FILE_COMPOSITION and
--   IS_DEPENDENT only in DOC_INFO, SHEET_SIZE_ID and GENO_CORRES only in DP_LEVEL_DOC).
-- * Where an older statement in the code uses an older name for the same data (schema drift), the
--   old name is a generated column or a view column beside the new one, so both read the same data.
-- * @VAULT@ is replaced by db/pg.sh with the repository's vault folder.

-- =====================================================================================================
-- T-SQL compatibility
-- =====================================================================================================

-- LTRIM on an int column (cInterfaceImpl.cs:4090, 4657: LTRIM(WD.WF_TEAM_ID)=''): SQL Server converts
-- the int to text first.
CREATE FUNCTION ltrim(integer) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT ltrim($1::text) $$;

-- =====================================================================================================
-- System settings and counters
-- =====================================================================================================

-- One row. AUTHENTICATION_TYPE 0 = form sign-in, 1 = Windows, 2 = mixed (cWrenchConnection.cs:976).
-- NATIVE_SERVER_ID names this server's SERVER_MST row (cRevit.cs:675, 3732).
CREATE TABLE SYS_CONFIG (
    AUTHENTICATION_TYPE   int NOT NULL DEFAULT 0,
    NATIVE_SERVER_ID      int NOT NULL DEFAULT 1,
    DB_TYPE               citext,
    FILE_CHUNK_SIZE       int,
    DEF_GENO_KEY_CORRES   int,
    -- Taken into the session by Tools.ReadAndPopulateControlData; SESSION_TIMEOUT (minutes) by the sign-in.
    PROJECT_SECURITY            int NOT NULL DEFAULT 0,
    SHOW_PROJ_INDEPENDENT_DOCS  int NOT NULL DEFAULT 1,
    INTEGRATE_PART              int NOT NULL DEFAULT 0,
    INTEGRATE_BOM               int NOT NULL DEFAULT 0,
    INTEGRATE_WRENCH_DRIVE      int NOT NULL DEFAULT 1,
    DOCUMENT_PUBLISHING         int NOT NULL DEFAULT 0,
    SESSION_TIMEOUT             int NOT NULL DEFAULT 30
);

-- GetNextID(field, table) reads and increments column <field> of the one-row table <table>. Each
-- column holds the next id to hand out.
CREATE TABLE CONFIG_DOC (
    NEXT_DOC_ID           int NOT NULL DEFAULT 1,
    NEXT_FILE_ID          int NOT NULL DEFAULT 1
);

CREATE TABLE SYS_COUNTERS (
    NEXT_REVIT_RECENT_FILE_SLNO int NOT NULL DEFAULT 1,
    NEXT_REVIT_SYNC_ALERT_ID    int NOT NULL DEFAULT 1
);

-- File transfer settings (cRevitServer.cs:2307): DATA_ZIP is read in mode 0, FILE_TRANSPORT otherwise
-- (1 = chunked upload with one retry, 2 and 3 = chunked upload).
CREATE TABLE CONFIG_TRANSPORT (
    DATA_ZIP              int NOT NULL DEFAULT 0,
    FILE_TRANSPORT        int NOT NULL DEFAULT 1
);

-- Servers and their vault. DRIVE_LETTER / SHARED_PATH is the shared drive (a letter without the colon:
-- the code appends ":"), SHARED_FOLDER the Revit drive letter, WRENCH_DRIVE_LETTER /
-- WRENCH_DRIVE_SHARED_PATH the product drive (cAutoCAD.cs:1920-1945, 3630-3640; cRevit.cs:675).
CREATE TABLE SERVER_MST (
    SERVER_ID                 int PRIMARY KEY,
    SERVER_DESC               citext,
    SERVER_URL                citext,
    EXT_SERVER_URL            citext,
    SERVER_VAULT_PATH         citext,
    SHARED_PATH               citext,
    DRIVE_LETTER              citext,
    SHARED_FOLDER             citext,
    WRENCH_DRIVE_LETTER       citext,
    WRENCH_DRIVE_SHARED_PATH  citext
);

-- =====================================================================================================
-- Users, groups and security
-- =====================================================================================================

CREATE TABLE USER_MSTR (
    USER_ID                 int NOT NULL UNIQUE,
    LOGIN_NAME              citext PRIMARY KEY,
    PASSWORD                citext,
    USER_NAME               citext,
    EXT_MAIL_ID             citext,
    DEFAULT_CHECK_OUT_PATH  citext,
    ENABLE_PROJ_SECURITY    int NOT NULL DEFAULT 0,
    FILE_UPLOAD_MODE        int NOT NULL DEFAULT 0,
    XREF_GENO_KEY           int
);

-- The sign-in stand-in's sessions (Nucleus_GateWay.cAccessControl): one row per signed-in token.
CREATE TABLE USER_SESSION (
    TOKEN             citext PRIMARY KEY,
    USER_ID           int NOT NULL,
    LOGIN_NAME        citext NOT NULL,
    SERVER_ID         int,
    WORKSTATION_ID    citext,
    WORKSTATION_NAME  citext,
    LOGIN_ON          timestamp NOT NULL,
    LAST_ACCESS_ON    timestamp NOT NULL
);

-- DBO.FNGETUSERID(N'login') (FrameworkTools.cs:873): the user's USER_ID.
CREATE FUNCTION fngetuserid(login citext) RETURNS int LANGUAGE sql STABLE AS $$
    SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME = login
$$;

-- Group ADMIN is the framework's administrators (WSecurity.LevelSecurity.GetAdminAccess); 'BIM Admin' is
-- cRevit's own group for central-file access lists.
CREATE TABLE USER_GROUP_MSTR (
    GROUP_CODE   citext PRIMARY KEY,
    GROUP_DESC   citext
);

CREATE TABLE USERS_IN_GROUP (
    GROUP_CODE   citext NOT NULL,
    LOGIN_NAME   citext NOT NULL,
    PRIMARY KEY (GROUP_CODE, LOGIN_NAME)
);

-- Rights of a user on a genealogy level (OBJECT_TYPE 0 = documents; cRevit.cs:3100). CAN_ADD is the
-- right the framework's "may add in any genealogy" check needs.
CREATE TABLE SEC_GENEALOGY_USER (
    LOGIN_NAME   citext NOT NULL,
    GENO_KEY     int NOT NULL,
    OBJECT_TYPE  int NOT NULL DEFAULT 0,
    CAN_VIEW     int NOT NULL DEFAULT 0,
    CAN_ADD      int NOT NULL DEFAULT 0,
    CAN_EDIT     int NOT NULL DEFAULT 0,
    CAN_COPY     int NOT NULL DEFAULT 0,
    PRIMARY KEY (LOGIN_NAME, GENO_KEY, OBJECT_TYPE)
);

-- =====================================================================================================
-- Genealogy (the classification tree)
-- =====================================================================================================

-- LEVEL_NUMBER -2 = the top root, -1 = the root of one object type (OBJECT: 0 = documents), 0.. = levels
-- under it. The tree query (cWrenchConnection.cs:542) leaves out hidden rows and OBJECT 2, 8, 17, 26.
CREATE TABLE GENEALOGY (
    GENO_KEY                  int PRIMARY KEY,
    PARENT_GENO_KEY           int,
    OBJECT                    int NOT NULL DEFAULT 0,
    LEVEL_NUMBER              int NOT NULL DEFAULT 0,
    OBJECT_CATEGORY           int NOT NULL DEFAULT 0,
    LEVEL_CODE                citext,
    LEVEL_DESCRIPTION         citext,
    IS_HIDDEN_IN_TREE         int NOT NULL DEFAULT 0,
    GENEALOGY_STRING          citext,
    LVL_CODE_DISP_STRING      citext,
    GEN_STR_DISP_STYLE_DESCR  citext
);

-- Icons per object type and level (LEFT JOINed by the tree query).
CREATE TABLE LEVEL_MASTER (
    OBJECT              int NOT NULL,
    LEVEL_NUMBER        int NOT NULL,
    LARGE_ICON_FILE_ID  int,
    SMALL_ICON_FILE_ID  int,
    PRIMARY KEY (OBJECT, LEVEL_NUMBER)
);

-- Document settings of a genealogy level. SEC_GENO_WF_RES 1 lets workflow resources bypass the level
-- security (frmOpen.cs:320); NUMBER_OF_VERSIONS and DOC_ENCRYPTION are read on save (cRevit.cs:2250,
-- cRevitServer.cs:2311).
CREATE TABLE DP_LEVEL_DOC (
    GENO_KEY            int PRIMARY KEY,
    SHEET_SIZE_ID       int,
    GENO_CORRES         int,
    SEC_GENO_WF_RES     int NOT NULL DEFAULT 0,
    NUMBER_OF_VERSIONS  int NOT NULL DEFAULT 0,
    DOC_ENCRYPTION      int NOT NULL DEFAULT 0,
    REV_SERIES_ID       int,
    GENO_CLIENT_COMMENT int      -- the level taking the level's client comments; NULL = the level itself
);

-- Client approval codes of a level (used for documents without a project, ORDER_ID -2).
CREATE TABLE DP_LEVEL_DOC_APPR_MAP (
    GENO_KEY      int NOT NULL,
    APP_STAT_CODE citext NOT NULL,
    CLIENT_CODE   citext
);

CREATE TABLE DOC_LINK_DEFAULTS (
    GENO_KEY  int
);

-- File types whose documents keep external links (xrefs): Document.DocumentTools.IsLinkingEnabled.
CREATE TABLE CONFIG_LINK_FILE_TYPES (
    FILE_TYPE  citext PRIMARY KEY
);
INSERT INTO CONFIG_LINK_FILE_TYPES (FILE_TYPE) VALUES ('.DWG'), ('.DGN');

-- File types that may not be added to an object (GetRestrictedFileTypes).
-- OBJECT_TYPE / OBJECT_SUB_TYPE are NucleusEnumerators.Document.Objects / ObjectSubType; for documents OBJECT_ID is the
-- genealogy level (GENO_KEY). FILE_TYPE as FILE_INDEX keeps it (".DWG").
CREATE TABLE DOC_RESTRICTED_FILE_TYPES (
    OBJECT_TYPE      int NOT NULL DEFAULT 0,
    OBJECT_SUB_TYPE  int NOT NULL DEFAULT 0,
    OBJECT_ID        int NOT NULL,
    FILE_TYPE        citext NOT NULL,
    PRIMARY KEY (OBJECT_TYPE, OBJECT_SUB_TYPE, OBJECT_ID, FILE_TYPE)
);

-- Groups of genealogy levels and the properties a personal folder passes on (cInterfaceImpl.cs:1529).
CREATE TABLE OBJECT_GENO_GROUP (
    GROUP_ID           int PRIMARY KEY,
    GROUP_DESCRIPTION  citext
);

-- COLLECT_GENEALOGY_TREE N'login', retrieveAll (frmDocGenealogy.cs:129): the classification tree. With
-- retrieveAll 0 the levels hidden in the tree are left out.
CREATE FUNCTION collect_genealogy_tree(login citext, retrieve_all int)
RETURNS TABLE (GENO_KEY int, PARENT_GENO_KEY int, OBJECT int, LEVEL_NUMBER int, LEVEL_CODE citext,
               LEVEL_DESCRIPTION citext, GENEALOGY_STRING citext)
LANGUAGE sql STABLE AS $$
    SELECT G.GENO_KEY, G.PARENT_GENO_KEY, G.OBJECT, G.LEVEL_NUMBER, G.LEVEL_CODE, G.LEVEL_DESCRIPTION,
           G.GENEALOGY_STRING
    FROM GENEALOGY G
    WHERE retrieve_all = 1 OR G.IS_HIDDEN_IN_TREE = 0
    ORDER BY G.GENO_KEY
$$;

-- COLLECT_GENEALOGY_LEVELS_DOC N'login', retrieveAll, autoGenNumbering (frmDocGenealogy.cs:128): the
-- document levels (OBJECT 0, LEVEL_NUMBER 0 and below) the user may see, as LEVEL_CODE / GENO_KEY /
-- PARENT_GENO_KEY rows for the picker tree. A level the user is explicitly denied (a
-- SEC_GENEALOGY_USER row with CAN_VIEW 0) is left out unless retrieveAll is 1. autoGenNumbering is
-- accepted; no level setting selects on it.
CREATE FUNCTION collect_genealogy_levels_doc(login citext, retrieve_all int, auto_gen_numbering int)
RETURNS TABLE (GENO_KEY int, PARENT_GENO_KEY int, LEVEL_CODE citext, LEVEL_DESCRIPTION citext,
               LEVEL_NUMBER int, GENEALOGY_STRING citext)
LANGUAGE sql STABLE AS $$
    SELECT G.GENO_KEY, G.PARENT_GENO_KEY, G.LEVEL_CODE, G.LEVEL_DESCRIPTION, G.LEVEL_NUMBER,
           G.GENEALOGY_STRING
    FROM GENEALOGY G
    WHERE G.OBJECT = 0 AND G.LEVEL_NUMBER > -1
      AND (retrieve_all = 1 OR NOT EXISTS (
               SELECT 1 FROM SEC_GENEALOGY_USER S
               WHERE S.LOGIN_NAME = login AND S.GENO_KEY = G.GENO_KEY AND S.OBJECT_TYPE = 0
                 AND S.CAN_VIEW = 0))
    ORDER BY G.LEVEL_CODE
$$;

-- =====================================================================================================
-- Revision series
-- =====================================================================================================

CREATE TABLE REV_SERIES_HDR_MST (
    REV_SERIES_ID  int PRIMARY KEY,
    DESCR          citext
);

CREATE TABLE REV_SERIES_DTL_MSTR (
    REV_SERIES_ID    int NOT NULL,
    INTERNAL_REV_NO  int NOT NULL,
    EXTERNAL_REV_NO  citext,
    PRIMARY KEY (REV_SERIES_ID, INTERNAL_REV_NO)
);

-- Read only as an empty skeleton (cAutoCAD.cs:1441, frmOpen.cs:470).
CREATE TABLE DOC_REVISION_SERIES (
    PK_REV_ID        int PRIMARY KEY,
    IDOC_ID          int,
    REV_SERIES_ID    int,
    INTERNAL_REV_NO  int,
    EXTERNAL_REV_NO  citext
);

-- =====================================================================================================
-- Projects (orders) and their masters
-- =====================================================================================================

-- ORDER_STATUS 0 = work in progress, 2 = approved, else completed. PROJECT_ENQUIRY 0 = project.
CREATE TABLE ORDER_MASTER (
    ORDER_ID                    int PRIMARY KEY,
    ORDER_NO                    citext,
    ORDER_DESCRIPTION           citext,
    ORDER_SHORT_DESCRIPTION     citext,
    GENO_KEY                    int,
    ORDER_STATUS                int NOT NULL DEFAULT 0,
    PROJECT_MANAGER             citext,
    START_DATE                  timestamp,
    END_DATE                    timestamp,
    CUSTOMER                    citext,
    CUSTOMER_NAME               citext,
    PROJECT_ENQUIRY             int NOT NULL DEFAULT 0,
    ORDER_VIEW_ALL_RESOURCES    int NOT NULL DEFAULT 0,
    PERCENTAGE_COMPLETED_ORDER  numeric(10,2),
    REV_SERIES_ID               int,
    LAST_EDITED_ON              timestamp
);

CREATE TABLE ORDER_RESOURCES (
    ORDER_ID    int NOT NULL,
    LOGIN_NAME  citext NOT NULL,
    PRIMARY KEY (ORDER_ID, LOGIN_NAME)
);

CREATE TABLE ORDER_VIEW_RESOURCES (
    ORDER_ID    int NOT NULL,
    LOGIN_NAME  citext NOT NULL,
    PRIMARY KEY (ORDER_ID, LOGIN_NAME)
);

-- Servers a project's files are replicated to (cRevit.cs:761).
CREATE TABLE ORDER_REPLICA_SERVER_CONFIG (
    ORDER_ID   int NOT NULL,
    SERVER_ID  int NOT NULL,
    PRIMARY KEY (ORDER_ID, SERVER_ID)
);

CREATE TABLE ORDER_TYPE_MSTR (
    ORDER_TYPE_ID    int PRIMARY KEY,
    ORDER_TYPE_DESC  citext
);

CREATE TABLE ORDER_TYPE (
    ORDER_ID       int NOT NULL,
    ORDER_TYPE_ID  int NOT NULL
);

CREATE TABLE ORDER_AREA (
    ORD_AREA_ID       int PRIMARY KEY,
    AREA_DESCRIPTION  citext
);

CREATE TABLE ORDER_SYSTEM (
    ORD_SYS_ID   int PRIMARY KEY,
    SYSTEM_CODE  citext
);

-- Status codes per project (override the general masters below).
CREATE TABLE ORDER_LCS (
    ORDER_ID     int NOT NULL,
    STATUS_CODE  citext NOT NULL,
    STATUS_DESC  citext
);

-- Older name of ORDER_LCS (cAutoCAD.cs:2252).
CREATE TABLE PROJ_LCS (
    PROJ_ID      int NOT NULL,
    STATUS_CODE  citext NOT NULL,
    STATUS_DESC  citext
);

CREATE TABLE ORDER_APP_STATUS_CODES (
    ORDER_ID       int NOT NULL,
    APP_STAT_CODE  citext NOT NULL,
    DESCRIPTION    citext,
    CLIENT_CODE    citext
);

-- Older name of ORDER_APP_STATUS_CODES' client-code map (cAutoCAD.cs:2234).
CREATE TABLE ORDER_APPR_MAP (
    ORDER_ID       int NOT NULL,
    APP_STAT_CODE  citext NOT NULL,
    CLIENT_CODE    citext
);

CREATE TABLE ORDER_INT_STATUS_CODES (
    ORDER_ID         int NOT NULL,
    INT_STATUS_CODE  citext NOT NULL,
    INT_STATUS_DESC  citext
);

CREATE TABLE CUSTOMER_MSTR (
    CUSTOMER_CODE  citext PRIMARY KEY,
    NAME           citext
);

CREATE TABLE VENDOR_HDR_MST (
    VENDOR_CODE  citext PRIMARY KEY,
    VENDOR_NAME  citext
);

CREATE TABLE DISCIPLINE_MSTR (
    DISPLN_CODE  citext PRIMARY KEY,
    DISPLN_NAME  citext
);

CREATE TABLE OTHUNIT_HDR_MSTR (
    OTHER_UNIT_CODE  citext PRIMARY KEY,
    OTHER_UNIT_NAME  citext
);

-- =====================================================================================================
-- Status masters
-- =====================================================================================================

-- The code fixes 4 = obsolete (frmOpen.cs:1655) and 0, 1, 3 = still in work (cAutoCAD.cs:3387).
CREATE TABLE DOC_STATUS_MSTR (
    DOC_STATUS_ID    int PRIMARY KEY,
    DOC_STATUS_DESC  citext
);

CREATE TABLE APPROV_STAT_MSTR (
    APP_STAT_CODE  citext PRIMARY KEY,
    DESCRIPTION    citext
);

CREATE TABLE INT_STAT_MSTR (
    INTR_STAT_CODE  citext PRIMARY KEY,
    INTR_STAT_DESC  citext
);

CREATE TABLE LIFECYCLE_STATUS_MASTER (
    STATUS_CODE  citext PRIMARY KEY,
    STATUS_DESC  citext
);

CREATE TABLE DOC_SIZE_MSTR (
    SHT_SIZE  citext PRIMARY KEY,
    SHT_DESC  citext
);

CREATE TABLE MESSAGE_CONTENT_MASTER (
    MESSAGE_CONTENT_ID  int PRIMARY KEY,
    MESSAGE_CONTENT     citext
);

-- File types a mail may attach a document's file as (CacheManager key MAIL_FILEATTACHTYPE), by extension.
CREATE TABLE MAIL_FILE_ATTACH_TYPE (
    FILETYPE_ID  int PRIMARY KEY,
    FILETYPE     citext
);

INSERT INTO MAIL_FILE_ATTACH_TYPE (FILETYPE_ID, FILETYPE) VALUES
    (1, '.PDF'), (2, '.DWG'), (3, '.DOCX'), (4, '.XLSX'), (5, '.TXT');

-- The framework's message catalogue (WMsg.MsgManager): texts by id, those the code shows.
CREATE TABLE MSG_CATALOGUE (
    MSG_ID    citext PRIMARY KEY,
    MSG_TEXT  citext
);

INSERT INTO MSG_CATALOGUE (MSG_ID, MSG_TEXT) VALUES
    ('M_825',  'The workflow has been assigned to the document.'),
    ('M_1523', 'No workflow details were found for the selected documents.'),
    ('M_1653', 'The document has been deleted.'),
    ('M_4048', 'The document has no workflow.'),
    ('M_4398', 'The document is not waiting for you in any workflow.'),
    ('M_4811', 'You do not have the rights to view this BOM.'),
    ('M_4813', 'You do not have the rights to view the details of this BOM.'),
    ('M_4816', 'You do not have the rights to view the part of this BOM ('),
    ('M_6064', 'The part of this BOM could not be found.'),
    ('M_6192', 'Failed to assign the workflow.'),
    ('M_6607', 'No workflow was assigned.'),
    ('M_6609', 'No workflow was assigned to the document.'),
    ('M_7810', 'Some documents could not be routed. Do you want to see them?'),
    ('M_8091', 'None of the selected documents has a workflow.'),
    ('M_8092', 'Some documents are waiting for you in both a document and a task workflow; route them one at a time.'),
    ('M_8094', 'None of the selected documents is waiting for you; the others have no workflow.');

-- =====================================================================================================
-- Documents and files
-- =====================================================================================================

-- A vault file. DOC_TYPE 2 = correspondence; VAULT_TYPE 0 marks an archived version copy
-- (cRevit.cs:2306). The COUT_* columns record a check-out, CIN_COMMENT the last check-in.
-- DOC_TYPE, VAULT_TYPE and UPLOAD_STATUS default to the values frmAddCentralFile writes, since
-- cRevit.cs:1417 leaves them out.
CREATE TABLE FILE_INDEX (
    FILE_ID                 int PRIMARY KEY,
    VAULT_PATH              citext,
    SERVER_ID               int,
    ORIGINAL_F_NAME         citext,
    FILE_TYPE               citext,
    DOC_TYPE                int NOT NULL DEFAULT 1,
    VAULT_TYPE              int NOT NULL DEFAULT 1,
    UPLOAD_STATUS           int NOT NULL DEFAULT 2,
    IS_ENCRYPTED            int NOT NULL DEFAULT 0,
    PDF_CREATION_STATUS     int NOT NULL DEFAULT 0,
    IS_REVIT_CENTRALFILE    int NOT NULL DEFAULT 0,
    LOGIN_NAME              citext,
    FILE_LAST_MODIFIED_ON   timestamp,
    COUT_BY                 citext,
    COUT_ON                 timestamp,
    COUT_PATH               citext,
    COUT_MCID               citext,
    COUT_COMMENT            citext,
    CIN_COMMENT             citext,
    TN_STATUS               int,
    TN_FILE_PATH            citext
);

-- A document (its current revision and version). IX_DOC_INFO is the unique key whose SQL Server
-- message frmAddCentralFile.cs:521 maps to a friendly text.
CREATE TABLE DOC_INFO (
    IDOC_ID                   int PRIMARY KEY,
    DOC_NO                    citext NOT NULL,
    DOC_DESCRIPTION           citext,
    SHEET_NO                  citext,
    NO_OF_SHEETS              int,
    SHEET_SIZE                citext,
    INT_REV_NO                int NOT NULL DEFAULT 0,
    REV_NO_VALUE              citext,
    REV_SERIES_ID             int,
    REV_REQ                   int,
    USER_REV_NO_INDEX         int,
    USER_REV_SERIES_ID        int,
    USER_REV_NO_VALUE         citext,
    VERSION_NO                int NOT NULL DEFAULT 0,
    FILE_ID                   int,
    FILE_COMPOSITION          int NOT NULL DEFAULT 0,
    GENO_KEY                  int,
    ORDER_ID                  int,
    SRV_ID                    int,
    DOC_STATUS                int NOT NULL DEFAULT 0,
    LCS_CODE                  citext,
    APP_STAT_CODE             citext,
    APR_REQ_CODE              citext,
    INT_APPR_STATUS_CODE      citext,
    CLIENT_DOC_NO             citext,
    VENDOR_DOC_NO             citext,
    CLIENT_REF                citext,
    EXT_AGENCY_TRN_NO         citext,
    EXT_AGENCY_TRN_RCPT_DATE  timestamp,
    EXPECTED_RCPT_DATE        timestamp,
    RECIVE_BACK_ON            timestamp,
    ASSOCIATION_STATUS        int NOT NULL DEFAULT 0,
    IS_PUBLISHED              int NOT NULL DEFAULT 0,
    IS_DEPENDENT              int NOT NULL DEFAULT 0,
    PERCENTAGE_COMPLETED_DOC  numeric(10,2),
    DOC_WF_TEAM_ID            int,
    CREATED_BY                citext,
    CREATED_ON                timestamp,
    LAST_EDITED_BY            citext,
    LAST_EDITED_ON            timestamp,
    RELEASED_BY               citext,
    RELEASED_ON               timestamp,
    OBSOLETE_BY               citext,
    OBSOLETE_ON               timestamp,
    CONSTRAINT IX_DOC_INFO UNIQUE (DOC_NO, SHEET_NO)
);

-- Earlier revisions of a document.
CREATE TABLE DOC_INFO_REV (
    IDOC_ID           int NOT NULL,
    INT_REV_NO        int NOT NULL,
    DOC_NO            citext,
    DOC_DESCRIPTION   citext,
    REV_NO_VALUE      citext,
    VERSION_NO        int,
    DOC_STATUS        int,
    FILE_ID           int,
    FILE_COMPOSITION  int,
    GENO_KEY          int,
    ORDER_ID          int,
    IS_PUBLISHED      int,
    CREATED_BY        citext,
    CREATED_ON        timestamp,
    RELEASED_BY       citext,
    RELEASED_ON       timestamp,
    PRIMARY KEY (IDOC_ID, INT_REV_NO)
);

-- Earlier versions of a document within a revision (written on save, cRevit.cs:2288).
CREATE TABLE DOC_INFO_VER (
    IDOC_ID           int NOT NULL,
    INT_REV_NO        int NOT NULL,
    VERSION_NO        int NOT NULL,
    DOC_NO            citext,
    DOC_STATUS        int,
    IS_UNDER_REV      int,
    TIME_TAKEN        int,
    CREATED_BY        citext,
    CREATED_ON        timestamp,
    FILE_ID           int,
    IS_PUBLISHED      int,
    FILE_COMPOSITION  int,
    IS_TRANS_DOC      int NOT NULL DEFAULT 0,
    IS_DEPENDENT      int,
    SERVER_ID         int
);

-- Publishing record of a document (frmOpen.cs:651: CREATED_ON and PUBLISH_TYPE, 1 = published).
CREATE TABLE DOC_INFO_VER_BCK (
    IDOC_ID       int NOT NULL,
    INT_REV_NO    int,
    VERSION_NO    int,
    PUBLISH_TYPE  int NOT NULL DEFAULT 0,
    CREATED_ON    timestamp
);

-- A file kept on another server (multi-server replication). STATUS 1 = replication raised, 2 = current.
CREATE TABLE FILE_REPLICA (
    FILE_ID       int NOT NULL,
    SERVER_ID     int NOT NULL,
    VAULT_PATH    citext,
    STATUS        int NOT NULL DEFAULT 1,
    PROCESSED_ON  timestamp,
    REMARKS       citext,
    PRIMARY KEY (FILE_ID, SERVER_ID)
);

-- Correspondence data of a document (MAIL_DIRECTION 0 = incoming, 1 = outgoing). The last four columns
-- are the older names cAutoCAD.cs:2224-2232 reads.
CREATE TABLE DOC_CORRESPONDENCE (
    IDOC_ID                      int PRIMARY KEY,
    MAIL_DIRECTION               int,
    MAIL_FROM                    citext,
    MAIL_TO                      citext,
    REPLY_REQUIRED               int NOT NULL DEFAULT 0,
    EXPECTED_REPLY_DATE          timestamp,
    EXPECTED_REPLY_RECEIPT_DATE  timestamp,
    REPLAY_EXPECTED_FROM         citext,
    TO_BE_REPLIED_BY             citext,
    LETTER_DATE                  timestamp,
    CORR_ISSUE_DATE              timestamp,
    CORR_RECEIPT_DATE            timestamp,
    REPLAY_RECEIPT_DATE          timestamp,
    REPLY_RECEIVED_BY            citext,
    EXPT_REPLAY_DATE             timestamp GENERATED ALWAYS AS (EXPECTED_REPLY_DATE) STORED,
    RCV_BACK_DATE                timestamp GENERATED ALWAYS AS (CORR_RECEIPT_DATE) STORED,
    ISSUE_RECEIPT_DATE           timestamp GENERATED ALWAYS AS (CORR_ISSUE_DATE) STORED,
    RECEIPT_DATE                 timestamp GENERATED ALWAYS AS (CORR_RECEIPT_DATE) STORED
);

-- Recipients of a correspondence (read only as an empty skeleton: cAutoCAD.cs:1437, frmOpen.cs:466).
CREATE TABLE DOC_CORRESPONDENCE_DET (
    CORR_ID     int PRIMARY KEY,
    IDOC_ID     int,
    LOGIN_NAME  citext,
    TO_CC       int
);

-- Referenced documents: IDOC_ID (at revision DOC_INT_REV_NO) refers to REF_IDOC_ID.
CREATE TABLE DOC_REF_DOC (
    IDOC_ID         int NOT NULL,
    DOC_INT_REV_NO  int NOT NULL DEFAULT 0,
    REF_IDOC_ID     int NOT NULL,
    REF_INT_REV_NO  int
);

-- Files associated with a document (Document.DocumentTools.AddAssociatedDocument): ASSO_TYPE 6 = attachment,
-- 1 = comment; RUN_ID/ROUTING_ID/ROUTING_SUB_ID name the workflow step it was added at (fixed workflows).
-- DOC_INFO.ASSOCIATION_STATUS counts them.
CREATE TABLE DOC_ASSOCIATED_FILES (
    IDOC_ID         int NOT NULL,
    INT_REV_NO      int NOT NULL DEFAULT 0,
    ASSO_TYPE       int NOT NULL,
    FILE_ID         int NOT NULL,
    RUN_ID          int,
    ROUTING_ID      int,
    ROUTING_SUB_ID  int,
    CREATED_BY      citext,
    CREATED_ON      timestamp
);

-- External references (xrefs/links): IDOC_ID (at revision INT_REV_NO) links X_IDOC_ID. REVISION_NO is the
-- older name of INT_REV_NO (cAutoCAD.cs:2255).
CREATE TABLE DOC_INFO_LINKS (
    IDOC_ID       int NOT NULL,
    INT_REV_NO    int NOT NULL DEFAULT 0,
    X_IDOC_ID     int NOT NULL,
    X_INT_REV_NO  int,
    REVISION_NO   int GENERATED ALWAYS AS (INT_REV_NO) STORED
);

-- Where a linked file is expected on the client (matched on the file name).
CREATE TABLE DOC_INFO_LINKS_LOCATIONS (
    LINK_FILE_NAME      citext NOT NULL,
    LINK_FILE_LOCATION  citext
);

-- A document with its file (frmOpen.cs:651 reads DOC_NO, ORIGINAL_F_NAME, FILE_TYPE, DOC_DESCRIPTION,
-- REV_NO_VALUE and COUT_BY from it). The last five columns serve the older statement
-- cAutoCAD.cs:2215 (DOC_BRAND = the file's DOC_TYPE, STATUS_CODE = LCS_CODE, REVISION_NO = INT_REV_NO,
-- PUBLISH_TYPE, DSTM_DOC_STATUS_DESC = the status text).
CREATE VIEW DOCDETAILS_VIEW AS
    SELECT DI.*,
           FI.ORIGINAL_F_NAME, FI.FILE_TYPE, FI.DOC_TYPE, FI.VAULT_PATH, FI.SERVER_ID, FI.IS_ENCRYPTED,
           FI.COUT_BY, FI.COUT_ON, FI.COUT_PATH, FI.COUT_MCID, FI.COUT_COMMENT, FI.CIN_COMMENT,
           FI.DOC_TYPE AS DOC_BRAND,
           DI.LCS_CODE AS STATUS_CODE,
           DI.INT_REV_NO AS REVISION_NO,
           DI.IS_PUBLISHED AS PUBLISH_TYPE,
           DSM.DOC_STATUS_DESC AS DSTM_DOC_STATUS_DESC
    FROM DOC_INFO DI
    LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID
    LEFT JOIN DOC_STATUS_MSTR DSM ON DSM.DOC_STATUS_ID = DI.DOC_STATUS;

-- =====================================================================================================
-- Custom characteristics (user-defined properties)
-- =====================================================================================================

-- DATA_TYPE 0 int, 2 decimal, 3 date, other text; LOV_TYPE 1 = value list. TABLE_ID numbers the
-- CUSTOM_*_CHAR_DETAILS table that holds the value.
CREATE TABLE CUSTOM_CHAR_MSTR (
    CHAR_ID       int PRIMARY KEY,
    CHAR_NAME     citext,
    TABLE_ID      int NOT NULL DEFAULT 1,
    DATA_TYPE     int NOT NULL DEFAULT 1,
    FIELD_SIZE    int,
    DECIMAL_SIZE  int,
    LOV_TYPE      int NOT NULL DEFAULT 0
);

-- IS_MANDATORY 1: a change request must hold a value for the characteristic (frmDCR.CheckMandatoryCustomProperties).
CREATE TABLE CUSTOM_CLASS_CHAR_MSTR (
    CHAR_ID       int NOT NULL,
    CLASS_ID      int NOT NULL,
    IS_MANDATORY  int NOT NULL DEFAULT 0
);

-- The values of a characteristic's value list (CustomProperties.frmSearchLOV).
CREATE TABLE CUSTOM_CHAR_LOV_MSTR (
    LOV_ID     int PRIMARY KEY,
    CHAR_ID    int NOT NULL,
    LOV_VALUE  citext
);

-- OBJ_TYPE: the object type (502 = product structure, 23 = transmittal); OBJ_TYPE_ID: the genealogy key
-- (or BOM usage) the class applies to.
CREATE TABLE CUSTOM_OBJ_TYPE_CLASS_LINK (
    CLASS_ID           int NOT NULL,
    OBJ_TYPE           int NOT NULL,
    OBJ_TYPE_ID        int,
    FIELD_OBJECT_TYPE  int
);

-- FIELD_NAME is the column of the CUSTOM_*_CHAR_DETAILS table that holds the characteristic.
CREATE TABLE CUSTOM_OBJECT_TYPE_CHAR_LINK (
    CHAR_ID      int NOT NULL,
    OBJECT_TYPE  int NOT NULL,
    FIELD_NAME   citext NOT NULL
);

-- Characteristic values; one column per characteristic is added when a characteristic is defined
-- (its CUSTOM_OBJECT_TYPE_CHAR_LINK.FIELD_NAME).
CREATE TABLE CUSTOM_DOC_CHAR_DETAILS (
    OBJECT_ID      int NOT NULL,
    OBJECT_TYPE    int NOT NULL DEFAULT 0,
    OBJECT_REV_NO  int NOT NULL DEFAULT 0
);

CREATE TABLE CUSTOM_TASK_CHAR_DETAILS (
    OBJECT_ID      int NOT NULL,
    OBJECT_TYPE    int NOT NULL,
    OBJECT_REV_NO  int NOT NULL DEFAULT 0
);

CREATE TABLE CUSTOM_PART_CHAR_DETAILS (
    OBJECT_ID      int NOT NULL,
    OBJECT_TYPE    int NOT NULL,
    OBJECT_REV_NO  int NOT NULL DEFAULT 0
);

CREATE TABLE CUSTOM_PROJECT_CHAR_DETAILS (
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL
);

CREATE TABLE CUSTOM_CHANGE_REQUEST_CHAR_DETAILS (
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL
);

CREATE TABLE CUSTOM_CHANGE_NOTE_CHAR_DETAILS (
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL
);

CREATE TABLE CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS (
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL
);

CREATE TABLE CUSTOM_TRANSMITTAL_CHAR_DETAILS (
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL
);

-- Values picked from a characteristic's value list. OBJECT is the older name of OBJECT_TYPE
-- (cAutoCAD.cs:1436).
CREATE TABLE CUSTOM_OBJECT_CHAR_LOV_VALUES (
    LOV_ID         int NOT NULL,
    CHAR_ID        int NOT NULL,
    OBJECT_TYPE    int NOT NULL,
    OBJECT_ID      int NOT NULL,
    OBJECT_REV_NO  int NOT NULL DEFAULT 0,
    OBJECT         int GENERATED ALWAYS AS (OBJECT_TYPE) STORED
);

-- GET_CUSTOM_CHAR_DETAILS genoKey, objectId, N'login' (frmAddCentralFile.cs:850, 1005; cAutoCAD.cs:1435;
-- frmOpen.cs:462): the document characteristics that apply to a genealogy level, one row each, with the
-- value object <objectId> holds (CHAR_VALUE; NULL for 0, a new document). With genoKey -1 it gives no
-- rows: callers use that as the skeleton of CUSTOM_OBJECT_CHAR_DETAILS (key OBJECT_TYPE, OBJECT_ID,
-- OBJECT_REV_NO; OBJECT is the older name of OBJECT_TYPE). The login is accepted; no per-user rule
-- selects on it.
CREATE FUNCTION get_custom_char_details(p_geno_key int, p_object_id int, p_login citext)
RETURNS TABLE (OBJECT_TYPE int, OBJECT int, OBJECT_ID int, OBJECT_REV_NO int, CLASS_ID int, CHAR_ID int,
               CHAR_NAME citext, FIELD_NAME citext, TABLE_ID int, DATA_TYPE int, FIELD_SIZE int,
               DECIMAL_SIZE int, LOV_TYPE int, CHAR_VALUE citext)
LANGUAGE plpgsql STABLE AS $$
DECLARE
    r record;
    v citext;
BEGIN
    FOR r IN
        SELECT DISTINCT COT.OBJECT_TYPE AS OTYPE, CCCM.CLASS_ID AS CLS, CCM.CHAR_ID AS CHR, CCM.CHAR_NAME AS CNAME,
               COT.FIELD_NAME AS FNAME, CCM.TABLE_ID AS TID, CCM.DATA_TYPE AS DTYPE, CCM.FIELD_SIZE AS FSIZE,
               CCM.DECIMAL_SIZE AS DSIZE, CCM.LOV_TYPE AS LTYPE
        FROM CUSTOM_CHAR_MSTR CCM
        INNER JOIN CUSTOM_CLASS_CHAR_MSTR CCCM ON CCM.CHAR_ID = CCCM.CHAR_ID
        INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COTCL ON CCCM.CLASS_ID = COTCL.CLASS_ID
        INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID
                                                  AND COT.OBJECT_TYPE = COTCL.FIELD_OBJECT_TYPE
        WHERE COTCL.OBJ_TYPE_ID = p_geno_key AND COTCL.OBJ_TYPE = 0
        ORDER BY CCM.CHAR_ID
    LOOP
        v := NULL;
        IF p_object_id > 0 THEN
            BEGIN
                EXECUTE format('SELECT %I::text FROM custom_doc_char_details WHERE object_id = $1 '
                               'ORDER BY object_rev_no DESC LIMIT 1', lower(r.FNAME))
                   INTO v USING p_object_id;
            EXCEPTION WHEN undefined_column THEN
                v := NULL;
            END;
        END IF;
        OBJECT_TYPE := r.OTYPE; OBJECT := r.OTYPE; OBJECT_ID := p_object_id; OBJECT_REV_NO := 0;
        CLASS_ID := r.CLS; CHAR_ID := r.CHR; CHAR_NAME := r.CNAME; FIELD_NAME := r.FNAME;
        TABLE_ID := r.TID; DATA_TYPE := r.DTYPE; FIELD_SIZE := r.FSIZE; DECIMAL_SIZE := r.DSIZE;
        LOV_TYPE := r.LTYPE; CHAR_VALUE := v;
        RETURN NEXT;
    END LOOP;
END
$$;

-- =====================================================================================================
-- Workflow
-- =====================================================================================================

CREATE TABLE WF_TEAM_MST (
    WF_TEAM_ID    int PRIMARY KEY,
    WF_TEAM_NAME  citext,
    WF_ID         int
);

-- Stages of a workflow team. ACCEPTED / REJECTED / MOREINFO: where the route goes on that answer.
CREATE TABLE WF_TEAM_STAGE_DET (
    WF_TEAM_ID                   int NOT NULL,
    STAGE_ID                     int NOT NULL,
    STAGE_NAME                   citext,
    APPROVAL_OF_PARALLEL_STAGES  int NOT NULL DEFAULT 0,
    ACCEPTED                     int,
    REJECTED                     int,
    MOREINFO                     int,
    TIME_ALLOT                   int,
    IS_COND                      int NOT NULL DEFAULT 0,
    PRIMARY KEY (WF_TEAM_ID, STAGE_ID)
);

-- The users of each stage of a workflow team: a run starting on the team routes the object to the users of
-- its first stage (Workflow.cWorkFlow.StartRun).
CREATE TABLE WF_TEAM_STAGE_RES (
    WF_TEAM_ID  int NOT NULL,
    STAGE_ID    int NOT NULL,
    LOGIN_NAME  citext NOT NULL,
    PRIMARY KEY (WF_TEAM_ID, STAGE_ID, LOGIN_NAME)
);

-- A workflow run of one object. OBJECT_TYPE 'DOC', 'TSK', 'DCR', 'DCN', 'PRT', 'BOM'; STATUS 0 = active.
CREATE TABLE WF_RUN (
    RUN_ID           int PRIMARY KEY,
    OBJECT_ID        int NOT NULL,
    OBJECT_TYPE      citext NOT NULL,
    WF_TEAM_ID       int,
    GUIDED_UNGUIDED  int NOT NULL DEFAULT 0,
    STATUS           int NOT NULL DEFAULT 0
);

-- State of each stage of a run (STATUS 0 = current stage).
CREATE TABLE WF_RUN_STAGE_STATUS (
    RUN_ID                int NOT NULL,
    STAGE_ID              int NOT NULL,
    ROUTING_ID            int,
    STATUS                int NOT NULL DEFAULT 0,
    STAGE_TYPE            int,
    APPROVAL_OF_STAGE     int,
    IS_EXTERNAL           int NOT NULL DEFAULT 0,
    PROGRESS_AND_CLOSURE  int,
    IS_HELD               int NOT NULL DEFAULT 0
);

-- Users assigned to a stage of a run.
CREATE TABLE WF_RUN_STAGE_RES_LIST (
    RUN_ID      int NOT NULL,
    STAGE_ID    int NOT NULL,
    LOGIN_NAME  citext NOT NULL
);

-- Each send of a run to a user. STATUS 0 = open (in the user's workspace), ROUTE_STATUS 0 = not closed,
-- ROUTE_SUB_TYPE 2 = sent to a stage.
CREATE TABLE WF_RUN_ROUTING_HISTORY (
    ROUTING_ID            int NOT NULL,
    ROUTING_SUB_ID        int NOT NULL DEFAULT 0,
    RUN_ID                int NOT NULL,
    SEQUENCE              int,
    GUIDED_UNGUIDED       int NOT NULL DEFAULT 0,
    ROUTE_SUB_TYPE        int,
    FROM_STAGE_ID         int,
    SENT_TO_STAGE_ID      int,
    SENT_BY               citext,
    SENT_TO               citext,
    SENT_DATE             timestamp,
    DUE_DATE              timestamp,
    REQUEST               citext,
    ROUTING_COMMENTS      citext,
    ROUTING_COMMENTS_ID   int,
    USR_ACCESS            int,
    PROGRESS_MODE         int,
    PROGRESS_AND_CLOSURE  int,
    IS_EXTERNAL           int NOT NULL DEFAULT 0,
    IS_READ               int NOT NULL DEFAULT 0,
    STATUS                int NOT NULL DEFAULT 0,
    ROUTE_STATUS          int NOT NULL DEFAULT 0,
    PRIMARY KEY (ROUTING_ID, ROUTING_SUB_ID)
);

-- Open routings with their object (cRevit.cs:3052).
CREATE VIEW WF_ACTIVE_ROUTING_HISTORY AS
    SELECT WRH.ROUTING_ID, WRH.ROUTING_SUB_ID, WRH.RUN_ID, WR.OBJECT_TYPE, WR.OBJECT_ID, WR.WF_TEAM_ID,
           WRH.SENT_BY, WRH.SENT_TO, WRH.SENT_TO_STAGE_ID, WRH.SENT_DATE, WRH.DUE_DATE, WRH.REQUEST
    FROM WF_RUN_ROUTING_HISTORY WRH
    INNER JOIN WF_RUN WR ON WR.RUN_ID = WRH.RUN_ID
    WHERE WRH.STATUS = 0;

-- =====================================================================================================
-- Work breakdown (WBS), tasks and planning
-- =====================================================================================================

CREATE TABLE WBS_HEADER (
    WBS_ID          int PRIMARY KEY,
    ORDER_ID        int,
    WBS_NAME        citext,
    WBS_REVNO       int NOT NULL DEFAULT 0,
    STATUS          int NOT NULL DEFAULT 0,
    REMARKS         citext,
    LAST_EDITED_ON  timestamp
);

-- STATUS 0 unscheduled .. 4 completed; PRIORITY 0 high, 1 low, 2 medium; DOC_ORGIN_CODE 0 customer,
-- 1 vendor, 2 other unit, 3 internal (ORGIN_NAME_CODE is then that party's code).
CREATE TABLE WBS_DETAILS (
    TASK_ID                 int PRIMARY KEY,
    WBS_ID                  int,
    SLNO                    int,
    TASK_CODE               citext,
    TASK_NAME               citext,
    TASK_LEVEL              int,
    TASK_REVNO              int NOT NULL DEFAULT 0,
    STATUS                  int NOT NULL DEFAULT 0,
    WF_TEAM_ID              int,
    IS_SUMMARY              int NOT NULL DEFAULT 0,
    IS_DOCUMENTTASK         int NOT NULL DEFAULT 0,
    IS_MILESTONE            int NOT NULL DEFAULT 0,
    IS_CUST_SCH             int NOT NULL DEFAULT 0,
    IS_DELETED              int NOT NULL DEFAULT 0,
    CUST_WEIGHTAGE          numeric(10,2),
    PRIORITY                int,
    GENO_KEY                int,
    DOC_GENO_KEY            int,
    PART_GENO_KEY           int,
    AREACODE_ID             int,
    SYSTEM_ID               int,
    DOC_NO                  citext,
    SHEET_NO                int,
    VENDOR_DOC_NO           citext,
    CLIENT_DOC_NO           citext,
    DOC_ORGIN_CODE          int,
    ORGIN_NAME_CODE         citext,
    APP_STATUS_CODE         citext,
    APR_REQ_CODE            citext,
    RECIVE_BACK_ON          timestamp,
    BUDGETED_DURATION       numeric(12,2),
    BUDGETED_COST           numeric(14,2),
    FORECAST_START_DATE     timestamp,
    FORECAST_FINISH_DATE    timestamp,
    FORECAST_PERCENT        numeric(10,2),
    PERCENT_COMPLETED       numeric(10,2),
    WORK_PERCENT            numeric(10,2),
    PLANNED_PERCENT         numeric(10,2),
    ACT_START_DATE          timestamp,
    ACT_FINISH_DATE         timestamp,
    ACT_START_DATE_MANUAL   timestamp,
    ACT_FINISH_DATE_MANUAL  timestamp,
    INTR_START_DATE         timestamp,
    INTR_FINISH_DATE        timestamp,
    BASELINE_START_DATE     timestamp,
    BASELINE_FINISH_DATE    timestamp,
    NEXT_MAND_DATE          timestamp,
    APPROVED_BY             citext,
    DOC_CREATED_ON          timestamp,
    REMARKS                 citext,
    LAST_EDITED_ON          timestamp
);

-- Earlier revisions of a task.
CREATE TABLE WBS_DETAILS_REV (
    TASK_ID     int NOT NULL,
    TASK_REVNO  int NOT NULL,
    TASK_NAME   citext,
    PRIMARY KEY (TASK_ID, TASK_REVNO)
);

-- Objects linked to a task: OBJECT_TYPE 0 = document; LINK_TYPE 0 = link, 1 = reference.
CREATE TABLE WBS_OBJECTS (
    TASK_ID      int NOT NULL,
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL DEFAULT 0,
    LINK_TYPE    int NOT NULL DEFAULT 0
);

CREATE TABLE WBS_TASK_RULE_SET (
    TASK_ID      int NOT NULL,
    TASK_REV_NO  int NOT NULL
);

CREATE TABLE WBS_TASK_RULES (
    TASK_ID               int NOT NULL,
    TASK_REV_NO           int NOT NULL,
    STAGE_NAME            citext,
    RULE_DESCRIPTION      citext,
    PLAN_FINISH_DATE      timestamp,
    FORECAST_FINISH_DATE  timestamp,
    ACT_FINISH_DATE       timestamp
);

CREATE TABLE WBS_TASK_RESOURCE_DUR (
    TASK_ID     int NOT NULL,
    LOGIN_NAME  citext NOT NULL
);

-- =====================================================================================================
-- Parts and product structures (BOM)
-- =====================================================================================================

CREATE TABLE PART_GROUP_MSTR (
    GROUP_CODE  citext PRIMARY KEY,
    GROUP_DESC  citext
);

CREATE TABLE SHAPE_MASTER (
    SHAPE_ID    int PRIMARY KEY,
    SHAPE_CODE  citext,
    SHAPE_DESC  citext
);

CREATE TABLE SOURCE_MASTER (
    SOURCE_ID    int PRIMARY KEY,
    SOURCE_NAME  citext
);

CREATE TABLE PART_TYPE_MASTER (
    PART_TYPE_ID    int PRIMARY KEY,
    PART_TYPE_CODE  citext
);

CREATE TABLE UOM_MSTR (
    UOM_CODE  citext PRIMARY KEY,
    UOM       citext
);

-- PART_STATUS 0 work in progress, 1 approved, 2 released, 3 obsoleted; ERP_STATUS 0..2.
CREATE TABLE PART_MASTER (
    PART_ID               int PRIMARY KEY,
    PART_NO               citext,
    PART_DESC             citext,
    PART_LONG_DESC        citext,
    GENO_KEY              int,
    PART_STATUS           int NOT NULL DEFAULT 0,
    PART_TYPE_ID          int,
    SHAPE_ID              int,
    SOURCE_ID             int,
    UOM_CODE              citext,
    REV_SERIES_ID         int,
    INT_REV_NO            int NOT NULL DEFAULT 0,
    INT_REV_NO_INDEX      int NOT NULL DEFAULT 0,
    OLD_PART_NO           citext,
    CLBTR_PART_NO         citext,
    MANUFACTURER_PART_NO  citext,
    COST                  numeric(14,2),
    END_OF_LIFE           timestamp,
    IS_UNDER_REV          int NOT NULL DEFAULT 0,
    IS_DESIGN_DRIVEN      int NOT NULL DEFAULT 0,
    IS_CONFIGURABLE       int NOT NULL DEFAULT 0,
    IS_APPROVAL_REQD      int NOT NULL DEFAULT 0,
    IS_CIR_REF_REQD       int NOT NULL DEFAULT 0,
    IS_ASSEMBLY           int NOT NULL DEFAULT 0,
    IS_WF_REQD            int NOT NULL DEFAULT 0,
    ERP_STATUS            int NOT NULL DEFAULT 0,
    CREATED_BY            citext,
    CREATED_ON            timestamp,
    LAST_EDITED_BY        citext,
    LAST_EDITED_ON        timestamp,
    APPROVED_BY           citext,
    APPROVED_ON           timestamp,
    REJECTED_BY           citext,
    REJECTED_ON           timestamp,
    RELEASED_BY           citext,
    RELEASED_ON           timestamp,
    REVISED_BY            citext,
    REVISED_ON            timestamp,
    OBSOLETED_BY          citext,
    OBSOLETED_ON          timestamp
);

-- Documents of a part: LINK_TYPE 0 = link, 1 = reference.
CREATE TABLE PART_DOCUMENTS (
    PART_ID    int NOT NULL,
    IDOC_ID    int NOT NULL,
    LINK_TYPE  int NOT NULL DEFAULT 0
);

CREATE TABLE PLANT_MASTER (
    PLANT_ID    int PRIMARY KEY,
    PLANT_DESC  citext
);

CREATE TABLE PLANT_OBJECTS (
    OBJECT_ID       int NOT NULL,
    OBJECT_TYPE     int NOT NULL,
    OPERATION_TYPE  int NOT NULL DEFAULT 0,
    PLANT_ID        int NOT NULL
);

CREATE TABLE BOM_USAGE_MASTER (
    BOM_USAGE_ID  int PRIMARY KEY,
    BOM_USAGE     citext
);

CREATE TABLE BOM_GROUP_MASTER (
    BOM_GROUP_ID  int PRIMARY KEY,
    BOM_GROUP     citext
);

-- BOM_CATEGORY_ID 0/1; IS_VARIANT 0 = alternate; BOM_STATUS 0 work in progress, 1 completed, else
-- released.
CREATE TABLE BOM_HDR (
    BOM_ID            int PRIMARY KEY,
    PARENT_PART_ID    int,
    BOM_USAGE_ID      int,
    BOM_GROUP_ID      int,
    BOM_CATEGORY_ID   int NOT NULL DEFAULT 0,
    PLANT_ID          int,
    REV_SERIES_ID     int,
    INT_REV_NO_INDEX  int NOT NULL DEFAULT 0,
    IS_VARIANT        int NOT NULL DEFAULT 0,
    BOM_ALT           int,
    BOM_STATUS        int NOT NULL DEFAULT 0,
    BOM_ERP_STATUS    int NOT NULL DEFAULT 0,
    CREATED_BY        citext,
    CREATED_ON        timestamp,
    LAST_EDITED_ON    timestamp,
    APPROVED_BY       citext,
    APPROVED_ON       timestamp,
    RELEASED_BY       citext,
    RELEASED_ON       timestamp
);

-- =====================================================================================================
-- Change management, transmittals, cost breakdown, front office, report views
-- =====================================================================================================

CREATE TABLE CR_CATEGORY_MSTR (
    CATEGORY_ID     int PRIMARY KEY,
    CATEGORY_DESCR  citext
);

-- Change request; STATUS 0 open .. 5 closed.
CREATE TABLE CR_MST (
    CR_ID            int PRIMARY KEY,
    CR_REF_NO        citext,
    STATUS           int NOT NULL DEFAULT 0,
    RAISED_BY        citext,
    RAISED_ON        timestamp,
    REMARKS          citext,
    REVISE_AS_BUILT  int,
    LAST_EDITED_ON   timestamp
);

CREATE TABLE CR_OBJECTS (
    CR_ID        int NOT NULL,
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL DEFAULT 0,
    REVISION_NO  int
);

-- Change note; STATUS 0 open .. 3 rejected.
CREATE TABLE DCN_MST (
    DCN_ID          int PRIMARY KEY,
    DCN_REF_NO      citext,
    CR_ID           int,
    STATUS          int NOT NULL DEFAULT 0,
    RAISED_BY       citext,
    RAISED_ON       timestamp,
    REMARKS         citext,
    LAST_EDITED_ON  timestamp
);

CREATE TABLE DCN_OBJECTS (
    DCN_ID       int NOT NULL,
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL DEFAULT 0,
    REVISION_NO  int
);

CREATE TABLE TRANSMITTAL_TYPE_MSTR (
    TRANS_CODE  citext PRIMARY KEY,
    TRANS_DESC  citext
);

-- TRANS_CATEGORY 1 general, 2 released, 3 final released; TRANS_STATUS 0 not released .. 3 deleted.
CREATE TABLE TRANSMITTAL_MST (
    TRANS_ID         int PRIMARY KEY,
    TRANS_REF_NO     citext,
    TRANS_DESC       citext,
    TRANS_TYPE_CODE  citext,
    TRANS_CATEGORY   int,
    TRANS_STATUS     int NOT NULL DEFAULT 0,
    PROJECT_ID       int,
    LCS_CODE         citext,
    CREATED_BY       citext,
    CREATED_ON       timestamp,
    RELEASED_BY      citext,
    RELEASED_ON      timestamp,
    LAST_EDITED_ON   timestamp
);

CREATE TABLE TRANS_DOC_DET (
    TRANS_ID  int NOT NULL,
    IDOC_ID   int NOT NULL
);

-- Recipients: TO_CC_DL 0 = to, 1 = cc, 2 = distribution list.
CREATE TABLE TRANS_TO_CC_DL_DET (
    TRANS_ID  int NOT NULL,
    USER_ID   citext NOT NULL,
    TO_CC_DL  int NOT NULL DEFAULT 0
);

CREATE TABLE CBS_HEADER (
    CBS_ID          int PRIMARY KEY,
    CBS_REF_NO      citext,
    CBS_NAME        citext,
    LAST_EDITED_ON  timestamp
);

CREATE TABLE CBS_RESOURCES (
    CBS_ID      int NOT NULL,
    LOGIN_NAME  citext NOT NULL
);

-- Front-office order; FO_STATUS 1 open, 2 released, 3 cancelled.
CREATE TABLE FO_HDR (
    FO_ID        int PRIMARY KEY,
    FO_NO        citext,
    ORDER_ID     int,
    FO_STATUS    int NOT NULL DEFAULT 1,
    CREATED_BY   citext,
    CREATED_ON   timestamp,
    RELEASED_BY  citext,
    RELEASED_ON  timestamp
);

CREATE TABLE REPORT_CONFIG_VIEW (
    VIEW_ID         int PRIMARY KEY,
    VIEW_NAME       citext,
    VIEW_DES        citext,
    LAST_EDITED_ON  timestamp
);

-- =====================================================================================================
-- Personal and explorer folders
-- =====================================================================================================

-- VIEW_MODE (read as MANUALY_ADDED_ONLY) 0 = rules and hand-added objects, 1 = hand-added only,
-- 2 = rules only.
CREATE TABLE PERSONAL_FOLDER (
    FOLDER_ID         int PRIMARY KEY,
    FOLDER_NAME       citext,
    OBJECT_TYPE       int NOT NULL DEFAULT 0,
    PARENT_FOLDER_ID  int,
    CREATED_USER_ID   int,
    VIEW_MODE         int NOT NULL DEFAULT 0
);

CREATE TABLE PUBLISH_FOLDER_USER (
    FOLDER_ID   int NOT NULL,
    LOGIN_NAME  citext NOT NULL
);

CREATE TABLE PUBLISH_FOLDER_GROUP (
    FOLDER_ID   int NOT NULL,
    GROUP_CODE  citext NOT NULL
);

-- RULE_DESC is an SQL predicate over the explorer query's tables (GetPersonalFolderRules).
CREATE TABLE EXPLORER_FOLDER (
    FOLDER_ID            int PRIMARY KEY,
    RULE_DESC            citext,
    MANUALY_ADDED_ONLY   int NOT NULL DEFAULT 0,
    SOURCE_FOLDER_ID     int,
    IS_PUBLISHED_FOLDER  int NOT NULL DEFAULT 0
);

-- Objects added to a folder by hand; FOLDER_TYPE is the object type.
CREATE TABLE EXPLORER_PF_SEND_TO (
    FOLDER_ID    int NOT NULL,
    FOLDER_TYPE  int NOT NULL,
    OBJECT_ID    int NOT NULL
);

-- Properties a personal folder gives to documents added through it (cInterfaceImpl.cs:1529).
CREATE TABLE PRSNL_FLDR_INHERIT_RULE (
    FOLDER_ID               int NOT NULL,
    CUSTOMIZE_OBJECT        int NOT NULL DEFAULT 0,
    GROUP_ID                int,
    FIELD_NAME              citext,
    DEFAULT_VALUE           citext,
    DEFAULT_VALUE_INTERNAL  citext
);

-- =====================================================================================================
-- Product drive (shared-drive shell integration)
-- =====================================================================================================

-- PATH_CREATION_TYPE 1 = static paths (WRENCH_DRIVE_PATH_STATIC); ROOT_PATH is a project's drive root.
CREATE TABLE CONFIG_WRENCH_DRIVE (
    ORDER_ID            int,
    ROOT_PATH           citext,
    PATH_CREATION_TYPE  int NOT NULL DEFAULT 0
);

CREATE TABLE WRENCH_DRIVE_PATH_STATIC (
    PATH_ID      int PRIMARY KEY,
    GENO_KEY     int,
    ORDER_ID     int,
    STATIC_PATH  citext
);

CREATE TABLE WRENCH_DRIVE_PATH_STATIC_DET (
    PATH_ID     int NOT NULL,
    CHAR_FIELD  citext,
    CHAR_VALUE  citext
);

-- Requests to (re)apply an object's security on the product drive for a user (WrenchDrive.CreateWrenchDriveSecurityFlag,
-- cInterfaceImpl.cs:5284): the drive service applies and clears them. OBJECT_TYPE is NucleusEnumerators.Nucleus_Objects.
CREATE TABLE WRENCH_DRIVE_SECURITY_FLAG (
    OBJECT_ID    int NOT NULL,
    OBJECT_TYPE  int NOT NULL,
    ORDER_ID     int,
    OPERATION    int NOT NULL,
    LOGIN_NAME   citext NOT NULL,
    REMARK       citext,
    CREATED_ON   timestamp NOT NULL
);

-- =====================================================================================================
-- Revit models
-- =====================================================================================================

-- Local working copies made of central models, newest by SAVED_ON. ALLOW_ACCESS > 0 lets another user
-- reopen the copy (set from the access list; 0 when a copy is recorded).
CREATE TABLE REVIT_LATEST_FILES (
    SL_NO              int PRIMARY KEY,
    FILE_ID            int NOT NULL,
    CENTRAL_FILE_PATH  citext,
    LOCAL_FILE_PATH    citext,
    SAVED_ON           timestamp,
    SAVED_BY           citext,
    MACHINE_NAME       citext,
    ALLOW_ACCESS       int NOT NULL DEFAULT 0
);

-- Central models kept in the vault, by their upper-case file name (frmAddCentralFile.cs:450).
CREATE TABLE REVIT_SERVER_FILES (
    FILE_ID            int NOT NULL,
    REVIT_SERVER_PATH  citext NOT NULL
);

-- Global-sync queue: a central model being synchronised, locked by a server.
CREATE TABLE REVIT_FILES_QUEQE (
    FILE_ID        int NOT NULL,
    LOCKED_SERVER  int
);

-- "Central model changed" alerts. ALERT_STATUS 0 = pending, 1 = read (cAutoCAD.cs:3983-3998);
-- ALERT_ON is when it was raised.
CREATE TABLE REVIT_SYNCHRONIZATION_ALERT (
    ID                 int PRIMARY KEY,
    CENTRAL_IDOC_ID    int,
    CENTRAL_FILE_ID    int,
    CENTRAL_FILE_NAME  citext,
    LOCAL_FILE_NAME    citext,
    ALERT_FROM         citext,
    ALERT_ON           timestamp,
    ALERT_STATUS       int NOT NULL DEFAULT 0
);

-- Older name of the same table, read and updated by cAutoCAD.cs:3983, 3998.
CREATE VIEW REVIT_SYNCH_ALERT AS
    SELECT ID, CENTRAL_IDOC_ID, CENTRAL_FILE_ID, CENTRAL_FILE_NAME, LOCAL_FILE_NAME, ALERT_FROM, ALERT_ON,
           ALERT_STATUS
    FROM REVIT_SYNCHRONIZATION_ALERT;

-- The correspondence threads (Document.DocumentTools' correspondence adds). Each correspondence document has
-- one mail: PARENT_MAIL_ID is the mail it replies to (PARENT_IDOC_ID that mail's document, or the parent
-- document it was added under), GROUP_MAIL_ID the first mail of its thread and GROUP_CAPTION the thread's
-- caption; OBJECT_TYPE/OBJECT_ID/OBJ_REV_NO the object the replied correspondence is linked to.
CREATE TABLE DOC_CORRESPONDENCE_MAIL (
    MAIL_ID         int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    IDOC_ID         int NOT NULL UNIQUE,
    PARENT_MAIL_ID  int,
    PARENT_IDOC_ID  int,
    GROUP_MAIL_ID   int,
    GROUP_CAPTION   citext,
    OBJECT_TYPE     int,
    OBJECT_ID       int,
    OBJ_REV_NO      int,
    CREATED_BY      citext,
    CREATED_ON      timestamp
);

-- The fields the template selecter offers for an object type (WorkBreakdown.frmGenerateTemplate; 0 = documents).
CREATE TABLE TEMPLATE_FIELD_MSTR (
    FIELD_ID       int PRIMARY KEY,
    OBJECT_TYPE    int NOT NULL,
    FIELD_NAME     citext,
    FIELD_CAPTION  citext
);

INSERT INTO TEMPLATE_FIELD_MSTR (FIELD_ID, OBJECT_TYPE, FIELD_NAME, FIELD_CAPTION)
VALUES (1, 0, 'DOC_NO', 'Document number'), (2, 0, 'DOC_DESCRIPTION', 'Description'), (3, 0, 'SHEET_NO', 'Sheet number'),
       (4, 0, 'NO_OF_SHEETS', 'Number of sheets');

-- =====================================================================================================
-- Rows the program needs to start
-- =====================================================================================================

INSERT INTO SYS_CONFIG (AUTHENTICATION_TYPE, NATIVE_SERVER_ID, DB_TYPE, FILE_CHUNK_SIZE, DEF_GENO_KEY_CORRES)
VALUES (0, 1, 'POSTGRESQL', 1048576, NULL);

INSERT INTO CONFIG_DOC (NEXT_DOC_ID, NEXT_FILE_ID) VALUES (1, 1);

INSERT INTO SYS_COUNTERS (NEXT_REVIT_RECENT_FILE_SLNO, NEXT_REVIT_SYNC_ALERT_ID) VALUES (1, 1);

INSERT INTO CONFIG_TRANSPORT (DATA_ZIP, FILE_TRANSPORT) VALUES (0, 1);

-- This machine: the vault, the shared drive and the product drive all sit in the repository's vault
-- folder; their drive letter is W (the code appends the colon).
INSERT INTO SERVER_MST (SERVER_ID, SERVER_DESC, SERVER_URL, EXT_SERVER_URL, SERVER_VAULT_PATH, SHARED_PATH,
                        DRIVE_LETTER, SHARED_FOLDER, WRENCH_DRIVE_LETTER, WRENCH_DRIVE_SHARED_PATH)
VALUES (1, 'Local server', 'http://127.0.0.1', 'http://127.0.0.1', '@VAULT@', '@VAULT@',
        'W', 'W', 'W', '@VAULT@');

INSERT INTO USER_MSTR (USER_ID, LOGIN_NAME, PASSWORD, USER_NAME, EXT_MAIL_ID, DEFAULT_CHECK_OUT_PATH,
                       ENABLE_PROJ_SECURITY, FILE_UPLOAD_MODE, XREF_GENO_KEY)
VALUES (1, 'admin', 'admin', 'Administrator', 'admin@localhost', NULL, 0, 0, NULL);

INSERT INTO USER_GROUP_MSTR (GROUP_CODE, GROUP_DESC) VALUES ('BIMADMIN', 'BIM Admin');
INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES ('BIMADMIN', 'admin');
INSERT INTO USER_GROUP_MSTR (GROUP_CODE, GROUP_DESC) VALUES ('ADMIN', 'Administrators');
INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES ('ADMIN', 'admin');

-- Genealogy: the top root, the documents root and one document level under it. The documents root has
-- key 4: frmOpen.cs:162 hangs the top document levels under its fixed root key 4.
INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, OBJECT_CATEGORY, LEVEL_CODE,
                       LEVEL_DESCRIPTION, IS_HIDDEN_IN_TREE, GENEALOGY_STRING, LVL_CODE_DISP_STRING,
                       GEN_STR_DISP_STYLE_DESCR)
VALUES (1, 0, 0, -2, 0, 'ROOT', 'Root', 0, 'ROOT', 'ROOT', 'ROOT'),
       (4, 1, 0, -1, 0, 'DOCUMENTS', 'Documents', 0, 'DOCUMENTS', 'DOCUMENTS', 'DOCUMENTS'),
       (3, 4, 0, 0, 0, 'GENERAL', 'General documents', 0, 'DOCUMENTS-->GENERAL', 'GENERAL',
        'DOCUMENTS-->GENERAL');

INSERT INTO LEVEL_MASTER (OBJECT, LEVEL_NUMBER, LARGE_ICON_FILE_ID, SMALL_ICON_FILE_ID)
VALUES (0, -2, NULL, NULL), (0, -1, NULL, NULL), (0, 0, NULL, NULL);

INSERT INTO REV_SERIES_HDR_MST (REV_SERIES_ID, DESCR) VALUES (1, 'Numeric');
INSERT INTO REV_SERIES_DTL_MSTR (REV_SERIES_ID, INTERNAL_REV_NO, EXTERNAL_REV_NO)
VALUES (1, 0, '0'), (1, 1, '1'), (1, 2, '2'), (1, 3, '3'), (1, 4, '4'), (1, 5, '5');

INSERT INTO DP_LEVEL_DOC (GENO_KEY, SHEET_SIZE_ID, GENO_CORRES, SEC_GENO_WF_RES, NUMBER_OF_VERSIONS,
                          DOC_ENCRYPTION, REV_SERIES_ID)
VALUES (3, NULL, NULL, 0, 5, 0, 1);

INSERT INTO SEC_GENEALOGY_USER (LOGIN_NAME, GENO_KEY, OBJECT_TYPE, CAN_VIEW, CAN_ADD, CAN_EDIT, CAN_COPY)
VALUES ('admin', 3, 0, 1, 1, 1, 1);

-- Placeholder texts: the code fixes only 4 = obsolete and 0, 1, 3 = still in work.
INSERT INTO DOC_STATUS_MSTR (DOC_STATUS_ID, DOC_STATUS_DESC)
VALUES (0, 'Work In Progress'), (1, 'Under Approval'), (2, 'Released'), (3, 'Returned'), (4, 'Obsolete');

-- One project, with the administrator as its resource.
INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO, ORDER_DESCRIPTION, ORDER_SHORT_DESCRIPTION, GENO_KEY, ORDER_STATUS,
                          PROJECT_MANAGER, PROJECT_ENQUIRY, ORDER_VIEW_ALL_RESOURCES, REV_SERIES_ID)
VALUES (1, 'PRJ-001', 'First project', 'First project', NULL, 0, 'admin', 0, 1, 1);
INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) VALUES (1, 'admin');
