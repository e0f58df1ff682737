using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using Shared;
using Utilities;
using Document;
using WSecurity;


namespace GarraVo
{
    /// <summary>
    /// Built with a reference to the shared Tools object, through whose GetData and Native
    /// connection every query in the class runs. State lives across clicks in two members:
    /// oDsDrives holds the tree rows and oDtFiles holds the grid rows. Neither is rebuilt per
    /// click, so node keys and grid columns persist for the life of the dialog.
    /// </summary>
    public class frmOpen : Form
    {
        /// <summary>
        /// iResetxref stays -1 until ViewDocument finds that linked-file paths can be cleared and
        /// sets it to 2; GetXrefsIfExists then clears those paths in the copied main file. iSiNo is
        /// the next free key for tree nodes created at run time; LoadDrives seeds it and
        /// AddSubDirectories advances it once per local subfolder added.
        /// </summary>
        int iResetxref = -1,iSiNo = 0;
        /// <summary>
        /// Holds the single Drives table the directory tree binds to. GENO_KEy and PARENT_GENO_KEy
        /// give the tree its hierarchy, and FROM_WRENCH tells click handling which source a node
        /// belongs to.
        /// </summary>
        DataSet oDsDrives = new DataSet();
        /// <summary>
        /// One table reused by every file listing. Each AddSubDirectories branch and AddFiles
        /// clears and refills it, so the grid always shows the last node clicked, and its hidden
        /// columns carry the ids that Open and Select read.
        /// </summary>
        DataTable oDtFiles = new DataTable();
        /// <summary>
        /// eApp_name selects the extension filter for every listing. eOper_Mode decides whether
        /// repository levels filter by file type at all. eBtn_Option switches the dialog between
        /// Open and Select behaviour.
        /// </summary>
        CEnumerator.Application_Name eApp_name;
        CEnumerator.OperationMode eOper_Mode;
        CEnumerator.ButtonOption eBtn_Option;
        /// <summary>
        /// Caption for message boxes raised by this form; some messages in the viewing path use
        /// oTools.ApplicationName instead.
        /// </summary>
        public static string ApplicationName = "Wrench Enterprise";
        /// <summary>
        /// Outputs read by the caller after the dialog closes. For a local file, sFile_Name is its
        /// full disk path and iDocument_ID is 0. For a repository document, sFile_Name is the path
        /// it was copied to in the target folder and iDocument_ID its IDOC_ID. sFile_Name is
        /// emptied when viewing is refused, so the caller finds no file name.
        /// </summary>
        public string sFile_Name = string.Empty;
        public int iDocument_ID = 0;
        private int iIsCall_ForAttach = -1;
        /// <summary>
        /// Read only by LoadDrives. When it is 1, the key counter does not advance once per logical
        /// drive; any other value, including the default -1, does. It must therefore be set before
        /// the form loads.
        /// </summary>
        public int iIsCallForAttach
        {
            get { return iIsCall_ForAttach; }
            set { iIsCall_ForAttach = value; }
        }
        /// <to check whether we have to chceckout or not/>
        private int iSForCheckout = -1;
        /// <summary>
        /// Write-only. In AddAsAttachment or AddAsComment mode, repository levels list documents of
        /// every file type instead of only the calling application's extensions.
        /// </summary>
        public CEnumerator.OperationMode eOperMode
        {
            set { eOper_Mode = value; }
        }
        /// <summary>
        /// Write-only. Select hides the target-path controls and returns rows through
        /// oDsDocuDetails; Open copies and launches the chosen file. With any other value, both the
        /// Open button and a double-click do nothing.
        /// </summary>
        public CEnumerator.ButtonOption eBtnOption
        {
            set { eBtn_Option = value; }
        }
        private DataSet oDsDoc_Details = new DataSet();
        /// <summary>
        /// Filled in Select mode with a table cloned from the grid's data that holds the selected
        /// rows. The double-click handler reads back Tables[0] from it and clears it when the
        /// selection is rejected.
        /// </summary>
        public DataSet oDsDocuDetails
        {
            get { return oDsDoc_Details; }
            set { oDsDoc_Details = value; }
        }
        /// <summary>
        /// Identifies the calling application. Its value picks the extension list used to filter
        /// local files, repository levels and both workspaces.
        /// </summary>
        public CEnumerator.Application_Name eApp
        {
            get
            {
                return eApp_name;
            }
            set
            {
                eApp_name = value;
            }
        }
        /// <summary>
        /// Shared tool object passed in by reference from the caller. It supplies the Native
        /// connection handed to GetData, LoginName, CompileSQL and the DocumentPublishing flag used
        /// in this form.
        /// </summary>
        Shared.Tools oTools = null;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraTreeList.TreeList xtlDirectories;
        private DevExpress.XtraGrid.GridControl grdFiles;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtTargetPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.ImageList imlDriveicons;
        private System.Windows.Forms.Button btnClose;

        /// <summary>
        /// This constructor leaves iSForCheckout at -1, so SetDefaultPath picks the temp-folder
        /// target rather than the user's check-out path.
        /// </summary>
        public frmOpen(ref Shared.Tools roTools)
        {
            oTools = roTools;
            InitializeComponent();
        }
        /// <Consturctor overload to check whether we have to chceckout or not/>
        public frmOpen(ref Shared.Tools roTools, int isForCheckout)
        {
            // An isForCheckout of 0 or more makes SetDefaultPath use the user's stored default
            // check-out path, falling back to the application folder when that is empty.
            oTools = roTools;
            iSForCheckout = isForCheckout;
            InitializeComponent();
        }
        /// <summary>
        /// Order matters here. LoadDrives must create the Drives and grid tables before any click
        /// handler runs. SetDefaultPath runs after the tree is built, so a failure there only
        /// leaves the target path empty.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Select mode returns rows instead of copying files, so the target folder box, its
            // label and the browse button are hidden and the Open button is relabelled.
            if (eBtn_Option == CEnumerator.ButtonOption.Select)
            {
                btnOpen.Text = "Select";
                label2.Visible = false;
                txtTargetPath.Visible = false;
                btnBrowse.Visible = false;
            }
            string sErr = string.Empty;
            LoadDrives();
            SetDefaultPath(ref sErr);

        }
        /// <summary>
        /// Builds the tree in a fixed order: the Drives schema, the repository genealogy levels, a
        /// root row for the repository, the grid table's schema, then the Task and Document
        /// workspace roots. The workspace roots take keys after the largest key present. An
        /// exception is shown in a message box and leaves the tree partly built.
        /// </summary>
        private void LoadDrives()
        {
            try
            {
                /*Creating the dataSet*/
                oDsDrives.Tables.Add("Drives");
                oDsDrives.Tables["Drives"].Columns.Add("FILE_NAME", typeof(string));
                oDsDrives.Tables["Drives"].Columns.Add("GENO_KEy", typeof(int));
                oDsDrives.Tables["Drives"].Columns.Add("PARENT_GENO_KEy", typeof(int));
                // FROM_WRENCH codes used by click handling: 0 is a local folder, 1 a repository
                // level or the repository root, 2 the document workspace and 3 the task workspace.
                oDsDrives.Tables["Drives"].Columns.Add("FROM_WRENCH", typeof(int));
                // IMAGE_INDEX is a slot in imlDriveicons. Slot 2 serves folders and levels, 3 the
                // document workspace, 4 the task workspace and 0 the repository root.
                oDsDrives.Tables["Drives"].Columns.Add("IMAGE_INDEX", typeof(int));
                oDsDrives.AcceptChanges();

              
                //Adding the WrenchGenealogies to the Dataset
                if (ShowWrenchGenealogies() != 1)
                    MessageBox.Show("Unexpected Error occurred while fetching the WRENCH directories", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DataRow dr = oDsDrives.Tables["Drives"].NewRow();
                dr["FILE_NAME"] = "WRENCH:\\" ;
                dr["GENO_KEy"] = 4;
                dr["PARENT_GENO_KEy"] = 0;
                // FROM_WRENCH 1 makes a click on this root run the repository-level listing with
                // GENO_KEY 4, that is, the documents stored directly under key 4.
                dr["FROM_WRENCH"] = 1;
                dr["IMAGE_INDEX"] = 0;
                oDsDrives.Tables["Drives"].Rows.Add(dr);
                oDsDrives.AcceptChanges();

                /*Creating temp data table to hold fileNames to show in grid*/
                oDtFiles.Columns.Add("FILE_NAME", typeof(string));
                oDtFiles.Columns.Add("FROM_WRENCH", typeof(int));
                oDtFiles.Columns.Add("IDOC_ID", typeof(int));
                oDtFiles.Columns.Add("FILE_ID", typeof(int));
                oDtFiles.Columns.Add("INT_REV_NO", typeof(int));
                oDtFiles.Columns.Add("ORIGINAL_F_NAME", typeof(string));
                //Adding extra columns for additional navigation
                oDtFiles.Columns.Add("DOC_DESCRIPTION", typeof(string));
                oDtFiles.Columns.Add("REV_NO_VALUE", typeof(string));
                oDtFiles.Columns.Add("REQUEST", typeof(string));
                oDtFiles.Columns.Add("SENT_DATE", typeof(string));
                oDtFiles.Columns.Add("SENT_BY", typeof(string));
                oDtFiles.Columns.Add("ORDER_NO", typeof(string));
                oDtFiles.Columns.Add("TASK_NAME", typeof(string));
                oDtFiles.Columns.Add("LINK_TYPE", typeof(string));
                oDtFiles.Columns.Add("COUT_BY", typeof(string));
                oDtFiles.AcceptChanges();


                //Adding Task WorkSpaces to the Dataset
                if (oDsDrives.Tables["Drives"].Rows.Count > 0)
                {
                    // Compute returns the largest key as an object, converted through its string.
                    // The counter starts one past it, so keys up to 57 give iSiNo 58.
                    int iMaxGenoKey = Convert.ToInt32(oDsDrives.Tables["Drives"].Compute("MAX(GENO_KEY)", "").ToString());
                    iSiNo = iMaxGenoKey + 1;
                }
                // Outside attach calls, the counter also advances once per logical drive of this
                // machine. With keys up to 57 and three drives, the Task root gets 61 and the
                // Document root 62; in an attach call they get 58 and 59.
                if (iIsCall_ForAttach != 1)
                {
                // To get number of drives in the current system
                    string[] oDrives = Directory.GetLogicalDrives();
                    for (int i = 0; i < oDrives.Length; i++)
                    {
                        iSiNo = iSiNo + 1;
                    }
                }
                dr = oDsDrives.Tables["Drives"].NewRow();
                dr["FILE_NAME"] = "Task WorkSpace";
                // Post-increment: the row takes the current counter value and the next node
                // created gets the following key.
                dr["GENO_KEy"] = iSiNo++;
                dr["PARENT_GENO_KEy"] = 0;
                // FROM_WRENCH 3 sends clicks on this root to the task-workspace listing, which
                // does not use the node's key.
                dr["FROM_WRENCH"] = 3;
                dr["IMAGE_INDEX"] = 4;
                oDsDrives.Tables["Drives"].Rows.Add(dr);
                oDsDrives.AcceptChanges();
                // The tree binds to the DefaultView with GENO_KEy as key and PARENT_GENO_KEy as
                // parent. The FROM_WRENCH column is hidden but stays in the data, where
                // ExpandonSelection reads it from the selected node.
                xtlDirectories.ImageIndexFieldName = "IMAGE_INDEX";
                xtlDirectories.RootValue = null;
                xtlDirectories.KeyFieldName = "GENO_KEy";
                xtlDirectories.ParentFieldName = "PARENT_GENO_KEy";
                xtlDirectories.DataSource = oDsDrives.Tables["Drives"].DefaultView;
                xtlDirectories.Columns["FROM_WRENCH"].VisibleIndex = -1;
                // The tree starts collapsed, so only top-level nodes show, and FILE_NAME cells
                // cannot take focus.
                xtlDirectories.CollapseAll();
               xtlDirectories.Columns["FILE_NAME"].OptionsColumn.AllowFocus = false;


                //Adding Document WorkSpaces to the Dataset
                dr = oDsDrives.Tables["Drives"].NewRow();
                dr["FILE_NAME"] = "Document WorkSpace";
                dr["GENO_KEy"] = iSiNo++;
                dr["PARENT_GENO_KEy"] = 0;
                // FROM_WRENCH 2 sends clicks on this root to the document-workspace listing, which
                // also ignores the node's key.
                dr["FROM_WRENCH"] = 2;
                dr["IMAGE_INDEX"] = 3;
                oDsDrives.Tables["Drives"].Rows.Add(dr);
                oDsDrives.AcceptChanges();
                xtlDirectories.ImageIndexFieldName = "IMAGE_INDEX";
                xtlDirectories.RootValue = null;
                xtlDirectories.KeyFieldName = "GENO_KEy";
                xtlDirectories.ParentFieldName = "PARENT_GENO_KEy";
                xtlDirectories.DataSource = oDsDrives.Tables["Drives"].DefaultView;
                xtlDirectories.Columns["FROM_WRENCH"].VisibleIndex = -1;
                xtlDirectories.CollapseAll();
                xtlDirectories.Columns["FILE_NAME"].OptionsColumn.AllowFocus = false;


            }
            catch (Exception exp)
            {
                // Any failure while building the tree or the grid schema ends here. Later clicks
                // may then find missing tables or columns, and their own handlers report or
                // swallow that.
                MessageBox.Show("Unexpected Error occurred while fetching the Windows directories." + " ERROR : " + exp.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns 1 when the user appears, for any workflow run on the given object type and id,
        /// as a stage resource, as a sender or as a recipient in routing history. Returns 0 when
        /// none of these matches, and -1 when the query fails or throws, with the reason in sErr.
        /// </summary>
        private int IsWorkFlowResource(string sUserName, string objObjectType, int iObjectId, ref string sErr)
        {
            try
            {
                string[] sSQLString = new string[1];
                int iRetVal = 0;
                int iStatus = -1;
                DataSet oDs = new DataSet();

                // The three selects are joined by UNION, so duplicate login names collapse, and a
                // single returned row is enough for a 1 result.
                sSQLString[0] = "*,SELECT LOGIN_NAME FROM WF_RUN_STAGE_RES_LIST WTR " +
                                    "INNER JOIN WF_RUN WR ON WTR.RUN_ID=WR.RUN_ID " +
                                    " WHERE WTR.LOGIN_NAME=N'" + oTools.CompileSQL(sUserName) + "' AND WR.OBJECT_ID=" + iObjectId + " AND OBJECT_TYPE=N'" + objObjectType + "' " +
                                    "UNION SELECT SENT_BY FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR ON WFRH.RUN_ID=WR.RUN_ID " +
                                    " WHERE WFRH.SENT_BY=N'" + oTools.CompileSQL(sUserName) + "' AND WR.OBJECT_ID=" + iObjectId + " AND OBJECT_TYPE=N'" + objObjectType + "' " +
                                    "UNION SELECT SENT_TO FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR ON WFRH.RUN_ID=WR.RUN_ID " +
                                    " WHERE WFRH.SENT_TO=N'" + oTools.CompileSQL(sUserName) + "' AND WR.OBJECT_ID=" + iObjectId + " AND OBJECT_TYPE=N'" + objObjectType + "'";

                // A negative status from GetData is treated as failure. Otherwise the result is 1
                // only if the first table has at least one row.
                iStatus = oTools.GetData(oTools.Native, sSQLString, ref oDs, ref sErr);

                if (iStatus < 0)
                {
                    iRetVal = -1;
                    return iRetVal;
                }
                else if (oDs != null)
                {
                    if (oDs.Tables.Count > 0)
                    {
                        if (oDs.Tables[0].Rows.Count > 0)
                        {
                            iRetVal = 1;
                        }
                    }
                }
                return iRetVal;
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                return -1;
            }
        }
        /// <summary>
        /// Decides whether the user may skip copy permission on a document. If the document's
        /// genealogy level has SEC_GENO_WF_RES equal to 1, being a workflow resource of the
        /// document, or else of its linked task, is enough. Otherwise the user must be in the
        /// active workflow stage of the document or of its linked task. Any failure returns false,
        /// with the reason in sErr.
        /// </summary>
        private bool CanByPassCopyRight(int iDocId, string sLoginName, ref string sErr)
        {
            try
            {
                bool bRetVal = false;
                string[] sSQLString = new string[1];
                int iReturn = 0;
                int iStatus = -1, iTaskId = -1;
                DataSet odsDoc = new DataSet();
                bool bUsrInAtvStg = false;

                sSQLString[0] = "*,SELECT SEC_GENO_WF_RES FROM DP_LEVEL_DOC DP INNER JOIN DOC_INFO DI ON DP.GENO_KEY=DI.GENO_KEY " +
                                    "WHERE IDOC_ID = " + iDocId;

                iStatus = oTools.GetData(oTools.Native, sSQLString, ref odsDoc, ref sErr);

                if (iStatus < 0)
                {
                    return bRetVal;
                }
                else if (odsDoc != null && odsDoc.Tables.Count > 0 && odsDoc.Tables[0].Rows.Count > 0)
                {
                    // A null SEC_GENO_WF_RES becomes an empty string and fails the conversion; the
                    // catch then returns false.
                    if (Convert.ToInt32(odsDoc.Tables[0].Rows[0]["SEC_GENO_WF_RES"].ToString()) == 1)
                    {
                        if (IsWorkFlowResource(sLoginName, "DOC", iDocId, ref sErr) == 1)
                        {
                            bRetVal = true;
                        }
                        else
                        {
                            WBSPublicTools oWBSPublicTools = new WBSPublicTools(ref oTools);

                            // A result below 1 from the task lookup is a failure and is thrown. A
                            // task id of 0 or less just means no linked task, and the answer stays
                            // false.
                            if (oWBSPublicTools.Get_Task_ID_LinkItem(iDocId, ref iTaskId, "DOC", ref sErr) < 1)
                                throw new Exception(sErr);
                            if (iTaskId > 0)
                            {
                                if (IsWorkFlowResource(sLoginName, "TSK", iTaskId, ref sErr) == 1)
                                {
                                    bRetVal = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same two-step fallback, document first and then its linked task, but
                        // using the workflow component's active-stage test. A result of 0 or less
                        // from that test is treated as failure.
                        Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);

                        if (oWorkflow.CurrUsrInActStage(iDocId, "DOC", ref bUsrInAtvStg, ref sErr) <= 0)
                            throw new Exception(sErr);

                        if (bUsrInAtvStg)
                        {
                            bRetVal = true;
                        }
                        else
                        {
                            WBSPublicTools oWBSPublicTools = new WBSPublicTools(ref oTools);

                            if (oWBSPublicTools.Get_Task_ID_LinkItem(iDocId, ref iTaskId, "DOC", ref sErr) < 1)
                                throw new Exception(sErr);

                            if (iTaskId > 0)
                            {
                                if (oWorkflow.CurrUsrInActStage(iTaskId, "TSK", ref bUsrInAtvStg, ref sErr) <= 0)
                                    throw new Exception(sErr);

                                if (bUsrInAtvStg)
                                {
                                    bRetVal = true;
                                }
                            }
                        }
                    }
                }

                return bRetVal;
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Function to get the user information 
        /// </summary>
        /// <param name="rdsUserDetails">dataset - contains the user details</param>
        /// <param name="rlError">List - error message list</param>
        /// <returns></returns>
        public int GetUserInformations(ref DataSet rdsUserDetails, ref List<string> rlError)
        {
            // Returns 1 only when GetData reports exactly 1. Any other status leaves -1 with no
            // message, and an exception adds its message and stack trace to rlError.
            int iRetVal = -1;
            int iStatus = -1;
            string sSQLString = string.Empty;
            string[] sSQLTxt = new string[1];
            string sMultipleFields = string.Empty;
            string sErr = string.Empty;

            try
            {
                sMultipleFields = "LOGIN_NAME,PASSWORD,USER_NAME,EXT_MAIL_ID,DEFAULT_CHECK_OUT_PATH";
                // Reads the current login's row from the user master. SetDefaultPath uses only
                // DEFAULT_CHECK_OUT_PATH from it.
                sSQLString = "*, SELECT " + sMultipleFields + " FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                sSQLTxt[0] = sSQLString;
                iStatus = oTools.GetData(oTools.Native, sSQLTxt, ref rdsUserDetails, ref sErr);

                if (iStatus == 1)
                {
                    iRetVal = 1;
                }

            }
            catch (Exception ex)
            {
                rlError.Add(ex.Message);
                rlError.Add(ex.StackTrace);
            }
            finally
            {

                sMultipleFields = null;
                GC.Collect();
            }

            return iRetVal;
        }

        public int GetSchema(ref DataSet rdsSchema, ref List<string> rlMsg)
        {
            // Builds empty tables shaped like the document tables. Each query filters on an id of
            // -1, which the comments beside them describe as skeleton structures, so callers get
            // column layouts to fill. Tables are renamed by position, so the order of lssql must
            // match the renames below.
            int iRetVal = -1;
            string[] lssql = new string[7];
            string sErr = string.Empty;
            DataTable oTable;
            int iStatus = -1;


            try
            {
                //Document information
                lssql[0] = "*, SELECT  DI.*,FI.* FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.IDOC_ID WHERE IDOC_ID = -1";
                //correspondence document information
                lssql[1] = "*,SELECT  DC.*,FI.* FROM DOC_CORRESPONDENCE DC INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DC.IDOC_ID WHERE IDOC_ID = -1";
                //skeleton structure of the Custom character table
                lssql[2] = "*,GET_CUSTOM_CHAR_DETAILS -1,0,''";
                //skeleton structure of the custom char lov mapping table
                lssql[3] = "*, SELECT LOV_ID,CHAR_ID,OBJECT_TYPE,OBJECT_ID,OBJECT_REV_NO FROM CUSTOM_OBJECT_CHAR_LOV_VALUES WHERE OBJECT_TYPE = -1";
                //skeleton strucutre of DOC_CORRESPONDENCE_DET
                lssql[4] = "*, SELECT * FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = -1";
                //Additional Values
                lssql[5] = "*,SELECT ''CORRESPONDENCE_REF_NO,''IS_TASK_DOCUMENT,''ADD_AS_RELEASED, ''WF_TEAM_NAME,''WF_TEAM_ID,''ADD_WITHOUT_FILE,''IS_GUIDED,''IS_WORKFLOW,''FILE_PATH,''FILE_NAME,''TASK_NAME,''IS_SELECTED_TAB,''LCS_STATUS_CODE,''LINK_CREATION_MODE,''ASSO_DOC_TYPE,''IS_RECEIPT_NEED,''IS_CORRESPONDENCE,'' TASK_ID, '' SELECTED_LINK_TYPE,''INT_INT_REV_NO,''REV_SERIES_ID,''IS_MAIL_SELECTED,''PARENT_CORRES_MAILID, '' PARENT_GROUP_CORRES_MAILID,''PARENT_MAIL_DIRECTION,''PARENT_GROUP_CAPTION,''OBJECT_ID,''CALLFOR_ORDER,''CORRESPONDENCE_ORDER_ID";
                //Revison series
                lssql[6] = "*, SELECT * FROM DOC_REVISION_SERIES WHERE PK_REV_ID = -1";


                rdsSchema = new DataSet();
                iStatus = oTools.GetData(oTools.Native, lssql, ref rdsSchema, ref sErr);

                // Success requires GetData not to return -1 and at least one table. The seven
                // renames that follow rely on the tables arriving in the same order as lssql.
                if (iStatus != -1 && rdsSchema.Tables.Count > 0)
                {
                    rdsSchema.Tables[0].TableName = "DOC_INFO";
                    rdsSchema.Tables[1].TableName = "DOC_CORRESPONDENCE";
                    rdsSchema.Tables[2].TableName = "CUSTOM_OBJECT_CHAR_DETAILS";
                    rdsSchema.Tables[3].TableName = "CHAR_LOV";
                    rdsSchema.Tables[4].TableName = "DOC_CORRESPONDENCE_DET";
                    rdsSchema.Tables[5].TableName = "ADDITIONAL_VALUES";
                    rdsSchema.Tables[6].TableName = "DOC_REVISION_SERIES";

                    //Creating seperate table for Document relations
                    oTable = new DataTable("DOC_RELATIONS");
                    oTable.Columns.AddRange(new DataColumn[]{
                                 new DataColumn("PARENT_IDOC_ID ", typeof(int)),
                                 new DataColumn("CHILD_IDOC_ID ", typeof(int)),
                                 new DataColumn("CHILD_VERSION_NO  ", typeof(int)),
                                 new DataColumn("CHILD_INT_REV_NO ", typeof(int)),
                                 new DataColumn("CHILD_FILE_PATH  ", typeof(string))
                     });
                    rdsSchema.Tables.Add(oTable);
                    // Four API_ columns are appended to the DOC_INFO layout for callers to fill
                    // in.
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_IS_START_WORKFLOW", typeof(int)));
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_WF_TEAM_ID", typeof(int)));
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_DOC_FILE_LOCATION", typeof(string)));
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_DOC_FILE_TYPE", typeof(string)));
                    
                    // Primary key over OBJECT_TYPE, OBJECT_ID and OBJECT_REV_NO. Adding two rows
                    // with the same three values throws a constraint error.
                    rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].PrimaryKey = new DataColumn[] { rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns["OBJECT_TYPE"],
                                                                                                   rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns["OBJECT_ID"],
                                                                                                   rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns["OBJECT_REV_NO"]};
                    iRetVal = 1;
                }


            }
            catch (Exception ex)
            {
                rlMsg.Add(ex.Message);
                rlMsg.Add("<STACKTRACE>" + ex.StackTrace);
            }
            finally
            {
                lssql = null;
                oTable = null;
            }
            return iRetVal;
        }

        public int GetDocumentList(ref DataSet rdsDocument, ref List<string> rlMsg)
        {
            // Expects rdsDocument to carry one row whose GENO_KEY picks the genealogy level and
            // whose FILE_TYPE, when not null, is a ready-made SQL list of quoted extensions. It
            // replaces rdsDocument with that level's documents where IS_DEPENDENT is 0, joined to
            // the file index and order number. With no input row, nothing is queried and -1 is
            // returned.
            int iRetVal = -1;
            string[] lssql = new string[1];
            string sErr = string.Empty;

            try
            {
                if (rdsDocument != null && rdsDocument.Tables.Count > 0 && rdsDocument.Tables[0].Rows.Count > 0)
                {
                    // Example: FILE_TYPE '.DWG' and GENO_KEY 12 yield a WHERE clause ending in
                    // DOC_INFO.GENO_KEY =12 AND FI.FILE_TYPE IN ('.DWG'). A null FILE_TYPE drops
                    // the type filter, as happens in attachment and comment modes.
                    if (rdsDocument.Tables[0].Rows[0]["FILE_TYPE"] != DBNull.Value)
                        lssql[0] = "*, SELECT ORDER_MASTER.ORDER_NO,DOC_INFO.*,FI.* FROM DOC_INFO  INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID  LEFT JOIN ORDER_MASTER ON DOC_INFO.ORDER_ID = ORDER_MASTER.ORDER_ID  WHERE  IS_DEPENDENT=0 AND DOC_INFO.GENO_KEY =" + Convert.ToInt32(rdsDocument.Tables[0].Rows[0]["GENO_KEY"].ToString()) +
                                   " AND FI.FILE_TYPE  IN (" + rdsDocument.Tables[0].Rows[0]["FILE_TYPE"].ToString() + ")";
                    else
                        lssql[0] = "*, SELECT ORDER_MASTER.ORDER_NO,DOC_INFO.*,FI.* FROM DOC_INFO  INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_Id LEFT JOIN ORDER_MASTER ON DOC_INFO.ORDER_ID = ORDER_MASTER.ORDER_ID WHERE IS_DEPENDENT=0 AND DOC_INFO.GENO_KEY =" + Convert.ToInt32(rdsDocument.Tables[0].Rows[0]["GENO_KEY"].ToString());
                    // A fresh dataset replaces the caller's input before the query, so the filter
                    // row is gone afterwards even if GetData fails.
                    rdsDocument = new DataSet();
                    if (oTools.GetData(oTools.Native, lssql, ref rdsDocument, ref sErr) == 1)
                        iRetVal = 1;
                }
            }
            catch (Exception ex)
            {
                rlMsg.Add(ex.Message);
                rlMsg.Add("<STACKTRACE>" + ex.StackTrace);
            }
            finally
            {
                lssql = null;
            }

            return iRetVal;
        }

        public int GetGeneologyList(int iSpecifier, int iValue, ref DataSet rdsGenealogy, ref List<string> rsMsg)
        {
            // Returns genealogy levels with their keys, descriptions, display code, sheet size and
            // correspondence flag. A recursive common table expression starts from a seed set and
            // keeps adding rows whose PARENT_GENO_KEY is already in the list. The final DISTINCT
            // select keeps only levels that have a DP_LEVEL_DOC row.
            int iRetVal = -1;
            StringBuilder sbSQLString = null;
            string sErr = string.Empty;
            string[] sSQLString = new string[1];


            try
            {

                sbSQLString = new StringBuilder();
                sbSQLString.Append("*, WITH GENEALOGY_LIST (PARENT_GENO_KEY,GENO_KEY) AS (");

                // Specifier 1 seeds with every level whose LEVEL_NUMBER is above -1 and whose
                // OBJECT equals iValue; ShowWrenchGenealogies passes 0. Specifier 2 seeds with the
                // single level iValue, yielding it and all its descendants. Any other specifier
                // throws, and the catch turns that into -1 with messages.
                switch (iSpecifier)
                {
                    case 1://WRENCH_LIST
                        sbSQLString.Append("SELECT PARENT_GENO_KEY,GENO_KEY FROM GENEALOGY WHERE LEVEL_NUMBER > -1 AND OBJECT=" + iValue);
                        break;
                    case 2://BASIC_LIST
                        sbSQLString.Append("SELECT PARENT_GENO_KEY,GENO_KEY FROM GENEALOGY WHERE GENO_KEY=" + iValue);
                        break;
                    default:
                        throw new System.ArgumentException("Invalid Specifier");
                }

                sbSQLString.Append(" UNION ALL ");
                sbSQLString.Append("SELECT GENEALOGY.PARENT_GENO_KEY ,GENEALOGY.GENO_KEY FROM GENEALOGY INNER JOIN GENEALOGY_LIST ");
                sbSQLString.Append("ON GENEALOGY_LIST.GENO_KEY= GENEALOGY.PARENT_GENO_KEY )");
                sbSQLString.Append("SELECT DISTINCT GENEALOGY.GENO_KEY,GENEALOGY.PARENT_GENO_KEY,GENEALOGY.LEVEL_DESCRIPTION,GENEALOGY.LVL_CODE_DISP_STRING,SHEET_SIZE_ID,GENO_CORRES FROM (GENEALOGY_LIST INNER JOIN GENEALOGY ON GENEALOGY_LIST.GENO_KEY = GENEALOGY.GENO_KEY) INNER JOIN DP_LEVEL_DOC ON GENEALOGY.GENO_KEY= DP_LEVEL_DOC.GENO_KEY");
                sSQLString[0] = sbSQLString.ToString();

                // Only a -1 status counts as failure; any other GetData result leads to a return
                // of 1.
                if (oTools.GetData(oTools.Native, sSQLString, ref rdsGenealogy, ref sErr) == -1)
                {
                    iRetVal = -1;
                    return iRetVal;
                }

                iRetVal = 1;

            }
            catch (Exception ex)
            {
                rsMsg.Add(ex.Message);
                rsMsg.Add(ex.StackTrace);
            }
            finally
            {

                sbSQLString = null;
            }

            return iRetVal;
        }

        public int GetDocumentWorkSpaceData(ref DataSet rdsDocWorkSpaceData, ref List<string> rlMsg)
        {
            // Lists documents waiting in the user's document workspace. Open routing entries
            // (STATUS 0, ROUTE_STATUS 0) sent to the login for DOC objects form the derived table
            // WS, which is joined to document details, the file index and many lookup tables.
            // Returns 1, or -1 with a message when the query fails or returns no table; an empty
            // table still counts as success.
            int iRetVal = -1;
            int iStatus = -1;
            StringBuilder sbSqlString = null;
            string[] sSQLString = new string[1];
            string sErr = string.Empty;

            try
            {

                sbSqlString = new StringBuilder();
                sbSqlString.Append(" *,SELECT DSTM.DOC_STATUS_DESC as DOC_STATUS_STR, ");
                sbSqlString.Append(" DOCDETAILS_VIEW.COUT_ON,EXT_AGENCY_TRN_RCPT_DATE,EXPECTED_RCPT_DATE, DOCDETAILS_VIEW.LAST_EDITED_ON,DOC_INFO_VER_BCK.CREATED_ON, ");
                sbSqlString.Append(" DOCDETAILS_VIEW.RELEASED_ON,WS.*,NULL AS IS_TRANS,WTSD.STAGE_NAME, WTSD.APPROVAL_OF_PARALLEL_STAGES,WTSD.ACCEPTED, WTSD.REJECTED, ");
                // SENT_TO_WS inverts GUIDED_UNGUIDED: a value of 0 gives 2-(0+1)=1, and a value of
                // 1 gives 2-(1+1)=0.
                sbSqlString.Append(" WTSD.MOREINFO, WTSD.TIME_ALLOT,  WTSD.IS_COND, DOCDETAILS_VIEW.*, ORDER_MASTER.*, WTM.WF_ID,  (2-(WS.GUIDED_UNGUIDED +1)) SENT_TO_WS, ");
                // HAS_FILES_ATTACHED is 0 when ASSOCIATION_STATUS is 0 and the document has
                // neither referred documents nor links, and 1 whenever ASSOCIATION_STATUS is
                // positive.
                sbSqlString.Append(" (CASE   WHEN DOCDETAILS_VIEW.ASSOCIATION_STATUS = 0 AND DRD.DOC_COUNT IS NULL\tAND DXREF.XREF_COUNT  IS NULL THEN 0 ");
                sbSqlString.Append(" WHEN DOCDETAILS_VIEW.ASSOCIATION_STATUS > 0 OR DRD.DOC_COUNT IS NULL\tOR DXREF.XREF_COUNT  IS NULL THEN 1   ELSE 0 END) ");
                // Correspondence fields apply only to rows whose FI.DOC_TYPE is 2. MAIL_DIRECTION
                // 0 reads as Incoming and 1 as Outgoing; REPLY_REQUIRED 0 reads as NO and any
                // other value as YES. Other document types get empty strings.
                sbSqlString.Append(" HAS_FILES_ATTACHED,  DRD.DOC_COUNT REFERRED_DOC_COUNT, DXREF.XREF_COUNT ,  (CASE WHEN DC.MAIL_DIRECTION=0 AND FI.DOC_TYPE=2 ");
                sbSqlString.Append(" THEN 'Incoming' WHEN DC.MAIL_DIRECTION=1 AND FI.DOC_TYPE=2 THEN 'Outgoing' ELSE '' END) CORRESPONDANCE_TYPE,  (CASE WHEN DC.REPLY_REQUIRED=0 ");
                sbSqlString.Append(" AND FI.DOC_TYPE=2  THEN 'NO' WHEN DC.REPLY_REQUIRED<>0 AND FI.DOC_TYPE=2 THEN 'YES' ELSE '' ");
                sbSqlString.Append(" END) REPLY_REQUIRED,DC.EXPECTED_REPLY_DATE , (CASE WHEN DC.MAIL_DIRECTION=0 AND FI.DOC_TYPE=2 THEN DC.EXPECTED_REPLY_DATE ");
                sbSqlString.Append("  WHEN DC.MAIL_DIRECTION<>0 ");
                sbSqlString.Append(" AND FI.DOC_TYPE=2 THEN DC.CORR_RECEIPT_DATE ELSE NULL END) AS RCV_BACK_DATE,DC.REPLAY_EXPECTED_FROM,DC.TO_BE_REPLIED_BY, ");
                // For correspondence, the two dates depend on direction. Incoming mail gets the
                // expected reply date as RCV_BACK_DATE and the receipt date as RECEIPT_DATE;
                // outgoing mail gets the receipt date and the issue date respectively.
                sbSqlString.Append(" DC.LETTER_DATE,DC.CORR_ISSUE_DATE,(CASE WHEN DC.MAIL_DIRECTION=0 AND FI.DOC_TYPE=2 THEN DC.CORR_RECEIPT_DATE ");
                sbSqlString.Append(" WHEN DC.MAIL_DIRECTION<>0 AND FI.DOC_TYPE=2 THEN DC.CORR_ISSUE_DATE ELSE NULL END)  AS  RECEIPT_DATE,  APPROV_STAT_MSTR.DESCRIPTION, ");
                // ISNULL makes the order-specific lifecycle status text win over the general
                // lifecycle status text.
                sbSqlString.Append(" ISNULL(ORDER_LCS.STATUS_DESC, LIFECYCLE_STATUS_MASTER.STATUS_DESC ) STATUS_DESC,INT_STAT_MSTR.INTR_STAT_DESC,DC.REPLAY_RECEIPT_DATE, ");
                // CLIENT_CODE comes from the genealogy-level approval map when ORDER_ID is -2, and
                // otherwise from the order's own approval status codes.
                sbSqlString.Append(" (CASE WHEN DOCDETAILS_VIEW.ORDER_ID=-2 THEN (SELECT DM.CLIENT_CODE FROM DP_LEVEL_DOC_APPR_MAP DM WHERE  ");
                sbSqlString.Append(" DOCDETAILS_VIEW.GENO_KEY = DM.GENO_KEY AND DM.APP_STAT_CODE = DOCDETAILS_VIEW.APP_STAT_CODE) ELSE (SELECT CLIENT_CODE FROM  ");
                sbSqlString.Append(" ORDER_APP_STATUS_CODES WHERE DOCDETAILS_VIEW.ORDER_ID = ORDER_APP_STATUS_CODES.ORDER_ID AND DOCDETAILS_VIEW.APP_STAT_CODE = ORDER_APP_STATUS_CODES.APP_STAT_CODE ");
                sbSqlString.Append(" ) END)  CLIENT_CODE,  (CASE WHEN DOC_INFO_VER_BCK.PUBLISH_TYPE =1 THEN 'Yes' ELSE 'No' END) PUBLISH_TYPE_NEW  FROM (SELECT  ");
                sbSqlString.Append(" WR.OBJECT_TYPE, WR.OBJECT_ID, WFRH.ROUTING_ID, WFRH.ROUTING_SUB_ID, WFRH.RUN_ID, WFRH.GUIDED_UNGUIDED,WFRH.IS_READ, ");
                sbSqlString.Append(" WFRH.SENT_BY,UM.USER_NAME, WFRH.SENT_DATE,WFRH.SENT_DATE AS SENT_DATE_STR, WFRH.FROM_STAGE_ID, WRSS.IS_EXTERNAL, ");
                // ISNULL makes the stored message content win over the inline ROUTING_COMMENTS
                // text.
                sbSqlString.Append(" WFRH.SENT_TO_STAGE_ID, WFRH.SENT_TO,  ISNULL(MCM.MESSAGE_CONTENT,WFRH.ROUTING_COMMENTS) ROUTING_COMMENTS, WFRH.USR_ACCESS, WFRH.REQUEST, WFRH.PROGRESS_MODE,WRSS.APPROVAL_OF_STAGE, ");
                sbSqlString.Append(" WRSS.STAGE_TYPE,  WRSS.STAGE_ID,  WFRH.PROGRESS_AND_CLOSURE, WR.WF_TEAM_ID, WR.GUIDED_UNGUIDED AS  ");
                // MIN_VALUE is the smallest SEQUENCE among the still-open entries of the same
                // routing.
                sbSqlString.Append(" OBJECT_GUID_UNGUIDED, WFRH.DUE_DATE, SEQUENCE, (SELECT MIN(SEQUENCE) FROM WF_RUN_ROUTING_HISTORY I  WHERE I.ROUTING_ID =WFRH.ROUTING_ID ");
                sbSqlString.Append(" AND STATUS = 0) MIN_VALUE,WRSS.IS_HELD  FROM WF_RUN_ROUTING_HISTORY WFRH  OUTER APPLY(SELECT MESSAGE_CONTENT FROM MESSAGE_CONTENT_MASTER  WHERE MESSAGE_CONTENT_ID=WFRH.ROUTING_COMMENTS_ID\t)MCM");
                sbSqlString.Append(" INNER JOIN WF_RUN_STAGE_STATUS WRSS ON WFRH.ROUTING_ID = WRSS.ROUTING_ID  ");
                sbSqlString.Append(" INNER JOIN USER_MSTR UM ON WFRH.SENT_BY=UM.LOGIN_NAME INNER JOIN WF_RUN WR ON WFRH.RUN_ID = WR.RUN_ID  ");

                sbSqlString.Append(" WHERE WFRH.SENT_TO = N'" + oTools.CompileSQL(oTools.LoginName) + "' AND WFRH.STATUS = 0 AND WR.OBJECT_TYPE = 'DOC' AND WFRH.ROUTE_STATUS=0) WS INNER JOIN DOCDETAILS_VIEW ");
                sbSqlString.Append(" ON WS.OBJECT_ID = DOCDETAILS_VIEW.IDOC_ID  INNER JOIN FILE_INDEX FI ON DOCDETAILS_VIEW.FILE_ID = FI.FILE_ID ");
                sbSqlString.Append(" LEFT JOIN DOC_INFO_VER_BCK ON DOC_INFO_VER_BCK.IDOC_ID = DOCDETAILS_VIEW.IDOC_ID ");
                sbSqlString.Append(" LEFT OUTER JOIN  ORDER_MASTER ON DOCDETAILS_VIEW.ORDER_ID = ORDER_MASTER.ORDER_ID  LEFT  ");
                sbSqlString.Append(" OUTER JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID = WS.WF_TEAM_ID  LEFT OUTER JOIN WF_TEAM_STAGE_DET WTSD ON WS.WF_TEAM_ID = WTSD.WF_TEAM_ID ");
                sbSqlString.Append(" AND WS.STAGE_ID = WTSD.STAGE_ID LEFT OUTER JOIN DOC_CORRESPONDENCE DC ON DOCDETAILS_VIEW.IDOC_ID = DC.IDOC_ID  LEFT  ");
                sbSqlString.Append(" OUTER JOIN APPROV_STAT_MSTR ON APPROV_STAT_MSTR.APP_STAT_CODE =DOCDETAILS_VIEW.APP_STAT_CODE  LEFT OUTER JOIN  ");
                sbSqlString.Append(" LIFECYCLE_STATUS_MASTER ON DOCDETAILS_VIEW.LCS_CODE = LIFECYCLE_STATUS_MASTER.STATUS_CODE   ");
                sbSqlString.Append(" LEFT OUTER JOIN INT_STAT_MSTR ON DOCDETAILS_VIEW.INT_APPR_STATUS_CODE=INT_STAT_MSTR.INTR_STAT_CODE  LEFT OUTER JOIN ORDER_LCS  ");
                sbSqlString.Append(" ON ORDER_LCS.ORDER_ID=ORDER_MASTER.ORDER_ID AND  DOCDETAILS_VIEW.LCS_CODE= ORDER_LCS.STATUS_CODE  INNER JOIN DOC_STATUS_MSTR DSTM ON DSTM.DOC_STATUS_ID = DOCDETAILS_VIEW.DOC_STATUS ");
                // DRD counts referred documents per document and DXREF counts links per document
                // revision. The outer joins leave them NULL when none exist, and that NULL is what
                // the HAS_FILES_ATTACHED expression tests.
                sbSqlString.Append(" LEFT OUTER JOIN (SELECT COUNT(IDOC_ID) AS DOC_COUNT,IDOC_ID FROM DOC_REF_DOC GROUP BY IDOC_ID) AS DRD ON DRD.IDOC_ID= ");
                sbSqlString.Append(" DOCDETAILS_VIEW.IDOC_ID  LEFT OUTER JOIN (SELECT COUNT(IDOC_ID) AS XREF_COUNT ,IDOC_ID,INT_REV_NO from DOC_INFO_LINKS   ");
                sbSqlString.Append(" GROUP BY IDOC_ID,INT_REV_NO) AS DXREF ON DXREF.IDOC_ID=DOCDETAILS_VIEW.IDOC_ID  AND DXREF.INT_REV_NO =DOCDETAILS_VIEW.INT_REV_NO    ");

                sSQLString[0] = sbSqlString.ToString();
                iStatus = oTools.GetData(oTools.Native, sSQLString, ref rdsDocWorkSpaceData, ref sErr);

                if (iStatus == -1 || rdsDocWorkSpaceData == null || rdsDocWorkSpaceData.Tables.Count < 1)
                {
                    rlMsg.Add("Failed to get Work Space Documents.");
                    return iRetVal;
                }
                iRetVal = 1;
            }
            catch (Exception exp)
            {

                rlMsg.Add("Error while  while reading WorkSpace Details");
                rlMsg.Add(exp.Message);
                rlMsg.Add("<STACKTRACE>" + exp.StackTrace);

            }
            finally
            {

            }
            return iRetVal;
        }

        public int GetTaskWorkSpaceDocuments(ref DataSet rdsTaskWorkSpaceDoc, ref List<string> rlMsg)
        {
            // Lists documents attached to tasks routed to the user: open routing entries (STATUS
            // 0) on TSK runs sent to the login, with each task's object links of OBJECT_TYPE 0
            // resolved to DOC_INFO and FILE_INDEX. The inner join to FILE_INDEX drops tasks
            // without a linked document. One task can yield several rows, one per routing entry
            // and document.
            int iRetVal = -1;
            int iStatus = -1;
            StringBuilder sbSQLString = null;
            string[] sSQLString = new string[1];
            string sErr = string.Empty;

            try
            {
                sbSQLString = new StringBuilder();
                sbSQLString.Append("*, SELECT WD.TASK_ID,WD.TASK_NAME, DI.IDOC_ID,DI.DOC_NO,DI.DOC_DESCRIPTION,ORR.ORDER_NO,WFRH.SENT_BY,WFRH.SENT_DATE,WFRH.REQUEST,DI.REV_NO_VALUE , ");
                // LINK_TYPE 0 reads as LINK and 1 as REFER; any other value gives NULL.
                sbSQLString.Append("   CASE WO.LINK_TYPE WHEN 0 THEN 'LINK' WHEN  1 THEN 'REFER' END AS LINK_TYPE,FI.FILE_TYPE,DI.FILE_ID,FI.ORIGINAL_F_NAME,DI.INT_REV_NO ");
                sbSQLString.Append("   FROM WBS_DETAILS WD");
                sbSQLString.Append("   LEFT JOIN WBS_DETAILS_REV WDR ON WDR.TASK_ID = WD.TASK_ID");
                sbSQLString.Append("   LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WD.TASK_ID AND WR.OBJECT_TYPE='TSK'");
                sbSQLString.Append("   LEFT JOIN WF_RUN_ROUTING_HISTORY WFRH ON WFRH.RUN_ID=WR.RUN_ID");
                sbSQLString.Append("   LEFT JOIN WBS_OBJECTS WO ON WD.TASK_ID =WO.TASK_ID AND WO.OBJECT_TYPE=0");
                sbSQLString.Append("   LEFT JOIN DOC_INFO DI ON DI.IDOC_ID=WO.OBJECT_ID");
                sbSQLString.Append("   INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID");
                sbSQLString.Append("   LEFT OUTER JOIN ORDER_MASTER ORR ON ORR.ORDER_ID=DI.ORDER_ID ");
                sbSQLString.Append("   WHERE WFRH.SENT_TO = N'" + oTools.CompileSQL(oTools.LoginName) + "' AND WFRH.STATUS = 0");

                sSQLString[0] = sbSQLString.ToString();
                iStatus = oTools.GetData(oTools.Native, sSQLString, ref rdsTaskWorkSpaceDoc, ref sErr);

                if (iStatus == -1 || rdsTaskWorkSpaceDoc == null || rdsTaskWorkSpaceDoc.Tables.Count < 1)
                {
                    rlMsg.Add("Failed to get Task WorkSpace Documents.");
                    return iRetVal;
                }
                iRetVal = 1;
            }
            catch (Exception exp)
            {
                rlMsg.Add("Error while reading Task WorkSpace Details");
                rlMsg.Add(exp.Message);
                rlMsg.Add("<STACKTRACE>" + exp.StackTrace);
            }
            finally
            {
                sbSQLString = null;
            }
            return iRetVal;
        }
        private void SetDefaultPath(ref string sErr)
        {
            // Chooses the target folder. Without the checkout flag, it is the temp path with a
            // fixed folder name appended directly, which works because GetTempPath ends in a
            // backslash. With the flag, it is the user's DEFAULT_CHECK_OUT_PATH, or the startup
            // folder when that is empty. If the user lookup fails, the errors are shown and the
            // box keeps its current text.
            List<string> osMsgList = new List<string>();
            DataSet ods = new DataSet();
            try
            {
                if (GetUserInformations(ref ods, ref osMsgList) != 1)
                {
                    CTool.ShowError(osMsgList.ToArray(), SystemIcons.Error);
                    return;
                }
                if (iSForCheckout < 0)
                    txtTargetPath.Text = Path.GetTempPath() + "WRENCHTEMP";
                else
                {
                    if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                    {
                        // A NULL path turns into an empty string through ToString and so also
                        // falls back to Application.StartupPath. No user row leaves the text
                        // unchanged.
                        if (ods.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString().Length > 0)
                            txtTargetPath.Text = ods.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString();
                        else
                            txtTargetPath.Text = Application.StartupPath;

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to get Target path." + " ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            { }
        }
        /// <summary>
        /// function to get the Directories for the Wrench Drive according to their GenealogyLevels.
        /// </summary>
        /// <returns></returns>
        private int ShowWrenchGenealogies()
        {
            // Levels are fetched with specifier 1 and value 0. Each one becomes a tree row keyed
            // by its own GENO_KEY, with FROM_WRENCH 1 and the folder image. A failed fetch shows
            // its messages, and the loop then simply finds no rows.
            int iRetVal = 1;
            List<string> osMsgList = new List<string>();
            DataSet rdsGenealogyList = new DataSet();
            DataRow dr;
            int iParentGenoKey = 0;

            try
            {

                if (GetGeneologyList(1, 0, ref rdsGenealogyList,
                                           ref osMsgList) == -1)
                    CTool.ShowError(osMsgList.ToArray(), SystemIcons.Error);
                if (rdsGenealogyList != null && rdsGenealogyList.Tables.Count > 0 && rdsGenealogyList.Tables[0].Rows.Count > 0)
                {

                    //Adding the WrenchGenealogies to the Dataset
                    foreach (DataRow dr1 in rdsGenealogyList.Tables[0].Rows)
                    {
                        dr = oDsDrives.Tables["Drives"].NewRow();
                        dr["FILE_NAME"] = dr1["LEVEL_DESCRIPTION"].ToString();
                        dr["GENO_KEy"] = Convert.ToInt32(dr1["GENO_KEY"]);
                        // A null or non-numeric parent parses to 0, the same parent value the root
                        // rows use.
                        int.TryParse(dr1["PARENT_GENO_KEY"].ToString(), out iParentGenoKey);
                        dr["PARENT_GENO_KEy"] = iParentGenoKey;
                        dr["FROM_WRENCH"] = 1;
                        dr["IMAGE_INDEX"] = 2;
                        oDsDrives.Tables["Drives"].Rows.Add(dr);
                        oDsDrives.AcceptChanges();
                    }

                }
                iRetVal = 1;
            }
            catch (Exception exp)
            {
                MessageBox.Show("Unexpected Error occurred while fetching the Wrench Folders. "+ " ERROR : " +  exp.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return iRetVal;
        }

        private void ExpandonSelection()
        {
            // Reads the name, key, parent and FROM_WRENCH of the first selected tree node and
            // hands them to AddSubDirectories. A -1 result shows the messages collected in rlMsg.
            int iGenoKey = 0, iParentGenoKey = 0, iFromWrench = 0;
            string sDirectory = string.Empty;
            List<string> rlMsg = new List<string>();
            try
            {
                if (xtlDirectories.Selection != null)
                    sDirectory = xtlDirectories.Selection[0]["FILE_NAME"].ToString();
                iGenoKey = Convert.ToInt32(xtlDirectories.Selection[0]["GENO_KEy"].ToString());
                iParentGenoKey = Convert.ToInt32(xtlDirectories.Selection[0]["PARENT_GENO_KEy"].ToString());
                iFromWrench = Convert.ToInt32(xtlDirectories.Selection[0]["FROM_WRENCH"].ToString());
                if (AddSubDirectories(sDirectory,iGenoKey, iFromWrench,ref rlMsg) == -1)
                {
                    CTool.ShowError(rlMsg.ToArray(), SystemIcons.Error);
                    return;
                }
            }

            catch (Exception exp)
            {
                MessageBox.Show("Unexpected Error occurred while opening the specified folder. "+ " ERROR : " + exp.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Adds the Sub directories and Files in the directories 
        /// <summary>
        /// Fuction to add the sub directories and files in the directories.
        /// </summary>
        /// <param name="sDirectory"></param>
        /// <param name="iGenoKey"></param>
        /// <param name="iFromWrench"></param>
        /// <param name="rlError"></param>
        private int AddSubDirectories(string sDirectory,int iGenoKey,int iFromWrench,ref List<string> rlError)
        {
            // Dispatches on FROM_WRENCH. Code 0 lists a local folder and adds its visible
            // subfolders as child nodes the first time it is opened; 1 lists a repository level's
            // documents; 2 and 3 list the document and task workspaces. A local node that already
            // has children only relists its files. Each branch refills oDtFiles, rebinds the grid
            // and sets columns; it returns 1 on success, or -1 with exception messages in rlError.
            int iRetVal = -1;

            DataRow dr;
            DataSet oDs = new DataSet();
            try
            {
                // The path box shows the node's FILE_NAME, which for local folders is the full
                // path stored when the node was created.
                txtPath.Text = sDirectory;
                DataRow oDr;

                TreeListNode oNode = xtlDirectories.Selection[0];
                // Children are added only while the node has none, so clicking the same folder
                // again does not duplicate them.
                if (oNode.Nodes.Count == 0 && iFromWrench == 0)
                {
                    string[] oDirectories = Directory.GetDirectories(sDirectory);
                    if (oDirectories.Length != 0)
                    {
                        for (int i = 0; i < oDirectories.Length; i++)
                        {
                            DirectoryInfo oDirectoryInfo = new DirectoryInfo(oDirectories[i]);
                            // FileAttributes.ToString lists flag names such as Hidden, Directory,
                            // so hidden folders are skipped by a text match on the upper-cased
                            // string.
                            if (!oDirectoryInfo.Attributes.ToString().ToUpper().Contains("HIDDEN"))
                            {
                                dr = oDsDrives.Tables["Drives"].NewRow();
                                dr["FILE_NAME"] = oDirectories[i];
                                // Each new folder node takes the next counter value as its key and
                                // the clicked node's key as its parent. With iSiNo at 63, two
                                // subfolders get keys 63 and 64, and the counter ends at 65.
                                dr["GENO_KEy"] = iSiNo++;
                                dr["PARENT_GENO_KEy"] = iGenoKey;
                                dr["FROM_WRENCH"] = 0;
                                dr["IMAGE_INDEX"] = 2;
                                oDsDrives.Tables["Drives"].Rows.Add(dr);

                                oDsDrives.AcceptChanges();
                            }
                        }

                    }
                    if (AddFiles(sDirectory, iGenoKey) == -1)
                        return iRetVal;
                    iRetVal = 1;

                }
                else if (iFromWrench == 1)
                {
                    //WRENCH FILES
                    if (GetSchema(ref oDs, ref rlError) == 1)
                    {

                        {
                            oDtFiles.Clear();
                            if (oDs != null && oDs.Tables.Count > 0)
                            {
                                string scheckFiles = string.Empty;
                                // Extensions are written as a quoted SQL list because
                                // GetDocumentList pastes FILE_TYPE straight into an IN clause. An
                                // application outside these five leaves the list empty.
                                if (eApp_name == CEnumerator.Application_Name.Autocad)
                                    scheckFiles = "'.DWG'";
                                else if (eApp_name == CEnumerator.Application_Name.MSWord)
                                    scheckFiles = "'.DOC' ,'.DOCX'";
                                else if (eApp_name == CEnumerator.Application_Name.MSExcel)
                                    scheckFiles = "'.XLS' ,'.XLSX'";    
                                else if (eApp_name == CEnumerator.Application_Name.MicroStation)
                                    scheckFiles = "'.DGN'";
                                else if (eApp_name == CEnumerator.Application_Name.Revit)
                                   scheckFiles = "'.RVT','.RFA'";

                                DataRow odr = oDs.Tables[0].NewRow();
                                // Attachment and comment modes keep FILE_TYPE null, so every
                                // document of the level is listed whatever its type.
                                if (eOper_Mode == CEnumerator.OperationMode.AddAsAttachment || eOper_Mode == CEnumerator.OperationMode.AddAsComment)
                                {
                                    odr["FILE_TYPE"] = System.DBNull.Value;
                                }
                                else
                                {
                                    odr["FILE_TYPE"] = scheckFiles;

                                }
                                // DataTable column lookup falls back to a case-insensitive match,
                                // so GENO_KEy reaches the GENO_KEY column of the DOC_INFO layout.
                                odr["GENO_KEy"] = iGenoKey;
                                oDs.Tables[0].Rows.Add(odr);
                                oDs.AcceptChanges();
                                // oDs is passed by reference and replaced with the query result,
                                // so the loop below reads documents, not the filter row.
                                if (GetDocumentList(ref oDs, ref rlError) == 1)
                                {
                                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                                    {
                                        foreach (DataRow dr1 in oDs.Tables[0].Rows)
                                        {
                                            dr = oDtFiles.NewRow();
                                            // The document number is shown as the name. IDOC_ID,
                                            // FILE_ID and INT_REV_NO are converted through
                                            // strings, so a NULL in any of them throws, and the
                                            // catch returns -1 with the message.
                                            dr["FILE_NAME"] = dr1["DOC_NO"].ToString();
                                            dr["FROM_WRENCH"] = 1;//WRENCH
                                            dr["IDOC_ID"] = Convert.ToInt32(dr1["IDOC_ID"].ToString());
                                            dr["FILE_ID"] = Convert.ToInt32(dr1["FILE_ID"].ToString());
                                            dr["ORIGINAL_F_NAME"] = dr1["ORIGINAL_F_NAME"].ToString();
                                            dr["INT_REV_NO"] = Convert.ToInt32(dr1["INT_REV_NO"].ToString());
                                            dr["DOC_DESCRIPTION"] = dr1["DOC_DESCRIPTION"].ToString();
                                            dr["ORDER_NO"] = dr1["ORDER_NO"].ToString();
                                            dr["COUT_BY"] = dr1["COUT_BY"].ToString();
                                            oDtFiles.Rows.Add(dr);
                                            oDtFiles.AcceptChanges();
                                        }
                                    }
                                    else
                                    {
                                        // An empty level gets one placeholder row whose IDOC_ID
                                        // and FILE_ID are 0. GetXrefsIfExists skips such a row,
                                        // and double-click selection rejects it.
                                        dr = oDtFiles.NewRow();
                                        dr["FILE_NAME"] = "Ther are no files found in this folder";
                                        dr["FROM_WRENCH"] = 1;//WRENCH
                                        dr["IDOC_ID"] = 0;
                                        dr["FILE_ID"] = 0;
                                        dr["INT_REV_NO"] = 0;
                                        dr["ORIGINAL_F_NAME"] = "";
                                        oDtFiles.Rows.Add(dr);
                                        oDtFiles.AcceptChanges();
                                    }

                                    // Column settings are reapplied after every rebind. Each
                                    // listing sets TASK_NAME's GroupIndex, because only the task
                                    // workspace groups by it and the grouping would otherwise
                                    // carry over to the next listing.
                                    grdFiles.DataSource = oDtFiles.DefaultView;
                                    gridView1.Columns["FILE_NAME"].Caption = "Document Number";
                                    gridView1.Columns["FILE_NAME"].BestFit();
                                    gridView1.Columns["FILE_NAME"].OptionsColumn.AllowFocus = false;
                                    gridView1.Columns["FILE_NAME"].Width = 250;
                                    gridView1.Columns["FROM_WRENCH"].VisibleIndex = -1;
                                    gridView1.Columns["IDOC_ID"].VisibleIndex = -1;
                                    gridView1.Columns["FILE_ID"].VisibleIndex = -1;
                                    gridView1.Columns["INT_REV_NO"].VisibleIndex = -1;
                                    gridView1.Columns["ORIGINAL_F_NAME"].VisibleIndex = -1;
                                    gridView1.Columns["ORIGINAL_F_NAME"].OptionsColumn.AllowMove = false;

                                    gridView1.Columns["DOC_DESCRIPTION"].VisibleIndex =1;
                                    gridView1.Columns["DOC_DESCRIPTION"].Caption = "Document Description";
                                    gridView1.Columns["DOC_DESCRIPTION"].BestFit();

                                    gridView1.Columns["ORDER_NO"].VisibleIndex = 2;
                                    gridView1.Columns["ORDER_NO"].Caption = "Project ID";
                                    gridView1.Columns["ORDER_NO"].BestFit();

                                    gridView1.Columns["COUT_BY"].VisibleIndex = 3;
                                    gridView1.Columns["COUT_BY"].Caption = "Checked out by";
                                    gridView1.Columns["COUT_BY"].BestFit();

                                    gridView1.Columns["REV_NO_VALUE"].VisibleIndex = -1;
                                    gridView1.Columns["REQUEST"].VisibleIndex = -1;
                                    gridView1.Columns["SENT_DATE"].VisibleIndex = -1;
                                    gridView1.Columns["SENT_BY"].VisibleIndex = -1;
                                    gridView1.Columns["TASK_NAME"].VisibleIndex = -1;
                                    gridView1.Columns["LINK_TYPE"].VisibleIndex = -1;
                                    gridView1.Columns["TASK_NAME"].GroupIndex = -1;

                                    iRetVal = 1;
                                }
                            }
                        }
                    }

                }
                else if (iFromWrench == 2) //DOCUMENT WORK SPACE
                {
                    // Workspace rows are fetched in full and then filtered on the client with
                    // DataTable.Select in the same quoted list form, for example FILE_TYPE
                    // IN('.XLS' ,'.XLSX').
                    oDtFiles.Clear();
                    string scheckFiles = string.Empty;
                    if (eApp_name == CEnumerator.Application_Name.Autocad)
                        scheckFiles = "'.DWG'";
                    else if (eApp_name == CEnumerator.Application_Name.MSWord)
                        scheckFiles = "'.DOC' , '.DOCX'";
                    else if (eApp_name == CEnumerator.Application_Name.MSExcel)
                        scheckFiles = "'.XLS' ,'.XLSX'";
                    else if (eApp_name == CEnumerator.Application_Name.MicroStation)
                        scheckFiles = "'.DGN'";
                    else if (eApp_name == CEnumerator.Application_Name.Revit)
                        scheckFiles = "'.RVT','.RFA'";
                    // When rows come back but none pass the type filter, the grid ends up empty;
                    // the placeholder row appears only when the query returns no rows at all.
                    if (GetDocumentWorkSpaceData(ref oDs, ref rlError) == 1)
                    {
                        if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        {
                            //Filter files for the current application
                            foreach (DataRow dr1 in oDs.Tables[0].Select("FILE_TYPE IN(" + scheckFiles + ")"))
                            {
                                dr = oDtFiles.NewRow();
                                dr["COUT_BY"] = dr1["COUT_BY"].ToString();
                                dr["FILE_NAME"] = dr1["DOC_NO"].ToString();
                                dr["FROM_WRENCH"] = 1;//WRENCH
                                dr["IDOC_ID"] = Convert.ToInt32(dr1["IDOC_ID"].ToString());
                                dr["FILE_ID"] = Convert.ToInt32(dr1["FILE_ID"].ToString());
                                dr["ORIGINAL_F_NAME"] = dr1["ORIGINAL_F_NAME"].ToString();
                                dr["INT_REV_NO"] = Convert.ToInt32(dr1["INT_REV_NO"].ToString());
                                dr["DOC_DESCRIPTION"] = dr1["DOC_DESCRIPTION"].ToString();
                                dr["REV_NO_VALUE"] = dr1["REV_NO_VALUE"].ToString();
                                dr["REQUEST"] = dr1["REQUEST"].ToString();
                                dr["SENT_DATE"] = dr1["SENT_DATE"].ToString();
                                dr["SENT_BY"] = dr1["SENT_BY"].ToString();
                                dr["ORDER_NO"] = dr1["ORDER_NO"].ToString();
                                oDtFiles.Rows.Add(dr);
                                oDtFiles.AcceptChanges();
                            }
                        }
                        else
                        {
                            dr = oDtFiles.NewRow();
                            dr["FILE_NAME"] = "Ther are no files found in this folder";
                            dr["FROM_WRENCH"] = 1;//WRENCH
                            dr["IDOC_ID"] = 0;
                            dr["FILE_ID"] = 0;
                            dr["INT_REV_NO"] = 0;
                            dr["ORIGINAL_F_NAME"] = "";
                            oDtFiles.Rows.Add(dr);
                            oDtFiles.AcceptChanges();
                        }

                        // The document workspace shows checkout user, description, user revision,
                        // purpose, received date, sender and project, in that order after the
                        // document number.
                        grdFiles.DataSource = oDtFiles.DefaultView;
                        gridView1.Columns["FILE_NAME"].Caption = "Document Number";
                        gridView1.Columns["FROM_WRENCH"].VisibleIndex = -1;
                        gridView1.Columns["IDOC_ID"].VisibleIndex = -1;
                        gridView1.Columns["FILE_ID"].VisibleIndex = -1;
                        gridView1.Columns["INT_REV_NO"].VisibleIndex = -1;
                        gridView1.Columns["ORIGINAL_F_NAME"].VisibleIndex = -1;
                        gridView1.Columns["ORIGINAL_F_NAME"].OptionsColumn.AllowMove = false;
                        gridView1.Columns["TASK_NAME"].VisibleIndex = -1;
                        gridView1.Columns["LINK_TYPE"].VisibleIndex = -1;

                        gridView1.Columns["COUT_BY"].VisibleIndex =1;
                        gridView1.Columns["COUT_BY"].Caption = "Checked out by";
                        gridView1.Columns["COUT_BY"].BestFit();

                        gridView1.Columns["DOC_DESCRIPTION"].VisibleIndex = 2;
                        gridView1.Columns["DOC_DESCRIPTION"].Caption = "Document Description";
                        gridView1.Columns["DOC_DESCRIPTION"].BestFit();

                        gridView1.Columns["REV_NO_VALUE"].VisibleIndex = 3;
                        gridView1.Columns["REV_NO_VALUE"].Caption = "User Revision Number";
                        gridView1.Columns["REV_NO_VALUE"].BestFit();

                        gridView1.Columns["REQUEST"].VisibleIndex = 4;
                        gridView1.Columns["REQUEST"].Caption = "Purpose";
                        gridView1.Columns["REQUEST"].BestFit();

                        gridView1.Columns["SENT_DATE"].VisibleIndex = 5;
                        gridView1.Columns["SENT_DATE"].Caption = "Reveived On";
                        gridView1.Columns["SENT_DATE"].BestFit();

                        gridView1.Columns["SENT_BY"].VisibleIndex =6;
                        gridView1.Columns["SENT_BY"].Caption = "Sent By";
                        gridView1.Columns["SENT_BY"].BestFit();

                        gridView1.Columns["ORDER_NO"].VisibleIndex = 7;
                        gridView1.Columns["ORDER_NO"].Caption = "Project ID";
                        gridView1.Columns["ORDER_NO"].BestFit();

                        gridView1.Columns["TASK_NAME"].GroupIndex = -1;
                        iRetVal = 1;
                    }
                }
                else if (iFromWrench == 3) //TASK WORK SPACE
                {
                    oDtFiles.Clear();
                    string scheckFiles = string.Empty;
                    if (eApp_name == CEnumerator.Application_Name.Autocad)
                        scheckFiles = "'.DWG'";
                    else if (eApp_name == CEnumerator.Application_Name.MSWord)
                        scheckFiles = "'.DOC' , '.DOCX'";
                    else if (eApp_name == CEnumerator.Application_Name.MSExcel)
                        scheckFiles = "'.XLS' ,'.XLSX'";
                    else if (eApp_name == CEnumerator.Application_Name.MicroStation)
                        scheckFiles = "'.DGN'";
                    else if (eApp_name == CEnumerator.Application_Name.Revit)
                        scheckFiles = "'.RVT','.RFA'";
                    // Same pattern as the document workspace. The rows come from tasks routed to
                    // the user and add TASK_NAME and LINK_TYPE but no checkout user.
                    if (GetTaskWorkSpaceDocuments(ref oDs, ref rlError) == 1)
                    {
                        if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        {
                            //Filter files for the current application
                            foreach (DataRow oDr1 in oDs.Tables[0].Select("FILE_TYPE IN(" + scheckFiles + ")"))
                            {
                                dr = oDtFiles.NewRow();
                                dr["FILE_NAME"] = oDr1["DOC_NO"].ToString();
                                dr["FROM_WRENCH"] = 1;//WRENCH
                                dr["IDOC_ID"] = Convert.ToInt32(oDr1["IDOC_ID"].ToString());
                                dr["FILE_ID"] = Convert.ToInt32(oDr1["FILE_ID"].ToString());
                                dr["ORIGINAL_F_NAME"] = oDr1["ORIGINAL_F_NAME"].ToString();
                                dr["INT_REV_NO"] = Convert.ToInt32(oDr1["INT_REV_NO"].ToString());
                                dr["DOC_DESCRIPTION"] = oDr1["DOC_DESCRIPTION"].ToString();
                                dr["REV_NO_VALUE"] = oDr1["REV_NO_VALUE"].ToString();
                                dr["REQUEST"] = oDr1["REQUEST"].ToString();
                                dr["SENT_DATE"] = oDr1["SENT_DATE"].ToString();
                                dr["SENT_BY"] = oDr1["SENT_BY"].ToString();
                                dr["ORDER_NO"] = oDr1["ORDER_NO"].ToString();
                                dr["TASK_NAME"] = oDr1["TASK_NAME"].ToString();
                                dr["LINK_TYPE"] = oDr1["LINK_TYPE"].ToString();

                                oDtFiles.Rows.Add(dr);
                                oDtFiles.AcceptChanges();
                            }
                        }
                        else
                        {
                            dr = oDtFiles.NewRow();
                            dr["FILE_NAME"] = "Ther are no files found in this folder";
                            dr["FROM_WRENCH"] = 1;//WRENCH
                            dr["IDOC_ID"] = 0;
                            dr["FILE_ID"] = 0;
                            dr["INT_REV_NO"] = 0;
                            dr["ORIGINAL_F_NAME"] = "";
                            oDtFiles.Rows.Add(dr);
                            oDtFiles.AcceptChanges();
                        }
                        grdFiles.DataSource = oDtFiles.DefaultView;
                            gridView1.Columns["FILE_NAME"].Caption = "Document Number";
                            gridView1.Columns["FROM_WRENCH"].VisibleIndex = -1;
                            gridView1.Columns["IDOC_ID"].VisibleIndex = -1;
                            gridView1.Columns["FILE_ID"].VisibleIndex = -1;
                            gridView1.Columns["INT_REV_NO"].VisibleIndex = -1;
                            gridView1.Columns["ORIGINAL_F_NAME"].VisibleIndex = -1;
                            gridView1.Columns["ORIGINAL_F_NAME"].OptionsColumn.AllowMove = false;

                            gridView1.Columns["TASK_NAME"].VisibleIndex = 1;
                            gridView1.Columns["TASK_NAME"].Caption = "Task Name";
                            gridView1.Columns["TASK_NAME"].BestFit();

                            gridView1.Columns["LINK_TYPE"].VisibleIndex = 3;
                            gridView1.Columns["LINK_TYPE"].Caption = "Link Type";
                            gridView1.Columns["LINK_TYPE"].BestFit();

                            gridView1.Columns["DOC_DESCRIPTION"].VisibleIndex = 2;
                            gridView1.Columns["DOC_DESCRIPTION"].Caption = "Document Description";
                            gridView1.Columns["DOC_DESCRIPTION"].BestFit();

                            gridView1.Columns["REV_NO_VALUE"].VisibleIndex = 4;
                            gridView1.Columns["REV_NO_VALUE"].Caption = "User Revision Number";
                            gridView1.Columns["REV_NO_VALUE"].BestFit();

                            gridView1.Columns["REQUEST"].VisibleIndex = 3;
                            gridView1.Columns["REQUEST"].Caption = "Purpose";
                            gridView1.Columns["REQUEST"].BestFit();

                            gridView1.Columns["SENT_DATE"].VisibleIndex = 5;
                            gridView1.Columns["SENT_DATE"].Caption = "Reveived On";
                            gridView1.Columns["SENT_DATE"].BestFit();

                            gridView1.Columns["SENT_BY"].VisibleIndex = 6;
                            gridView1.Columns["SENT_BY"].Caption = "Sent By";
                            gridView1.Columns["SENT_BY"].BestFit();

                            gridView1.Columns["ORDER_NO"].VisibleIndex = 7;
                            gridView1.Columns["ORDER_NO"].Caption = "Project ID";
                            gridView1.Columns["ORDER_NO"].BestFit();
                        gridView1.Columns["COUT_BY"].VisibleIndex = -1;
                            // The task workspace is the only listing grouped by TASK_NAME, so
                            // documents appear under their task's group row.
                            gridView1.Columns["TASK_NAME"].GroupIndex =0;

                            iRetVal = 1;
                    }
                }
                else
                {
                    // Reached for local nodes that already have children; only the folder's files
                    // are relisted.
                    if (AddFiles(sDirectory, iGenoKey) == -1)
                        return iRetVal;
                    iRetVal = 1;
                }
            }
            catch (Exception exp)
            {
                rlError.Add(exp.Message);
            }
            return iRetVal;
        }

        /// <summary>
        /// Function to add the the files in the directory.
        /// </summary>
        /// <param name="sFolder"></param>
        /// <param name="iGenoKey"></param>
        /// <returns></returns>
        private int AddFiles(string sFolder, int iGenoKey)
        {
            // Lists the visible files of a local folder whose upper-cased extension occurs as text
            // inside the application's extension string. For example, .DOCX passes because the
            // string .DOC , .DOCX contains it. Rows keep the full path in ORIGINAL_F_NAME and use
            // FROM_WRENCH 0. Any exception, such as an unreadable folder, is swallowed and leaves
            // -1.
            int iRetVal = -1;
            DataRow dr;
            string scheckFiles = string.Empty;
            try
            {
                oDtFiles.Clear();
                if (eApp_name == CEnumerator.Application_Name.Autocad)
                    scheckFiles = ".DWG";
                else if (eApp_name == CEnumerator.Application_Name.MSWord)
                    scheckFiles = ".DOC , .DOCX";
                else if (eApp_name == CEnumerator.Application_Name.MSExcel)
                    scheckFiles = "'.XLS' ,'.XLSX'";
                else if (eApp_name == CEnumerator.Application_Name.MicroStation)
                    scheckFiles = "'.DGN'";
                else if (eApp_name == CEnumerator.Application_Name.Revit)
                    scheckFiles = "'.RVT'";

                string[] oFiles = Directory.GetFiles(sFolder);
                // An empty folder gets a placeholder row; a folder whose files all fail the filter
                // gets no rows.
                if (oFiles.Length == 0)
                {
                    dr = oDtFiles.NewRow();
                    dr["FILE_NAME"] = "Ther are no files found in this folder";
                    dr["FROM_WRENCH"] = 0;
                    dr["IDOC_ID"] = 0;
                    dr["FILE_ID"] = 0;
                    oDtFiles.Rows.Add(dr);
                    oDtFiles.AcceptChanges();
                }
                for (int i = 0; i < oFiles.Length; i++)
                {
                    FileInfo oFileInfo = new FileInfo(oFiles[i]);
                    if (!oFileInfo.Attributes.ToString().ToUpper().Contains("HIDDEN") && scheckFiles.Contains(oFileInfo.Extension.ToUpper()))
                    {
                        dr = oDtFiles.NewRow();
                        // Only the file name is shown. The full path stays in the hidden
                        // ORIGINAL_F_NAME column, where OpenInNativeApllication reads it.
                        dr["FILE_NAME"] = Path.GetFileName(oFiles[i]);
                        dr["ORIGINAL_F_NAME"] = oFiles[i];
                        dr["FROM_WRENCH"] = 0;
                        dr["IDOC_ID"] = 0;
                        dr["FILE_ID"] = 0;
                        oDtFiles.Rows.Add(dr);
                        oDtFiles.AcceptChanges();
                    }
                }

                grdFiles.DataSource = oDtFiles.DefaultView;
                gridView1.Columns["FILE_NAME"].Caption = "Select a file from below to Open";
                gridView1.Columns["FILE_NAME"].Width = 350;
                gridView1.Columns["FILE_NAME"].OptionsColumn.AllowFocus = false;

                gridView1.Columns["FROM_WRENCH"].VisibleIndex = -1;
                gridView1.Columns["IDOC_ID"].VisibleIndex = -1;
                gridView1.Columns["FILE_ID"].VisibleIndex = -1;
                gridView1.Columns["INT_REV_NO"].VisibleIndex = -1;
                gridView1.Columns["ORIGINAL_F_NAME"].VisibleIndex = -1;
                gridView1.Columns["ORIGINAL_F_NAME"].OptionsColumn.AllowMove = false;

                gridView1.Columns["DOC_DESCRIPTION"].VisibleIndex = -1;
                gridView1.Columns["DOC_DESCRIPTION"].Caption = "Document Description";
                gridView1.Columns["DOC_DESCRIPTION"].BestFit();
                gridView1.Columns["REV_NO_VALUE"].VisibleIndex = -1;
                gridView1.Columns["REQUEST"].VisibleIndex = -1;
                gridView1.Columns["SENT_DATE"].VisibleIndex = -1;
                gridView1.Columns["SENT_BY"].VisibleIndex = -1;
                gridView1.Columns["ORDER_NO"].VisibleIndex = -1;
                gridView1.Columns["TASK_NAME"].VisibleIndex = -1;
                gridView1.Columns["LINK_TYPE"].VisibleIndex = -1;
                gridView1.Columns["TASK_NAME"].GroupIndex = -1;
                iRetVal = 1;
            }
            catch (Exception)
            {
            }
            return iRetVal;
        }
        #endregion
        private void xtlDirectories_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Any click on the tree, including one on the node already selected, relists that
                // node. Exceptions are swallowed here; the callee shows its own messages.
                ExpandonSelection();
            }
            catch (Exception)
            {
            }
        }
        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Handles both modes. Select copies every selected row into a new table cloned from
            // the grid source and closes. Open first insists on a target path for repository rows,
            // then sets cAutoCAD.ForViewFlag around the open and closes the form. Exceptions are
            // swallowed.
            int[] ihandles =((GridView)grdFiles.FocusedView).GetSelectedRows();
            try
            {
                if (eBtn_Option == CEnumerator.ButtonOption.Select)
                {
                    if (((GridView)grdFiles.FocusedView).SelectedRowsCount == 0)
                    {
                        MessageBox.Show("Please Select a Document", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        DataTable oDt = new DataTable();
                        // ToTable().Clone() copies only the schema, so ImportRow below adds each
                        // selected row with its hidden id columns intact.
                        oDt = ((DataView)grdFiles.DataSource).ToTable().Clone();
                        oDsDoc_Details.Tables.Add(oDt);
                        for (int i = 0; i < ihandles.Length; i++)
                            oDsDoc_Details.Tables[0].ImportRow(((GridView)grdFiles.FocusedView).GetDataRow(ihandles[i]));

                        this.Close();
                    }
                }
                else if (eBtn_Option == CEnumerator.ButtonOption.Open)
                {
                    // The flag is true while OpenInNativeApllication runs and is set back to false
                    // once it returns.
                    cAutoCAD.ForViewFlag = true;
                    if (Convert.ToInt32(((GridView)grdFiles.FocusedView).GetDataRow(ihandles[0])["FROM_WRENCH"].ToString()) == 1)
                    {
                        if (txtTargetPath.Text.Length == 0)
                        {
                            MessageBox.Show("Enter the TargetPath To Copy", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    OpenInNativeApllication();
                    cAutoCAD.ForViewFlag = false;
                    this.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void OpenInNativeApllication()
        {
            // Opens only when exactly one row is selected. Local rows (FROM_WRENCH 0) just publish
            // the full disk path in sFile_Name with document id 0 for the caller to use.
            // Repository rows go through GetXrefsIfExists, which copies and launches the file
            // itself.
            int iFromWrench = -1;
            int iFileId = 0;
            List<string> osMsg = null;
            try
            {
                if (grdFiles.DataSource == null)
                    return;
                if (!(gridView1.RowCount > 0))
                    return;
                {
                    if (gridView1.SelectedRowsCount == 1)
                    {
                        int[] ihandles = ((GridView)grdFiles.FocusedView).GetSelectedRows();
                        if(ihandles.Length !=0) 
                        {
                        iFromWrench = Convert.ToInt32(((GridView)grdFiles.FocusedView).GetDataRow(ihandles[0])["FROM_WRENCH"].ToString());
                        iFileId = Convert.ToInt32(((GridView)grdFiles.FocusedView).GetDataRow(ihandles[0])["FILE_ID"].ToString());
                        if (iFromWrench == 0)       //locally
                        {
                                if (txtTargetPath.Text.LastIndexOf("\\") != (txtTargetPath.Text.Length - 1))
                                    sFile_Name = ((GridView)grdFiles.FocusedView).GetDataRow(ihandles[0])["ORIGINAL_F_NAME"].ToString();
                                else
                                    sFile_Name = ((GridView)grdFiles.FocusedView).GetDataRow(ihandles[0])["ORIGINAL_F_NAME"].ToString();

                            iDocument_ID = 0;
                            
                            string sFilePath = ((GridView)grdFiles.FocusedView).GetDataRow(ihandles[0])["ORIGINAL_F_NAME"].ToString();

                        }
                        else if (iFromWrench == 1)  //from wrench
                        {
                            GetXrefsIfExists();
                        }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void GetXrefsIfExists()
        {
            // Handles a repository document end to end. It reads the ids from the first selected
            // row, creates the target folder if needed, checks check-out permission and builds
            // sFile_Name in the target folder. It then runs ViewDocument for linked files and copy
            // rights, copies the main file, clears linked-file paths when asked, and starts the
            // file. Any exception is shown in a message box.
            int iDocId = 0;
            int iFileId = 0;
            int iDefaultVersion = 0;
            bool bHasAccess = false;
            int iCheckIfCameFromAttach = 0;
            int iStatus = -1;
            string sErr = string.Empty;
            string sDowloadFilesCopyTo = string.Empty;
            List<string> osMsgList = new List<string>();
            string sLocalFileName = string.Empty;
            DataSet odsDataSetUserDetails = new DataSet();
            DataSet odsXrefFiles = new DataSet();
            DataSet ods = new DataSet();
            DataSet odsError = new DataSet();
            DataSet odsPhysicalFiles = new DataSet();
            DataSet odsAutocadInfo = new DataSet();
            DataSet odsErrors = new DataSet();
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
            Document.DocumentTools AuthorisationTool = new Document.DocumentTools(ref oTools);
            CSecurity oSecurity = new CSecurity(ref oTools);


            try
            {
                int[] iHandles = ((GridView)grdFiles.FocusedView).GetSelectedRows();
                if(iHandles.Length != 0) 
                {
                string wrenchTargetPath = txtTargetPath.Text;

                // TryParse leaves 0 for empty values such as the placeholder row's, and the iDocId
                // > 0 && iFileId > 0 test below then skips everything after the folder step.
                int.TryParse(((GridView)grdFiles.FocusedView).GetDataRow(iHandles[0])["IDOC_ID"].ToString(), out iDocId);
                int.TryParse(((GridView)grdFiles.FocusedView).GetDataRow(iHandles[0])["FILE_ID"].ToString(), out iFileId);
                int.TryParse(((GridView)grdFiles.FocusedView).GetDataRow(iHandles[0])["INT_REV_NO"].ToString(), out iDefaultVersion);
                if (txtTargetPath.Text.Length == 0)
                {
                    throw new Exception("Enter the TargetPath To Copy");
                }
                    if (!Directory.Exists(txtTargetPath.Text))
                    {
                        // The folder is created before the id test, so even a skipped row leaves
                        // it in place.
                        Directory.CreateDirectory(txtTargetPath.Text);
                    }

                    if (iDocId > 0 && iFileId > 0)
                {
                    //CheckingSecurity
                    bHasAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, iDocId, oTools.LoginName, CSecurity.SecurityAccess.eCheckOutFile, ref sErr);
                    if (!bHasAccess)
                    {
                        throw new Exception(sErr);
                    }
                    // Example: target D:\Out and original name A-101.dwg give D:\Out\A-101.dwg,
                    // while a target already ending in a backslash is joined without adding
                    // another. ViewDocument places linked files in this file's folder, so this
                    // must be set before that call.
                    if (txtTargetPath.Text.LastIndexOf("\\") != (txtTargetPath.Text.Length - 1))
                        sFile_Name = txtTargetPath.Text + "\\" + ((GridView)grdFiles.FocusedView).GetDataRow(iHandles[0])["ORIGINAL_F_NAME"].ToString();
                    else
                        sFile_Name = txtTargetPath.Text + ((GridView)grdFiles.FocusedView).GetDataRow(iHandles[0])["ORIGINAL_F_NAME"].ToString();
                    iDocument_ID = iDocId;
                    bool bShowMessage = false;
                    string sPublishMsg = string.Empty;

                    // Status -1 means an error or an obsolete document, and 0 means permission was
                    // refused for some documents, with their details in ods. In both cases
                    // sFile_Name is emptied and nothing is copied.
                    iStatus = ViewDocument(-1, -1, iDocId, ref ods, ref sErr);
                    if (iStatus == -1)
                    {
                        iDocId = -1;
                        sFile_Name = string.Empty;
                        if (sErr != string.Empty)
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (iStatus == 0)
                    {
                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                        {
                            if (MessageBox.Show("Failed to view document, Do you want to see the details?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                            {
                                frmHelpGrid objFrmDialog = new frmHelpGrid("The following documents does not have rights please contact Administrator ", ods, "IDOC_ID");
                                objFrmDialog.ShowDialog();
                            }

                        }
                        iDocId = -1;
                        sFile_Name = string.Empty;
                        return;
                    }
                    // The main file is copied only after ViewDocument succeeded; a result below 1
                    // throws the returned message.
                    if (oFileManager.Copy(iFileId, sFile_Name, ref sPublishMsg, 0) < 1)
                        throw new Exception(sPublishMsg);

                    // iResetxref is 2 only when ViewDocument found linked files and computed their
                    // path list successfully.
                    if (iResetxref == 2)
                    {
                        if (oDocTools.ClearXrefPath(sFile_Name, iDocId) < 1)
                        {
                            throw new Exception("Failed to reset the path");
                        }
                    }
                    // The file is started only if it exists on disk. Process.Start with a path
                    // opens it with the program registered for its extension.
                    if (iStatus > 0)
                    {
                        if (!string.IsNullOrWhiteSpace(sFile_Name))
                        {
                            if (File.Exists(sFile_Name))
                                Process.Start(sFile_Name);
                        }
                    }
                }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            finally
            {
                System.GC.Collect();
            }
        }
        //To view autocad files & subfiles
        private int ViewDocument(int iVerNo, int iRevNo, int iDocID, ref DataSet oDsErr, ref string rsErr)
        {
            // Returns -1 on an error, an obsolete document or a refused main-document copy right.
            // Returns 0 when some linked documents fail check-out or copy permission, listed in
            // oDsErr. Otherwise it returns a positive status after downloading the linked files
            // next to sFile_Name. With no linked files, the result is the status of the DOC_INFO
            // query after the main copy check.
            try
            {
                string[] sSqlString = new string[1];
                DataSet oResults = new DataSet();
                DataSet oDsLinkedDocs = new DataSet();
                DataSet odsXrefFiles = new DataSet();
                DataSet odsExternalLinks = new DataSet();
                DataSet odsXrefFilesCopy = null;
                DataSet odsError = new DataSet();
                bool bHasAccess = false;
                int iStatusvalue = 0;
                int iDocStatus = 0;
                int iCurSelectedversionNo = 0;
                int iRetVal = -1;
                string sPath = string.Empty;
                string sFilePath = string.Empty;
                Utilities.DocumentTools DocTools = new Utilities.DocumentTools(ref oTools);
                WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);


                // Only the -1/-1 call shape builds a query; it reads the current revision, version
                // and status of the document.
                if (iVerNo == -1 && iRevNo == -1)
                {
                    sSqlString[0] = "*,Select INT_REV_NO,VERSION_NO,DOC_STATUS from DOC_INFO where IDOC_ID=" + iDocID;
                }
                if (sSqlString != null)
                {
                    iRetVal = oTools.GetData(oTools.Native, sSqlString, ref oResults, ref rsErr);
                }

                if (iRetVal == 1 && oResults != null && oResults.Tables.Count > 0 && oResults.Tables[0].Rows.Count > 0)
                {
                    Int32.TryParse(oResults.Tables[0].Rows[0]["DOC_STATUS"].ToString(), out iDocStatus);
                    // DOC_STATUS 4 is refused with the obsolete-document message and returns -1.
                    if (iDocStatus == 4)
                    {
                        MessageBox.Show("You are trying to View an obsolete document.", oTools.ApplicationName,
                                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return -1;
                    }

                }
                // Linked files go into the folder of sFile_Name, which GetXrefsIfExists set before
                // the call. For example, D:\Out\A-101.dwg gives D:\Out, which becomes D:\Out\ once
                // the trailing backslash is added.
                string strPhysicalFilePath = Path.GetDirectoryName(sFile_Name);
                if (!strPhysicalFilePath[strPhysicalFilePath.Length - 1].ToString().Equals("\\"))
                {
                    sFilePath = strPhysicalFilePath + "\\";
                }
                else
                {

                    sFilePath = strPhysicalFilePath;
                }

               // To get xref files (in case of Autocad or MicroStation)
                int iStatusToGetExtDocs = -1;
                // Fetches linked files, external links and linked documents for the document. A
                // result below 1 throws, and the catch shows the message and returns -1.
                iStatusToGetExtDocs = DocTools.Get_Published_ExternalLinks(iDocID, iRevNo, iVerNo, ref odsXrefFiles, ref odsExternalLinks, ref oDsLinkedDocs, ref rsErr);
                if (iStatusToGetExtDocs < 1)
                {
                    iRetVal = -1;
                    throw new Exception("Retrieval of externally linked document(s) is failed. " + rsErr);
                }
                if (odsXrefFiles != null && odsXrefFiles.Tables != null && odsXrefFiles.Tables.Count > 0 && odsXrefFiles.Tables[0] != null && odsXrefFiles.Tables[0].Rows != null && odsXrefFiles.Tables[0].Rows.Count > 0)
                {

                    if (oSecurity == null)
                        oSecurity = new CSecurity(ref oTools);
                    bHasAccess = false;

                    oResults = new DataSet();
                    // Clone gives an empty table with the same columns, which RemoveDuplicateRows
                    // fills with one row per IDOC_ID before the security check.
                    oResults = odsXrefFiles.Clone();  // To store copy of results(Doc Details)
                    // To remove the duplicate rows
                    RemoveDuplicateRows(odsXrefFiles, ref oResults);


                    // Added to avoid exception
                    if (oResults.Tables[0].Columns.Contains("IDOC_ID"))
                    {
                        // IDOC_ID is renamed to OBJECT_ID only for the dataset security check and
                        // renamed back right after, because the permission filter and
                        // GenerateErrorMessage below read IDOC_ID.
                        oResults.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                        oResults.AcceptChanges();
                    }

                    // Check-out permission across all linked documents. Afterwards, rows whose
                    // OBJECT_PERMISSION is not 1 are the refused ones.
                    bHasAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, ref oResults, oTools.LoginName, CSecurity.SecurityAccess.eCheckOutFile);

                    if (oResults.Tables[0].Columns.Contains("OBJECT_ID"))
                    {
                        oResults.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                        oResults.AcceptChanges();
                    }

                    iRetVal = 1;
                    if (!bHasAccess)
                    {
                        iRetVal = 0;
                        // A refusal returns 0 with the refused rows listed in oDsErr, and nothing
                        // is downloaded.
                        DataRow[] Rows = oResults.Tables[0].Select("OBJECT_PERMISSION <> 1");
                        if (Rows != null && Rows.Length != 0)
                        {
                            GenerateErrorMessage(Rows, ref oDsErr);
                            oDsErr.AcceptChanges();
                        }

                        return iRetVal;
                        
                    }
                    else
                    {
                        // Added to Implement New Copyright Feature

                        if (!CanByPassCopyRight(iDocID, oTools.LoginName, ref rsErr))
                        {
                            if (oSecurity == null)
                                oSecurity = new CSecurity(ref oTools);
                            bHasAccess = false;

                            oResults = new DataSet();
                            oResults = odsXrefFiles.Clone();  // To store copy of results(Doc Details)
                            // To remove the duplicate rows
                            RemoveDuplicateRows(odsXrefFiles, ref oResults);


                            // Added to avoid exception
                            if (oResults.Tables[0].Columns.Contains("IDOC_ID"))
                            {
                                oResults.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                                oResults.AcceptChanges();
                            }
                            bHasAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, ref oResults, oTools.LoginName, CSecurity.SecurityAccess.eCopy);

                            if (oResults.Tables[0].Columns.Contains("OBJECT_ID"))
                            {
                                oResults.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                oResults.AcceptChanges();
                            }

                            iRetVal = 1;
                            if (!bHasAccess)
                            {
                                iRetVal = 0;
                                DataRow[] Rows = oResults.Tables[0].Select("OBJECT_PERMISSION <> 1");
                                if (Rows != null && Rows.Length != 0)
                                {
                                    GenerateErrorMessage(Rows, ref odsError);
                                }

                                odsError.AcceptChanges();
                                if (odsError != null && odsError.Tables.Count > 0 && odsError.Tables[0].Rows.Count > 0 && odsError.Tables[0].Columns.Contains("IDOC_ID"))
                                {
                                    int iBypassDocument = 0;
                                    foreach (DataRow oDr in odsError.Tables[0].Rows)
                                    {
                                        int.TryParse(oDr["IDOC_ID"].ToString(), out iBypassDocument);
                                        if (iBypassDocument > 0)
                                        {
                                            if (CanByPassCopyRight(iBypassDocument, oTools.LoginName, ref rsErr))
                                            {
                                                oDr.Delete();
                                            }
                                        }
                                    }
                                    odsError.AcceptChanges();
                                    if (odsError.Tables[0].Rows.Count > 0)
                                    {
                                        rsErr = "Cannot view the document. You need copy permission on the document to view it in native application";
                                        oDsErr = odsError;
                                        return iRetVal;
                                    }
                                }
                                rsErr = string.Empty;
                            }

                            rsErr = string.Empty;
                        }
                        else
                        {

                            // To bypass copyright permission
                            if (oSecurity == null)
                                oSecurity = new CSecurity(ref oTools);
                            bHasAccess = false;

                            oResults = new DataSet();
                            oResults = odsXrefFiles.Clone();  // To store copy of results(Doc Details)
                            // To remove the duplicate rows
                            RemoveDuplicateRows(odsXrefFiles, ref oResults);


                            // Added to avoid exception
                            if (oResults.Tables[0].Columns.Contains("IDOC_ID"))
                            {
                                oResults.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                                oResults.AcceptChanges();
                            }

                            bHasAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, ref oResults, oTools.LoginName, CSecurity.SecurityAccess.eCopy);

                            if (oResults.Tables[0].Columns.Contains("OBJECT_ID"))
                            {
                                oResults.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                oResults.AcceptChanges();
                            }

                            iRetVal = 1;
                            if (!bHasAccess)
                            {
                                iRetVal = 0;
                                DataRow[] Rows = oResults.Tables[0].Select("OBJECT_PERMISSION <>1");
                                if (Rows != null && Rows.Length != 0)
                                {
                                    GenerateErrorMessage(Rows, ref odsError);
                                }

                                odsError.AcceptChanges();
                                if (odsError != null && odsError.Tables.Count > 0 && odsError.Tables[0].Rows.Count > 0 && odsError.Tables[0].Columns.Contains("IDOC_ID"))
                                {
                                    int iBypassDocument = 0;
                                    foreach (DataRow oDr in odsError.Tables[0].Rows)
                                    {
                                        int.TryParse(oDr["IDOC_ID"].ToString(), out iBypassDocument);
                                        if (iBypassDocument > 0)
                                        {
                                            if (CanByPassCopyRight(iBypassDocument, oTools.LoginName, ref rsErr))
                                            {
                                                oDr.Delete();
                                            }
                                        }
                                    }
                                    odsError.AcceptChanges();
                                    if (odsError.Tables[0].Rows.Count > 0)
                                    {
                                        rsErr = "Cannot view the document. You need copy permission on the document to view it in native application";
                                        oDsErr = odsError;
                                        return iRetVal;
                                    }
                                }
                                rsErr = string.Empty;
                            }
                        }
                    }

                    // Check for obsolete linked documents
                    Utilities.DocumentTools oDt = new Utilities.DocumentTools(ref oTools);
                    rsErr = string.Empty;
                    // CheckObsoleteDocuments reports through rsErr. A non-empty message with
                    // result 1 is only shown, not treated as a failure.
                    iRetVal = oDt.CheckObsoleteDocuments(odsXrefFiles, ref rsErr);

                    if (iRetVal == 1 && rsErr.Length > 0)
                    {
                        MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                    }
                    oDt = null;

                    // Check whether unpublished links exist in the document
                    if (oTools.DocumentPublishing == 1)
                    {
                        // With publishing enabled, unpublished linked documents trigger a dialog
                        // unless the cached TreeViewActions value is NO. Its Details button lists
                        // them, and when the dialog's isShowMessage is set, NO is stored so later
                        // calls skip the dialog.
                        if (oDsLinkedDocs != null && oDsLinkedDocs.Tables != null && oDsLinkedDocs.Tables.Count > 0 && oDsLinkedDocs.Tables[0].Rows.Count > 0)
                        {
                            ArrayList oPublishResult = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.TreeViewActions);
                            if (oPublishResult.Count == 0 || oPublishResult[0].ToString() != "NO")
                            {
                                frmMessageBoxDetails objFrmMessageBox = new frmMessageBoxDetails(MessageBoxIcon.Question,ref oTools);
                                objFrmMessageBox.ShowDialog();
                                if (objFrmMessageBox.DialogResult == "Details >>")
                                {
                                    frmHelpGrid objFrmDialog = new frmHelpGrid("The following documents are unpublished  ", oDsLinkedDocs, "IDOC_ID");
                                    objFrmDialog.ShowDialog();
                                }

                                if (objFrmMessageBox.isShowMessage)
                                {
                                    WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.TreeViewActions);
                                }

                            }
                        }

                    }
                    DataTable odsXrefFilesTable = null;
                    // Works on a copy of the linked-file table, which SetTargetPathTocopy fills
                    // with target paths under sFilePath before DownloadFile uses it.
                    odsXrefFilesTable = odsXrefFiles.Tables[0].Copy();

                    iRetVal = DocTools.SetTargetPathTocopy(ref odsXrefFilesTable, sFilePath, ref rsErr);
                    if (iRetVal < 1)
                    {
                        throw new Exception(rsErr);
                    }

                    odsXrefFilesTable.AcceptChanges();

                    if (!CanByPassCopyRight(iDocID, oTools.LoginName, ref rsErr))
                    {

                        if (oSecurity == null) 
                            oSecurity = new CSecurity(ref oTools);
                        bHasAccess = false;
                        bHasAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, iDocID, oTools.LoginName, CSecurity.SecurityAccess.eCopy, ref rsErr);
                        if (!bHasAccess && rsErr != string.Empty)
                        {
                            rsErr = "Cannot view the document." + rsErr;
                            oDsErr = odsError;
                            return -1;
                        }
                    }
                    // A download result of -1 is returned as is, and GetXrefsIfExists then empties
                    // sFile_Name.
                    iRetVal = DocTools.DownloadFile(odsXrefFilesTable, ref rsErr);

                    if (iRetVal == -1)
                    {
                        oDsErr = odsError;
                        return iRetVal;
                    }
                    // Files with the extensions .ASM, .SLDASM and .IAM keep their linked paths.
                    // For any other extension, a successful GetListofXrefsToClearPath sets
                    // iResetxref to 2 for GetXrefsIfExists.
                    if (Path.GetExtension(sFile_Name).ToUpper() != ".ASM" && Path.GetExtension(sFile_Name).ToUpper() != ".SLDASM" && Path.GetExtension(sFile_Name).ToUpper() != ".IAM")
                    {
                        iRetVal = DocTools.GetListofXrefsToClearPath(odsXrefFilesTable, ref rsErr);
                        if (!(iRetVal == 1))
                        {
                            rsErr = "Failed to reset the path";
                        }
                        if (iRetVal == 1)
                        {
                            iResetxref = 2;
                        }
                    }
                }

                // Runs after the linked-file block too, so documents without linked files still
                // get the main copy-permission check before returning.
                if (!CanByPassCopyRight(iDocID, oTools.LoginName, ref rsErr))
                {

                    if (oSecurity == null)
                        oSecurity = new CSecurity(ref oTools);
                    bHasAccess = false;
                    bHasAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, iDocID, oTools.LoginName, CSecurity.SecurityAccess.eCopy, ref rsErr);
                    if (!bHasAccess && rsErr != string.Empty)
                    {
                        rsErr = "Cannot view the document." + rsErr;
                        return -1;
                    }
                }
                return iRetVal;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName,
                                           MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
            finally { }
        }

        public static void RemoveDuplicateRows(DataSet oDsLinkDocDetails, ref DataSet oDsLinkDocDetailsCopy)
        {
            // Copies rows from the first table into the copy's first table, skipping any whose
            // IDOC_ID is already there, so IDs 5, 7, 5 give 5 and 7. The copy must already have
            // matching columns, as Clone provides. Errors are swallowed, leaving whatever was
            // already copied.
            try
            {
                foreach (DataRow oDr in oDsLinkDocDetails.Tables[0].Rows)
                {
                    // Check for existence of data
                    if (oDsLinkDocDetailsCopy.Tables[0].Select("IDOC_ID =" + Convert.ToInt32(oDr["IDOC_ID"].ToString())).Length > 0)
                    {
                    }
                    else //No Rows found - Add To Local Data Structure
                    {
                        oDsLinkDocDetailsCopy.Tables[0].ImportRow(oDr);
                        oDsLinkDocDetailsCopy.AcceptChanges();
                    }
                }
            }
            catch
            {
            }
        }

        public static void GenerateErrorMessage(DataRow[] oRows, ref DataSet oDsError)
        {
            // Appends one row per refused document to the ERROR table. It creates that table, with
            // four columns, only when the dataset has no tables, and a null dataset is replaced by
            // a new one that reaches the caller through ref. Source rows must carry IDOC_ID,
            // DOC_NO, GENEALOGY_STRING and SEC_MESSAGE; errors are swallowed.
            try
            {
                if (oDsError == null)
                {
                    oDsError = new DataSet();
                }
                if (oDsError.Tables.Count == 0)
                {
                    DataTable MyTable = new DataTable();
                    MyTable = oDsError.Tables.Add("ERROR");
                    MyTable.Columns.Add("IDOC_ID", Type.GetType("System.Int32"));
                    MyTable.Columns.Add("DOCUMENT NUMBER", Type.GetType("System.String"));
                    MyTable.Columns.Add("GENEALOGY", Type.GetType("System.String"));
                    MyTable.Columns.Add("ERROR REASON", Type.GetType("System.String"));
                    oDsError.AcceptChanges();
                }

                DataRow dr = null;
                foreach (DataRow eRow in oRows)
                {
                    dr = oDsError.Tables["ERROR"].NewRow();
                    dr["IDOC_ID"] = Convert.ToInt32(eRow["IDOC_ID"].ToString());
                    dr["DOCUMENT NUMBER"] = eRow["DOC_NO"].ToString();
                    dr["GENEALOGY"] = eRow["GENEALOGY_STRING"].ToString();
                    dr["ERROR REASON"] = eRow["SEC_MESSAGE"].ToString();
                    oDsError.Tables["ERROR"].Rows.Add(dr);
                    oDsError.AcceptChanges();
                }
                oDsError.AcceptChanges();
            }
            catch
            {
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The target box is read-only, so this dialog is the only way the user changes it.
            // Cancelling keeps the old path.
            try
            {
                FolderBrowserDialog objBrowser = new FolderBrowserDialog();
                objBrowser.SelectedPath = txtTargetPath.Text;
                if (objBrowser.ShowDialog() != DialogResult.Cancel)
                {
                    txtTargetPath.Text = objBrowser.SelectedPath;
                }

            }
            catch (Exception)
            {
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // btnClose is also the form's CancelButton with DialogResult Cancel, so pressing Esc
            // closes the dialog the same way.
            this.Close();
        }

        private void gridView1_DoubleClick(object sender, EventArgs e)
        {
            // A double-click mirrors the buttons. Open mode requires a target path for repository
            // rows, then opens the file and closes. Select mode collects the selected rows, but if
            // the first row's IDOC_ID is 0 or less, as for local files and placeholder rows, it
            // clears them and stays open.
            int[] iHandles = null;
            int iDocId = -1;

            try
            {
                if (!(grdFiles.FocusedView.RowCount > 0))
                    return;
                iHandles = ((GridView)grdFiles.FocusedView).GetSelectedRows();

                if (iHandles.Length == 0)
                {
                    return;
                }
                if (eBtn_Option == CEnumerator.ButtonOption.Open)
                {
                    if (Convert.ToInt32(((GridView)grdFiles.FocusedView).GetDataRow(iHandles[0])["FROM_WRENCH"].ToString()) == 1)
                    {
                        if (txtTargetPath.Text.Length == 0)
                        {
                            MessageBox.Show("Enter the TargetPath To Copy", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    OpenInNativeApllication();
                    this.Close();
                }
                else if (eBtn_Option == CEnumerator.ButtonOption.Select)
                {
                    DataTable oDt = new DataTable();
                    oDt = ((DataView)grdFiles.DataSource).ToTable().Clone();
                    oDsDoc_Details.Tables.Add(oDt);
                    for (int i = 0; i < iHandles.Length; i++)
                        oDsDoc_Details.Tables[0].ImportRow(((GridView)grdFiles.FocusedView).GetDataRow(iHandles[i]));
                    if (oDsDoc_Details != null && oDsDoc_Details.Tables.Count > 0 && oDsDoc_Details.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDsDoc_Details.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                        if (iDocId <= 0)
                        {
                            MessageBox.Show("The selected document deoesnot exists.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            oDsDoc_Details.Tables.Clear();
                            return;
                        }
                    }
                    this.Close();
                }
            }
            catch (Exception)
            {
            }
        }
        #region Initialize
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which owns the drive image list created
            // in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Form Initialize component
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOpen));
            this.xtlDirectories = new DevExpress.XtraTreeList.TreeList();
            this.imlDriveicons = new System.Windows.Forms.ImageList(this.components);
            this.grdFiles = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnOpen = new System.Windows.Forms.Button();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtTargetPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.xtlDirectories)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // xtlDirectories
            // 
            this.xtlDirectories.HorzScrollVisibility = DevExpress.XtraTreeList.ScrollVisibility.Always;
            this.xtlDirectories.Location = new System.Drawing.Point(12, 42);
            this.xtlDirectories.Name = "xtlDirectories";
            this.xtlDirectories.OptionsBehavior.Editable = false;
            this.xtlDirectories.OptionsView.ShowColumns = false;
            this.xtlDirectories.OptionsView.ShowHorzLines = false;
            this.xtlDirectories.OptionsView.ShowIndicator = false;
            this.xtlDirectories.SelectImageList = this.imlDriveicons;
            this.xtlDirectories.Size = new System.Drawing.Size(308, 297);
            this.xtlDirectories.TabIndex = 1;
            this.xtlDirectories.MouseClick += new System.Windows.Forms.MouseEventHandler(this.xtlDirectories_MouseClick);
            // 
            // imlDriveicons
            // 
            this.imlDriveicons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlDriveicons.ImageStream")));
            this.imlDriveicons.TransparentColor = System.Drawing.Color.Transparent;
            this.imlDriveicons.Images.SetKeyName(0, "App.ico");
            this.imlDriveicons.Images.SetKeyName(1, "winddrive.png");
            this.imlDriveicons.Images.SetKeyName(2, "navBarItemOpenContainingFolder.SmallImage.png");
            this.imlDriveicons.Images.SetKeyName(3, "nbiDocuments.SmallImage.png");
            this.imlDriveicons.Images.SetKeyName(4, "nbiTask.SmallImage.png");
            // 
            // grdFiles
            // 
            this.grdFiles.Location = new System.Drawing.Point(326, 42);
            this.grdFiles.MainView = this.gridView1;
            this.grdFiles.Name = "grdFiles";
            this.grdFiles.Size = new System.Drawing.Size(370, 297);
            this.grdFiles.TabIndex = 2;
            this.grdFiles.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Appearance.GroupButton.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.gridView1.Appearance.GroupButton.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.gridView1.Appearance.GroupButton.Options.UseBackColor = true;
            this.gridView1.Appearance.GroupButton.Options.UseForeColor = true;
            this.gridView1.Appearance.GroupPanel.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.gridView1.Appearance.GroupPanel.Options.UseBackColor = true;
            this.gridView1.Appearance.GroupRow.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.gridView1.Appearance.GroupRow.ForeColor = System.Drawing.Color.Black;
            this.gridView1.Appearance.GroupRow.Options.UseBackColor = true;
            this.gridView1.Appearance.GroupRow.Options.UseForeColor = true;
            this.gridView1.Appearance.HeaderPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.gridView1.Appearance.HeaderPanel.BackColor2 = System.Drawing.SystemColors.ControlLightLight;
            this.gridView1.Appearance.HeaderPanel.BorderColor = System.Drawing.SystemColors.ControlLightLight;
            this.gridView1.Appearance.HeaderPanel.Options.UseBackColor = true;
            this.gridView1.Appearance.HeaderPanel.Options.UseBorderColor = true;
            this.gridView1.GridControl = this.grdFiles;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsCustomization.AllowColumnMoving = false;
            this.gridView1.OptionsView.ColumnAutoWidth = false;
            this.gridView1.OptionsView.ShowAutoFilterRow = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.DoubleClick += new System.EventHandler(this.gridView1_DoubleClick);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(541, 349);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 23);
            this.btnOpen.TabIndex = 3;
            this.btnOpen.Text = "&Open";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // txtPath
            // 
            this.txtPath.Location = new System.Drawing.Point(47, 12);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new System.Drawing.Size(649, 21);
            this.txtPath.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Path :";
            // 
            // txtTargetPath
            // 
            this.txtTargetPath.Location = new System.Drawing.Point(87, 351);
            this.txtTargetPath.Name = "txtTargetPath";
            this.txtTargetPath.ReadOnly = true;
            this.txtTargetPath.Size = new System.Drawing.Size(356, 21);
            this.txtTargetPath.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 354);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Target Path* :";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(449, 349);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 8;
            this.btnBrowse.Text = "&Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(622, 349);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "&Cancel";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmOpen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(708, 392);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtTargetPath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.grdFiles);
            this.Controls.Add(this.xtlDirectories);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOpen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Open";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtlDirectories)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
