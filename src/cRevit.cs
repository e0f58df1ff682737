/*
 * Links a host application that works on .RVT files to a document vault database. It resolves file
 * paths to vault records, checks user rights, creates and tracks local working copies of central
 * files, records versions on synchronisation, and handles login and logout. Nearly every public
 * entry point first calls InitialiseTools, which reuses or rebuilds the shared Tools and
 * cWrenchConnection pair; most then require oCnnetion.IsLogIn before reading data. Paths are
 * normalised through IsInlineFilePathIsInSharedDrvie and replaceDriveLetterWithSharedPath so that
 * a mapped-drive path and its shared form reach the same FILE_INDEX.VAULT_PATH row.
 * REVIT_LATEST_FILES is the state that ties a central file to each user's local copy per machine:
 * copy creation inserts rows, GetRevitFileInfo and CheckUserAccess read them, and UndoCheckout
 * deletes them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Utilities;
using Shared;

namespace GarraVo
{
    /// <summary>
    /// Instances are stateful: they hold the Tools and connection pair and a cAutoCAD helper. Most
    /// methods report failure through a return code plus a ref error string, but several also show
    /// message boxes themselves, so callers should not assume an error is silent.
    /// </summary>
    public class cRevit
    {
        /// <summary>
        /// Exposes oTools as an object. The setter casts, so assigning anything other than a Tools
        /// instance or null throws InvalidCastException. InitialiseTools reads this property to
        /// decide whether a usable pair already exists.
        /// </summary>
        public object ToolsObject
        {
            get
            {
                return oTools;
            }
            set
            {
                oTools = (Tools)value;
            }
        }

        /// <summary>
        /// Same pattern for the connection: the setter casts to cWrenchConnection, and
        /// InitialiseTools both reads this property and writes it when it rebuilds the connection.
        /// </summary>
        public object ConnectionObject
        {
            get
            {
                return oCnnetion;
            }
            set
            {
                oCnnetion = (cWrenchConnection)value;
            }
        }

        /// <summary>
        /// Read only when InitialiseTools builds a new connection, where it becomes sConfigPath.
        /// Setting it later has no effect on a connection that already works. Because object
        /// initialisers run after the constructor, a connection built inside cRevit(ref Tools) sees
        /// this property still unset.
        /// </summary>
        public string CLientDllPath { get; set; }

        #region "Variable Declaration"

        /// <summary>
        /// Shared service object for data access, login state and paths. It is assigned by the
        /// constructor, by the ToolsObject setter, or by InitialiseTools when it rebuilds.
        /// </summary>
        private Tools oTools = null;
        /// <summary>
        /// Helper for file attributes and path conversion, created on demand. UndoCheckout,
        /// Collaborate, CreateLocalCopyForCollaborate, ShowUserDetails, CollaborateFromRevit and
        /// CreateLocalCopyForCollaborateFromRevit set it back to null in their finally blocks,
        /// which is why several methods test it for null before use.
        /// </summary>
        private cAutoCAD oAcad = null;
        /// <summary>
        /// The connection whose InilializationSuccess flag decides whether InitialiseTools must
        /// rebuild, and whose IsLogIn decides whether an operation may proceed.
        /// </summary>
        private cWrenchConnection oCnnetion = null;
        /// <summary>
        /// Directory of the executing assembly taken from its CodeBase URI, so the text begins with
        /// a file: prefix. The constructor strips that prefix before using the value as
        /// ApplicationPath.
        /// </summary>
        string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
        /// <summary>
        /// Login refuses to proceed whenever this holds any text. Nothing in this class writes to
        /// it.
        /// </summary>
        public string sErrorConfig = string.Empty;
        /// <summary>
        /// Set by Login to the name the user signed in with, and cleared by Logout.
        /// </summary>
        public string sLoginName = string.Empty;
        /// <summary>
        /// Proxies Tools.sLogin_ID. Reading returns null while oTools is unset, but writing
        /// dereferences oTools, so it may only be assigned after oTools exists, as Login does.
        /// </summary>
        public string sLoginId
        {
            get
            {
                if (oTools != null)
                    return oTools.sLogin_ID;
                else
                    return null;
            }
            set
            {
                oTools.sLogin_ID = value;
            }
        }
        #endregion

        #region Constructor and Deconstructor

        /// <summary>
        /// Leaves oTools and the connection unset. The first method that calls InitialiseTools
        /// builds them, using CLientDllPath if it has been set by then.
        /// </summary>
        public cRevit()
        {

        }
        /// <summary>
        /// Either adopts the caller's Tools or builds a fresh one and hands it back through
        /// roTools. A host can therefore create one instance with null and pass the result to later
        /// instances so they share one Tools.
        /// </summary>
        public cRevit(ref Tools roTools)
        {
            string sErr = string.Empty;
            if (roTools == null)
            {
                // With no Tools supplied, oTools is also null here, so InitialiseTools takes its
                // rebuild path and connects to the server.
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // Removes the file: prefix left by the CodeBase-derived path so
                    // ApplicationPath is a plain directory. The log writers build their file names
                    // under it.
                    oTools.ApplicationPath = path.Replace("file:\\", "");

                    // Creates the scratch folder under ApplicationPath once; later instances find
                    // it and skip the call.
                    if (!Directory.Exists(oTools.ApplicationPath + "\\WRENCH TEMP"))
                        Directory.CreateDirectory(oTools.ApplicationPath + "\\WRENCH TEMP");

                    // GetTempPath ends with a directory separator, so the concatenation yields a
                    // WRENCHTEMP folder inside the user's temp directory. This line only records
                    // the path; it does not create the folder.
                    oTools.LocalUserAppDataPath = Path.GetTempPath() + "WRENCHTEMP";

                    // The new Tools is passed back to the caller only on success; on failure
                    // roTools stays null.
                    roTools = oTools;
                }

            }
            else
            {
                // Shares the caller's instance. The connection stays unset until a method calls
                // InitialiseTools, which then builds one because ConnectionObject is null.
                oTools = roTools;
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Ensures oTools and oCnnetion form a usable pair. When both exist and the connection
        /// reports InilializationSuccess, it returns true without any server call. Otherwise it
        /// builds a new Tools and connection, connects, registers the access gateway and loads the
        /// genealogy tree into the static Shared.Tools.oDsGenealogy. It returns false with sError
        /// set when connecting fails or anything throws. Most public methods call it first, so a
        /// lost initialisation is rebuilt on the next call.
        /// </summary>
        private bool InitialiseTools(ref string sError)
        {
            bool IsSuccess = false;

            try
            {
                // ToolsObject returns oTools and ConnectionObject returns oCnnetion, so this
                // branch reassigns the fields to themselves and marks success provisionally. The
                // test below can still revoke it.
                if (ToolsObject != null)
                {
                    oTools = (Tools)ToolsObject;
                    oCnnetion = (cWrenchConnection)ConnectionObject;
                    IsSuccess = true;
                }

                // Rebuilds whenever either half is missing or the connection did not initialise.
                // For example, oTools set but oCnnetion null, as left by the cRevit(ref Tools)
                // constructor, leads here.
                if (ToolsObject == null || ConnectionObject == null
                  || (ConnectionObject != null && !((cWrenchConnection)ConnectionObject).InilializationSuccess))
                {
                    // Success is reset so that a failed reconnect reports false even if the branch
                    // above had set it.
                    IsSuccess = false;
                    oTools = new Tools();

                    // The connection receives oTools by ref, and ConnectToWrenchSrv takes it by
                    // ref too. oTools after these calls is whatever they leave in it.
                    oCnnetion = new cWrenchConnection(ref oTools);
                    oCnnetion.sConfigPath = CLientDllPath;

                    // Only a positive result counts as connected. Zero or negative leaves
                    // IsSuccess false and skips the gateway and genealogy setup, while the new
                    // objects stay in the fields.
                    if (oCnnetion.ConnectToWrenchSrv(ref sError, ref oTools) > 0)
                    {
                        ToolsObject = oTools;
                        ConnectionObject = oCnnetion;
                        IsSuccess = true;
                        // Error logging is enabled on the rebuilt Tools before the gateway is
                        // initialised with it.
                        oTools.IsLoggERROR = true;
                        WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.WRENCH_CORE, ref oTools);
                        WriteLog("InitializeTools - Finished WBizLogics.CAccessGateway.Initialise", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        WriteLog("InitializeTools - Finished ReadAndPopulateControlData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        // GetTreeListData replaces this DataSet through its ref parameter. Its
                        // return code is not checked here, so a failed read still publishes
                        // whatever DataSet it produced.
                        DataSet oDs = new DataSet();
                        GetTreeListData(ref oDs);
                        WriteLog("InitializeTools - Finished GetTreeListData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        // The field is static, so every component reading
                        // Shared.Tools.oDsGenealogy sees the tree loaded by the most recent
                        // rebuild in this process.
                        Shared.Tools.oDsGenealogy = oDs;
                        WriteLog("InitializeTools - Finished assigning  Shared.Tools.oDsGenealogy", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message reaches the caller; the stack trace is not logged here.
                sError = ex.Message;
            }

            return IsSuccess;

        }

        /// <summary>
        /// Appends one line per call to a daily file named Revit_LogVersion_ plus the date in
        /// yyyy_MMM_dd form, under ApplicationPath. Each line is a minute-resolution timestamp, a
        /// tab and the message. Any failure, including a null oTools, is swallowed so logging never
        /// interrupts the caller.
        /// </summary>
        public void WriteLog_RevitVersion(string vsMsg)
        {
            try
            {
                File.AppendAllText(Path.Combine(oTools.ApplicationPath, "Revit_LogVersion_" + DateTime.Now.ToString("yyyy_MMM_dd")
                                         + ".txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Same as WriteLog_RevitVersion but writes to the daily Revit_Log file, which has no
        /// underscore before the date and is shared with the four-argument overload.
        /// </summary>
        public void WriteLog(string vsMsg)
        {
            try
            {
                File.AppendAllText(Path.Combine(oTools.ApplicationPath, "Revit_Log" + DateTime.Now.ToString("yyyy_MMM_dd")
                                         + ".txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Prefixes the message as project --&gt; form --&gt; function : message, then appends it
        /// to the same daily Revit_Log file as the one-argument overload. Failures are swallowed.
        /// </summary>
        public void WriteLog(string vsMsg, string sFunName, string sFormName, string sPjtName)
        {
            try
            {
                vsMsg = sPjtName + " --> " + sFormName + " --> " + sFunName + " : " + vsMsg;
                File.AppendAllText(Path.Combine(oTools.ApplicationPath, "Revit_Log" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt"),
                                DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// Loads the genealogy tree rows used by InitialiseTools. Returns Success only when GetData
        /// returns 1; any other result gives Failure, and an exception also shows a message box.
        /// The ref DataSet is replaced before the query, so the caller always gets a new object.
        /// </summary>
        private CEnumerator.ReturnCode GetTreeListData(ref DataSet oDs)
        {
            CEnumerator.ReturnCode oReturnCode = CEnumerator.ReturnCode.Failure;
            StringBuilder sbSQL = null;
            try
            {
                oDs = new DataSet();
                string[] asQuery = new string[1];
                string sError = string.Empty;
                int iRet = -1;

                sbSQL = new StringBuilder();
                sbSQL.Append("*, SELECT 0 AS CORR_SOURCE,GENEALOGY.GENO_KEY, GENEALOGY.PARENT_GENO_KEY, GENEALOGY.OBJECT, GENEALOGY.LEVEL_NUMBER,GENEALOGY.OBJECT_CATEGORY,0 as IS_P_FOLDER_ITEM,");
                sbSQL.Append("GENEALOGY.LEVEL_CODE, GENEALOGY.LEVEL_DESCRIPTION, LEVEL_MASTER.LARGE_ICON_FILE_ID AS LARGE_ICON, LEVEL_MASTER.SMALL_ICON_FILE_ID AS SMALL_ICON,GENEALOGY_STRING,LVL_CODE_DISP_STRING,GEN_STR_DISP_STYLE_DESCR ");
                // IMAGE_INDEX is computed in SQL. LEVEL_NUMBER -2 gives 0, LEVEL_NUMBER -1 gives
                // OBJECT + 1 (so OBJECT 3 gives 4), and every other level gives 11.
                sbSQL.Append(",CASE WHEN GENEALOGY.LEVEL_NUMBER = -2 THEN  0 WHEN  GENEALOGY.LEVEL_NUMBER = -1 THEN  GENEALOGY.OBJECT + 1 ELSE  11 END AS IMAGE_INDEX ");
                // The LEFT OUTER JOIN keeps genealogy rows that have no LEVEL_MASTER match; their
                // icon columns come back NULL.
                sbSQL.Append("FROM GENEALOGY LEFT OUTER JOIN LEVEL_MASTER ON GENEALOGY.OBJECT = LEVEL_MASTER.OBJECT AND GENEALOGY.LEVEL_NUMBER = LEVEL_MASTER.LEVEL_NUMBER ");
                // Rows hidden in the tree, and rows with the listed OBJECT values, are excluded in
                // the query itself.
                sbSQL.Append("WHERE GENEALOGY.IS_HIDDEN_IN_TREE=0 AND GENEALOGY.OBJECT<>2 AND GENEALOGY.OBJECT<>8 AND GENEALOGY.OBJECT<>17 AND GENEALOGY.OBJECT<>26 ");

                asQuery[0] = sbSQL.ToString();

                // GetData fills oDs through its ref parameter from the queries in the array.
                // Throughout this class, a return of 1 is treated as success.
                iRet = oTools.GetData(oTools.Native, asQuery, ref oDs, ref sError);

                if (iRet == 1) return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return CEnumerator.ReturnCode.Failure;

            }
            finally
            {
                sbSQL = null;
            }

            return oReturnCode;

        }
        #endregion

        #region  Public methods  


        /// <summary>
        /// Resolves filePath through GetRevitFileInfo. When a document id and file id were found,
        /// it asks CSecurity whether the current login may create a checkout of that document and
        /// writes the answer to bSecurity. The return code reports only whether the lookup worked:
        /// Success with bSecurity false is a refusal, so callers must test both. When the ids were
        /// not found, bSecurity keeps the caller's value.
        /// </summary>
        public CEnumerator.ReturnCode IsCheckoutPermissionExists(string filePath, ref bool bSecurity, ref string sErr)
        {
            int iFileId = -1;
            string sLocalFilePath = string.Empty;
            int iDocId = -1;
            int iOrderId = -1;
            int iIsCentralFile = 0;
            string sCreatedBy = string.Empty;
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            WSecurity.CSecurity oWSecurity = null;
            int iGenoKey = -1;

            try
            {
                // GetRevitFileInfo itself runs InitialiseTools and the login check, so this method
                // needs no separate setup.
                iRet = GetRevitFileInfo(filePath, ref iIsCentralFile, ref sLocalFilePath, ref iDocId, ref iFileId, ref sCreatedBy, ref iGenoKey, ref sErr);
                // Both ids must differ from the -1 they start with. GetRevitFileInfo writes 0 into
                // an id whose column is NULL, so a 0 passes this test.
                if (iRet == CEnumerator.ReturnCode.Success && !iDocId.Equals(-1) && !iFileId.Equals(-1))
                {
                    if (oWSecurity == null) oWSecurity = new WSecurity.CSecurity(ref oTools);
                    // Asks for the CreateCheckOut right on the document. sErr may receive
                    // CSecurity's message even when the answer is false.
                    bSecurity = oWSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, iDocId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.CreateCheckOut, ref sErr);
                    iRet = CEnumerator.ReturnCode.Success;
                }
                // A Success returned here can carry bSecurity false.
                return iRet;
            }
            catch (Exception ex)
            {
                // An exception with an empty message leaves sErr untouched and skips logging, and
                // the code set before the exception is returned.
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    sErr = ex.Message;
                    WriteLog(ex.StackTrace, "IsCheckoutPermissionExists", "CDocLibrary", "WA_DocLib");
                }

                return iRet;
            }


        }

        /// <summary>
        /// Records that a local copy at sLocalFilePath was made from sCentralFilePath on this
        /// machine by the current login. It inserts a REVIT_LATEST_FILES row keyed by a fresh SL_NO
        /// counter value; GetRevitFileInfo, CheckUserAccess and UndoCheckout later read or delete
        /// these rows. On any error it logs the stack trace and returns Failure; the error text
        /// stays local and is not passed back.
        /// </summary>
        public CEnumerator.ReturnCode UpdateRevitRecentFileInfo(int iFileID, string sCentralFilePath, string sLocalFilePath)
        {
            string sStatusMsg = string.Empty;
            string Date = string.Empty;
            int iRet = -1;
            string[] oSQLCommand = new string[1];
            string[] oRetStat = new string[1];
            try
            {
                try
                {
                    // The server's clock is preferred so SAVED_ON values are comparable across
                    // machines; the server value is reformatted as yyyy/MM/dd HH:mm.
                    if (oTools.GetDate(ref Date, ref sStatusMsg) != 1)
                    {
                        // The fallback uses the local clock in the current culture's default
                        // format, which differs from the server-date format above.
                        Date = System.DateTime.Now.ToString();
                    }
                    else
                    {
                        Date = Convert.ToDateTime(Date).ToString("yyyy/MM/dd HH:mm");
                    }
                }
                catch
                {
                    Date = System.DateTime.Now.ToString();
                }

                string ComputerName = System.Environment.MachineName;
                int iSlNo = 0;

                // GetNextID reserves the next NEXT_REVIT_RECENT_FILE_SLNO value from SYS_COUNTERS.
                // A result below 1 aborts before any insert.
                if (oTools.GetNextID("NEXT_REVIT_RECENT_FILE_SLNO", "SYS_COUNTERS", ref iSlNo, ref sStatusMsg) < 1) throw new System.ApplicationException(sStatusMsg);

                // Text values pass through oTools.CompileSQL before going into the N'' literals;
                // the numeric ids are formatted directly. SAVED_BY is the current login and
                // MACHINE_NAME the local computer name, the keys later used to find and delete
                // this row.
                oSQLCommand[0] = string.Format(@"INSERT INTO REVIT_LATEST_FILES (SL_NO,FILE_ID,CENTRAL_FILE_PATH,LOCAL_FILE_PATH,SAVED_ON,SAVED_BY,MACHINE_NAME)
                                   VALUES({0},{1},N'{2}',N'{3}',N'{4}',N'{5}',N'{6}')"
                                                             , iSlNo, iFileID, oTools.CompileSQL(sCentralFilePath), oTools.CompileSQL(sLocalFilePath), Date,
                                                               oTools.CompileSQL(oTools.LoginName), oTools.CompileSQL(ComputerName));

                iRet = oTools.ExecuteSQL(oTools.Native, oSQLCommand, ref oRetStat, ref sStatusMsg);

                // Only a negative ExecuteSQL result counts as failure; zero is treated as success.
                if (iRet < 0) throw new System.Exception(sStatusMsg);

                return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sStatusMsg = ex.Message;
                WriteLog(ex.StackTrace, "UpdateRevitRecentFileInfo", "CDocLibrary", "WA_DocLib");
                return CEnumerator.ReturnCode.Failure;

            }
            finally
            {
                oSQLCommand = null;
                oRetStat = null;
            }

        }

        /// <summary>
        /// Decides whether sUserName may act on the file, using only the first matching
        /// REVIT_LATEST_FILES row. The result is Allow when that row's ALLOW_ACCESS is above 0 or
        /// its SAVED_BY equals sCreatdeBy, Deny otherwise, and NotFound when the user has no row
        /// for the file. For example, with ALLOW_ACCESS 0 and user u1, creator u1 gives Allow while
        /// creator u2 gives Deny. An exception shows a message box and yields Deny.
        /// </summary>
        public CEnumerator.UserAccess CheckUserAccess(string sUserName, int iFileId, string sCreatdeBy)
        {
            string sError = string.Empty;
            int iRet = -1;
            int iAllowAccess = 0;
            string[] oSqlCmd = new string[1];
            string sSavedBy = string.Empty;
            DataSet oDsSetting = new DataSet();
            CEnumerator.UserAccess eUserAccess = CEnumerator.UserAccess.Deny;

            try
            {
                oSqlCmd[0] = string.Format("*,SELECT ALLOW_ACCESS,SAVED_BY FROM REVIT_LATEST_FILES WHERE FILE_ID = {0} AND SAVED_BY = N'{1}'"
                                                            , iFileId, oTools.CompileSQL(sUserName.Trim()));
                // iRet is not tested; the outcome rests only on whether a row came back, so a read
                // that returns no table is reported as NotFound.
                iRet = oTools.GetData(oTools.Native, oSqlCmd, ref oDsSetting, ref sError);

                if (oDsSetting != null && oDsSetting.Tables.Count > 0 && oDsSetting.Tables[0].Rows.Count > 0)
                {
                    // A NULL or non-numeric ALLOW_ACCESS parses to 0, which falls through to the
                    // creator comparison.
                    int.TryParse(oDsSetting.Tables[0].Rows[0]["ALLOW_ACCESS"].ToString(), out iAllowAccess);
                    sSavedBy = oDsSetting.Tables[0].Rows[0]["SAVED_BY"].ToString();
                    if (iAllowAccess > 0)
                    {
                        eUserAccess = CEnumerator.UserAccess.Allow;

                    }
                    else
                    {
                        // The query already filtered SAVED_BY by the trimmed user name, so this
                        // asks whether that user is the document creator. The comparison is
                        // ordinal and case-sensitive.
                        if (sSavedBy.Equals(sCreatdeBy))
                        {
                            eUserAccess = CEnumerator.UserAccess.Allow;
                        }
                        else
                        {
                            eUserAccess = CEnumerator.UserAccess.Deny;
                        }
                    }
                }

                else
                {
                    eUserAccess = CEnumerator.UserAccess.NotFound;

                }
            }
            catch (Exception ex)
            {
                eUserAccess = CEnumerator.UserAccess.Deny;
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }

            return eUserAccess;


        }
        /// <summary>
        /// Resolves a path to vault ids. A path on the shared drive is converted to its shared form
        /// and looked up by VAULT_PATH, first in FILE_INDEX and then in FILE_REPLICA for this
        /// server. Any other path is treated as a local copy whose FILE_ID comes from
        /// REVIT_LATEST_FILES. The method fills fileID, iDocId, isCentralFile, sCreatedBy and
        /// iOrderId from the first row found, then sets localFilePath to the newest local copy
        /// recorded for the path on this machine, if any. It returns Failure with sErr set when
        /// setup, login or lookup fails, including when the path has no record.
        /// </summary>
        public CEnumerator.ReturnCode GetRevitFileInfo(string filePath, ref int isCentralFile,
            ref string localFilePath, ref int iDocId, ref int fileID, ref string sCreatedBy, ref int iOrderId, ref string sErr)
        {
            sErr = string.Empty;
            int iRet = -1;
            string[] oSQLCommand = new string[2];
            string sLocalServerFilePath = string.Empty;
            DataSet oDsFileInfo = new DataSet();
            DataSet oDsRevitInfo = new DataSet();
            FileManager.FileManager oFileManager = null;

            try
            {
                // May rebuild the connection; a failure shows a message box before Failure is
                // returned.
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                // IsLogIn returns false with sErr set when no user is signed in, and then no data
                // is read.
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return CEnumerator.ReturnCode.Failure;
                }

                oFileManager = new FileManager.FileManager(ref oTools);
                if (oAcad == null) oAcad = new cAutoCAD(ref oTools);

                WriteLog("before if");
                // The check takes filePath by ref. It may already rewrite the host's mapped drive
                // letter into the shared path and upper-case the text, so the queries below use
                // the rewritten value.
                if (IsInlineFilePathIsInSharedDrvie(ref filePath, ref sErr).Equals(true))
                {
                    WriteLog("Enterd into IsInlineFilePathIsInSharedDrvie(ref filePath, ref sErr).Equals(true)");

                    // Passes filePath through FileManager's replaceDriveLetterWithSharedPath, so
                    // the value compared with VAULT_PATH below is the form that method returns.
                    oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);
                    WriteLog("filePath = " + filePath);

                    // Both queries go in one GetData call and come back as Tables[0] and
                    // Tables[1]. The first matches the master FILE_INDEX path; the second matches
                    // a replica path on oTools.ServerID and is used below only when the first is
                    // empty.
                    oSQLCommand[0] = string.Format(@"*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN
                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE VAULT_PATH = N'{0}'"
                                                                                    , oTools.CompileSQL(filePath.Trim()));
                    WriteLog(oSQLCommand[0]);
                    oSQLCommand[1] = string.Format(@"*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,FR.VAULT_PATH,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN
                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID INNER JOIN FILE_REPLICA FR ON FR.FILE_ID=DI.FILE_ID WHERE  FR.VAULT_PATH = 
                                        '{0}' AND FR.SERVER_ID={1}"
                                                                                    , oTools.CompileSQL(filePath.Trim()), oTools.ServerID);
                    WriteLog(oSQLCommand[1]);
                    iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsFileInfo, ref sErr);

                }
                else
                {
                    // A non-shared path is taken as a local copy, so it is returned as
                    // localFilePath unless the lookup at the end of the method finds a row.
                    localFilePath = filePath;

                    // Finds which central file this local copy belongs to. If no row exists,
                    // fileID keeps the caller's value and the id queries below search for that
                    // value.
                    oSQLCommand[0] = "*, SELECT FILE_ID FROM REVIT_LATEST_FILES WHERE LOCAL_FILE_PATH = N'" + oTools.CompileSQL(filePath) + "'";

                    WriteLog(oSQLCommand[0]);

                    // Unlike the other reads here, a failed GetData for this query aborts the
                    // whole method through the catch.
                    if (oTools.GetData(oTools.Native, oSQLCommand, ref oDsRevitInfo, ref sErr) != 1) throw new System.ApplicationException(sErr);

                    if (oDsRevitInfo != null && oDsRevitInfo.Tables.Count > 0 && oDsRevitInfo.Tables[0].Rows.Count > 0)
                        fileID = Int32.Parse(oDsRevitInfo.Tables[0].Rows[0]["FILE_ID"].ToString());
                    WriteLog(fileID.ToString());
                    // The id is an int formatted into the text, so these two queries need no
                    // escaping.
                    oSQLCommand[0] = string.Format(@"*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN
                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE FI.FILE_ID = " + fileID.ToString(), new object[] { });
                    oSQLCommand[1] = string.Format(@"*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,FR.VAULT_PATH,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN
                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID INNER JOIN FILE_REPLICA FR ON FR.FILE_ID=DI.FILE_ID WHERE  FI.FILE_ID = 
                                        {0} AND FR.SERVER_ID={1}"
                                                                                    , fileID, oTools.ServerID);

                    WriteLog(oSQLCommand[0]);
                    WriteLog(oSQLCommand[1]);
                    iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsFileInfo, ref sErr);

                }

                // Tables[0] (master path or id) is used first; Tables[1] (replica on this server)
                // only when the first is empty. A NULL column, such as a missing DOC_INFO row
                // under the LEFT JOIN, makes TryParse write 0 into that id.
                if (oDsFileInfo != null && oDsFileInfo.Tables.Count > 0 && oDsFileInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsFileInfo.Tables[0].Rows[0]["FILE_ID"].ToString(), out fileID);
                    int.TryParse(oDsFileInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    int.TryParse(oDsFileInfo.Tables[0].Rows[0]["IS_REVIT_CENTRALFILE"].ToString(), out isCentralFile); sCreatedBy = oDsFileInfo.Tables[0].Rows[0]["CREATED_BY"].ToString();
                    int.TryParse(oDsFileInfo.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iOrderId);
                }

                else if (oDsFileInfo != null && oDsFileInfo.Tables.Count > 1 && oDsFileInfo.Tables[1].Rows.Count > 0)
                {
                    int.TryParse(oDsFileInfo.Tables[1].Rows[0]["FILE_ID"].ToString(), out fileID);
                    int.TryParse(oDsFileInfo.Tables[1].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    int.TryParse(oDsFileInfo.Tables[1].Rows[0]["IS_REVIT_CENTRALFILE"].ToString(), out isCentralFile); sCreatedBy = oDsFileInfo.Tables[1].Rows[0]["CREATED_BY"].ToString();
                    int.TryParse(oDsFileInfo.Tables[1].Rows[0]["ORDER_ID"].ToString(), out iOrderId);
                }
                else
                {
                    // The message includes the path in its converted form when the shared-drive
                    // branch ran.
                    throw new Exception("Wrench cannot find any information regarding the file : " + filePath);
                }

                string sMachineName = System.Environment.MachineName;
                oSQLCommand[0] = null;
                oDsRevitInfo = new DataSet();

                // Keyed on the path as converted above and on this computer's name. TOP 1 with
                // ORDER BY SAVED_ON DESC picks the most recent copy when the user has made
                // several.
                oSQLCommand[0] = string.Format(@"*,SELECT TOP 1 LOCAL_FILE_PATH FROM REVIT_LATEST_FILES WHERE CENTRAL_FILE_PATH = N'{0}' AND MACHINE_NAME = N'{1}' ORDER BY SAVED_ON DESC"
                                                            , oTools.CompileSQL(filePath.Trim()),
                                                              oTools.CompileSQL(sMachineName));


                // The result code is ignored. When no row is found, localFilePath keeps the value
                // it had before this lookup.
                iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsRevitInfo, ref sErr);

                if (oDsRevitInfo != null && oDsRevitInfo.Tables.Count > 0 && oDsRevitInfo.Tables[0].Rows.Count > 0)
                {
                    localFilePath = oDsRevitInfo.Tables[0].Rows[0]["LOCAL_FILE_PATH"].ToString();
                }

                return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "GetRevitFileInfo", "CDocLibrary", "WA_DocLib");
                return CEnumerator.ReturnCode.Failure;

            }
            finally
            {
                oDsFileInfo = null;
                oSQLCommand = null;
            }


        }

        /// <summary>
        /// Tells whether filePath lies on the vault's shared drive, using the settings from
        /// ReadSharedDriveDetail. As a side effect, when the SHARED_FOLDER letter appears in a
        /// drive-letter path, the whole path is upper-cased and that letter with its colon is
        /// replaced by SHARED_PATH. Callers pass the path by ref and continue with the rewritten
        /// value. It returns true when the path then contains SHARED_PATH (ignoring case) or starts
        /// with the DRIVE_LETTER drive, and false otherwise; errors return false with sErr set.
        /// </summary>
        public bool IsInlineFilePathIsInSharedDrvie(ref string filePath, ref string sErr)
        {

            int iRet = -1;
            string sharedPath = string.Empty;
            string driveLetter = string.Empty;
            string driveName = string.Empty;
            string revitDriveLetter = string.Empty;

            try
            {
                // Empty or whitespace input returns false before any setup or database read.
                if (string.IsNullOrWhiteSpace(filePath)) return false;

                if (!InitialiseTools(ref sErr))
                {
                    throw new System.ApplicationException(sErr);
                }

                // Any result other than 1, including the 0 returned when InitialiseTools fails
                // inside it, is turned into an exception and so into false.
                if (ReadSharedDriveDetail(ref sharedPath, ref driveLetter, ref sErr, ref revitDriveLetter) != 1) throw new System.ApplicationException(sErr);
                WriteLog_RevitVersion(sErr);
                WriteLog_RevitVersion("sharedPath  :" + sharedPath);
                WriteLog_RevitVersion("driveLetter  :" + driveLetter);
                WriteLog_RevitVersion("RevitLetter  :" + revitDriveLetter);
                WriteLog_RevitVersion("filePath  :" + filePath);
                // UNC paths starting with \\ are left as they are; only drive-letter paths can be
                // rewritten.
                if (!string.IsNullOrWhiteSpace(filePath)
                     && !filePath.StartsWith(@"\\")
                    && !string.IsNullOrWhiteSpace(revitDriveLetter)
                    && !string.IsNullOrWhiteSpace(sharedPath)
                    )

                {
                    // The SHARED_FOLDER value is treated as a drive letter, so x becomes X: for
                    // matching. For example, with SHARED_PATH S, the path x:\p\a.rvt becomes S
                    // followed by \P\A.RVT.
                    revitDriveLetter = revitDriveLetter.Trim().ToUpper() + @":";
                    if (!string.IsNullOrWhiteSpace(filePath)
                        && filePath.ToUpper().Contains(revitDriveLetter)
                        )
                    {
                        // Replace works on the whole upper-cased text, so every occurrence of the
                        // letter and colon is rewritten, not only the leading one.
                        filePath = filePath.ToUpper().Replace(revitDriveLetter, sharedPath);
                        WriteLog("driveLetter  -:" + revitDriveLetter);
                        WriteLog("filePath  :" + filePath);
                    }
                }
                string sUpperFilePath = filePath.ToUpper();
                string sUpperSharedPath = sharedPath.ToUpper();

                // The empty check matters because every string contains the empty string; without
                // it, an unset SHARED_PATH would classify every path as shared.
                if (!string.IsNullOrWhiteSpace(sharedPath) && sUpperFilePath.Contains(sUpperSharedPath))
                {
                    return true;
                }

                // Second test: the segment before the first backslash must equal DRIVE_LETTER plus
                // a colon. Only the path side is upper-cased, so Q:\a.rvt matches a stored Q but
                // not a stored q.
                string[] aFilePath = filePath.Split(new string[] { "\\" }, StringSplitOptions.None);
                // A length above 1 requires at least one backslash, so a bare Q: does not match.
                if (aFilePath.Length > 1 && aFilePath[0].ToUpper().Equals(driveLetter.Trim() + ":"))
                {
                    return true;
                }


                return false;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Reads the native server's shared-drive settings from SERVER_MST joined to SYS_CONFIG,
        /// taking SHARED_PATH, DRIVE_LETTER and SHARED_FOLDER from the first row. Returns 1 even
        /// when no row exists, in which case the outputs keep the caller's values. Returns 0 when
        /// InitialiseTools fails, after a message box, and -1 with sErr set when the query fails.
        /// </summary>
        public int ReadSharedDriveDetail(ref string sharedPath, ref string driveLetter, ref string sErr, ref string RevitDriveLetter)
        {
            int iRet = -1;
            string[] sCommand = new string[1];
            DataSet ds = null;
            string strError = string.Empty;
            try
            {
                // The setup error goes to a separate string, so sErr is not overwritten by it.
                if (!InitialiseTools(ref strError))
                {
                    MessageBox.Show(strError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                sCommand[0] = "*, SELECT DRIVE_LETTER,SHARED_PATH , WRENCH_DRIVE_SHARED_PATH,SHARED_FOLDER  FROM SERVER_MST SM INNER JOIN SYS_CONFIG SC ON SC.NATIVE_SERVER_ID = SM.SERVER_ID";

                // GetData writes its error into sErr; the throw carries that text and the catch
                // stores it back.
                if (oTools.GetData(oTools.Native, sCommand, ref ds, ref sErr) != 1) throw new System.ApplicationException(sErr);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    sharedPath = ds.Tables[0].Rows[0]["SHARED_PATH"].ToString();
                    driveLetter = ds.Tables[0].Rows[0]["DRIVE_LETTER"].ToString();
                    RevitDriveLetter = ds.Tables[0].Rows[0]["SHARED_FOLDER"].ToString();


                }

                iRet = 1;

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }

            return iRet;

        }

        /// <summary>
        /// Same read as ReadSharedDriveDetail, but it returns only SHARED_PATH and DRIVE_LETTER.
        /// The return codes have the same meaning.
        /// </summary>
        public int ReadSharedDriveDetails(ref string sharedPath, ref string driveLetter, ref string sErr)
        {
            int iRet = -1;
            string[] sCommand = new string[1];
            DataSet ds = null;
            string strError = string.Empty;
            try
            {
                if (!InitialiseTools(ref strError))
                {
                    MessageBox.Show(strError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                sCommand[0] = "*, SELECT DRIVE_LETTER,SHARED_PATH , WRENCH_DRIVE_SHARED_PATH,SHARED_FOLDER  FROM SERVER_MST SM INNER JOIN SYS_CONFIG SC ON SC.NATIVE_SERVER_ID = SM.SERVER_ID";

                if (oTools.GetData(oTools.Native, sCommand, ref ds, ref sErr) != 1) throw new System.ApplicationException(sErr);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    sharedPath = ds.Tables[0].Rows[0]["SHARED_PATH"].ToString();
                    driveLetter = ds.Tables[0].Rows[0]["DRIVE_LETTER"].ToString();


                }

                iRet = 1;

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }

            return iRet;

        }

        /// <summary>
        /// Queues replication of iFileID to every server configured for the document's order,
        /// except the file's own FILE_INDEX server. One INPUT_MAIN row is built per target server
        /// and the set is submitted through cDocument.CreateReplicationRequest. On success the
        /// submitted DataSet is written, with schema, to RaiseReplicationNucleusSchema.XML under
        /// ApplicationPath. Returns -1 when submission fails or anything throws; otherwise it
        /// returns the last intermediate result it stored, which is the GetData result when there
        /// is no target server.
        /// </summary>
        public int RaiseReplicationRequest(int iFileID, ref string sErr)
        {
            int iRet = -1;

            string machine_name = string.Empty;
            string machine_ipaddress = string.Empty;
            DataSet itemIDs = new DataSet();
            DataRow itemRow = null;
            string[] sqlCmd = new string[1];


            DataSet servers = new DataSet();
            int iServerId = 0;
            try
            {

                WriteLog_RevitVersion("Raise Replication Request Start");
                // The subquery excludes the server already holding the file, so an order
                // configured only with that server yields no rows and nothing is queued.
                sqlCmd[0] = string.Format(@"*,SELECT ORS.SERVER_ID FROM ORDER_REPLICA_SERVER_CONFIG ORS INNER JOIN DOC_INFO DI ON DI.ORDER_ID=ORS.ORDER_ID WHERE DI.FILE_ID={0} AND ORS.SERVER_ID!=(SELECT SERVER_ID FROM FILE_INDEX WHERE FILE_ID={0})", iFileID);
                WriteLog_RevitVersion("Get Server list : " + sqlCmd[0]);
                iRet = oTools.GetData(oTools.Native, sqlCmd, ref servers, ref sErr);



                if (servers != null && servers.Tables.Count > 0 && servers.Tables[0].Rows.Count > 0)
                {

                    Nucleus_GateWay.cDocument oCdocument = new Nucleus_GateWay.cDocument(ref oTools);

                    // The machine details fill RAISED_FROM_MACHINE below. This call's result
                    // becomes the method's return value unless something later changes it.
                    iRet = oTools.GetMachineNameAndIp(ref machine_name, ref machine_ipaddress, ref sErr);

                    itemIDs = null;
                    itemIDs = new DataSet();
                    // The schema call supplies the INPUT_MAIN table layout; if it fails the method
                    // returns without queuing anything.
                    if (oCdocument.GetSchemaCreateReplicationRequest(ref itemIDs, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed) return iRet;

                    for (int j = 0; j < servers.Tables[0].Rows.Count; j++)
                    {
                        int.TryParse(servers.Tables[0].Rows[j]["SERVER_ID"].ToString(), out iServerId);
                        itemRow = itemIDs.Tables["INPUT_MAIN"].NewRow();

                        // PROCESS_ID numbers the rows from 1, so servers 3 and 5 give rows (1,
                        // server 3) and (2, server 5).
                        itemRow["PROCESS_ID"] = j + 1;
                        itemRow["FILE_ID"] = iFileID;
                        itemRow["SERVER_ID"] = iServerId;
                        // The column receives the IP address, and only when a machine name was
                        // obtained.
                        if (machine_name != string.Empty)
                        {
                            itemRow["RAISED_FROM_MACHINE"] = machine_ipaddress;
                        }

                        itemIDs.Tables["INPUT_MAIN"].Rows.Add(itemRow);

                    }

                    if (itemIDs != null && itemIDs.Tables.Count > 0 && itemIDs.Tables[0].Rows.Count > 0)
                    {
                        if (oCdocument.CreateReplicationRequest(ref itemIDs, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            WriteLog_RevitVersion("Raise Replication Request Error: " + sErr);
                            return -1;

                        }
                        // Written only after a successful submission; a failure has already
                        // returned -1.
                        itemIDs.WriteXml(oTools.ApplicationPath + "\\RaiseReplicationNucleusSchema.XML", XmlWriteMode.WriteSchema);
                    }

                }
                WriteLog_RevitVersion("Raise Replication Request END");
            }
            catch (Exception ex)
            {
                WriteLog_RevitVersion("Raise Replication Request Error: " + ex.Message);
                iRet = -1;

            }

            return iRet;

        }

        /// <summary>
        /// Variant of GetRevitFileInfo for undoing a checkout. It requires a login but does not
        /// call InitialiseTools, so oCnnetion must already exist. After resolving FILE_ID, IDOC_ID
        /// and IS_REVIT_CENTRALFILE, it requires a REVIT_LATEST_FILES row whose LOCAL_FILE_PATH is
        /// the (possibly converted) path and whose MACHINE_NAME is this computer. It returns that
        /// row's LOCAL_FILE_PATH and SAVED_BY plus this machine's name; with no such row it returns
        /// Failure with the message that the file has not been checked out.
        /// </summary>
        public CEnumerator.ReturnCode GetRevitFileInfoForUndoCheckout(string filePath, ref int isCentralFile, ref string localFilePath, ref string sSavedy
            , ref int iDocId, ref int fileID, ref string machineName, ref string sErr)
        {
            int iRet = -1;

            string[] oSQLCommand = new string[1];
            string sLocalServerFilePath = string.Empty;
            DataSet oDsFileInfo = new DataSet();
            DataSet oDsRevitInfo = new DataSet();
            FileManager.FileManager oFileManager = null;

            try
            {

                // When not logged in, it returns Failure directly, with sErr set by IsLogIn.
                if (oCnnetion.IsLogIn(ref sErr))
                {

                    oFileManager = new FileManager.FileManager(ref oTools);
                    if (oAcad == null) oAcad = new cAutoCAD(ref oTools);

                    if (IsInlineFilePathIsInSharedDrvie(ref filePath, ref sErr).Equals(true))
                    {
                        oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);

                        oSQLCommand[0] = string.Format(@"*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID FROM FILE_INDEX FI LEFT JOIN
                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE VAULT_PATH = N'{0}'"
                                                                                        , oTools.CompileSQL(filePath.Trim()));
                        iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsFileInfo, ref sErr);
                    }
                    else
                    { 
                        // As in GetRevitFileInfo, a non-shared path is taken as a local copy and
                        // mapped to its central FILE_ID; without a row, fileID keeps the caller's
                        // value.
                        oSQLCommand[0] = "*, SELECT FILE_ID FROM REVIT_LATEST_FILES WHERE LOCAL_FILE_PATH = N'" + oTools.CompileSQL(filePath) + "'";

                        if (oTools.GetData(oTools.Native, oSQLCommand, ref oDsRevitInfo, ref sErr) != 1) throw new System.ApplicationException(sErr);

                        if (oDsRevitInfo != null && oDsRevitInfo.Tables.Count > 0 && oDsRevitInfo.Tables[0].Rows.Count > 0)
                            fileID = Int32.Parse(oDsRevitInfo.Tables[0].Rows[0]["FILE_ID"].ToString());

                        oSQLCommand[0] = string.Format(@"*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID FROM FILE_INDEX FI LEFT JOIN
                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE FI.FILE_ID = " + fileID.ToString());

                        iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsFileInfo, ref sErr);
                    }

                    // Only Tables[0] is read because a single query is sent; there is no replica
                    // fallback here.
                    if (oDsFileInfo != null && oDsFileInfo.Tables.Count > 0 && oDsFileInfo.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDsFileInfo.Tables[0].Rows[0]["FILE_ID"].ToString(), out fileID);
                        int.TryParse(oDsFileInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                        int.TryParse(oDsFileInfo.Tables[0].Rows[0]["IS_REVIT_CENTRALFILE"].ToString(), out isCentralFile);

                    }
                    else
                    {
                        throw new Exception("Wrench cannot find any information regarding the file : " + filePath);
                    }

                    // The machine name returned is always this computer's, the same value the
                    // checkout row is matched on.
                    machineName = System.Environment.MachineName;
                    oSQLCommand[0] = null;
                    oDsRevitInfo = new DataSet();

                    // There is no ORDER BY, so when several rows match, the database decides which
                    // one TOP 1 returns.
                    oSQLCommand[0] = string.Format(@"*,SELECT TOP 1 LOCAL_FILE_PATH,SAVED_BY FROM REVIT_LATEST_FILES WHERE LOCAL_FILE_PATH = N'{0}' AND MACHINE_NAME = N'{1}'"
                                                                , oTools.CompileSQL(filePath.Trim()),
                                                                  oTools.CompileSQL(machineName));


                    iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsRevitInfo, ref sErr);

                    if (oDsRevitInfo != null && oDsRevitInfo.Tables.Count > 0 && oDsRevitInfo.Tables[0].Rows.Count > 0)
                    {
                        localFilePath = oDsRevitInfo.Tables[0].Rows[0]["LOCAL_FILE_PATH"].ToString();
                        sSavedy = oDsRevitInfo.Tables[0].Rows[0]["SAVED_BY"].ToString();

                    }
                    else
                    {
                        // This exception is how callers learn there is nothing to undo.
                        throw new Exception("The selected file has not been checked out");
                    }
                }
                else
                {
                    return CEnumerator.ReturnCode.Failure;
                }
                return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                // Errors are logged under the GetRevitFileInfo function label, not this method's
                // name.
                WriteLog(ex.StackTrace, "GetRevitFileInfo", "CDocLibrary", "WA_DocLib");
                return CEnumerator.ReturnCode.Failure;

            }
            finally
            {
                oDsFileInfo = null;
                oDsRevitInfo = null;
                oSQLCommand = null;
            }


        }

        /// <summary>
        /// Converts the directory to its shared form, then applies winRight 0 with Allow through
        /// ApplyWindowsSecurityToDirectory, which acts only on paths starting with a backslash. The
        /// conversion's result is overwritten, so only the security step decides the return value.
        /// </summary>
        public int ApplyWindowsSecurityToDirectoryForSaveRevit(string directoryPath, ref string sErr)
        {
            int iRet = -1;
            FileManager.FileManager oFileManager = null;
            try
            {
                oFileManager = new FileManager.FileManager(ref oTools);
                iRet = oFileManager.replaceDriveLetterWithSharedPath(ref directoryPath, ref sErr);
                iRet = ApplyWindowsSecurityToDirectory(directoryPath, 0, System.Security.AccessControl.AccessControlType.Allow, ref sErr);
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }

            return iRet;
        }
        /// <summary>
        /// Releases a user's checkout of a central file. If filePath exists, the file's _backup
        /// folder (when present) goes through ApplyWindowsSecurityToDirectory with winRight 0, the
        /// file is made read-only through cAutoCAD.ChangeFileAttribute, and the REVIT_LATEST_FILES
        /// row matching file id, path, user and machine is deleted. A file missing from disk
        /// changes nothing and still returns Success; a failed login returns Failure. The shared
        /// oAcad field is null afterwards.
        /// </summary>
        public CEnumerator.ReturnCode UndoCheckout(string sUsername, int fileID, string filePath, string sMachineName, ref string sErr)
        {

            string[] oCommand = null;
            string strError = string.Empty;
            int iRet = -1;
            string[] SQLRet = new string[1];
            string sBackupFile = string.Empty;
            string backupDirectory = string.Empty;
            string backupFileName = string.Empty;
            DataSet ds = new DataSet();
            FileManager.FileManager oFileManager = null;
            oAcad = new cAutoCAD(ref oTools);
            try
            {

                if (oCnnetion.IsLogIn(ref strError))
                {


                    oAcad = new cAutoCAD(ref oTools);

                    if (File.Exists(filePath))
                    {

                        // The backup folder sits beside the file: for P\A.rvt it is P\A_backup.
                        backupDirectory = Path.GetDirectoryName(filePath);
                        backupFileName = Path.GetFileNameWithoutExtension(filePath);

                        backupDirectory = backupDirectory + "\\" + backupFileName + "_backup";

                        if (Directory.Exists(backupDirectory))
                        {
                            iRet = ApplyWindowsSecurityToDirectory(backupDirectory, 0, System.Security.AccessControl.AccessControlType.Allow, ref sErr);
                            if (iRet < 0)
                            {
                                throw new System.Exception(sErr);
                            }
                        }


                        oAcad.ConnectionObject = ConnectionObject;
                        // The connection is handed to the helper just before this call. A negative
                        // result aborts before the row is deleted, so the checkout record survives
                        // a failed attribute change.
                        iRet = oAcad.ChangeFileAttribute(filePath, System.IO.FileAttributes.ReadOnly, ref sErr);

                        if (iRet < 0)
                        {
                            throw new System.ApplicationException(sErr);
                        }

                        oCommand = new string[1];

                        // All four keys must match, so a row belonging to another user or machine
                        // for the same file is never removed. filePath and the machine name are
                        // trimmed; the user name is not.
                        oCommand[0] = string.Format(@"DELETE FROM REVIT_LATEST_FILES WHERE FILE_ID={0} AND LOCAL_FILE_PATH=N'{1}' AND SAVED_BY=N'{2}' AND MACHINE_NAME=N'{3}' "
                                                                , fileID, oTools.CompileSQL(filePath.Trim()),
                                                                oTools.CompileSQL(sUsername), oTools.CompileSQL(sMachineName.Trim()));

                        // Only a negative ExecuteSQL result counts as failure.
                        if (oTools.ExecuteSQL(oTools.Native, oCommand, ref SQLRet, ref sErr) < 0)
                        {
                            return CEnumerator.ReturnCode.Failure;
                        }

                        return CEnumerator.ReturnCode.Success;
                    }
                }
                else
                {
                    return CEnumerator.ReturnCode.Failure;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "GetRevitFileInfo", "CDocLibrary", "WA_DocLib");
                return CEnumerator.ReturnCode.Failure;

            }
            finally
            {
                oAcad = null;
            }

            return CEnumerator.ReturnCode.Success;
        }

        /// <summary>
        /// Applies an access rule to a directory through Tools.ApplyWindowsSecurityToDirectory, but
        /// only for paths starting with a backslash; any other path returns 1 with nothing changed.
        /// winRight and controlType pass straight through, and callers in this class pass 0 or 4.
        /// Returns 0 when InitialiseTools fails, -1 after logging any error, and 1 otherwise.
        /// </summary>
        public int ApplyWindowsSecurityToDirectory(string directoryPath, int winRight
                       , System.Security.AccessControl.AccessControlType controlType, ref string sErr)
        {
            try
            {
                // Drive-letter paths are skipped, so callers convert to the shared form first, as
                // ApplyWindowsSecurityToDirectoryForSaveRevit and SaveRevitFile do.
                if (directoryPath.StartsWith(@"\"))
                {
                    if (!InitialiseTools(ref sErr))
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return 0;
                    }

                    if (oTools.ApplyWindowsSecurityToDirectory(directoryPath, winRight, controlType, ref sErr, true) < 0)
                    {
                        throw new System.Exception(sErr);
                    }
                }

                return 1;
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message, "ApplyWindowsSecurityToDirectory", "CDocLibrary", "WA_DocLib");
                return -1;
            }
        }

        /// <summary>
        /// Sets the user up to work on a central .RVT file from outside the host. It checks that
        /// the file is a known central file and that the login may check it out, then reuses or
        /// recreates the user's local copy. A recorded local copy that is missing from disk is
        /// passed to UndoCheckout before a new copy is made; an existing one is offered for
        /// opening; no record leads straight to CreateLocalCopyForCollaborate. Returns the copy
        /// result or 1, and -1 with a desktop message box on any error.
        /// </summary>
        public int Collaborate(string filePath, string userName, ref string rsErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            rsErr = string.Empty;
            DataSet oSSWDSetting = new DataSet();
            int iRetVal = -1;
            int iClean = -1;
            int iFileNotFound = -1;
            int isCentralFile = 0;
            int iRet1 = -1;
            int iDocId = -1;
            int iFileId = -1;
            string localFilePath = string.Empty;
            string backupDirectory = string.Empty;
            string backupFileName = string.Empty;
            string sCreatedBy = string.Empty;
            bool bSecurity = false;
            int iOrderId = -1;

            try
            {
                // Empty input throws, so it ends in the message box and -1.
                if (string.IsNullOrWhiteSpace(filePath)) throw new System.Exception("File path is empty");

                // This is a case-insensitive substring test, so any path containing .rvt anywhere
                // qualifies.
                if (filePath.ToUpper().Contains(".RVT"))
                {
                    if (!InitialiseTools(ref rsErr))
                    {
                        MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return iClean;
                    }
                    oAcad = new cAutoCAD(ref oTools);
                    // The userName argument is replaced by the Tools user, so the caller's value
                    // is never used.
                    userName = oTools.UserName;

                    // When not logged in, iClean stays -1 and no message is shown.
                    if (oCnnetion.IsLogIn(ref rsErr))
                    {

                        iRet = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId
                        , ref sCreatedBy, ref iOrderId, ref rsErr);

                        // GetRevitFileInfo converts only its own copy of the path, so the caller's
                        // filePath is converted here before it is used for the permission check,
                        // the undo and the copy.
                        oAcad.replaceDriveLetterWithSharedPath(ref filePath, ref rsErr);

                        if (iRet == CEnumerator.ReturnCode.Success)
                        {

                            // Only central files (flag 1) can be collaborated on; anything else
                            // throws.
                            if (isCentralFile.Equals(1))
                            {
                                // Both a Failure result and a refusal (bSecurity false) become
                                // exceptions; a refusal uses CSecurity's message when it gave one.
                                if (IsCheckoutPermissionExists(filePath, ref bSecurity, ref rsErr) == CEnumerator.ReturnCode.Failure) throw new Exception(rsErr);
                                if (bSecurity.Equals(false))
                                {
                                    if (!string.IsNullOrWhiteSpace(rsErr)) throw new Exception(rsErr);
                                    throw new Exception("You do not have edit permission for the current document.");
                                }
                                // Set before the branches so that opening an existing local copy,
                                // or declining to open it, still returns 1.
                                iClean = 1;
                                if (!string.IsNullOrWhiteSpace(localFilePath))
                                {
                                    // The record points to a file that no longer exists, so it is
                                    // passed to UndoCheckout with this machine's name before a
                                    // fresh copy is made.
                                    if (!File.Exists(localFilePath))
                                    {
                                        string sMachineName = Environment.MachineName;
                                        if (UndoCheckout(userName, iFileId, filePath, sMachineName, ref rsErr) == CEnumerator.ReturnCode.Failure)
                                        {
                                            throw new Exception(rsErr);
                                        }
                                        iClean = CreateLocalCopyForCollaborate(iDocId, iFileId, filePath, userName);

                                    }
                                    else
                                    {
                                        // Declining leaves the file closed, and the method still
                                        // returns 1.
                                        string message = string.Format("There is a local file [{0}] available and it may be newer. Do you  want to open it?", localFilePath);
                                        if (MessageBox.Show(message, "Wrench Enterprise", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                        {
                                            System.Diagnostics.Process.Start(localFilePath);
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                else
                                {
                                    iClean = CreateLocalCopyForCollaborate(iDocId, iFileId, filePath, userName);

                                }

                            }



                            else
                            {
                                throw new System.Exception("The selected file is not a central file");
                            }

                        }

                        else
                        {
                            iClean = -1;
                            throw new System.Exception(" Wrench did not find any information regarding the file");

                        }


                    }

                    else
                    {
                        iClean = -1;
                    }



                }
                else
                {
                    iClean = -1;
                    throw new System.Exception("Please select a .RVT file to collaborate");
                }






            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                WriteLog(string.Format("Collaborate (Exception) : " + ex.StackTrace, filePath), "Collaborate", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oAcad = null;

            }

            return iClean;

        }

        /// <summary>
        /// Lets the user save a copy of the central file, opens it, records it in
        /// REVIT_LATEST_FILES, and clears attributes on the copy. It then passes the central file's
        /// _backup folder to ApplyWindowsSecurityToDirectory with winRight 4 and makes the central
        /// file normal again. Returns 1 on success and -1 after a message box on cancel or error;
        /// the shared oAcad field is null afterwards.
        /// </summary>
        public int CreateLocalCopyForCollaborate(int iDocId, int iFileId, string sFilePath, string userName)
        {
            string strError = string.Empty;
            string backupDirectory = string.Empty;
            string backupFileName = string.Empty;
            int iRetVal = 0;
            oAcad = new cAutoCAD(ref oTools);
            try
            {
                oAcad.ConnectionObject = ConnectionObject;
                SaveFileDialog sfd = new SaveFileDialog();
                // The dialog starts in the user's Documents folder with the central file's name
                // suggested.
                sfd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                sfd.Filter = "Revit files (*.RVT)|*.rvt|All Files (*.*)|*.*";

                sfd.FileName = Path.GetFileName(sFilePath);

                if (sfd.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(sfd.FileName))
                {
                    // File.Copy is called without overwrite, so it throws if the chosen file
                    // already exists, which ends in the message box and -1.
                    File.Copy(sFilePath, sfd.FileName);
                    // The copy is launched with its associated program before
                    // UpdateRevitRecentFileInfo records it; that call's result is not checked.
                    System.Diagnostics.Process.Start(sfd.FileName);

                    UpdateRevitRecentFileInfo(iFileId, sFilePath, sfd.FileName);

                    // Clears every attribute on the copy directly, then repeats the change through
                    // the helper.
                    File.SetAttributes(sfd.FileName, System.IO.FileAttributes.Normal);

                    oAcad.ChangeFileAttribute(sfd.FileName, System.IO.FileAttributes.Normal, ref strError);
                    if (iRetVal < 0)
                    {
                        throw new System.Exception(strError);
                    }
                    backupDirectory = Path.GetDirectoryName(sFilePath);
                    backupFileName = Path.GetFileNameWithoutExtension(sFilePath);

                    backupDirectory = backupDirectory + "\\" + backupFileName + "_backup";



                    if (Directory.Exists(backupDirectory))
                    {
                        // winRight 4 with Allow, applied only if the backup folder exists and its
                        // path starts with a backslash.
                        iRetVal = ApplyWindowsSecurityToDirectory(backupDirectory, 4, System.Security.AccessControl.AccessControlType.Allow, ref strError);
                        if (iRetVal < 0)
                        {
                            throw new System.Exception(strError);
                        }
                    }
                    // A negative result throws, ending in the message box and -1.
                    iRetVal = oAcad.ChangeFileAttribute(sFilePath, System.IO.FileAttributes.Normal, ref strError);
                    if (iRetVal < 0)
                    {
                        throw new System.Exception(strError);
                    }
                    return 1;

                }
                else
                {
                    throw new System.Exception("Failed to create the local copy of the file");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
            finally
            {
                oAcad = null;
            }
            return -1;
        }



        /// <summary>
        /// Collects where and how a document should be saved through the modal frmAddCentralFile
        /// form. This happens after setup, login and reading the shared drive letter. The form's
        /// file id, path, metadata DataSet and vault flag are copied into the ref parameters.
        /// Returns Success whenever the form was shown, whatever the user did in it, so callers
        /// judge the outcome from the outputs. The form is disposed in the finally block.
        /// </summary>
        public CEnumerator.ReturnCode GetSaveAsPathAndMetaData(ref int iFileId, ref string filePath, ref DataSet oDsFileInfo, ref bool bWrenchDoc, bool bCentralFile
            , ref string sErr, int RDoc_Type, string RevitLocalPath)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            frmAddCentralFile oFrmAddCentralfile = null;

            string sSharedPath = string.Empty;
            string sDriveLetter = string.Empty;
            string sRevitDriveLetter = string.Empty;
            try
            {

                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return CEnumerator.ReturnCode.Failure;
                }


                // sDriveLetter receives DRIVE_LETTER and is then made into a root, for example "W" becomes "W:\".
                if (ReadSharedDriveDetail(ref sSharedPath, ref sDriveLetter, ref sErr, ref sRevitDriveLetter) != 1) throw new System.ApplicationException(sErr);
                // A value already containing :\ is kept as it is.
                if (!sDriveLetter.Contains(":\\")) sDriveLetter = sDriveLetter + @":\";

                // The form receives the central-file flag, the rooted drive letter, the shared
                // Tools, the host's local path and the connection.
                oFrmAddCentralfile = new frmAddCentralFile(bCentralFile, sDriveLetter, ref oTools, RevitLocalPath, ConnectionObject);
                oFrmAddCentralfile.RevitDocumentType = RDoc_Type;
                oFrmAddCentralfile.ShowDialog();
                // The outputs are read after ShowDialog returns, when the form is closed but not
                // yet disposed.
                iFileId = oFrmAddCentralfile.iFileId;
                filePath = oFrmAddCentralfile.filePath;
                oDsFileInfo = oFrmAddCentralfile.oDsDocMetaData;
                bWrenchDoc = oFrmAddCentralfile.bWrenchDoc;
                iRet = CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                iRet = CEnumerator.ReturnCode.Failure;
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "GetSaveAsPathAndMetaData", "CDocLibrary", "WA_DocLib");
            }
            finally
            {
                if (oFrmAddCentralfile != null) oFrmAddCentralfile.Dispose();
            }

            return iRet;



        }

        /// <summary>
        /// Prepares a save to the shared drive. It converts the path to its shared form
        /// (fileSavedPath is updated for the caller), passes the parent directory to
        /// ApplyWindowsSecurityToDirectory with winRight 4, and clears the file's attributes if it
        /// already exists. Returns Failure with a message when the directory does not exist or the
        /// rights step fails.
        /// </summary>
        public CEnumerator.ReturnCode SaveRevitFile(ref string fileSavedPath, ref string sErr)
        {
            CEnumerator.ReturnCode iRet1 = CEnumerator.ReturnCode.Failure;
            // This local variable shadows the oAcad field, so the field is not touched by this
            // method.
            cAutoCAD oAcad = null;
            int iRetVal = -1;
            string sDirectoryPath = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }
                oAcad = new cAutoCAD(ref oTools);
                oAcad.replaceDriveLetterWithSharedPath(ref fileSavedPath, ref sErr);

                // Directory.GetParent gives the folder that holds the file; for a root path it
                // returns null, and the FullName access throws into the catch.
                sDirectoryPath = Directory.GetParent(fileSavedPath).FullName;

                if (Directory.Exists(sDirectoryPath))
                {
                    iRetVal = ApplyWindowsSecurityToDirectory(sDirectoryPath, 4, System.Security.AccessControl.AccessControlType.Allow, ref sErr);
                    if (iRetVal < 0)
                    {
                        return CEnumerator.ReturnCode.Failure;
                    }
                    // An existing file gets Normal attributes; a file not yet on disk is skipped.
                    if (File.Exists(fileSavedPath)) File.SetAttributes(fileSavedPath, System.IO.FileAttributes.Normal);
                    iRet1 = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    sErr = string.Format("Directory ({0}) does not exists.", sDirectoryPath);
                    return CEnumerator.ReturnCode.Failure;
                }

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }

            return iRet1;
        }

        /// <summary>
        /// Registers a saved file as the document's current file. It reserves a new id from the
        /// NEXT_FILE_ID counter of CONFIG_DOC and inserts a FILE_INDEX row for fileSavedPath on
        /// oTools.MainServerID, with FILE_TYPE .RVT and the file name as ORIGINAL_F_NAME. It then
        /// points DOC_INFO.FILE_ID of iDocID at the new row. Both statements go in one ExecuteSQL
        /// call; the previous FILE_INDEX row is left in place.
        /// </summary>
        public CEnumerator.ReturnCode UpdateFileInfo(int iDocID, string sLoginName, string fileSavedPath, bool bCentralFile, ref string sErr)
        {

            string[] sqlCmd = new string[2];
            string[] oRetStat = new string[2];

            int iNextId = -1;

            try
            {

                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }


                if (oTools.GetNextID("NEXT_FILE_ID", "CONFIG_DOC", ref iNextId, ref sErr) < 1) throw new System.ApplicationException(sErr);
                // The two INSERTs differ only in the IS_REVIT_CENTRALFILE literal: 0 for a plain
                // file, 1 for a central file.
                if (bCentralFile.Equals(false))
                {
                    sqlCmd[0] = string.Format(@"INSERT INTO FILE_INDEX(FILE_ID,VAULT_PATH,SERVER_ID,IS_ENCRYPTED,PDF_CREATION_STATUS,LOGIN_NAME,
                                            IS_REVIT_CENTRALFILE,FILE_TYPE,ORIGINAL_F_NAME) 
                                            VALUES({0},N'{1}',{2},{3},{4},N'{5}',0,N'{6}',N'{7}')"
                    , iNextId, oTools.CompileSQL(fileSavedPath), oTools.MainServerID, 0, 0, oTools.CompileSQL(sLoginName), ".RVT", oTools.CompileSQL(Path.GetFileName(fileSavedPath)));
                }
                else
                    sqlCmd[0] = string.Format(@"INSERT INTO FILE_INDEX(FILE_ID,VAULT_PATH,SERVER_ID,IS_ENCRYPTED,PDF_CREATION_STATUS,LOGIN_NAME,IS_REVIT_CENTRALFILE,FILE_TYPE,ORIGINAL_F_NAME) 
                                            VALUES({0},N'{1}',{2},{3},{4},N'{5}',1,N'{6}',N'{7}')"
                      , iNextId, oTools.CompileSQL(fileSavedPath), oTools.MainServerID, 0, 0, oTools.CompileSQL(sLoginName), ".RVT", oTools.CompileSQL(Path.GetFileName(fileSavedPath)));


                // Placed after the insert in the same batch, so the new id exists before DOC_INFO
                // refers to it.
                sqlCmd[1] = string.Format("UPDATE DOC_INFO SET FILE_ID = {0} WHERE IDOC_ID = {1}", iNextId, iDocID);

                if (oTools.ExecuteSQL(oTools.Native, sqlCmd, ref oRetStat, ref sErr) < 0) throw new System.Exception(sErr);
                return CEnumerator.ReturnCode.Success;

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.ToString(), "UpdateFileInfo", "CDocLibrary", "WA_DocLib");
                return CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                sqlCmd = null;
                oRetStat = null;

            }

        }
        /// <summary>
        /// Lets the user pick an .RVT file and resolves it. It opens the file through OpenRevitFile
        /// only when the login is an active member of the document's project (CheckProjectSecurity
        /// returns 1) and the document is in the user's workspace (CheckIsWorkSpace above 0 with no
        /// error). A cancelled dialog returns Failure with a cancel message in sErr; a refused
        /// project check returns Failure with whatever sErr holds.
        /// </summary>
        public CEnumerator.ReturnCode OpenFromRevit(string filePath, string sLastPath, ref string sErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            OpenFileDialog ofd = null;
            CEnumerator.ReturnCode isFileExists = CEnumerator.ReturnCode.Failure;
            int iDocId = 0;
            int isCentralFile = -1;
            int iFileId = 0;
            int iOrderId = -1;
            string localFilePath = string.Empty;
            string sCreatedBy = string.Empty;
            bool bHasPermission = false;
            int iRet1 = -1;
            bool bProjSecurity = false;
            int iGenoKey = -1;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                ofd = new OpenFileDialog();
                if(string.IsNullOrWhiteSpace(sLastPath))
                {
                    // With no remembered folder, the dialog starts at the root of the W drive.
                    ofd.InitialDirectory = @"W:\";
                }
                else{
                    ofd.InitialDirectory = sLastPath;
                }
                ofd.Filter = "Revit files (*.RVT)|*.rvt|All Files (*.*)|*.*";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    filePath = ofd.FileName;
                    sLastPath = Path.GetDirectoryName(filePath);
                    if (!oCnnetion.IsLogIn(ref sErr))
                    {
                        return CEnumerator.ReturnCode.Failure;
                    }

                    isFileExists = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId
                    , ref sCreatedBy, ref iOrderId, ref sErr);

                    if (isFileExists == CEnumerator.ReturnCode.Success)
                    {
                        if (CheckProjectSecurity(ref bProjSecurity, iOrderId, ref sErr) == 1)
                        {
                            iRet1 = -1;
                            // The match is by file name only, against FILE_INDEX rows flagged as
                            // central files.
                            iRet1 = CheckIsWorkSpace(Path.GetFileName(filePath), oTools.LoginName, ref sErr);
                            if (iRet1 <= 0 || !string.IsNullOrWhiteSpace(sErr))
                            {
                                WriteLog_RevitVersion(" Not in workspace ");
                                return CEnumerator.ReturnCode.Failure;
                            }
                            if (OpenRevitFile(iFileId, filePath, ref localFilePath, isCentralFile, ref sErr) == CEnumerator.ReturnCode.Success) return CEnumerator.ReturnCode.Success;
                        }
                        

                    }
                    else return CEnumerator.ReturnCode.Failure;


                }
                else throw new System.ApplicationException("Operation cancelled by user");
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
            return iRet;
        }

        /// <summary>
        /// Checkout counterpart of OpenFromRevit. After setup and login it lets the user pick a
        /// file, resolves it, requires CheckProjectAndGenealogySecurity to return 1, and runs
        /// OpenRevitFile. On success, filePath and rLocalFilePath both receive the local copy path,
        /// which is empty when the user declined a local copy. rCentralFilePath always receives the
        /// picked path.
        /// </summary>
        public CEnumerator.ReturnCode OpenCheckoutFromRevit(ref string filePath, string sLastPath, ref string rCentralFilePath, ref string rLocalFilePath, ref string sErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            OpenFileDialog ofd = null;
            CEnumerator.ReturnCode isFileExists = CEnumerator.ReturnCode.Failure;
            int iDocId = 0;
            int isCentralFile = -1;
            int iFileId = 0;
            int iOrderId = -1;
            string localFilePath = string.Empty;
            string sCreatedBy = string.Empty;
            bool bProjSecurity = false;
            int iGenoKey = -1;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return CEnumerator.ReturnCode.Failure;
                }

                ofd = new OpenFileDialog();
                if (string.IsNullOrWhiteSpace(sLastPath))
                {
                    ofd.InitialDirectory = @"\\fileserver.example";
                }
                else
                {
                    ofd.InitialDirectory = sLastPath;
                }
                ofd.Filter = "Revit files (*.RVT)|*.rvt|All Files (*.*)|*.*";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    filePath = ofd.FileName;
                    rCentralFilePath = ofd.FileName;
                    sLastPath = Path.GetDirectoryName(filePath);

                    isFileExists = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId
                    , ref sCreatedBy, ref iOrderId, ref sErr);

                    if (isFileExists == CEnumerator.ReturnCode.Success)
                    {
                        if (CheckProjectAndGenealogySecurity(ref bProjSecurity, iOrderId, iGenoKey, iDocId, ref sErr) == 1)
                        {

                            if (OpenRevitFile(iFileId, filePath, ref localFilePath, isCentralFile, ref sErr) == CEnumerator.ReturnCode.Success)
                            {
                                // From here the caller continues with the local copy instead of
                                // the central file.
                                filePath = localFilePath;
                                rLocalFilePath = localFilePath;
                                return CEnumerator.ReturnCode.Success;
                            }

                        }
                        else return CEnumerator.ReturnCode.Failure;

                    }
                    else return CEnumerator.ReturnCode.Failure;


                }
                else throw new System.ApplicationException("Operation cancelled by user");
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
            return iRet;
        }
        //Revit open 
        private CEnumerator.ReturnCode OpenRevitFile(int iFileId, string filePath, ref string localFilePath, int isCentralFile, ref string sErr)
        {
            string LocalFilePath = string.Empty;
            string sErrMsg = string.Empty;
            bool bForCheckout = false;
            try
            {
                // Any path lacking .rvt gets the extension appended, so A becomes A.rvt before the
                // existence test.
                if (!filePath.ToUpper().Contains(".RVT")) filePath += ".rvt";
                if (filePath.Length != 0)
                {
                    // A missing file returns Failure with a fixed message.
                    if (File.Exists(filePath))
                    {
                        // Non-central files (flag 0) are simply launched with their associated
                        // program; no copy or permission check is done.
                        if (isCentralFile.Equals(0))
                        {
                            System.Diagnostics.Process.Start(filePath);
                        }
                        else
                        {
                            // A recorded local copy that still exists triggers the replace
                            // question. Declining leaves everything as it is and still returns
                            // Success.
                            if (!string.IsNullOrWhiteSpace(localFilePath) && File.Exists(localFilePath))
                            {
                                string message = string.Format("There is a local file [{0}] available and it may be newer. Do you want to replace the existing file?", localFilePath);
                                if (MessageBox.Show(message, "Wrench Enterprise", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // Delete errors are ignored; CreateLocalCopy later deletes the
                                    // chosen target itself if it exists.
                                    try
                                    {
                                        if (File.Exists(localFilePath))
                                        {
                                            File.Delete(localFilePath);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // Permission is checked after the old copy has been deleted,
                                    // so a refusal at this point leaves the user with no local
                                    // copy.
                                    if (IsCheckoutPermissionExists(filePath, ref bForCheckout, ref sErrMsg) == CEnumerator.ReturnCode.Failure) throw new Exception(sErrMsg);
                                    if (bForCheckout.Equals(false))
                                    {
                                        if (!string.IsNullOrWhiteSpace(sErrMsg)) throw new Exception(sErrMsg);
                                        throw new Exception("You do not have edit permission for the current document.");
                                    }

                                    if (CreateLocalCopy(iFileId, filePath, ref localFilePath, ref sErr) == CEnumerator.ReturnCode.Failure) throw new Exception(sErr);


                                }
                                else
                                {

                                }


                            }
                            else
                            {
                                if (IsCheckoutPermissionExists(filePath, ref bForCheckout, ref sErrMsg) == CEnumerator.ReturnCode.Failure) throw new Exception(sErrMsg);
                                if (bForCheckout.Equals(false))
                                {
                                    if (!string.IsNullOrWhiteSpace(sErrMsg)) throw new Exception(sErrMsg);
                                    throw new Exception("You do not have edit permission for the current document.");
                                }

                                // Permission is confirmed before the question, so only users
                                // allowed to check out are asked.
                                if (MessageBox.Show("Do you want to save it locally?", "Wrench Enterprise", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    if (CreateLocalCopy(iFileId, filePath, ref localFilePath, ref sErr) == CEnumerator.ReturnCode.Failure) throw new Exception(sErr);
                                }
                                else
                                {
                                    // Clears the caller's local path, so OpenCheckoutFromRevit
                                    // reports no local copy.
                                    localFilePath = string.Empty;
                                }

                            }

                        }
                        return CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        sErr = "Failed to read file path.";
                        return CEnumerator.ReturnCode.Failure;
                    }

                }
                else
                {
                    sErr = "Failed to read file path.";
                    return CEnumerator.ReturnCode.Failure;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
        }

        /// <summary>
        /// Asks where to save a local copy, suggesting the central name with the login and today's
        /// date appended. For example, A.rvt for login u1 becomes A_u1_ followed by the date in
        /// dd-MM-yyyy form and .rvt. It replaces any existing file at the target, copies the
        /// central file there and records the pair through UpdateRevitRecentFileInfo;
        /// sLocalFilePath receives the chosen path. Cancelling returns Failure with a message.
        /// </summary>
        private CEnumerator.ReturnCode CreateLocalCopy(int iFileId, string sFilePath, ref string sLocalFilePath, ref string sErr)
        {
            FileStream oFileStream = null;
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            string filePath = string.Empty;
            try
            {

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                sfd.Filter = "Revit files (*.RVT)|*.rvt|All Files (*.*)|*.*";
                sfd.FileName = Path.GetFileNameWithoutExtension(sFilePath) + "_" + oTools.LoginName + "_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + System.IO.Path.GetExtension(sFilePath);

                if (sfd.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(sfd.FileName))
                {
                    // The explicit delete is needed because File.Copy below does not overwrite.
                    if (File.Exists(sfd.FileName)) File.Delete(sfd.FileName);

                    File.Copy(sFilePath, sfd.FileName);

                    if (File.Exists(sfd.FileName))
                    {
                        // The pair is recorded only if the copy is present on disk.
                        iRet = UpdateRevitRecentFileInfo(iFileId, sFilePath, sfd.FileName);

                        try
                        {
                            File.Delete(sfd.FileName);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    sLocalFilePath = sfd.FileName;
                }
                else
                    throw new Exception("Failed to create the local copy of the file");
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                if (oFileStream != null) oFileStream.Close();
            }

            return CEnumerator.ReturnCode.Success;
        }

        /// <summary>
        /// Undoes a checkout when the user passes a local copy path.
        /// GetRevitFileInfoForUndoCheckout finds the checkout row for that path on this machine,
        /// the path is converted, and UndoCheckout deletes the row if it was saved by the current
        /// login. A row saved by someone else returns Failure naming them. A failed lookup returns
        /// Failure with a fixed not-checked-out message that replaces the lookup's own error.
        /// </summary>
        public CEnumerator.ReturnCode CheckUndoCheckoutForWDFiles(string filePath, ref string sErr)
        {
            CEnumerator.ReturnCode eReturn = CEnumerator.ReturnCode.Failure;
            CEnumerator.ReturnCode iRet1 = CEnumerator.ReturnCode.Failure;
            string localFilePath = string.Empty;
            int iDocId = 0;
            int iFileId = 0;
            int iIsCentralFile = 0;
            DataSet oDs = new DataSet();
            int iRet = -1;
            string sMachineName = string.Empty;
            string sLocalFilePath = string.Empty;
            string sLoginName = string.Empty;
            string sCentralPath = string.Empty;
            string sDirectory = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return CEnumerator.ReturnCode.Failure;
                }


                cAutoCAD oAcad = new cAutoCAD(ref oTools);
                // iFileId and sMachineName are passed on to UndoCheckout below.
                iRet1 = GetRevitFileInfoForUndoCheckout(filePath, ref iIsCentralFile, ref sLocalFilePath, ref sLoginName, ref iDocId, ref iFileId, ref sMachineName, ref sErr);
                if (iRet1 == CEnumerator.ReturnCode.Success)
                {
                    oAcad.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);
                    // Names are compared ordinally and case-sensitively, so a login that differs
                    // only in case is treated as another user.
                    if (sLocalFilePath != null && !oTools.LoginName.Equals(sLoginName))
                    {
                        sErr = string.Format("The selected file has already been checked out by '{0}'", sLoginName);
                        return CEnumerator.ReturnCode.Failure;
                    }

                    // Passes the current login, which matches the row's SAVED_BY after the check
                    // above.
                    iRet1 = UndoCheckout(oTools.LoginName, iFileId, filePath, sMachineName, ref sErr);

                    if (iRet1 == CEnumerator.ReturnCode.Success)
                    {
                        // The success message is shown here, so callers need not report it again.
                        MessageBox.Show("Operation successfull", "Wrench Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        eReturn = iRet1;
                    }
                }
                else
                {
                    sErr = string.Format("The selected file has not been checkedout");
                    return CEnumerator.ReturnCode.Failure;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
            return eReturn;
        }

        /// <summary>
        /// Undoes the checkout of the central file behind a local copy. sCentralfilePath must be on
        /// the shared drive; its checkout row is looked up for this machine, and UndoCheckout runs
        /// with the current login. Another user's row blocks the undo only when its recorded local
        /// path equals filePath after trimming. A central path off the shared drive returns Failure
        /// with a fixed message.
        /// </summary>
        public CEnumerator.ReturnCode CheckUndoCheckoutForNonWDFiles(string filePath, string sCentralfilePath, ref string sErr)
        {
            CEnumerator.ReturnCode eReturn = CEnumerator.ReturnCode.Failure;
            CEnumerator.ReturnCode iRet1 = CEnumerator.ReturnCode.Failure;
            string localFilePath = string.Empty;
            int iDocId = 0;
            int iFileId = 0;
            int iIsCentralFile = 0;
            DataSet oDs = new DataSet();
            int iRet = -1;
            string sMachineName = string.Empty;
            string sLocalFilePath = string.Empty;
            string sLoginName = string.Empty;
            string sCentralPath = string.Empty;
            string sDirectory = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return CEnumerator.ReturnCode.Failure;
                }
                cAutoCAD oAcad = new cAutoCAD(ref oTools);
                if (IsInlineFilePathIsInSharedDrvie(ref sCentralfilePath, ref sErr).Equals(true))
                {
                    oAcad.replaceDriveLetterWithSharedPath(ref sCentralfilePath, ref sErr);
                    iRet1 = GetRevitFileInfoForUndoCheckout(sCentralfilePath, ref iIsCentralFile, ref sLocalFilePath, ref sLoginName, ref iDocId, ref iFileId, ref sMachineName, ref sErr);
                    if (iRet1 == CEnumerator.ReturnCode.Success)
                    {
                        // The path comparison is ordinal and case-sensitive after trimming both
                        // sides.
                        if (sLocalFilePath != null && !oTools.LoginName.Equals(sLoginName) && sLocalFilePath.Trim().Equals(filePath.Trim()))
                        {
                            sErr = string.Format("The central file {0} has already been checked out by '{1}'", sCentralfilePath, sLoginName);
                            return CEnumerator.ReturnCode.Failure;
                        }

                        iRet1 = UndoCheckout(oTools.LoginName, iFileId, sCentralfilePath, sMachineName, ref sErr);

                        if (iRet1 == CEnumerator.ReturnCode.Success)
                        {
                            MessageBox.Show("Operation successfull", "Wrench Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            eReturn = iRet1;
                        }
                    }
                    else
                    {
                        // The lookup's own error is kept when a local path was found; otherwise it
                        // is replaced by a message naming the central file.
                        if (string.IsNullOrWhiteSpace(sLocalFilePath))
                        {
                            sErr = string.Format("The central file {0} of the selected file has not been checked out", sCentralfilePath);
                        }
                        return CEnumerator.ReturnCode.Failure;
                    }
                }
                else
                {
                    sErr = "Wrench did not find any information regarding the file";
                    return CEnumerator.ReturnCode.Failure;
                }


            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
            return eReturn;
        }

        /// <summary>
        /// Verifies that every linked document path is registered in FILE_INDEX. When the number of
        /// matching VAULT_PATH rows differs from the list length, frmRevitExternalLinks lists the
        /// links modally and Failure is returned. An empty list returns Success without a query.
        /// </summary>
        public CEnumerator.ReturnCode ValidateExternalLinksRevitDocument(List<string> linkedDocuments, ref string sErr)
        {
            CEnumerator.ReturnCode iRet1 = CEnumerator.ReturnCode.Failure;
            string sPathList = string.Empty;
            string[] oSQLCmd = new string[1];
            DataSet oDsFileInfo = new DataSet();
            int count = 0;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return CEnumerator.ReturnCode.Failure;
                }

                if (linkedDocuments.Count > 0)
                {
                    // Builds the IN list: for links a and b, the join gives a,b, the replace turns
                    // that into a','b, and the format wraps it as IN (N'a','b'). Each path passes
                    // through CompileSQL before joining.
                    sPathList = string.Join(",", linkedDocuments.ConvertAll(sLink => oTools.CompileSQL(sLink)));
                    sPathList = sPathList.Replace(",", "','");
                    oSQLCmd[0] = string.Format(@"*,SELECT VAULT_PATH FROM FILE_INDEX WHERE VAULT_PATH IN (N'{0}')", sPathList);
                    int iRet = oTools.GetData(oTools.Native, oSQLCmd, ref oDsFileInfo, ref sErr);
                    if (oDsFileInfo != null && oDsFileInfo.Tables.Count > 0 && oDsFileInfo.Tables[0].Rows.Count > 0)
                    {
                        count = oDsFileInfo.Tables[0].Rows.Count;
                    }
                    // The check is by count: the number of rows found must equal the number of
                    // paths passed in.
                    if (!count.Equals(linkedDocuments.Count))
                    {
                        frmRevitExternalLinks ofrmRevitExternalLinks = new frmRevitExternalLinks(linkedDocuments, ref oTools);
                        ofrmRevitExternalLinks.ShowDialog();
                        sErr = "External linked documents are not added to wrench vault";
                        return CEnumerator.ReturnCode.Failure;
                    }
                    else
                    {
                        return CEnumerator.ReturnCode.Success;
                    }

                }

                iRet1 = CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "ValidateExternalLinksRevitDocument", "CDocLibrary", "WA_DocLib");
                iRet1 = CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                oDsFileInfo = null;
                oSQLCmd = null;
            }
            return iRet1;
        }

        /// <summary>
        /// Reads the string value named KeyName from the PlugInPath subkey of a fixed key under
        /// Software in HKEY_LOCAL_MACHINE, trying the native key first and the Wow6432Node copy
        /// second. If neither key exists, a warning is shown and the method ends through its catch,
        /// which shows a second message and returns null. A value that does not exist also yields
        /// null.
        /// </summary>
        public static string ReadRegistry(string KeyName)
        {
            string RegistryPath = @"PlugInPath";
            string strRegistryPath = @"Software\ElviNor";
            string strRegistry32Path = @"Software\Wow6432Node\ElviNor";

            try
            {
                // Registry OpenSubKey returns null rather than throwing when the key is absent,
                // which is what the null tests rely on.
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strRegistryPath);
                if (regKey == null)
                {
                    regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strRegistry32Path);
                    if (regKey == null) MessageBox.Show("Failed to start Plug In.\nThere is no path available in registry like '" + strRegistryPath + "'", "Wrench Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Microsoft.Win32.RegistryKey regKey_1 = regKey.OpenSubKey(RegistryPath);
                if (regKey_1 == null) throw new Exception("Registry key is null.");
                return (String)regKey_1.GetValue(KeyName);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "Reading registry " + KeyName.ToUpper(), "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// Locates SharedDrive.xml in the folder named by the registry value Path and reads
        /// SharedPath, DriveLetter and DriveName from its first row. Returns -1 with sErr set when
        /// the registry value or the file is missing, and also shows a message box on exceptions.
        /// Otherwise it returns 1, even when the file holds no rows and the outputs are left
        /// unchanged.
        /// </summary>
        public static int ReadSharedDriveDetailsFromXML(ref string sharedPath, ref string driveLetter, ref string driveName, ref string sErr)
        {
            DataSet oDsSharedDrive = new DataSet();
            string sFilePath = string.Empty;
            string sPath = string.Empty;
            int iPos = 0;
            try
            {
                sPath = ReadRegistry("Path");
                if (sFilePath == null) throw new Exception("The xml file with shared drive path is empty");
                if (sPath == null) throw new Exception("Registry path could not found");

                if (sFilePath.EndsWith(@"\\"))
                {
                    iPos = sPath.LastIndexOf(@"\\");
                    sFilePath = sPath.Remove(iPos);
                }
                // Joins folder and file name with exactly one separator: C:\P and C:\P\ both give
                // C:\P\SharedDrive.xml.
                if (sPath.EndsWith(@"\")) sFilePath = sPath + "SharedDrive.xml"; else sFilePath = sPath + @"\SharedDrive.xml";

                if (File.Exists(sFilePath))
                {
                    // ReadXml infers the tables from the file; the first table's first row
                    // supplies all three values, and a missing column throws.
                    oDsSharedDrive.ReadXml(sFilePath);
                    if (oDsSharedDrive != null && oDsSharedDrive.Tables.Count > 0 && oDsSharedDrive.Tables[0].Rows.Count > 0)
                    {
                        sharedPath = oDsSharedDrive.Tables[0].Rows[0]["SharedPath"].ToString();
                        driveLetter = oDsSharedDrive.Tables[0].Rows[0]["DriveLetter"].ToString();
                        driveName = oDsSharedDrive.Tables[0].Rows[0]["DriveName"].ToString();

                    }
                }
                else
                {

                    sErr = string.Format("The xml file does not found in the location ({0}).", sFilePath);
                    return -1;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                MessageBox.Show(ex.Message, "Wrench Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return -1;
            }
            finally
            {
                oDsSharedDrive = null;
            }
            return 1;
        }

        /// <summary>
        /// Records a new version after a central file was synchronised. It clones fileId with
        /// FileManager.Clone, stamps DOC_INFO with the editor and date, rewrites fileId's
        /// FILE_INDEX row with filePath, this server and the date, adds a DOC_INFO_VER row for the
        /// clone through CreateRevitDocumenVersion, and marks the file's replicas for replication
        /// with PostReplication. Any step's failure stops the chain and returns Failure with sErr
        /// set; earlier steps are not rolled back.
        /// </summary>
        public CEnumerator.ReturnCode CreateVersion(int iDocId, int fileId, string filePath, ref string sErr)
        {
            string sErrMsg = string.Empty;
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            DataSet x_DsDocInfo = new DataSet();
            int iRet1 = -1;
            string sDate = string.Empty;
            int iCloneFileId = -1;
            string FileName = string.Empty;

            int iErrCode = -1;
            string[] oSQLCommand1 = new string[2];
            string[] oRetStat1 = new string[2];
            string sSharedPath = string.Empty;
            string sDriveLetter = string.Empty;
            try
            {
                try
                {
                    // The server date is used first, reformatted to yyyy/MM/dd HH:mm; the local
                    // clock in the default culture format is the fallback.
                    if (oTools.GetDate(ref sDate, ref sErr) != 1)
                    {
                        sDate = System.DateTime.Now.ToString();
                    }
                    else
                    {
                        sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm");
                    }
                }
                catch
                {
                    sDate = System.DateTime.Now.ToString();
                }
                if (oAcad == null) oAcad = new cAutoCAD(ref oTools);

                WriteLog_RevitVersion("oAcad.ReadSharedDriveDetails() Started");
                if (oAcad.ReadSharedDriveDetails(ref sSharedPath, ref sDriveLetter, ref sErr) != 1)
                {
                    WriteLog_RevitVersion("ReadSharedDriveDetails() Error :" + sErr);
                    throw new System.ApplicationException(sErr);
                }
                WriteLog_RevitVersion("oAcad.ReadSharedDriveDetails() End");


                WriteLog_RevitVersion("fileManager.Clone() Started");
                // Clone returns the id of a copied file row through iCloneFileId. That id, not fileId,
                // is what the DOC_INFO_VER row created below points at, so the version history
                // keeps the earlier file.
                iRet1 = oFileManager.Clone(fileId, ref iCloneFileId, ref sErr);
                if (iRet1 < 0)
                {
                    WriteLog_RevitVersion("fileManager.Clone() Error:" + sErr);
                    throw new Exception(sErr);
                }
                WriteLog_RevitVersion("fileManager.Clone() End");



                if (!string.IsNullOrWhiteSpace(filePath)) FileName = System.IO.Path.GetFileName(filePath);
                // Both statements run in one ExecuteSQL call, DOC_INFO first, and both use the
                // same date text.
                oSQLCommand1[0] = string.Format(@"UPDATE DOC_INFO SET  LAST_EDITED_BY = N'{1}',LAST_EDITED_ON = N'{2}'
                                        WHERE IDOC_ID = {3}"
                    , fileId, oTools.CompileSQL(oTools.LoginName), sDate, iDocId);
                // filePath is written as given; RevitDocumentSynchronizingWithCentral passes the
                // shared form.
                oSQLCommand1[1] = string.Format(@"UPDATE FILE_INDEX SET VAULT_PATH =N'{0}',SERVER_ID={1}, FILE_LAST_MODIFIED_ON = N'{2}'
                                        WHERE FILE_ID = {3}"
                    , oTools.CompileSQL(filePath), oTools.ServerID, sDate, fileId);
                WriteLog_RevitVersion("UPdate Doc_info : " + oSQLCommand1[0]);
                WriteLog_RevitVersion("UPdate FILE_INDEX : " + oSQLCommand1[1]);
                
                iRet1 = oTools.ExecuteSQL(oTools.Native, oSQLCommand1, ref oRetStat1, ref sErr);

                if (iRet1 < 0)
                {
                    WriteLog_RevitVersion("Error executing the above query" + sErr);

                    throw new Exception(sErr);

                }
                WriteLog_RevitVersion("Executed the above query successfully");
                WriteLog_RevitVersion("CreateRevitDocumenVersion() Started. iDocId" + iDocId +
                                      " \t iCloneFileID:" + iCloneFileId);
                iRet1 = CreateRevitDocumenVersion(iDocId, iCloneFileId, ref sErr);
                if (iRet1 < 0)
                {
                    WriteLog_RevitVersion("CreateRevitDocumenVersion() Started. Error : " + sErr);
                    throw new Exception(sErr);
                }
                WriteLog_RevitVersion("CreateRevitDocumenVersion() End");
                WriteLog_RevitVersion("PostReplication() Started");
                // Marks the replica rows of fileId, not those of the clone.
                iRet1 = PostReplication(fileId, ref sErr);
                if (iRet1 < 0)
                {
                    WriteLog_RevitVersion("PostReplication() Error : " + sErr);
                    throw new Exception(sErr);
                }
                WriteLog_RevitVersion("PostReplication() End");
                return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    sErr = ex.Message;
                    WriteLog(ex.StackTrace, "CreateVersion", "CDocLibrary", "WA_DocLib");
                }
                return iRet;
            }
            finally
            {
                oFileManager = null;
                x_DsDocInfo = null;

            }


        }

        /// <summary>
        /// Resets every FILE_REPLICA row of iFileId: VAULT_PATH and PROCESSED_ON become NULL,
        /// STATUS becomes 1 and REMARKS becomes 'Replication Raised'. Returns the ExecuteSQL
        /// result, or -1 with sErr set on an exception.
        /// </summary>
        public int PostReplication(int iFileId, ref string sErr)
        {
            int iRet = -1;

            string[] oSQLCommand = new string[1];
            string[] oRetStat = new string[1];
            try
            {
                oSQLCommand[0] = string.Format(@"UPDATE FILE_REPLICA SET  VAULT_PATH = NULL,PROCESSED_ON = NULL,STATUS = 1,
                                         REMARKS='Replication Raised' WHERE FILE_ID={0}", iFileId);
                WriteLog_RevitVersion("PostReplication() update file_replica query" + oSQLCommand[0]);

                iRet = oTools.ExecuteSQL(oTools.Native, oSQLCommand, ref oRetStat, ref sErr);

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                iRet = -1;
            }

            return iRet;
        }

        /// <summary>
        /// Adds one DOC_INFO_VER row that snapshots the document's current fields from
        /// Get_DocumentDetails, with FILE_ID set to the clone. In the same ExecuteSQL call it
        /// increments DOC_INFO.VERSION_NO and sets VAULT_TYPE 0 on the clone; for VERSION_NO 3, the
        /// history row records 3 and the document moves to 4. It then calls HandleVersions and
        /// ignores any exception from it. Returns 1 on success and a negative value otherwise.
        /// </summary>
        private int CreateRevitDocumenVersion(int iDocId, int cloneFildID, ref string sErr)
        {
            int iRet = -1;
            int iVerMnts = 0;
            int iCloneFileIDX = 0;
            int iRet1 = 0;

            sErr = string.Empty;
            string sSQL = "";

            string sTempDate = "";
            string dbType = "";
            string FileName = "";
            string[] oSQLCommand = new string[2];

            string[] oRetStat = new string[1];

            DataSet oDs = new DataSet();
            DataSet dga = new DataSet();
            DataSet oDsControl = new DataSet();
            DataSet copy = new DataSet();
            Document.DocumentTools oDocument = new Document.DocumentTools(ref oTools);

            try
            {
                // A negative result returns -1 with Get_DocumentDetails' error in sErr. Row 0 of
                // its first table supplies the snapshot values below.
                iRet = oDocument.Get_DocumentDetails(iDocId, ref oDs, ref sErr);
                if (iRet < 0) return -1;

                // The two reads come back as Tables[0] and Tables[1]. A failed read returns -1
                // with a prefix added to sErr.
                oSQLCommand[0] = "*, Select DB_TYPE From SYS_CONFIG";
                oSQLCommand[1] = @"*, Select NUMBER_OF_VERSIONS  From DP_LEVEL_DOC WHERE GENO_KEY = (SELECT TOP 1 GENO_KEY FROM DOC_INFO WHERE IDOC_ID = " + iDocId + ")";
                iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsControl, ref sErr);

                if (iRet < 0)
                {
                    sErr = "Failed to read version details from control settings - (Control data may be missing). Error: " + sErr;
                    return -1;
                }
                // DB_TYPE is taken from the first row; an empty SYS_CONFIG throws here and ends in
                // the catch.
                dbType = oDsControl.Tables[0].Rows[0]["DB_TYPE"].ToString();
                if (oDsControl != null && oDsControl.Tables.Count > 1 && oDsControl.Tables[1].Rows.Count > 0)
                {
                }
                try
                {

                    // Unlike the other date blocks, the fallback here is already formatted, and it
                    // is parsed and formatted again on the next line.
                    if (oTools.GetDate(ref sTempDate, ref sErr) != 1)
                    {
                        sTempDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                    }
                    sTempDate = Convert.ToDateTime(sTempDate).ToString("yyyy/MM/dd HH:mm");
                }
                catch
                {
                    sTempDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                }

                int iNxtID = 0;

                oSQLCommand = null;

                oSQLCommand = new string[3];

                oRetStat = null;

                oRetStat = new string[3];

                // Each numeric column goes through Convert.ToInt32, so a NULL in any of them
                // throws and no row is written. DOC_NO and CREATED_BY pass through CompileSQL.
                oSQLCommand[0] = string.Format(@"INSERT INTO DOC_INFO_VER 
                                        (IDOC_ID, INT_REV_NO, VERSION_NO, DOC_NO
                                        ,DOC_STATUS, IS_UNDER_REV,TIME_TAKEN, CREATED_BY,CREATED_ON,
                                        FILE_ID,IS_PUBLISHED,FILE_COMPOSITION,IS_TRANS_DOC,IS_DEPENDENT,SERVER_ID) VALUES
                                        ({0},{1},{2},N'{3}',{4}
                                        ,NULL,NULL,N'{5}',N'{6}',{7}
                                        ,{8},{9},0,{10},{11})"
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString()), Convert.ToInt32(oDs.Tables[0].Rows[0]["INT_REV_NO"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["VERSION_NO"].ToString()), oTools.CompileSQL(oDs.Tables[0].Rows[0]["DOC_NO"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["DOC_STATUS"].ToString()), oTools.CompileSQL(oDs.Tables[0].Rows[0]["CREATED_BY"].ToString())
                    , sTempDate, cloneFildID, Convert.ToInt32(oDs.Tables[0].Rows[0]["IS_PUBLISHED"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["FILE_COMPOSITION"].ToString()), Convert.ToInt32(oDs.Tables[0].Rows[0]["IS_DEPENDENT"].ToString()),
                    oTools.ServerID
                    );

                // The increment happens in SQL, so the VERSION_NO copied above is the value from
                // before this statement.
                oSQLCommand[1] = string.Format("UPDATE DOC_INFO SET VERSION_NO = VERSION_NO + 1 WHERE IDOC_ID = {0}", iDocId);
                oSQLCommand[2] = string.Format("UPDATE FILE_INDEX SET VAULT_TYPE = 0 WHERE FILE_ID = {0}", cloneFildID);


                iRet = oTools.ExecuteSQL(oTools.Native, oSQLCommand, ref oRetStat, ref sErr);

                if (iRet < 0) return iRet;

                try
                {
                    // Runs after the insert, so it sees the new version; any exception it throws
                    // is swallowed.
                    oDocument.HandleVersions(iDocId);
                }
                catch
                {

                }



                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
            finally
            {
                oDocument = null;
                oDs = null;
                dga = null;
                oDsControl = null;
                copy = null;
            }

        }

        /// <summary>
        /// Inserts a REVIT_SYNCHRONIZATION_ALERT row with a new NEXT_REVIT_SYNC_ALERT_ID id, the
        /// central file's ids and name, the local file name, the current login as ALERT_FROM, the
        /// server date and ALERT_STATUS 0. Returns 1, or -1 after logging on any error.
        /// </summary>
        public int CreateSynchAlert(int iCentralFileId, int centralFileiDocId, string centralFileName, string localFileName, ref string sErr)
        {
            string[] oSQLCommand = new string[1];
            string[] oRetStat = new string[1];
            string sTempDate = string.Empty;
            int iRet = -1;
            int iAlertID = 0;
            try
            {
                try
                {
                    if (oTools.GetDate(ref sTempDate, ref sErr) != 1)
                    {
                        sTempDate = System.DateTime.Now.ToString();
                    }
                    else
                    {
                        sTempDate = Convert.ToDateTime(sTempDate).ToString("yyyy/MM/dd HH:mm");
                    }
                }
                catch
                {
                    sTempDate = System.DateTime.Now.ToString();
                }

                // The alert id is reserved before the insert; a result below 1 aborts with the
                // counter's message.
                if (oTools.GetNextID("NEXT_REVIT_SYNC_ALERT_ID", "SYS_COUNTERS", ref iAlertID, ref sErr) < 1) throw new System.ApplicationException(sErr);
                oSQLCommand[0] = string.Format(@"INSERT INTO REVIT_SYNCHRONIZATION_ALERT(ID,CENTRAL_IDOC_ID,CENTRAL_FILE_ID,CENTRAL_FILE_NAME,ALERT_FROM,ALERT_ON,ALERT_STATUS,LOCAL_FILE_NAME)
                                         VALUES({0},{1},{2},N'{3}',N'{4}',N'{5}',0,N'{6}')"
                    , iAlertID, centralFileiDocId, iCentralFileId, oTools.CompileSQL(centralFileName), oTools.CompileSQL(oTools.LoginName)
                    , sTempDate, oTools.CompileSQL(localFileName));

                iRet = oTools.ExecuteSQL(oTools.Native, oSQLCommand, ref oRetStat, ref sErr);

                if (iRet < 0) throw new System.Exception(sErr);

                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "CreateSynchAlert", "CDocLibrary", "WA_DocLib");
                return -1;
            }
        }

        /// <summary>
        /// Shows the frmUserAccessList form for a central .RVT file to members of the group checked
        /// by CheckUserGroupPermission; anyone else gets an error. Non-central and unknown files
        /// fail. Errors are returned in rsErr and logged under the Collaborate labels, with -1
        /// returned.
        /// </summary>
        public int ShowUserDetails(string filePath, ref string rsErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            rsErr = string.Empty;
            DataSet oSSWDSetting = new DataSet();
            int iRetVal = -1;
            int iClean = -1;
            int iFileNotFound = -1;
            int isCentralFile = 0;
            int iRet1 = -1;
            int iDocId = -1;
            int iFileId = -1;
            string localFilePath = string.Empty;
            string sCreatedBy = string.Empty;
            frmUserAccessList ofrmUserAccess = null;
            int iOrderId = -1;
            bool bIsAdmin = false;
            try
            {
                if (string.IsNullOrWhiteSpace(filePath)) throw new System.Exception("File path is empty");

                if (filePath.ToUpper().Contains(".RVT"))
                {
                    if (!InitialiseTools(ref rsErr))
                    {
                        MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return iClean;
                    }
                    oAcad = new cAutoCAD(ref oTools);

                    if (oCnnetion.IsLogIn(ref rsErr))
                    {

                        iRet = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId
                        , ref sCreatedBy, ref iOrderId, ref rsErr);

                        if (oAcad == null) oAcad = new cAutoCAD(ref oTools);
                        // GetRevitFileInfo converted only its own copy, so the caller's path is
                        // converted here too.
                        oAcad.replaceDriveLetterWithSharedPath(ref filePath, ref rsErr);

                        if (iRet == CEnumerator.ReturnCode.Success)
                        {

                            if (isCentralFile.Equals(1))
                            {
                                // A query failure throws with its message; group membership alone
                                // decides bIsAdmin.
                                if (!(CheckUserGroupPermission(ref bIsAdmin, ref rsErr) == 1)) throw new System.ApplicationException(rsErr);
                                if (bIsAdmin)
                                {

                                    // The form receives the file id and the current login.
                                    ofrmUserAccess = new frmUserAccessList(ref oTools, iFileId, oTools.LoginName);
                                    ofrmUserAccess.ShowDialog();
                                }

                                else
                                    throw new System.ApplicationException("You are not authorized to view the details");

                            }

                            else
                            {
                                throw new System.Exception("The selected file is not a central file");
                            }
                        }

                        else
                        {

                            throw new System.Exception(rsErr);

                        }


                    }

                    else
                    {
                        iClean = -1;
                    }



                }
                else
                {
                    iClean = -1;
                    throw new System.Exception("Please select a .RVT file");
                }

                iClean = 1;





            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                WriteLog(string.Format("Collaborate (Exception) : " + ex.StackTrace, filePath), "Collaborate", "CDocLibrary", "WA_DocLib");
                iClean = -1;
            }
            finally
            {
                oAcad = null;

            }

            return iClean;

        }

        /// <summary>
        /// Returns the document's CREATED_BY, or an empty string when no row is found, the read
        /// fails or an exception occurs; an exception also shows a message box.
        /// </summary>
        public string GetCreatorDetails(int iDocID)
        {
            string createrName = string.Empty;
            string[] oSqlCmd = new string[1];
            string sError = string.Empty;
            DataSet oDsCreator = new DataSet();
            try
            {
                oSqlCmd[0] = "*, SELECT CREATED_BY FROM DOC_INFO WHERE IDOC_ID =" + iDocID;

                if (oTools.GetData(oTools.Native, oSqlCmd, ref oDsCreator, ref sError) == 1)
                    if (oDsCreator != null)
                        if (oDsCreator.Tables.Count > 0)
                            if (oDsCreator.Tables[0].Rows.Count > 0)
                                createrName = oDsCreator.Tables[0].Rows[0]["CREATED_BY"].ToString();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return createrName;

        }

        /// <summary>
        /// Sets bHasPermission when the current login belongs to the user group whose GROUP_DESC
        /// equals the fixed description in the query. Returns 1 whenever the query ran, member or
        /// not, and -1 with sErr set on failure. bHasPermission is cleared first, so a failure
        /// never leaves it true.
        /// </summary>
        private int CheckUserGroupPermission(ref bool bHasPermission, ref string sErr)
        {
            int iRet = -1;
            string[] oCommand = new string[1];
            DataSet oDs = null;

            bHasPermission = false;
            try
            {

                oCommand[0] = "*, SELECT  1 " +
                             "FROM    USERS_IN_GROUP UIG " +
                             "INNER   JOIN USER_GROUP_MSTR UM ON UIG.GROUP_CODE = UM.GROUP_CODE " +
                             "WHERE   UM.GROUP_DESC ='BIM Admin' AND UIG.LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "'";



                if (oTools.GetData(oTools.Native, oCommand, ref oDs, ref sErr) != 1) throw new System.ApplicationException(sErr);
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    bHasPermission = true;
                }
                iRet = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }
            return iRet;

        }

        /// <summary>
        /// Variant of Collaborate used from inside the host; it keeps the caller's userName, and
        /// setup and login come first. When a recorded local copy exists on disk, the central
        /// file's _backup folder goes through ApplyWindowsSecurityToDirectory with winRight 4, the
        /// central file is made normal, and the local copy is launched unless it is the central
        /// file itself. A recorded copy missing from disk is undone and recreated; no record leads
        /// to CreateLocalCopyForCollaborateFromRevit. Returns the resulting code, or -1 after a
        /// message box.
        /// </summary>
        public int CollaborateFromRevit(string filePath, string userName, ref string rsErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            rsErr = string.Empty;
            DataSet oSSWDSetting = new DataSet();
            int iRetVal = -1;
            int iClean = -1;
            int iFileNotFound = -1;
            int isCentralFile = 0;
            int iRetVal1 = -1;
            int iDocId = -1;
            int iFileId = -1;
            string sBackupFile = string.Empty;
            string backupDirectory = string.Empty;
            string localFilePath = string.Empty;
            string backupFileName = string.Empty;
            string sCreatedBy = string.Empty;
            bool bHasPermission = false;
            int iOrderId = -1;

            try
            {
                if (!InitialiseTools(ref rsErr))
                {
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return -1;
                }
                if (!oCnnetion.IsLogIn(ref rsErr))
                {
                    return -1;
                }

                oAcad = new cAutoCAD(ref oTools);
                oAcad.ConnectionObject = ConnectionObject;

                if (string.IsNullOrWhiteSpace(filePath)) throw new System.Exception("File path is empty");

                if (filePath.ToUpper().Contains(".RVT"))
                {
                    if (oTools == null)
                    {
                        if (!InitialiseTools(ref rsErr))
                        {
                            MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return iFileNotFound;
                        }
                    }
                    if (oAcad == null) oAcad = new cAutoCAD(ref oTools);

                    iRet = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId
                    , ref sCreatedBy, ref iOrderId, ref rsErr);
                    // As in Collaborate, the caller's own copy of the path is converted here.
                    oAcad.replaceDriveLetterWithSharedPath(ref filePath, ref rsErr);
                    if (iRet == CEnumerator.ReturnCode.Success)
                    {
                        if (isCentralFile.Equals(1))
                        {
                            if (IsCheckoutPermissionExists(filePath, ref bHasPermission, ref rsErr) == CEnumerator.ReturnCode.Failure) throw new Exception(rsErr);
                            if (bHasPermission.Equals(false))
                            {
                                if (!string.IsNullOrWhiteSpace(rsErr)) throw new Exception(rsErr);
                                throw new Exception("You do not have edit permission for the current document.");
                            }

                            // Three cases follow: a recorded copy that exists, a recorded copy
                            // gone from disk, and no record at all.
                            if (!string.IsNullOrWhiteSpace(localFilePath))
                            {
                                if (!File.Exists(localFilePath))
                                {
                                    string sMachineName = Environment.MachineName;
                                    if (UndoCheckout(userName, iFileId, filePath, sMachineName, ref rsErr) == CEnumerator.ReturnCode.Failure)
                                    {
                                        throw new Exception(rsErr);
                                    }
                                    iRetVal = CreateLocalCopyForCollaborateFromRevit(iDocId, iFileId, filePath, userName);
                                }
                                else
                                {
                                    // If the central file itself is not on disk, nothing is done
                                    // and the method returns -1 without a message.
                                    if (File.Exists(filePath))
                                    {
                                        backupDirectory = Path.GetDirectoryName(filePath);
                                        backupFileName = Path.GetFileNameWithoutExtension(filePath);
                                        backupDirectory = backupDirectory + "\\" + backupFileName + "_backup";


                                        if (Directory.Exists(backupDirectory))
                                        {
                                            iRetVal = ApplyWindowsSecurityToDirectory(backupDirectory, 4, System.Security.AccessControl.AccessControlType.Allow, ref rsErr);

                                            if (iRetVal < 0)
                                            {
                                                throw new System.Exception(rsErr);
                                            }

                                        }

                                        // The shared oAcad field may have been reset to null by
                                        // another method's finally block, so it is recreated if
                                        // needed.
                                        if (oAcad == null) oAcad = new cAutoCAD(ref oTools);
                                        iRetVal = oAcad.ChangeFileAttribute(filePath, System.IO.FileAttributes.Normal, ref rsErr);

                                        if (iRetVal < 0)
                                        {
                                            throw new System.Exception(rsErr);
                                        }
                                        // The local copy is launched only when it is a different
                                        // path from the central file.
                                        if (filePath != localFilePath) System.Diagnostics.Process.Start(localFilePath);
                                        iRetVal = 1;

                                    }
                                }
                            }
                            else
                            {
                                iRetVal = CreateLocalCopyForCollaborateFromRevit(iDocId, iFileId, filePath, userName);
                            }
                        }

                        else
                        {
                            throw new System.Exception("The selected file is not a central file");
                        }
                    }

                    else
                    {
                        // A failed lookup returns -1 without a message box; rsErr holds
                        // GetRevitFileInfo's error.
                        iClean = -1;
                    }


                }
                else
                {
                    iClean = -1;
                    throw new System.Exception("Please select a .RVT file to collaborate");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                WriteLog(string.Format("Collaborate (Exception) : " + ex.StackTrace, filePath), "Collaborate", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oAcad = null;

            }

            return iRetVal;

        }

        /// <summary>
        /// Same as CreateLocalCopyForCollaborate, except that an existing target file is deleted
        /// first. Cancelling the dialog opens the central file directly when it lies on the shared
        /// drive, returning 1, instead of failing.
        /// </summary>
        public int CreateLocalCopyForCollaborateFromRevit(int iDocId, int iFileId, string sFilePath, string userName)
        {
            string strError = string.Empty;
            string backupDirectory = string.Empty;
            string backupFileName = string.Empty;
            oAcad = new cAutoCAD(ref oTools);
            int iRetVal = 0;
            try
            {
                oAcad.ConnectionObject = ConnectionObject;

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                sfd.Filter = "Revit files (*.RVT)|*.rvt|All Files (*.*)|*.*";

                sfd.FileName = Path.GetFileName(sFilePath);

                if (sfd.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(sfd.FileName))
                {
                    // An existing target is deleted first so that File.Copy can write it.
                    if (File.Exists(sfd.FileName)) File.Delete(sfd.FileName);

                    File.Copy(sFilePath, sfd.FileName);
                    System.Diagnostics.Process.Start(sfd.FileName);

                    UpdateRevitRecentFileInfo(iFileId, sFilePath, sfd.FileName);

                    File.SetAttributes(sfd.FileName, System.IO.FileAttributes.Normal);

                    oAcad.ChangeFileAttribute(sfd.FileName, System.IO.FileAttributes.Normal, ref strError);
                    if (iRetVal < 0)
                    {
                        throw new System.Exception(strError);
                    }
                    backupDirectory = Path.GetDirectoryName(sFilePath);
                    backupFileName = Path.GetFileNameWithoutExtension(sFilePath);

                    backupDirectory = backupDirectory + "\\" + backupFileName + "_backup";



                    if (Directory.Exists(backupDirectory))
                    {
                        iRetVal = ApplyWindowsSecurityToDirectory(backupDirectory, 4, System.Security.AccessControl.AccessControlType.Allow, ref strError);
                        if (iRetVal < 0)
                        {
                            throw new System.Exception(strError);
                        }
                    }
                    iRetVal = oAcad.ChangeFileAttribute(sFilePath, System.IO.FileAttributes.Normal, ref strError);
                    if (iRetVal < 0)
                    {
                        throw new System.Exception(strError);
                    }
                    return 1;

                }
                else
                {
                    if (oAcad == null) oAcad = new cAutoCAD(ref oTools);
                    // The path is tested, and possibly rewritten, before being launched; a path
                    // off the shared drive throws with the test's error text.
                    if (IsInlineFilePathIsInSharedDrvie(ref sFilePath, ref strError))
                    {
                        System.Diagnostics.Process.Start(sFilePath);
                        return 1;
                    }
                    else
                    {
                        throw new System.Exception(strError);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
            finally
            {
                oAcad = null;
            }
            return -1;
        }

        /// <summary>
        /// Returns the IS_REVIT_CENTRALFILE value of the FILE_INDEX row whose VAULT_PATH is the
        /// converted path. It returns -1 when no row exists, and -1 after logging on any error; a
        /// NULL flag parses to 0.
        /// </summary>
        public int isRevitCentralFile(string filePath, ref string sErr)
        {
            int iRet = -1;
            int isCentral = -1;
            sErr = string.Empty;
            string[] oSQLCommand = new string[1];
            DataSet oDsFileInfo = new DataSet();
            FileManager.FileManager oFileManager = null;
            try
            {
                oFileManager = new FileManager.FileManager(ref oTools);
                oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);
                oSQLCommand[0] = string.Format(@"*,SELECT IS_REVIT_CENTRALFILE FROM FILE_INDEX WHERE VAULT_PATH = N'{0}'"
                                                                , oTools.CompileSQL(filePath));
                iRet = oTools.GetData(oTools.Native, oSQLCommand, ref oDsFileInfo, ref sErr);
                // Any GetData result below 1 throws, so only results of 1 or more continue.
                if (iRet < 1) throw new System.Exception(sErr);

                if (oDsFileInfo != null && oDsFileInfo.Tables.Count > 0 && oDsFileInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsFileInfo.Tables[0].Rows[0]["IS_REVIT_CENTRALFILE"].ToString(), out isCentral);

                }

                return isCentral;
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message, "isRevitCentralFile", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oFileManager = null;
            }
        }
        /// <summary>
        /// A Save As to the shared drive is refused. A Save As elsewhere from a shared original is
        /// recorded as that file's local copy.
        /// </summary>
        public CEnumerator.ReturnCode RevitDocumentSavedAs(string sSavedpath, string sOriginalPath, ref string sErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            int iIsCentralFile = 0;
            string localfilePath = string.Empty;
            int iDocid = -1;
            int ifileId = -1;
            int iOrderId = -1;
            string screatedBy = string.Empty;
            int iRet1 = -1;

            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (oAcad == null) oAcad = new cAutoCAD(ref oTools);
                // Both checks take their path by ref, so sSavedpath and sOriginalPath may be
                // rewritten to the shared form before later use.
                if (IsInlineFilePathIsInSharedDrvie(ref sSavedpath, ref sErr).Equals(false))
                {
                    // An original off the shared drive is not tracked: the save is allowed with
                    // Success and nothing is recorded.
                    if (IsInlineFilePathIsInSharedDrvie(ref sOriginalPath, ref sErr).Equals(true))
                    {
                        if (GetRevitFileInfo(sOriginalPath, ref iIsCentralFile, ref localfilePath, ref iDocid, ref ifileId
                         , ref screatedBy, ref iOrderId, ref sErr) == CEnumerator.ReturnCode.Success)
                        {
                            // Records the new location as a local copy of the original, keyed by
                            // the original's FILE_ID.
                            if (UpdateRevitRecentFileInfo(ifileId, sOriginalPath, sSavedpath) == CEnumerator.ReturnCode.Failure) return CEnumerator.ReturnCode.Failure;
                        }
                        else
                            return CEnumerator.ReturnCode.Failure;
                    }
                    iRet = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    sErr = "File cannot be saved to Wrench Drive";
                    iRet = CEnumerator.ReturnCode.Failure;

                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                iRet = CEnumerator.ReturnCode.Failure;
            }

            return iRet;
        }

        /// <summary>
        /// Asks the document service to copy the newest central file to this server. It takes the
        /// FILE_ID linked to the first REVIT_LATEST_FILES row for the central path and builds a
        /// Get_Replica_Local request with one INPUT_MAIN row. oTools.ValidateCopyFileToLocalServer
        /// can stop it before CopyDocument is called. Returns 1 on success or on any result other
        /// than Failed, and -1 otherwise; when no row was found the request goes out with FILE_ID
        /// 0.
        /// </summary>
        public int GetFileLatestVersion(string sCentralFileName, ref string sErr)
        {
            string[] sqlCmd = new string[1];
            DataSet ds = new DataSet();
            Nucleus_GateWay.cDocument cDoc;
            Shared.NucleusEnumerators.ReturnCode_Nucleus eRet = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed;
            DataSet itemID = new DataSet();
            DataRow itemRow;
            int iRetVal = -1;
            DataSet dsFileInfo = new DataSet();
            int iFileId = 0;
            try
            {
                sqlCmd[0] = string.Format(@"*,SELECT VAULT_PATH,SERVER_ID,FILE_ID FROM FILE_INDEX WHERE FILE_ID =(SELECT TOP 1 FILE_ID FROM REVIT_LATEST_FILES WHERE 
                                            CENTRAL_FILE_PATH=N'{0}') ", oTools.CompileSQL(sCentralFileName));
                iRetVal = oTools.GetData(oTools.Native, sqlCmd, ref dsFileInfo, ref sErr);
                // Any text in sErr counts as failure, even with a non-negative result.
                if (iRetVal < 0 || !string.IsNullOrWhiteSpace(sErr))
                {
                    return -1;
                }
                if (dsFileInfo != null && dsFileInfo.Tables.Count > 0 && dsFileInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(dsFileInfo.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
                }
                cDoc = new Nucleus_GateWay.cDocument(ref oTools);
                if (cDoc.GetSchema_Document(Shared.NucleusEnumerators.Document.Operations.Get_Replica_Local, ref itemID, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(sErr);
                }

                itemRow = itemID.Tables["INPUT_MAIN"].NewRow();
                itemRow["PROCESS_ID"] = 1;
                itemRow["FILE_ID"] = iFileId;
                itemID.Tables["INPUT_MAIN"].Rows.Add(itemRow);
                // AcceptChanges marks the new row unchanged before the DataSet is handed to the
                // service.
                itemID.AcceptChanges();
                // A -1 from the validation returns immediately, before any copy request is made.
                if (oTools.ValidateCopyFileToLocalServer(iFileId) == -1) return -1;
                eRet = cDoc.CopyDocument(ref itemID, ref sErr);
                if (eRet == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    return 1;
                }
                else
                    if (eRet == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed)
                    {
                        return -1;
                    }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Tells whether this server holds the latest central file for sCentralFileName. A
        /// FILE_INDEX row on this server means synced; otherwise a FILE_REPLICA row on this server
        /// with STATUS 2 means synced. Any other status returns -1 with a question for the user in
        /// sErr, and no row at all returns -1 asking for a local copy. Both queries find the file
        /// through the first REVIT_LATEST_FILES row for the path.
        /// </summary>
        private int CheckForLatestRevitFile(ref bool bIsSync, string sCentralFileName, ref string sErr)
        {
            int iRet = -1;
            string[] sqlCmd = new string[2];
            DataSet ds = new DataSet();

            int iStatus = 0;
            int iRetVal = -1;
            try
            {
                sqlCmd[0] = string.Format(@"*,SELECT VAULT_PATH,SERVER_ID,FILE_ID FROM FILE_INDEX WHERE FILE_ID =(SELECT TOP 1 FILE_ID FROM REVIT_LATEST_FILES WHERE 
                                            CENTRAL_FILE_PATH=N'{0}') AND SERVER_ID={1}", oTools.CompileSQL(sCentralFileName), oTools.ServerID);
                sqlCmd[1] = string.Format(@"*,SELECT STATUS FROM FILE_REPLICA  WHERE FILE_ID =(SELECT TOP 1 FILE_ID FROM REVIT_LATEST_FILES WHERE 
                                            CENTRAL_FILE_PATH=N'{0}') AND SERVER_ID={1}", oTools.CompileSQL(sCentralFileName), oTools.ServerID);
                iRetVal = oTools.GetData(oTools.Native, sqlCmd, ref ds, ref sErr);
                if (iRetVal < 0 || !string.IsNullOrWhiteSpace(sErr))
                {
                    return -1;
                }
                // Tables[0] is checked first, so a FILE_INDEX row on this server settles the
                // answer without looking at replica status.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    bIsSync = true;
                    return 1;
                }
                else if (ds != null && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                {
                    int.TryParse(ds.Tables[1].Rows[0]["STATUS"].ToString(), out iStatus);
                    // Only STATUS 2 counts as synchronised; the value 1 written by PostReplication
                    // does not.
                    if (iStatus == 2)
                    {
                        bIsSync = true;
                        return 1;
                    }
                    sErr = "The central file in this server is not the latest one. Do you want to get the latest file ?.";
                    bIsSync = false;
                    return -1;
                }
                sErr = "Please create local copy to Synchronize with central file.";
                bIsSync = false;
                return -1;

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Sets bIsAllowed and returns 1 when the current login is listed in ORDER_RESOURCES for
        /// iOrderId and has ENABLE_PROJ_SECURITY = 1 in USER_MSTR. Not being listed returns -1 with
        /// sErr untouched; a query error also returns -1, but with sErr set.
        /// </summary>
        public int CheckProjectSecurity(ref bool bIsAllowed, int iOrderId, ref string sErr)
        {
            int iRet = -1;
            string[] sqlCmd = new string[1];
            DataSet ds = new DataSet();
            try
            {
                sqlCmd[0] = string.Format(@"*,SELECT UM.LOGIN_NAME,UM.ENABLE_PROJ_SECURITY FROM USER_MSTR UM INNER JOIN 
                                        ORDER_RESOURCES ORS ON UM.LOGIN_NAME = ORS.LOGIN_NAME WHERE UM.ENABLE_PROJ_SECURITY = 1 
                                        AND ORS.ORDER_ID = {0} AND ORS.LOGIN_NAME = N'{1}'", iOrderId, oTools.CompileSQL(oTools.LoginName));
                iRet = oTools.GetData(oTools.Native, sqlCmd, ref ds, ref sErr);
                if (iRet < 0 || !string.IsNullOrWhiteSpace(sErr))
                {
                    return -1;
                }
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    bIsAllowed = true;
                    return 1;
                }
                bIsAllowed = false;
                return -1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;

            }
        }

        /// <summary>
        /// Returns 1 when WF_ACTIVE_ROUTING_HISTORY holds a DOC routing sent to UserName for the
        /// document whose central file has ORIGINAL_F_NAME FileName. Returns 0 with a message when
        /// there is none, and -1 when the read fails or leaves text in Error. An exception returns
        /// 0 with the full exception text.
        /// </summary>
        public int CheckIsWorkSpace(string FileName,string UserName, ref string Error)
        {
            int iResult = -1;
            string[] sqlCmd = new string[1];
            DataSet ds = new DataSet();
            try
            {
                // The nested subqueries compare with =, so they expect exactly one central file of
                // that name and one document for it.
                sqlCmd[0] = string.Format(@"*,SELECT ROUTING_ID FROM WF_ACTIVE_ROUTING_HISTORY WHERE OBJECT_TYPE = 'DOC' 
                            AND SENT_TO = N'{1}'
                            AND OBJECT_ID = (SELECT IDOC_ID FROM DOC_INFO WHERE FILE_ID=
                            (SELECT FILE_ID FROM FILE_INDEX WHERE ORIGINAL_F_NAME=N'{0}' AND IS_REVIT_CENTRALFILE=1))", oTools.CompileSQL(FileName), oTools.CompileSQL(UserName));
                WriteLog(sqlCmd[0]);
                iResult = oTools.GetData(oTools.Native, sqlCmd, ref ds, ref Error);
                if (iResult < 0 || !string.IsNullOrWhiteSpace(Error))
                {
                    return -1;
                }
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        return 1;
                    }
                    else
                    {
                        Error = "Document is not in your workspace.";
                        return 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Error = ex.ToString();
                iResult = 0;
            }
            return iResult;
        }

        /// <summary>
        /// Grants access only when four checks pass in order: project membership as in
        /// CheckProjectSecurity, then the CreateCheckOut, EditCheckin and View rights from
        /// CSecurity. The first failure returns -1 with bIsAllowed false. Full success returns the
        /// GetData result, which callers compare with 1.
        /// </summary>
        public int CheckProjectAndGenealogySecurity(ref bool bIsAllowed, int iOrderId, int iGenoKey, int iDocId, ref string sErr)
        {
            int iRet = -1;
            string[] sqlCmd = new string[2];
            DataSet ds = new DataSet();
            WSecurity.CSecurity oWSecurity = null;
            try
            {
                sqlCmd[0] = string.Format(@"*,SELECT UM.LOGIN_NAME,UM.ENABLE_PROJ_SECURITY FROM USER_MSTR UM INNER JOIN 
                                        ORDER_RESOURCES ORS ON UM.LOGIN_NAME = ORS.LOGIN_NAME WHERE UM.ENABLE_PROJ_SECURITY = 1 
                                        AND ORS.ORDER_ID = {0} AND ORS.LOGIN_NAME = N'{1}'", iOrderId, oTools.CompileSQL(oTools.LoginName));

                sqlCmd[1] = string.Format(@"*,SELECT CAN_COPY,CAN_EDIT,CAN_VIEW FROM SEC_GENEALOGY_USER WHERE LOGIN_NAME = N'{0}' AND GENO_KEY={1} AND OBJECT_TYPE = 0", oTools.CompileSQL(oTools.LoginName), iGenoKey);
                iRet = oTools.GetData(oTools.Native, sqlCmd, ref ds, ref sErr);
                if (iRet < 0 || !string.IsNullOrWhiteSpace(sErr))
                {
                    return -1;
                }
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    bIsAllowed = true;
                }
                else
                {
                    bIsAllowed = false;
                    // Only the project check writes its own message; the CSecurity checks leave
                    // whatever text they put in sErr.
                    sErr = "You dont have permission in this project.";
                    return -1;
                }
                // One CSecurity built on the shared Tools serves all three rights checks.
                if (oWSecurity == null) oWSecurity = new WSecurity.CSecurity(ref oTools);
                bIsAllowed = oWSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, iDocId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.CreateCheckOut, ref sErr);
                if (!bIsAllowed)
                {
                    return -1;
                }
                if (oWSecurity == null) oWSecurity = new WSecurity.CSecurity(ref oTools);
                bIsAllowed = oWSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, iDocId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.EditCheckin, ref sErr);
                if (!bIsAllowed)
                {
                    return -1;
                }
                if (oWSecurity == null) oWSecurity = new WSecurity.CSecurity(ref oTools);
                bIsAllowed = oWSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, iDocId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.View, ref sErr);
                if (!bIsAllowed)
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;

            }
            return iRet;
        }

        /// <summary>
        /// Called before the host saves. A path on the shared drive sets bOpenFromWrench and
        /// requires checkout permission; without it, bCancel is set and Failure is returned with
        /// CSecurity's message or a default one. A path off the shared drive clears bOpenFromWrench
        /// and returns Success. bCancel is only ever set to true here, never reset.
        /// </summary>
        public CEnumerator.ReturnCode RevitDocumentSaving(string sPath, ref bool bOpenFromWrench, ref bool bCancel, ref string sErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            bool bHasPermission = false;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (oAcad == null) oAcad = new cAutoCAD(ref oTools);
                if (IsInlineFilePathIsInSharedDrvie(ref sPath, ref sErr).Equals(true))
                {
                    bOpenFromWrench = true;
                    // A lookup failure returns Failure without setting bCancel.
                    if (IsCheckoutPermissionExists(sPath, ref bHasPermission, ref sErr) == CEnumerator.ReturnCode.Failure) return CEnumerator.ReturnCode.Failure;
                    if (bHasPermission.Equals(false))
                    {
                        //Stop saving happening in revit
                        bCancel = true;
                        if (!string.IsNullOrWhiteSpace(sErr))
                        {
                            return CEnumerator.ReturnCode.Failure;
                        }

                        sErr = "You do not have checkout permission for the current document. ";
                        return CEnumerator.ReturnCode.Failure;
                    }
                }
                else
                {
                    bOpenFromWrench = false;
                }
                iRet = CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                iRet = CEnumerator.ReturnCode.Failure;
            }
            return iRet;
        }

        /// <summary>
        /// After a synchronisation, converts the central path and makes sure WrenchRevitStatus.txt
        /// exists in the file's _backup folder. It then passes the central file's directory to
        /// ApplyWindowsSecurityToDirectory with winRight 0. For P\A.rvt the status file is
        /// P\A_backup\WrenchRevitStatus.txt. Returns the result of that call, or -1 on setup
        /// failure or error.
        /// </summary>
        public int RevitDocumentSynchronizedWithCentral(string scentralPath, ref string sErr)
        {
            string directoryPath = string.Empty;
            int iRet = -1;
            try
            {
                
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return -1;
                }
                cAutoCAD oAcad = new cAutoCAD(ref oTools);
                oAcad.replaceDriveLetterWithSharedPath(ref scentralPath, ref sErr);
                directoryPath = Directory.GetParent(scentralPath).FullName;



                try
                {

                    // Path.Combine places the _backup folder beside the central file.
                    string directoryOfWrenchStatusFile = System.IO.Path.Combine(directoryPath,
                                System.IO.Path.GetFileNameWithoutExtension(scentralPath) + "_backup");

                    string filePath = directoryOfWrenchStatusFile;
                    filePath += @"\WrenchRevitStatus.txt";

                    // OpenOrCreate followed by an immediate close creates an empty file if it is
                    // absent and leaves an existing one unchanged. File.Open does not create the
                    // folder, so a missing _backup folder throws and is ignored below.
                    using (var fileStream = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                    {
                    }
                }
                catch (Exception)
                {


                }
                iRet = ApplyWindowsSecurityToDirectory(directoryPath, 0, System.Security.AccessControl.AccessControlType.Allow, ref sErr);
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                iRet = -1;
            }
            return iRet;
        }

        /// <summary>
        /// Runs before the host synchronises a local copy with its central file, and sets bCancel
        /// to stop it. The local file must be off the shared drive and the central file on it. The
        /// central file must then resolve, and the user must pass project membership, have the
        /// document in their workspace, have Allow access or be the creator, and hold checkout
        /// permission. On success it passes the central file's directory to
        /// ApplyWindowsSecurityToDirectory with winRight 4, makes the file normal, creates a
        /// version, raises a synchronisation alert and sets bIsSync. Each refusal below sets
        /// bCancel and returns Failure with a message in sErr.
        /// </summary>
        public CEnumerator.ReturnCode RevitDocumentSynchronizingWithCentral(string sCentralPath, string sFilePath, ref bool bCancel, ref bool bOpenFromWrench, ref bool bIsSync, ref string sErr)
        {
            CEnumerator.ReturnCode iRet = CEnumerator.ReturnCode.Failure;
            CEnumerator.UserAccess eUserAccess = CEnumerator.UserAccess.Deny;
            int iRetVal = -1;
            bool CheckoutPermission = false;
            int iCentralFile = 0;
            int iRevRet = -1;
            int iDocId = -1;
            int iFileId = -1;
            int iOrderId = -1;
            string sDirectoryPath = string.Empty;
            string localFilePath = string.Empty;
            string sCreatdeBy = string.Empty;
            bool bProjSecurity = false;
            int isGenealogy = -1;

            try
            {
                WriteLog_RevitVersion("RevitDocumentSynchronizingWithCentral() Started");
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bCancel = true;
                    return CEnumerator.ReturnCode.Failure;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    bCancel = true;
                    return CEnumerator.ReturnCode.Failure;
                }
                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);

                WriteLog_RevitVersion(" oFileManager.replaceSharedPathWithDriveLetter() Started");
                // The central path is turned into drive-letter form first; it is converted back to
                // the shared form before the directory and file operations below.
                oFileManager.replaceSharedPathWithDriveLetter(ref sCentralPath, ref sErr);
                WriteLog_RevitVersion(" oFileManager.replaceSharedPathWithDriveLetter() >> sCentralPath : " + sCentralPath + " End");

                WriteLog_RevitVersion(" oAcad.IsInlineFilePathIsInSharedDrvie() Started");
                // The local copy must not itself lie on the shared drive; synchronising a file
                // opened directly from there is refused.
                if (IsInlineFilePathIsInSharedDrvie(ref sFilePath, ref sErr).Equals(true)) /*wrench file in the wrechdrive*/
                {
                    bCancel = true; 
                    sErr = "Please check out to synchronize";
                    WriteLog_RevitVersion(" oAcad.IsInlineFilePathIsInSharedDrvie() Error :" + sErr + "  and Return. End");
                    return CEnumerator.ReturnCode.Failure;
                }
                WriteLog_RevitVersion(" oAcad.IsInlineFilePathIsInSharedDrvie() sFilePath :" + sFilePath + " End");
                WriteLog_RevitVersion(" oAcad.IsInlineFilePathIsInSharedDrvie() Started");
                // The central path must be on the shared drive; the check may rewrite it by ref.
                if (IsInlineFilePathIsInSharedDrvie(ref sCentralPath, ref sErr).Equals(false))/*central file in the wrench drive*/
                {
                    bCancel = true;
                    sErr = "Central file is not in Wrench Drive";
                    WriteLog_RevitVersion(" oAcad.IsInlineFilePathIsInSharedDrvie() Error :" + sErr + "  and Return. End");
                    return CEnumerator.ReturnCode.Failure;
                }
                WriteLog_RevitVersion(" oAcad.IsInlineFilePathIsInSharedDrvie() sCentralPath :" + sCentralPath + " End");
                WriteLog_RevitVersion(" CheckForLatestRevitFile(ref bIsSync, sCentralPath, ref sErr) Started");
                bOpenFromWrench = true;

                WriteLog_RevitVersion("GetRevitFileInfo() Started");
                if (GetRevitFileInfo(sCentralPath, ref iCentralFile, ref localFilePath, ref iDocId, ref iFileId, ref sCreatdeBy, ref iOrderId, ref sErr) == CEnumerator.ReturnCode.Failure)
                {
                    bCancel = true;
                    return CEnumerator.ReturnCode.Failure;
                }
                WriteLog_RevitVersion("GetRevitFileInfo() >> isCentralFile :" + iCentralFile + "\t localFilePath : " + localFilePath + " \t iDocId :" + iDocId + "\t iFileId :" + iFileId + "\t sCreatdeBy :" + sCreatdeBy + "\t iOrderId:" + iOrderId + "  End");
                WriteLog_RevitVersion("CheckProjectSecurity() Started");

                iRetVal = CheckProjectSecurity(ref bProjSecurity, iOrderId, ref sErr);

                // Either a negative result or any text in sErr cancels, so a non-member (-1 with
                // sErr empty) is also refused.
                if (iRetVal < 0 || !string.IsNullOrWhiteSpace(sErr))
                {
                    bCancel = true;
                    WriteLog_RevitVersion("CheckProjectSecurity() Failure and Return");
                    return CEnumerator.ReturnCode.Failure;

                }
                iRetVal = -1;
                iRetVal = CheckIsWorkSpace(Path.GetFileName(sCentralPath), oTools.LoginName, ref sErr);
                if(iRetVal <= 0 || !string.IsNullOrWhiteSpace(sErr))
                {
                    bCancel = true;
                    WriteLog_RevitVersion(" Not in workspace ");
                    return CEnumerator.ReturnCode.Failure;
                }
                WriteLog_RevitVersion("CheckProjectSecurity() and workspace End");

                WriteLog_RevitVersion("CheckUserAccess() Start");
                eUserAccess = CheckUserAccess(oTools.LoginName, iFileId, sCreatdeBy);
                WriteLog_RevitVersion("CheckUserAccess() UserAccess: " + eUserAccess + " End");

                // The creator may proceed even when CheckUserAccess denies access or finds no row.
                if (eUserAccess == CEnumerator.UserAccess.Allow || sCreatdeBy.Equals(oTools.LoginName))
                {
                    WriteLog_RevitVersion("UserAccess IS Allow or Created by is logged in user");
                    WriteLog_RevitVersion("IsCheckoutPermissionExists() Start. sCentralPath :" + sCentralPath ?? "");
                    // A lookup failure returns without setting bCancel.
                    if (IsCheckoutPermissionExists(sCentralPath, ref CheckoutPermission, ref sErr) == CEnumerator.ReturnCode.Failure)
                    {
                        WriteLog_RevitVersion("IsCheckoutPermissionExists() Failure");
                        return CEnumerator.ReturnCode.Failure;
                    }
                    WriteLog_RevitVersion("IsCheckoutPermissionExists() End");
                    if (CheckoutPermission.Equals(false) || !bProjSecurity)
                    {
                        WriteLog_RevitVersion("CheckoutPermission is false and project security is not allowed");
                        bCancel = true;
                        if (!string.IsNullOrWhiteSpace(sErr)) return CEnumerator.ReturnCode.Failure;

                        sErr = "You do not have edit permission for the current document.";
                        return CEnumerator.ReturnCode.Failure;
                    }


                    WriteLog_RevitVersion("CheckoutPermission is true and project security is allowed");



                    WriteLog_RevitVersion("replaceDriveLetterWithSharedPath Started. sCentralPath : " + sCentralPath ?? "");
                    // Back to the shared form for the directory and file operations below.
                    oAcad.replaceDriveLetterWithSharedPath(ref sCentralPath, ref sErr);

                    WriteLog_RevitVersion("replaceDriveLetterWithSharedPath End, if error sErr :" + sErr ?? "");
                    sDirectoryPath = Directory.GetParent(sCentralPath).FullName;
                    WriteLog_RevitVersion("sDirectoryPath =" + sDirectoryPath);

                    WriteLog_RevitVersion("ApplyWindowsSecurityToDirectory() Started");
                    iRetVal = ApplyWindowsSecurityToDirectory(sDirectoryPath, 4, System.Security.AccessControl.AccessControlType.Allow, ref sErr);

                    WriteLog_RevitVersion("ApplyWindowsSecurityToDirectory() iRet = " + iRetVal + " End");

                    // Clears read-only and other attributes on the central file before versioning.
                    File.SetAttributes(sCentralPath, System.IO.FileAttributes.Normal);


                    WriteLog_RevitVersion("CreateVersion() Started iDocId : " + iDocId + ",\t iFileId :" + iFileId + ",\t sCentralPath :" + sCentralPath ?? "");
                    // The results of these two calls are not checked; any error they report stays
                    // in sErr alongside a Success result.
                    CreateVersion(iDocId, iFileId, sCentralPath, ref sErr);
                    WriteLog_RevitVersion("CreateVersion() End. If error, sErr: "+ sErr ?? "");


                    WriteLog_RevitVersion("CreateSynchAlert Started. iDocId : " + iDocId + ", \t iFileId :" + iFileId + ", \t sCentralPath :" + sCentralPath + "\t localFilePath : " + localFilePath ?? "");
                    CreateSynchAlert(iFileId, iDocId, sCentralPath, localFilePath, ref sErr);
                    WriteLog_RevitVersion("CreateSynchAlert End");

                    bIsSync = true;
                    iRet = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    // NotFound means the user has no REVIT_LATEST_FILES row for this file, that
                    // is, no recorded local copy.
                    if (eUserAccess == CEnumerator.UserAccess.NotFound)
                    {
                        WriteLog_RevitVersion("UserAccess IS not found");
                        bCancel = true;
                        sErr = string.Format("The central file {0} has not been checked out by {1}", sCentralPath, oTools.LoginName);
                        WriteLog_RevitVersion("Error :" + sErr);
                        return CEnumerator.ReturnCode.Failure;


                    }
                    else
                    {
                        bCancel = true;
                        sErr = "You are not authorized to perform this operation";
                        WriteLog_RevitVersion("UserAccess is different. Error :" + sErr);
                        return CEnumerator.ReturnCode.Failure;
                    }
                }
                WriteLog_RevitVersion("RevitDocumentSynchronizingWithCentral() Completed");
            }
            catch (Exception ex)
            {
                bCancel = true;
                sErr = ex.Message;
                iRet = CEnumerator.ReturnCode.Failure;
            }

            return iRet;
        }
        #endregion


        #region Plugin method overriding


        /// <summary>
        /// Signs the user in according to SYS_CONFIG.AUTHENTICATION_TYPE. Type 0 shows the login
        /// form. Type 1 calls ValidateAuthentication first: -1 fails outright, 0 shows the form and
        /// 1 logs in automatically. The MIX type shows the form on -1 or 0 and logs in
        /// automatically on 1. Success requires oTools.LoginName to be non-empty afterwards, and
        /// then copies the login name and id into this instance.
        /// </summary>
        public CEnumerator.ReturnCode Login(ref string rsLoginName)
        {
            CEnumerator.ReturnCode oReturnCode = CEnumerator.ReturnCode.Failure;
            string[] command = null;
            string LoginName = string.Empty;
            string sPassword = string.Empty;
            string sDomainName = string.Empty;
            DataSet ds = new DataSet();
            string sErr = string.Empty;
            int iAuthType = 0;
            int iRet = 0;

            try
            {

                if (oTools == null)
                {
                    if (!InitialiseTools(ref sErr))
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return oReturnCode;
                    }
                }
                // Checked before any database call.
                if (sErrorConfig != string.Empty)
                {
                    MessageBox.Show("Configuration File is Missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    oReturnCode = CEnumerator.ReturnCode.Failure;
                    return oReturnCode;
                }

                command = new string[1];
                command[0] = "*,SELECT AUTHENTICATION_TYPE FROM SYS_CONFIG";

                // A failed read shows a message but does not stop: iAuthType stays 0 and the
                // interactive form is used.
                if (oTools.GetData(oTools.Native, command, ref ds, ref sErr) != 1)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                }

                if (ds != null)
                {
                    if (ds.Tables != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // A NULL type is left as 0, the interactive path.
                                if (ds.Tables[0].Rows[0]["AUTHENTICATION_TYPE"] != DBNull.Value)
                                    int.TryParse(ds.Tables[0].Rows[0]["AUTHENTICATION_TYPE"].ToString(), out iAuthType);
                            }
                        }
                    }
                }

                // Handles type 0, which is also used when the type could not be read.
                if (iAuthType == 0)
                {
                    oTools.AuthenticationType = 0;
                    Utilities.frmLogin frmLogin = new Utilities.frmLogin(ref oTools);
                    frmLogin.IsCalledFromPlugIn = 1;
                    frmLogin.ShowDialog();
                }
                else if (iAuthType == 1)
                {
                    oTools.LDAPAuthentication = false;
                    // Returns -1, 0 or 1, each handled separately below. LoginName, sPassword and
                    // sDomainName receive the credentials used for automatic login.
                    iRet = oTools.ValidateAuthentication(ref LoginName, ref sPassword, ref sDomainName, ref sErr);
                    if (iRet == -1)
                    {
                        MessageBox.Show("Windows authentication failed,please contact your Administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return oReturnCode;
                    }
                    Utilities.frmLogin frmLogin = new Utilities.frmLogin(ref oTools);
                    if (iRet == 0)
                    {
                        oTools.AuthenticationType = 1;
                        frmLogin.IsCalledFromPlugIn = 1;
                        frmLogin.ShowDialog();
                    }
                    else if (iRet == 1)
                    {
                        oTools.AuthenticationType = 1;
                        frmLogin.AutoLogin = 1;
                        frmLogin.Login(LoginName, sDomainName, sPassword, ref sErr);
                    }
                }
                else if (iAuthType == (int)Global.AUTHENTICATION_TYPE.MIX)
                {
                    oTools.LDAPAuthentication = false;
                    iRet = oTools.ValidateAuthentication(ref LoginName, ref sPassword, ref sDomainName, ref sErr);
                    Utilities.frmLogin frmLogin = new Utilities.frmLogin(ref oTools);
                    if ((iRet == -1) || (iRet == 0))
                    {
                        oTools.AuthenticationType = (int)Global.AUTHENTICATION_TYPE.MIX;
                        frmLogin.IsCalledFromPlugIn = 1;
                        frmLogin.ShowDialog();
                    }
                    else
                    {
                        if (iRet == 1)
                        {
                            frmLogin.AutoLogin = 1;
                            oTools.AuthenticationType = (int)Global.AUTHENTICATION_TYPE.MIX;
                            frmLogin.Login(LoginName, sDomainName, sPassword, ref sErr);
                        }
                    }
                }

                // The form's outcome is judged from LoginName, so closing the form without signing
                // in returns Failure.
                if (oTools.LoginName.ToString() == string.Empty)
                {
                    return oReturnCode;
                }
                rsLoginName = oTools.LoginName.ToString();
                // Writes through the sLoginId property, which needs oTools to be set, as it is by
                // now.
                sLoginId = oTools.sLogin_ID;
                sLoginName = rsLoginName;
                oReturnCode = CEnumerator.ReturnCode.Success;

            }
            catch (Exception e)
            {
                MessageBox.Show("Unexpected error during login. ERROR : " + e.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return oReturnCode;
        }

        /// <summary>
        /// Logs out through Tools.LogOut. On 1 it clears both login names and returns 1; otherwise
        /// it tells the user no one was logged in and returns -1. Every outcome shows a message
        /// box.
        /// </summary>
        public int Logout(ref List<string> rlError)
        {
            string strError = string.Empty;
            int iRetVal = -1;
            try
            {
                if (oTools == null)
                {
                    if (!InitialiseTools(ref strError))
                    {
                        MessageBox.Show(strError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return iRetVal;
                    }
                }

                // Only a result of 1 counts as logged out.
                if (oTools.LogOut(ref strError) == 1)
                {
                    iRetVal = 1;
                    oTools.LoginName = string.Empty;
                    sLoginName = string.Empty;
                    MessageBox.Show("You have been successfully logged out", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else MessageBox.Show("You haven't logged in yet", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return iRetVal;
            }
            catch (System.Exception e)
            {
                MessageBox.Show("Logout operation failed :" + e.Message);
                return iRetVal;
            }
        }

        public CEnumerator.ReturnCode PassSecurityInformation(string sCentralFileapth, ref string sError)
        {
            CEnumerator.ReturnCode oReturnCode = CEnumerator.ReturnCode.Failure;

            return oReturnCode;
        }

        public CEnumerator.ReturnCode AddFilesToRemoteServers(string sCentralFileapth, ref string sError)
        {
            CEnumerator.ReturnCode oReturnCode = CEnumerator.ReturnCode.Failure;
            DataSet ds = new DataSet();
            try
            {


            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString());
                sError = ex.Message;
                oReturnCode = CEnumerator.ReturnCode.Failure;

            }
            return oReturnCode;

        }
        public CEnumerator.ReturnCode SyncCentralFilesPull(string sCentralFileapth, ref string sError)
        {
            CEnumerator.ReturnCode oReturnCode = CEnumerator.ReturnCode.Failure;

            return oReturnCode;
        }

        public CEnumerator.ReturnCode CheckVPNConnection(string sCentralFileapth, ref string sError)
        {
            CEnumerator.ReturnCode oReturnCode = CEnumerator.ReturnCode.Failure;
            DataSet ds = new DataSet();
            try
            {
                oReturnCode = CEnumerator.ReturnCode.Success;


            }
            catch (Exception ex)
            {
               
                sError = ex.Message;
                oReturnCode = CEnumerator.ReturnCode.Failure;

            }
            return oReturnCode;
            
        }
        /// <summary>
        /// Appends to ServerIds, without clearing it first, the SERVER_ID of every replica server
        /// configured for the document's order, except the server that holds the file at FilePath.
        /// Returns Success even when the read fails, and Failure only on an exception, including a
        /// null list.
        /// </summary>
        public CEnumerator.ReturnCode GetRemoteServerDetails(string FilePath,ref string Error,ref List<int> ServerIds)
        {
            string[] Command = new string[1];
            string sError = string.Empty;
            DataSet ds = new DataSet();
            int iRetVal = -1;
            int iSId = -1;
            try
            {
                // FilePath is matched exactly against VAULT_PATH, so it must already be in shared
                // form.
                Command[0] = string.Format(@"*,SELECT ORS.SERVER_ID FROM ORDER_REPLICA_SERVER_CONFIG ORS INNER JOIN DOC_INFO DI ON DI.ORDER_ID=ORS.ORDER_ID WHERE DI.FILE_ID=(SELECT FILE_ID FROM FILE_INDEX WHERE VAULT_PATH=N'{0}') AND ORS.SERVER_ID!=(SELECT SERVER_ID FROM FILE_INDEX WHERE VAULT_PATH=N'{0}')", oTools.CompileSQL(FilePath));
                iRetVal = oTools.GetData(oTools.Native, Command, ref ds, ref sError);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach(DataRow row in ds.Tables[0].Rows)
                    {
                        // A NULL id parses to 0 and is still added.
                        int.TryParse(row["SERVER_ID"].ToString(), out iSId);
                        ServerIds.Add(iSId);
                    }
                }
                return CEnumerator.ReturnCode.Success;
            }
            catch (Exception)
            {
                
                return CEnumerator.ReturnCode.Failure;
            }
        }

        /// <summary>
        /// Decides whether a shared file may take part in a global synchronisation. Unknown files
        /// fail with a message, and a file with no REVIT_FILES_QUEQE row succeeds. A queued row
        /// whose LOCKED_SERVER is above 0 fails with Local Sync when that server is this
        /// installation's NATIVE_SERVER_ID, and with a lock message otherwise. A queued row without
        /// a positive lock, or a lock when the server info read returns nothing, falls through to
        /// ReturnCode.Empty.
        /// </summary>
        public CEnumerator.ReturnCode CheckTheFileIsForGlobalSync(ref string FilePath,ref string Error)
        {
            string[] Command = new string[1];
            int iRet = -1;
            DataSet ds = new DataSet();
            DataSet dsServerInfo = new DataSet();
            int iFileId = -1;
            int iSyncLockServerId = -1;
            int iNativeServerId = -1;
            try
            {
                // The result is ignored; the login check on the next line still needs oCnnetion.
                if (!InitialiseTools(ref Error))
                {
                }
                if (!oCnnetion.IsLogIn(ref Error))
                {
                    return CEnumerator.ReturnCode.Failure;
                }
                Command[0] = "*,SELECT * FROM FILE_INDEX WHERE VAULT_PATH=N'" + oTools.CompileSQL(FilePath) + "'";
                WriteLog(Command[0]);
                oTools.GetData(oTools.Native, Command, ref ds, ref Error);
                if (ds != null && ds.Tables!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
                {
                    
                    int.TryParse(ds.Tables[0].Rows[0]["FILE_ID"].ToString(),out iFileId);
                    if (iFileId > 0)
                    {
                        ds = new DataSet();
                        // Queue rows are matched by the FILE_ID found above. GetData's result is
                        // not checked, only whether rows came back.
                        Command[0] = @"*,SELECT * FROM REVIT_FILES_QUEQE RQ WHERE FILE_ID=" + iFileId;
                        WriteLog(Command[0]);
                        oTools.GetData(oTools.Native, Command, ref ds, ref Error);
                        if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            //file is locked or in the queque, table data may removed after complete
                            int.TryParse(ds.Tables[0].Rows[0]["LOCKED_SERVER"].ToString(),out iSyncLockServerId);
                            WriteLog("iLockedServerID  :" + iSyncLockServerId.ToString());
                            //file is in queque
                            if (iSyncLockServerId > 0)
                            {
                                Command[0] = @"*,SELECT NATIVE_SERVER_ID FROM SYS_CONFIG";
                                WriteLog(Command[0]);
                                oTools.GetData(oTools.Native, Command, ref dsServerInfo, ref Error);
                                if(dsServerInfo != null && dsServerInfo.Tables != null && dsServerInfo.Tables.Count > 0 && dsServerInfo.Tables[0].Rows.Count > 0)
                                {
                                    int.TryParse(dsServerInfo.Tables[0].Rows[0]["NATIVE_SERVER_ID"].ToString(), out iNativeServerId);
                                    WriteLog("iNativeServerID  :" + iNativeServerId.ToString());
                                    // Equal ids mean the lock is held by this installation's
                                    // native server.
                                    if (iNativeServerId == iSyncLockServerId)
                                    {
                                        Error = "Local Sync";
                                        WriteLog("Local Sync");
                                        return CEnumerator.ReturnCode.Failure;
                                    }
                                    else
                                    {
                                        Error = "The file is locked in another server";
                                        WriteLog(Error);
                                        return CEnumerator.ReturnCode.Failure;
                                    }
                                }

                                
                            }
                        }
                        else
                        {
                            return CEnumerator.ReturnCode.Success;
                        }
                    }
                    else
                    {
                        Error = "WRENCH has no information regarding the file.";
                        return CEnumerator.ReturnCode.Failure;
                    }
                }
                else
                {
                    Error = "WRENCH has no information regarding the file.";
                    return CEnumerator.ReturnCode.Failure;
                }
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                return CEnumerator.ReturnCode.Failure;
                
            }
            return CEnumerator.ReturnCode.Empty;
        }
        #endregion

        #region Variable Declaration

        /// <summary>
        /// Caption for message boxes shown by instance methods; being static, one value serves all
        /// instances.
        /// </summary>
        public static string ApplicationName = "Wrench Enterprise";

        #endregion
    }
}
