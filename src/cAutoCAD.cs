using System;
using static GarraVo.CEnumerator;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Windows.Forms;
using WMsg = Shared.Enumerators.WorkBreakdownEnumerators.WrenchMessages;
using WIPMsg = Shared.Enumerators.WorkFlowEnumerators.WrenchMessages;
using Microsoft.Win32;
using FileManager;
using System.Threading.Tasks;

namespace GarraVo
{
    /// <summary>
    /// Instance fields describe one session. iFormHandle and the static fields are shared by every
    /// instance in the process, so two instances read and change the same values.
    /// </summary>
    public class cAutoCAD
    {

        /// <summary>
        /// Caption for message boxes raised from catch blocks and from Logout, where
        /// oTools.ApplicationName is not used. It is static, so every instance shows the same
        /// caption.
        /// </summary>
        public static string ApplicationName = "Wrench Enterprise";
        public static bool ForCheckoutFlag = false;
        public static bool ForViewFlag = false;
        public static frmDownloadManager ofrmDownloadManager = null;


        #region "Class level OBJECT Variables for Document Scope"

        /// <summary>
        /// Session object behind nearly every call here. It runs the queries, holds LoginName,
        /// ServerID, the token and the cached shared-drive letter and path, and is passed by ref
        /// into each helper such as DocumentTools or cWorkFlow. It is set by the constructor, by
        /// the ToolsObject setter or by InitialiseTools.
        /// </summary>
        private Shared.Tools oTools = null;

        private string SloginId = string.Empty;

        /// <summary>
        /// Server id that GetLoginId copies into both oTools.ServerID and oTools.LogOnServerID. It
        /// stays 1 unless the sServerIdPlugin setter changes it first.
        /// </summary>
        private int iServerId = 1;
        /// <summary>
        /// When this is not empty, Login refuses to continue and reports a missing configuration
        /// file before any query runs. It is public and is not assigned anywhere in this class, so
        /// a caller sets it.
        /// </summary>
        public string sErrorConfig = string.Empty;

        /// <summary>
        /// Login name that GetLoginId pushes into oTools.LoginName. The sLogName setter and Login
        /// write it, and Logout clears it together with oTools.LoginName.
        /// </summary>
        public string sLoginName = string.Empty;
        /// <summary>
        /// Quoted, comma-separated extension list such as "'.DOC' ,'.DOCX'". Send, Replace and the
        /// check-in methods pick it from the Application_Name. GetDocIdWithRefFileName overwrites
        /// it with "'.DWG'" before showing its picker, so its value depends on which call ran last.
        /// </summary>
        private string sFile_Type = string.Empty;

        private string sLogin_Id = string.Empty;
        private bool bCalledFromRevitPlugin = false;
        private DataTable oDtRevitLinkedDoc = null;
        /// <summary>
        /// Connection whose IsLogIn guards most operations. InitialiseTools creates it only when it
        /// also creates oTools, so an instance built around a caller-supplied Tools object gets a
        /// connection only through the ConnectionObject setter.
        /// </summary>
        private cWrenchConnection oCnnetion = null;
        private string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
        #endregion

        #region Public Objects

        /// <summary>
        /// Forwards to the static cWrenchConnection.iFormHandle. Setting it on one instance
        /// therefore changes it for every instance and for the connection class itself.
        /// </summary>
        public IntPtr iFormHandle
        {
            get { return cWrenchConnection.iFormHandle; }
            set { cWrenchConnection.iFormHandle = value; }
        }

        public bool bCalledFromRevit
        {
            set { bCalledFromRevitPlugin = value; }
        }
        public DataTable oDtRevitLinkedDocs
        {
            set { oDtRevitLinkedDoc = value; }
        }

        /// <summary>
        /// Reads and writes go straight to oTools. Before oTools exists the getter returns null and
        /// the setter drops the value, so a token set before initialisation is lost. GetLoginId and
        /// Login set the token on oTools afterwards.
        /// </summary>
        public string sToken
        {
            get { return oTools != null ? oTools.sToken : null; }
            set
            {
                if (oTools != null)
                {
                    oTools.sToken = value;
                }
            }
        }

        public string sFileType
        {
            get { return sFile_Type; }
            set { sFile_Type = value; }
        }

        /// <summary>
        /// Same pass-through as sToken: it reads null before oTools exists, and writes made before
        /// then are discarded.
        /// </summary>
        public string sLoginId
        {
            get
            {
                return oTools != null ? oTools.sLogin_ID : null;
            }
            set
            {
                if (oTools != null)
                    oTools.sLogin_ID = value;
            }
        }

        /// <summary>
        /// The two halves differ: the getter reads oTools.LoginName, but the setter only stores
        /// sLoginName. A name set here does not show through the getter until GetLoginId copies
        /// sLoginName into oTools.
        /// </summary>
        public string sLogName
        {
            get
            {
                return oTools != null ? oTools.LoginName : null;
            }
            set
            {
                sLoginName = value;
            }
        }

        /// <summary>
        /// The getter reads oTools.ServerID and throws NullReferenceException while oTools is null.
        /// The setter only stores iServerId, which GetLoginId applies later, so setting a value and
        /// then reading it can return a different number.
        /// </summary>
        public int sServerIdPlugin
        {
            get
            {
                return oTools.ServerID;
            }
            set
            {
                iServerId = value;
            }
        }

        /// <summary>
        /// Unlike sServerIdPlugin, this writes straight into oTools, setting both ServerID and
        /// LogOnServerID, so oTools must already exist.
        /// </summary>
        public int sServerId
        {
            get
            {
                return oTools.ServerID;
            }
            set
            {
                oTools.ServerID = value;
                oTools.LogOnServerID = value;
            }
        }


        /// <summary>
        /// Exposes oTools as an object for callers that hold it untyped. The setter casts, so
        /// assigning anything but a Shared.Tools throws InvalidCastException. Because the getter
        /// simply returns oTools, InitialiseTools' test of ToolsObject is really a test of oTools.
        /// </summary>
        public object ToolsObject
        {
            get { return oTools; }
            set { oTools = (Shared.Tools)value; }
        }

        /// <summary>
        /// Same untyped exposure for oCnnetion. A value of another type throws InvalidCastException
        /// at the cast.
        /// </summary>
        public object ConnectionObject
        {
            get { return oCnnetion; }
            set { oCnnetion = (cWrenchConnection)value; }
        }

        /// <summary>
        /// InitialiseTools copies this into the new connection's sConfigPath when it creates one.
        /// It must therefore be set before the first operation that initialises; later changes do
        /// not reach an existing connection.
        /// </summary>
        public string CLientDllPath { get; set; }

        #endregion
        /// <summary>
        /// Leaves oTools and oCnnetion null. The first operation that calls InitialiseTools then
        /// creates both and connects.
        /// </summary>
        public cAutoCAD()
        {
        }

        /// <summary>
        /// When roTools is null, this instance builds the session and hands it back through the ref
        /// so the caller can share it with other objects. Otherwise it adopts the caller's object
        /// without connecting.
        /// </summary>
        public cAutoCAD(ref Shared.Tools roTools)
        {
            string sErr = string.Empty;
            if (roTools == null)
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    // Strips the "file:\" prefix left in the path field, giving a plain folder
                    // such as C:\App.
                    oTools.ApplicationPath = path.Replace("file:\\", "");
                    // Creates the "WRENCH TEMP" folder under the application path only when it is
                    // missing.
                    if (!System.IO.Directory.Exists(oTools.ApplicationPath + @"\WRENCH TEMP")) System.IO.Directory.CreateDirectory(oTools.ApplicationPath + @"\WRENCH TEMP");
                    // GetTempPath already ends with a separator, so this gives <temp>\WRENCHTEMP.
                    // CopyFileToTempFolder and both AddAssociatedDoc overloads work in its
                    // Attachment subfolder.
                    oTools.LocalUserAppDataPath = Path.GetTempPath() + "WRENCHTEMP";
                    // The newly built session reaches the caller only on success; on failure
                    // roTools stays null.
                    roTools = oTools;
                }

            }
            else
            {
                oTools = roTools;
                oTools.sToken = sToken;
            }
        }

        #region " User Defined Functions "

        /// <summary>
        /// Returns true when a Tools object is available. Because ToolsObject returns oTools, the
        /// first branch runs whenever oTools is set and assigns the fields to themselves, and the
        /// early return below fires in that same case. An existing oTools is therefore accepted
        /// without creating, checking or reconnecting oCnnetion. Only when oTools is null does it
        /// build a new Tools and connection, connect, register both, and load the gateway and
        /// genealogy data. A failed connect returns false with the connection's error.
        /// </summary>
        private bool InitialiseTools(ref string sError)
        {
            bool bLoadToolsStatus = false;
            
            try
            {
                if (ToolsObject != null)
                {
                    oTools = (Shared.Tools)ToolsObject;
                    oCnnetion = (cWrenchConnection)ConnectionObject;
                    bLoadToolsStatus = true;
                }
                if (ToolsObject == null || ConnectionObject == null || (ConnectionObject != null && !((cWrenchConnection)ConnectionObject).InilializationSuccess))
                {
                    if (oTools != null) return true;
                    oTools = new Shared.Tools();
                    oCnnetion = new cWrenchConnection(ref oTools);
                    // Assigned before ConnectToWrenchSrv runs, so CLientDllPath must already hold
                    // its final value.
                    oCnnetion.sConfigPath = CLientDllPath;
                    // A positive result means connected. Zero or a negative value leaves
                    // bLoadToolsStatus false and sError filled by the call, and none of the setup
                    // below runs.
                    if (oCnnetion.ConnectToWrenchSrv(ref sError) > 0) 
                    {
                        ToolsObject = oTools;
                        ConnectionObject = oCnnetion;
                        bLoadToolsStatus = true;
                        oTools.IsLoggERROR = true;
                        // Registers the session with the access gateway for the WorkArea location.
                        // The WriteLog lines around it only trace progress in the temp log file.
                        WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.WorkArea, ref oTools);
                        WriteLog("InitializeTools - Finished WBizLogics.CAccessGateway.Initialise", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        WriteLog("InitializeTools - Finished ReadAndPopulateControlData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        DataSet oDs = new DataSet();
                        // Loads the genealogy tree into the static Shared.Tools.oDsGenealogy,
                        // shared by every Tools instance. The return code of GetTreeListData is
                        // not checked, so when its query fails the static field receives a DataSet
                        // without the tree.
                        GetTreeListData(ref oDs);
                        WriteLog("InitializeTools - Finished GetTreeListData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        Shared.Tools.oDsGenealogy = oDs;
                        WriteLog("InitializeTools - Finished assigning  Shared.Tools.oDsGenealogy", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception lands here, including one from the gateway or the tree load after
                // a successful connect. bLoadToolsStatus is already true in that case, so the
                // method can return true with sError set.
                sError = e.Message;
            }
            return bLoadToolsStatus;
        }

        /// <summary>
        /// Attaches an identity obtained elsewhere to the session. After initialising and
        /// confirming the connection is logged in, it copies the given login id and token, plus the
        /// stored sLoginName and iServerId, into oTools. Inside this method the sLogin_Id and
        /// sToken parameters hide the field and the property of the same names.
        /// </summary>
        public ReturnCode GetLoginId(string sLogin_Id, string sToken, ref string rsErr)
        {
            string sErr = string.Empty;
            string[] sLogin = null;
            string[] _stringSeparators = new string[] { "|" };
            ReturnCode ReturnValue = GarraVo.CEnumerator.ReturnCode.Failure;

            try
            {

                if (!InitialiseTools(ref rsErr))
                {
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return ReturnValue;
                }

                // If the connection is not logged in, it returns Failure without a message box and
                // leaves the reason in rsErr.
                if (!oCnnetion.IsLogIn(ref rsErr))
                {

                    return ReturnValue;
                }

                oTools.sLogin_ID = sLogin_Id;
                // The name and server come from earlier sLogName and sServerIdPlugin assignments.
                // Without those, LoginName becomes empty and ServerID stays at the default of 1.
                oTools.LoginName = sLoginName;
                oTools.ServerID = iServerId;
                oTools.LogOnServerID = iServerId;
                // sLogin_ID and SloginID on Tools both receive the same id.
                oTools.SloginID = sLogin_Id;
                oTools.sToken = sToken;

                ReturnValue = CEnumerator.ReturnCode.Success;
            }

            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ReturnValue;
            }

            finally { }

            return ReturnValue;
        }


        /// <summary>
        /// Chooses a login path from SYS_CONFIG.AUTHENTICATION_TYPE and judges the outcome only by
        /// whether oTools.LoginName is filled afterwards. Type 0, a missing row or a non-numeric
        /// value shows the login dialog. Types 1 and 2 first call ValidateAuthentication. A result
        /// of 1 logs in silently through frmLogin.Login, and 0 shows the dialog. A result of -1
        /// shows the dialog for type 2 but aborts with a message for type 1. Any other type
        /// attempts no login.
        /// </summary>
        public ReturnCode Login(ref string rsLoginName)
        {
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            string[] sLogin = null;
            string sLogin_Name = string.Empty;
            string sPassword = string.Empty;
            string sDomainName = string.Empty;
            DataSet oData = new DataSet();
            string sError = string.Empty;
            int iAuthType = 0;
            int iRes = 0;
            try
            {
                // Initialises only when no Tools object exists yet; an existing session is used as
                // it is.
                if (oTools == null)
                {
                    if (!InitialiseTools(ref sError))
                    {
                        MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return ReturnValue;
                    }
                }
                if(sErrorConfig!=string.Empty)
                {
                    MessageBox.Show("Configuration File is Missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    ReturnValue = CEnumerator.ReturnCode.Failure;
                    return ReturnValue;
                }

                string[] sFieldCriteria = new string[1];
                // Uses the same "*,"-prefixed query form as every other GetData query in this
                // class.
                sFieldCriteria[0] = "*,SELECT AUTHENTICATION_TYPE FROM SYS_CONFIG";
                iRes = oTools.GetData(oTools.Native, sFieldCriteria, ref oData, ref sError);
                // A failed read is shown but does not stop the login. oData then has no row,
                // iAuthType stays 0, and the dialog path below is taken.
                if (iRes == 1)
                {

                }
                else
                {
                    MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                if (oData != null && oData.Tables.Count > 0 && oData.Tables[0].Rows.Count > 0)
                {
                    if (oData.Tables[0].Rows[0]["AUTHENTICATION_TYPE"] != System.DBNull.Value)
                    {
                        // TryParse leaves iAuthType at 0 for a non-numeric value, which also
                        // selects the dialog path.
                        int.TryParse(oData.Tables[0].Rows[0]["AUTHENTICATION_TYPE"].ToString(), out iAuthType);
                    }
                }
                if (iAuthType == 0)
                {
                    oTools.AuthenticationType = 0;
                    Utilities.frmLogin oFrmLogin = new Utilities.frmLogin(ref oTools);
                    // Every dialog path sets IsCalledFromPlugIn = 1. The silent paths set
                    // AutoLogin = 1 instead and call Login directly.
                    oFrmLogin.IsCalledFromPlugIn = 1;
                    oFrmLogin.ShowDialog();

                }
                else if (iAuthType == 1)
                {
                    // LDAPAuthentication is cleared before ValidateAuthentication, which fills
                    // sLogin_Name, sPassword and sDomainName for the silent login below.
                    oTools.LDAPAuthentication = false;
                    iRes = oTools.ValidateAuthentication(ref sLogin_Name, ref sPassword, ref sDomainName, ref sError);
                    // Under type 1, -1 ends the login with a message. Under type 2 the same result
                    // falls back to the dialog instead.
                    if (iRes == -1)
                    {
                        MessageBox.Show("Windows authentication failed,please contact your Administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return ReturnValue;
                    }
                    Utilities.frmLogin oFrmLogin = new Utilities.frmLogin(ref oTools);
                    if (iRes == 0)
                    {

                        oTools.AuthenticationType = 1;
                        oFrmLogin.IsCalledFromPlugIn = 1;
                        oFrmLogin.ShowDialog();
                    }
                    else if (iRes == 1)
                    {
                        oTools.AuthenticationType = 1;
                        oFrmLogin.AutoLogin = 1;
                        // Logs in without showing the form. The Login result is not read, so
                        // success shows only through oTools.LoginName below.
                        oFrmLogin.Login(sLogin_Name, sDomainName, sPassword, ref sError);
                    }
                }
                else
                {
                    if (iAuthType == 2)
                    {
                        oTools.LDAPAuthentication = false;
                        iRes = oTools.ValidateAuthentication(ref sLogin_Name, ref sPassword, ref sDomainName, ref sError);
                        Utilities.frmLogin oFrmLogin = new Utilities.frmLogin(ref oTools);
                        if (iRes == -1 || iRes == 0)
                        {

                            oTools.AuthenticationType = 2;
                            oFrmLogin.IsCalledFromPlugIn = 1;
                            oFrmLogin.ShowDialog();
                        }
                        else
                        {
                            if (iRes == 1)
                            {
                                oFrmLogin.AutoLogin = 1;
                                oTools.AuthenticationType = 2;
                                oFrmLogin.Login(sLogin_Name, sDomainName, sPassword, ref sError);
                            }
                        }

                    }
                }

                // Every branch arrives here. A cancelled dialog or a failed silent login leaves
                // LoginName empty, and the method returns Failure.
                if (oTools.LoginName.ToString() == string.Empty)
                {
                    return ReturnValue;
                }

                rsLoginName = oTools.LoginName.ToString();
                // sLoginId and sToken forward to oTools, so these two lines write oTools' own
                // values back to it. Only sLoginName and rsLoginName actually change.
                sLoginId = oTools.sLogin_ID;
                sLoginName = rsLoginName;
                sToken = oTools.sToken;

                ReturnValue = CEnumerator.ReturnCode.Success;

            }


            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error during login. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ReturnValue;
        }


        /// <summary>
        /// Fetches the genealogy tree for InitialiseTools. oDs is replaced with a new DataSet
        /// before the query, so the caller always receives a fresh object. Success is returned only
        /// when GetData returns 1; any other result returns the initial Failure without a message.
        /// </summary>
        private ReturnCode GetTreeListData(ref DataSet oDs)
        {
            ReturnCode oReturnValue = ReturnCode.Failure;
            System.Text.StringBuilder sbSql = null;
            try
            {
                oDs = new DataSet();
                string[] sSql = new string[1];
                string sErr = string.Empty;
                int iRes = -1;
                sbSql = new System.Text.StringBuilder();

                sbSql.Append("*, SELECT GENEALOGY.GENO_KEY, GENEALOGY.PARENT_GENO_KEY, GENEALOGY.OBJECT, GENEALOGY.LEVEL_NUMBER,GENEALOGY.OBJECT_CATEGORY,0 as IS_P_FOLDER_ITEM,");
                sbSql.Append("GENEALOGY.LEVEL_CODE, GENEALOGY.LEVEL_DESCRIPTION, LEVEL_MASTER.LARGE_ICON_FILE_ID AS LARGE_ICON, LEVEL_MASTER.SMALL_ICON_FILE_ID AS SMALL_ICON,GENEALOGY_STRING,LVL_CODE_DISP_STRING,GEN_STR_DISP_STYLE_DESCR ");
                // IMAGE_INDEX is computed per row: LEVEL_NUMBER -2 gives 0, -1 gives OBJECT + 1,
                // and any other level gives 11. A level -1 row with OBJECT 3 therefore gets 4.
                sbSql.Append(",CASE WHEN GENEALOGY.LEVEL_NUMBER = -2 THEN  0 WHEN  GENEALOGY.LEVEL_NUMBER = -1 THEN  GENEALOGY.OBJECT + 1 ELSE  11 END AS IMAGE_INDEX ");
                // The left outer join keeps genealogy rows that have no LEVEL_MASTER match; their
                // LARGE_ICON and SMALL_ICON come back null.
                sbSql.Append("FROM GENEALOGY LEFT OUTER JOIN LEVEL_MASTER ON GENEALOGY.OBJECT = LEVEL_MASTER.OBJECT AND GENEALOGY.LEVEL_NUMBER = LEVEL_MASTER.LEVEL_NUMBER ");
                // Only rows with IS_HIDDEN_IN_TREE = 0 and an OBJECT outside the four listed
                // values reach the result.
                sbSql.Append("WHERE GENEALOGY.IS_HIDDEN_IN_TREE=0 AND GENEALOGY.OBJECT<>2 AND GENEALOGY.OBJECT<>8 AND GENEALOGY.OBJECT<>17 AND GENEALOGY.OBJECT<>26 ");


                sSql[0] = sbSql.ToString();

                iRes = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);

                if (iRes == 1)

                    return ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // The exception is shown to the user and Failure is returned. InitialiseTools
                // still stores whatever oDs holds at that point.
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return ReturnCode.Failure;
            }
            finally { sbSql = null; }
            return oReturnValue;
        }



       /// <summary>
       /// Probes the database with a single-row read of DOC_INFO. The row is discarded, and only a
       /// GetData result of -1 counts as failure. It does not initialise, so oTools must already
       /// exist. A query error reported by GetData stays in a local variable; sErr is set only when
       /// an exception is thrown.
       /// </summary>
       public ReturnCode UpdateLastAccess(ref string sErr)
        {

            try
            {
                DataSet oDsRows = new DataSet();
                string[] sSQL = new string[1];
                string sErrMsg = string.Empty;
                int iResult = -1;

                sSQL[0] = " *, Select top 1 IDOC_ID from DOC_INFO";
                iResult = oTools.GetData(oTools.Native, sSQL, ref oDsRows, ref sErrMsg);

                if (iResult == -1) return ReturnCode.Failure;

                return ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return ReturnCode.Failure;
            }
        }


        /// <summary>
        /// Cancels a check-out. An id of 0 is first resolved from the file name in UndoCheckOut
        /// mode, which succeeds only when the file is checked out by someone. When linking is
        /// enabled for the file's extension, published linked documents that are themselves checked
        /// out are listed in frmReferenceHandler. Cancelling that dialog abandons the whole
        /// operation. Only then does DocumentTools.UndoCheckout run: a result of 1 is success, and
        /// anything else adds its error to rlError.
        /// </summary>
        public ReturnCode UndoCheckout(int iDocID, string sCheckoutPath, ref List<string> rlError)
        {

            ReturnCode ReturnValue = ReturnCode.Failure;
            try
            {
                int iResult = -1;
                string sErrString = string.Empty;
                string[] sFieldCriteria = new string[1];
                 DataSet oDsDocDetails = new DataSet();
                int iInt_Rev_No = -1;
                int iVersion_No = -1;
                string sOriginalFileName = string.Empty;
                bool isPluginCancelled = false;
                Document.DocumentTools oTool = null;
                if (!InitialiseTools(ref sErrString))
                 {
                rlError.Add(sErrString);
                return ReturnValue;
                 }

                // A login failure returns Failure without adding to rlError or showing a message.
                if (!oCnnetion.IsLogIn(ref sErrString))
                {

                    return ReturnValue;
                }
                oTool = new Document.DocumentTools(ref oTools);

                if (iDocID == 0)
                {
                    // GetDocIdWithRefFileName replaces rlError with a new list. Entries the caller
                    // added to its list beforehand are therefore not in the list it sees
                    // afterwards.
                    if (GetDocIdWithRefFileName(Path.GetFileName(sCheckoutPath), CEnumerator.OperationMode.UndoCheckOut, ref iDocID, ref rlError) == ReturnCode.Success)
                    {

                    }
                    else
                    {
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                        return ReturnValue;
                    }
                }

                sOriginalFileName = Path.GetFileName(sCheckoutPath);
                // The -2 argument is passed as it is. Only the extension of the checked-out file
                // decides whether the linked-file checks below run.
                bool bLinkedFiles = oTool.IsLinkingEnabled(Path.GetExtension(sOriginalFileName), -2);
                if (bLinkedFiles)
                {
                    Utilities.DocumentTools oUDocTools = new Utilities.DocumentTools(ref oTools);

                    // The version and internal revision are read only for the reference dialog. If
                    // the read fails or returns no row, they stay -1.
                    sFieldCriteria[0] = "*,SELECT VERSION_NO,INT_REV_NO  FROM DOC_INFO WHERE IDOC_ID = " + iDocID;
                    if (!(oTools.GetData(oTools.Native, sFieldCriteria, ref oDsDocDetails, ref sErrString) == -1))
                    {
                        if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                        {
                            int.TryParse(oDsDocDetails.Tables[0].Rows[0]["VERSION_NO"].ToString(), out iVersion_No);
                            int.TryParse(oDsDocDetails.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iInt_Rev_No);
                        }
                    }
                    DataSet oDsDocLinks = new DataSet();
                    DataSet oDsDocInfoLinksLoc = new DataSet();
                    DataSet oDsIDocIds = new DataSet();
                    DataSet oDsDeletedDocLinks = new DataSet();
                    // Fills oDsDocLinks with the document's published external links. The return
                    // code is not checked, so an empty result simply skips the reference dialog.
                    oUDocTools.Get_Published_ExternalLinks(iDocID, -1, -1, ref oDsDocLinks, ref oDsDocInfoLinksLoc, ref oDsIDocIds, ref sErrString);
                    if (oDsDocLinks != null && oDsDocLinks.Tables.Count > 0 && oDsDocLinks.Tables[0].Rows.Count > 0)
                    {
                        // Looks up details, including COUT_BY, for each linked document into
                        // oDsDeletedDocLinks.
                        oTool.Get_DocumentDetails(oDsDocLinks, ref oDsDeletedDocLinks, ref sErrString);
                        if (oDsDeletedDocLinks != null && oDsDeletedDocLinks.Tables.Count > 0)
                        {
                         // The Select count is tested first, so the dialog opens only when at
                         // least one linked document is checked out.
                         if (oDsDeletedDocLinks.Tables[0].Rows.Count > 0 && oDsDeletedDocLinks.Tables[0].Select("COUT_BY IS NOT NULL").Length > 0)
                            {
                                oDsDeletedDocLinks.Tables[0].DefaultView.RowFilter = "COUT_BY IS NOT NULL";
                                // ToTable copies the filtered rows into a new DataTable, which can
                                // join the new DataSet because it belongs to no other set. A
                                // DataTable can sit in only one DataSet, so adding Tables[0]
                                // itself would throw.
                                DataTable dt = oDsDeletedDocLinks.Tables[0].DefaultView.ToTable();
                                DataSet ds = new DataSet();
                                ds.Tables.Add(dt);

                                Shared.Enumerators.DocumentActions documentActions = Shared.Enumerators.DocumentActions.UndoCheckout;
                                Utilities.frmReferenceHandler frmReferenceHandler = new Utilities.frmReferenceHandler(ref oTools, ds, iDocID, iInt_Rev_No, documentActions);
                                frmReferenceHandler.ShowDialog();
                                // Cancelled is read after the modal dialog closes. The flag holds
                                // the abort until the linked-file block has finished.
                                if (frmReferenceHandler.Cancelled)
                                    isPluginCancelled = true;
                            }

                        }
                    }
                }
                if (isPluginCancelled)
                {
                    MessageBox.Show("Operation Cancelled.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return ReturnValue;
                }
                // Reached only when the user confirmed the reference dialog or no linked document
                // was checked out.
                iResult = oTool.UndoCheckout(iDocID, ref sErrString);
                if (iResult == 1)
                {
                    ReturnValue = ReturnCode.Success;
                    MessageBox.Show("Checkout Cancelled Successfully", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    rlError.Add(sErrString);
                    ReturnValue = CEnumerator.ReturnCode.Failure;

                }
                return ReturnValue;
            }

            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking out the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ReturnValue;
            }
        }

        /// <summary>
        /// Opens the add-document form for a new file once the user is logged in and passes the
        /// add-permission check. Success is read from oTools.DOC_OPERATION equal to "SUCCESS" after
        /// the modal form closes, not from a return value. A failed login returns Failure silently
        /// with the reason in sErr. Missing permission shows a message and also returns Failure.
        /// </summary>
        public ReturnCode AddNewDocument(string sFileName, ref string sErr)
        {
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            Document.frmAddDocument oDocumentAdd = null;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return ReturnValue;
                }
                if (oCnnetion.IsLogIn(ref sErr))
                {
                    Shared.Enumerators.AddFileType AddFileType = Shared.Enumerators.AddFileType.NewFile;
                    Document.DocumentTools oDocTools = new Document.DocumentTools(ref oTools);
                   // The form opens only when this check returns exactly 1. Any other value,
                   // including an error result, shows the no-permission message.
                   if (oDocTools.CheckCurrentUserHaveaddpermissionInanyOfGenealogy(oTools.LoginName.ToString(), false, ref sErr) == 1)
                    {
                        oDocumentAdd = new Document.frmAddDocument(ref oTools, sFileName, AddFileType);
                        oDocumentAdd.ShowDialog();
                        if (oTools.DOC_OPERATION == "SUCCESS") ReturnValue = CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        MessageBox.Show("You have no permission for adding Document", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error while adding document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ReturnValue;
        }
        public void ConfigureConnection()
        { }

        /// <summary>
        /// Copies a file into the Attachment folder under oTools.LocalUserAppDataPath and, when the
        /// copy is not empty, points sChkOutFilePath at it. For C:\Work\plan.dwg named plan.dwg,
        /// the path becomes &lt;LocalUserAppDataPath&gt;\Attachment\plan.dwg. A zero-length copy
        /// leaves the path on the original but still returns 1. Any exception returns -1 with a
        /// short message in sError.
        /// </summary>
        public int CopyFileToTempFolder(ref string sChkOutFilePath, string sChkOutFileName, ref string sError)
        {
            int iResult = -1;

            FileStream fsFileStream = null;
            sError = string.Empty;
            try
            {
                // Creates the Attachment folder on first use.
                if (!System.IO.Directory.Exists(oTools.LocalUserAppDataPath + "\\Attachment"))
                {
                    DirectoryInfo odirInfo = System.IO.Directory.CreateDirectory(oTools.LocalUserAppDataPath + "\\Attachment");
                }

                if (System.IO.File.Exists(oTools.LocalUserAppDataPath + @"\Attachment\" + sChkOutFileName))
                {
                    // An earlier copy is made writable before it is deleted, because File.Delete
                    // throws on a read-only file. It is deleted first because File.Copy without
                    // the overwrite flag throws when the target exists.
                    System.IO.File.SetAttributes(oTools.LocalUserAppDataPath + @"\Attachment\" + sChkOutFileName, FileAttributes.Normal);
                    System.IO.File.Delete(oTools.LocalUserAppDataPath + @"\Attachment\" + sChkOutFileName);
                    System.IO.File.Copy(sChkOutFilePath, oTools.LocalUserAppDataPath + @"\Attachment\" + sChkOutFileName);
                }
                else
                    System.IO.File.Copy(sChkOutFilePath, oTools.LocalUserAppDataPath + @"\Attachment\" + sChkOutFileName);
                if (System.IO.File.Exists(oTools.LocalUserAppDataPath + "\\Attachment\\" + sChkOutFileName))
                {
                    // The stream is opened only to read the file length, and is closed right
                    // after.
                    fsFileStream = System.IO.File.OpenRead(oTools.LocalUserAppDataPath + "\\Attachment\\" + sChkOutFileName);
                    if (fsFileStream.Length > 0)
                    {
                        sChkOutFilePath = oTools.LocalUserAppDataPath + "\\Attachment\\" + sChkOutFileName;
                    }
                    fsFileStream.Close();
                }
                iResult = 1;
            }
            catch (Exception ex)
            {
                // A file held by another process is recognised by the text of the exception
                // message and reported as an open temp file. Every other failure gets a generic
                // message.
                if (ex.Message.Contains("it is being used by another process"))
                    sError = "The file checked-out to Temp Folder is open. Please close the file and try again.";
                else sError = "Error while copying file to Temp Folder";
                try
                {
                }
                catch
                {
                }
            }
            finally
            {

            }
            return iResult;
        }
        /// <summary>
        /// Adds sFileName as an attachment or comment to a document the user picks in frmOpen. The
        /// picked IDOC_ID overwrites iDocId, and an id of 0 or less ends with Failure and no
        /// message. When the document has a workflow and bPluginFixed comes back true, the current
        /// run and routing ids go into a one-row associate table. The document must exist and the
        /// user must hold DocAsAssociatedAdd access. Success needs AddAssociatedDocument to return
        /// 1 and iPluginAssociatedDoc to be 1.
        /// </summary>
        public ReturnCode AddAssociatedDoc(int iDocId, string sFileName, int iAssoType, ref List<string> rlError, CEnumerator.Application_Name eApplication_Name = CEnumerator.Application_Name.MSWord)
        {
            int iDocNo = -1;
            int iRunId = -1;
            int iRoutingId = -1;
            int iRoutingSubId = -1;
            object oSelectedLinkType = null;
            bool bIsAccess = false;
            bool bIsDocExists = false;
            int iResult = -1;
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;

            Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);
            Document.DocumentTools oDocTool = new Document.DocumentTools(ref oTools);
            WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
            DataSet oDsAssociate = new DataSet();
            DataRow dr = null;
            string sErr = string.Empty;
            string sAttachFileName = string.Empty;
            string sPath = string.Empty;
            bool bPluginFixed = false;
            try
            {
                sAttachFileName = Path.GetFileName(sFileName.ToString());

                // Set before the dialog and before AddAssociatedDocument, which is called later on
                // this same oDocTool.
                oDocTool.SReplacePath = sFileName;
                GarraVo.frmOpen oFrmOpen = new GarraVo.frmOpen(ref oTools);
                oFrmOpen.iIsCallForAttach = 1;
                oFrmOpen.eApp = eApplication_Name;
                oFrmOpen.eBtnOption = ButtonOption.Select;
                // iAssoType 6 opens the picker in attachment mode. Every other value, including 1
                // for comments and -1 for an unrecognised argument, opens it in comment mode.
                if (iAssoType == 6)
                    oFrmOpen.eOperMode = OperationMode.AddAsAttachment;
                else
                    oFrmOpen.eOperMode = OperationMode.AddAsComment;
                oFrmOpen.ShowDialog();

                // A dialog closed without a selection leaves oDsDocuDetails null or without
                // tables, and the method ends with the cancelled message at the bottom.
                if (oFrmOpen.oDsDocuDetails != null && oFrmOpen.oDsDocuDetails.Tables.Count > 0)
                {
                    int.TryParse(oFrmOpen.oDsDocuDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    if (!(iDocId > 0))
                    {
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                        return ReturnValue;
                    }

                    // HasWorkFlow must return 1 for the add to go ahead; any other result adds
                    // sErr to rlError and skips everything else. bPluginFixed decides only whether
                    // routing ids are supplied.
                    if (oWorkflow.HasWorkFlow(iDocId, ref bPluginFixed, ref sErr) == 1)
                    {
                        if (bPluginFixed)
                        {
                            // The routing row is added only when the ids were read. Otherwise
                            // oDsAssociate stays an empty DataSet and AddAssociatedDocument
                            // receives no routing row.
                            if (oWorkflow.GetRunId_RoutingId_RoutingsubId(iDocId, "DOC", ref iRunId, ref iRoutingId, ref iRoutingSubId, ref sErr) == 1)
                            {
                                oDocTool.GetAssociatedSchema(ref oDsAssociate, ref sErr);

                                if (oDsAssociate != null && oDsAssociate.Tables.Count > 0)
                                {
                                    dr = oDsAssociate.Tables[0].NewRow();
                                    dr["IDOC_ID"] = iDocId;
                                    dr["RUN_ID"] = iRunId;
                                    dr["ROUTING_ID"] = iRoutingId;
                                    dr["ROUTING_SUB_ID"] = iRoutingSubId;
                                    oDsAssociate.Tables[0].Rows.Add(dr);
                                    // AcceptChanges marks the new row Unchanged before the set is
                                    // handed over.
                                    oDsAssociate.AcceptChanges();
                                }
                            }
                        }
                        // A failed existence check is shown and stops the add. A check that
                        // succeeds with bIsDocExists false shows the not-found warning further
                        // down.
                        iResult = oDocTool.IsDocumentExists(iDocId, ref bIsDocExists, ref sErr);
                        if (iResult != 1)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return ReturnValue;
                        }

                        if (bIsDocExists)
                        {
                            bIsAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Document, iDocId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DocAsAssociatedAdd, ref sErr);
                            if (!bIsAccess)
                            {
                                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return ReturnValue;
                            }
                            // Under C#'s dangling-else rule, the else-if chain belongs to the
                            // inner test of iPluginAssociatedDoc. When AddAssociatedDocument
                            // returns anything but 1, nothing is added to rlError and the result
                            // stays Failure.
                            if (oDocTool.AddAssociatedDocument(iDocId, iAssoType, oDsAssociate, ref sErr) == 1)
                                if (oDocTool.iPluginAssociatedDoc == 1)
                                {
                                    ReturnValue = CEnumerator.ReturnCode.Success;
                                }
                                else if (sErr.Length != 0) rlError.Add(sErr);
                                else
                                {
                                    sErr = "Operation cancelled by the user";
                                    rlError.Add(sErr);
                                }
                            // Deletes any file of the same name in the Attachment folder, where
                            // CopyFileToTempFolder places its copies. This runs once existence and
                            // access have passed, whatever the add returned.
                            if (System.IO.File.Exists(oTools.LocalUserAppDataPath + @"\Attachment\" + sAttachFileName))
                            {
                                System.IO.File.Delete(oTools.LocalUserAppDataPath + @"\Attachment\" + sAttachFileName);
                            }
                        }
                        else
                            MessageBox.Show("Specified file doesnot exists in wrench", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);





                    }
                    else rlError.Add(sErr);

                }
                else
                    rlError.Add("Operation Cancelled by the user");
            }

            catch (Exception ex)
            {


                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while adding associated document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Maps the argument to an association type, 6 for AddAsAttachment and 1 for AddAsComment,
        /// and then finds the target document in one of two ways. A non-blank path that
        /// IsFileSavedToSharedDrive accepts goes to the overload that finds the document from the
        /// path itself. Every other case goes to the overload that asks the user through frmOpen,
        /// including a blank path or a failed login inside that check. Success shows a
        /// confirmation; failure shows rlError through CTool.ShowError when it has entries.
        /// </summary>
        public ReturnCode AddAssociatedDocFromAutocad(string sFilePath, CEnumerator.Argument eArgument, ref List<string> rlError)
        {
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            int iDocID = 0;
            // Stays -1 for any other argument value and is passed on as it is.
            int iAssoType = -1;
            try
            {
                if (eArgument == CEnumerator.Argument.AddAsAttachment)
                {
                    iAssoType = 6;
                }
                else if (eArgument == CEnumerator.Argument.AddAsComment)
                {
                    iAssoType = 1;//Comments
                }


                string sSharedDriveErr = string.Empty;
                bool isFileSavedToSharedDrive = false;

                if (string.IsNullOrWhiteSpace(sFilePath))
                {
                }
                else
                {
                    // sFilePath is passed by ref, so it can come back rewritten from drive-letter
                    // form to shared-path form. Whichever overload runs next receives that
                    // rewritten form.
                    isFileSavedToSharedDrive = IsFileSavedToSharedDrive(ref sFilePath, ref sSharedDriveErr);
                }


                if (isFileSavedToSharedDrive)
                {
                    if (!string.IsNullOrWhiteSpace(sFilePath))
                    {
                        if (AddAssociatedDoc(isFileSavedToSharedDrive, iDocID, sFilePath, iAssoType, ref rlError, CEnumerator.Application_Name.MSWord) == ReturnCode.Success)
                        {
                            ReturnValue = CEnumerator.ReturnCode.Success;
                            if (eArgument == CEnumerator.Argument.AddAsAttachment)
                                MessageBox.Show("Document successfully added as related file.", "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                MessageBox.Show("Document successfully added as comment.", "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                            if (rlError.ToArray().Length != 0) CTool.ShowError(rlError.ToArray(), System.Drawing.SystemIcons.Exclamation);
                    }
                }
                else
                {
                    // Here the user picks the document: iDocID is 0 and is replaced by the
                    // selection.
                    if (AddAssociatedDoc(iDocID, sFilePath, iAssoType, ref rlError, CEnumerator.Application_Name.MSWord) == CEnumerator.ReturnCode.Success)
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                        if (eArgument == CEnumerator.Argument.AddAsAttachment)
                            MessageBox.Show("Document successfully added as related file.", "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            MessageBox.Show("Document successfully added as comment.", "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        if (rlError.ToArray().Length != 0) CTool.ShowError(rlError.ToArray(), System.Drawing.SystemIcons.Exclamation);
                    }
                }
            }

            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while adding associated document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Follows the same association steps as the dialog overload, but the target is the
        /// document whose vault path matches sFileName, found through GetDocInfoFromFilePath. No
        /// dialog is shown. An IDOC_ID of 0 or less returns Failure with no entry in rlError.
        /// </summary>
        public ReturnCode AddAssociatedDoc(bool status, int iDocId, string sFileName, int iAssoType, ref List<string> rlError, CEnumerator.Application_Name eApplication_Name = CEnumerator.Application_Name.MSWord)
        {
            int iDocNo = -1;
            int iRunId = -1;
            int iRoutingId = -1;
            int iRoutingSubId = -1;
            object oSelectedLinkType = null;
            bool bIsAccess = false;
            bool bIsDocExists = false;
            int iResult = -1;
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;


            Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);
            Document.DocumentTools oDocTool = new Document.DocumentTools(ref oTools);
            WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
            DataSet oDsAssociate = new DataSet();
            DataSet oDsDocDetails = new DataSet();
            DataRow dr = null;
            string sErr = string.Empty;
            string s = string.Empty;
            string sAttachFileName = string.Empty;
            string sPath = string.Empty;
            bool bPluginFixed = false;
            try
            {
                // The lookup rewrites sFileName to its shared-path form. A failure in that rewrite
                // throws out of GetDocInfoFromFilePath and is reported by the catch below.
                GetDocInfoFromFilePath(ref sFileName, ref oDsDocDetails, ref s);
                sAttachFileName = Path.GetFileName(sFileName.ToString());

                oDocTool.SReplacePath = sFileName;


                GarraVo.frmOpen oFrmOpen = new GarraVo.frmOpen(ref oTools);

                oFrmOpen.iIsCallForAttach = 1;
                oFrmOpen.eApp = eApplication_Name;
                oFrmOpen.eBtnOption = ButtonOption.Select;
                if (iAssoType == 6)
                    oFrmOpen.eOperMode = OperationMode.AddAsAttachment;
                else
                    oFrmOpen.eOperMode = OperationMode.AddAsComment;
                // GetDocInfoFromFilePath leaves the DataSet without tables when no document
                // matches, which leads to the "Operation Cancelled by the user" entry at the end.
                if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0)
                {
                    int.TryParse(oDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    if (!(iDocId > 0))
                    {
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                        return ReturnValue;
                    }

                    if (oWorkflow.HasWorkFlow(iDocId, ref bPluginFixed, ref sErr) == 1)
                    {
                        if (bPluginFixed)
                        {
                            if (oWorkflow.GetRunId_RoutingId_RoutingsubId(iDocId, "DOC", ref iRunId, ref iRoutingId, ref iRoutingSubId, ref sErr) == 1)
                            {
                                oDocTool.GetAssociatedSchema(ref oDsAssociate, ref sErr);

                                if (oDsAssociate != null && oDsAssociate.Tables.Count > 0)
                                {
                                    dr = oDsAssociate.Tables[0].NewRow();
                                    dr["IDOC_ID"] = iDocId;
                                    dr["RUN_ID"] = iRunId;
                                    dr["ROUTING_ID"] = iRoutingId;
                                    dr["ROUTING_SUB_ID"] = iRoutingSubId;
                                    oDsAssociate.Tables[0].Rows.Add(dr);
                                    oDsAssociate.AcceptChanges();
                                }
                            }
                        }
                        iResult = oDocTool.IsDocumentExists(iDocId, ref bIsDocExists, ref sErr);
                        if (iResult != 1)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return ReturnValue;
                        }

                        if (bIsDocExists)
                        {
                            bIsAccess = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Document, iDocId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DocAsAssociatedAdd, ref sErr);
                            if (!bIsAccess)
                            {
                                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return ReturnValue;
                            }
                            // As in the other overload, the else-if chain binds to the
                            // iPluginAssociatedDoc test, so a result other than 1 from
                            // AddAssociatedDocument adds nothing to rlError.
                            if (oDocTool.AddAssociatedDocument(iDocId, iAssoType, oDsAssociate, ref sErr) == 1)
                                if (oDocTool.iPluginAssociatedDoc == 1)
                                {
                                    ReturnValue = CEnumerator.ReturnCode.Success;
                                }
                                else if (sErr.Length != 0) rlError.Add(sErr);
                                else
                                {
                                    sErr = "Operation cancelled by the user";
                                    rlError.Add(sErr);
                                }
                            if (System.IO.File.Exists(oTools.LocalUserAppDataPath + @"\Attachment\" + sAttachFileName))
                            {
                                System.IO.File.Delete(oTools.LocalUserAppDataPath + @"\Attachment\" + sAttachFileName);
                            }
                        }
                        else
                            MessageBox.Show("Specified file doesnot exists in wrench", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);





                    }
                    else rlError.Add(sErr);

                }
                else
                    rlError.Add("Operation Cancelled by the user");
            }

            catch (Exception ex)
            {


                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while adding associated document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ReturnValue;
        }
        /// <summary>
        /// Returns, as a comma-separated string, the ids of documents that iDocId references
        /// through DOC_INFO_LINKS.X_IDOC_ID. Each referenced id must also join to FILE_INDEX and to
        /// a DOC_INFO_LINKS_LOCATIONS row whose LINK_FILE_NAME equals the file's ORIGINAL_F_NAME. A
        /// referenced document without such a row is left out, and one with several such rows
        /// appears more than once. Repeats do not affect the IN list that IsCheckedOut builds. The
        /// method does not initialise; Send reaches it only after GetDocIdWithRefFileName has done
        /// so.
        /// </summary>
        public string GetXrefDetailsInternal(int iDocId, ref string sErr)
        {
            sErr = string.Empty;
            int iResult = -1;
            string[] sFieldCriteria = new string[1];
            string sXrefDocIds = null;
            DataSet oDsXref = new DataSet();
            try
            {
                // An id of 0 or less skips the query.
                if (iDocId > 0)
                {
                    sFieldCriteria[0] = string.Format(@"*,SELECT DI.IDOC_ID, FI.COUT_COMMENT ,ORIGINAL_F_NAME,LINK_FILE_NAME,DILL.LINK_FILE_LOCATION, FI.VAULT_PATH
                                                FROM DOC_INFO DI
                                                INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID
                                                INNER JOIN DOC_INFO_LINKS_LOCATIONS DILL
                                                ON FI.ORIGINAL_F_NAME = DILL.LINK_FILE_NAME
                                                WHERE DI.IDOC_ID IN (
                                                SELECT X_IDOC_ID  FROM DOC_INFO_LINKS WHERE IDOC_ID = {0})", iDocId);
                    iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsXref, ref sErr);
                    if (iResult > 0 && oDsXref != null && oDsXref.Tables.Count > 0 && oDsXref.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < oDsXref.Tables[0].Rows.Count; i++)
                        {
                            sXrefDocIds += oDsXref.Tables[0].Rows[i]["IDOC_ID"].ToString() + ",";
                        }

                    }
                }
                // This drops the trailing comma the loop leaves behind, so "12,15," becomes
                // "12,15". When there are no rows, sXrefDocIds is still null here. The exception
                // this call then throws is swallowed, and the method returns null, which Send
                // treats as "no references".
                sXrefDocIds = sXrefDocIds.Substring(0, sXrefDocIds.Length - 1);
            }
            catch (Exception e)
            {

            }

            return sXrefDocIds;
        }

        /// <summary>
        /// Returns true when any of the comma-separated document ids has a FILE_INDEX row with
        /// COUT_BY set. Each piece is parsed as an integer and rebuilt, so " 12, x,15" becomes
        /// "12,15" and only numbers reach the SQL. False covers three cases: nothing is checked
        /// out, initialisation or login failed (shown in a message box), or a query error or
        /// exception was swallowed.
        /// </summary>
        public bool IsCheckedOut(string sDocId)
        {
            string sErr = string.Empty;
            int iResult = -1;
            string[] sFieldCriteria = new string[1];
            DataSet oDsXref = new DataSet();
            bool isCheckedOut = false;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // A null or blank list skips the query and returns false.
                if (sDocId != null && !string.IsNullOrWhiteSpace(sDocId))
                {
                    string sSafeDocIds = string.Empty;
                    int iId;
                    foreach (string sId in sDocId.Split(','))
                    {
                        if (int.TryParse(sId.Trim(), out iId))
                            sSafeDocIds = sSafeDocIds.Length > 0 ? sSafeDocIds + "," + iId.ToString() : iId.ToString();
                    }
                    sFieldCriteria[0] = string.Format(@"*,SELECT * FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID IN ({0}) AND FI.COUT_BY IS NOT NULL", sSafeDocIds);
                    iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsXref, ref sErr);
                    // Any returned row means at least one listed document is checked out; GetData
                    // must also report a positive result.
                    if (iResult > 0 && oDsXref != null && oDsXref.Tables.Count > 0 && oDsXref.Tables[0].Rows.Count > 0)
                    {
                        isCheckedOut = true;
                    }
                    else
                    {
                        isCheckedOut = false;
                    }
                }

            }
            catch (Exception e)
            {

            }
            return isCheckedOut;
        }

        /// <summary>
        /// Moves the document behind sFileName on through its workflow, or offers to assign one.
        /// The file name is resolved to an id: a successful lookup always replaces idocid, and a
        /// failed one ends the method. The send is refused while the document or any document it
        /// references is checked out. With no document workflow, a workflow on the document's task
        /// blocks the send; otherwise the user may assign one. With a workflow, only a user in the
        /// active stage gets the workflow window, whose result of 1 means Success.
        /// </summary>
        public ReturnCode Send(int idocid, string sFileName, CEnumerator.Application_Name eApplication_Name, ref List<string> rlError)
        {
            int iDocId = idocid;

            int iTaskId = -1;
            ReturnCode ReturnValue = GarraVo.CEnumerator.ReturnCode.Failure;

            bool bHasWorkFlow = false;
            bool bIsFixed = true;
            bool bIsUserInActStage = false;
            int iHasWorkFlow = -1;
            int iTaskNo = -1;
            string sErr = string.Empty;
            string sBugId = null;
            string[] sSql = null;
            string xrefs = string.Empty;
            string sXrefErr = null;
            try
            {
                // Records the extension list for the application in sFile_Type; MSWord, for
                // example, gives "'.DOC' ,'.DOCX'". An application not listed keeps the previous
                // value.
                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                     else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                     else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                     else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";
                Workflow.CommonSearch oCommonSearch = new Workflow.CommonSearch(ref oTools);
                Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);

                // Send mode accepts any single matching row. The lookup therefore fails only when
                // no document has this file name, when login fails, or when the user cancels the
                // picker shown for several matches.
                if (GetDocIdWithRefFileName(sFileName, CEnumerator.OperationMode.Send, ref iDocId, ref rlError) == ReturnCode.Success)
                {
                    if (iDocId > 0)
                    {
                        // References come back as "12,15" or null. The main id is appended so that
                        // one IsCheckedOut query covers them all: "12,15,40" for document 40, or
                        // just "40" when there are no references.
                        xrefs = GetXrefDetailsInternal(iDocId, ref sXrefErr);

                        if(xrefs != null && !string.IsNullOrWhiteSpace(xrefs))
                        {
                            xrefs = xrefs+ "," + iDocId.ToString();
                        }
                        else
                        {
                            xrefs = iDocId.ToString();
                        }

                        if (IsCheckedOut(xrefs))
                        {
                            // A refused send leaves ReturnValue at Failure.
                            rlError.Add("Failed to send, either the main or reference file is checked out for editing.");
                        }
                        else
                        {
                            // A return of 1 only means the check ran; bHasWorkFlow carries the
                            // answer. Any other return skips both branches, and the method ends
                            // with Failure and sErr in rlError.
                            iHasWorkFlow = oWorkflow.HasWorkFlow(iDocId, "DOC", ref bHasWorkFlow, ref iTaskNo, ref sErr);
                            if (iHasWorkFlow == 1)//proceed for wft
                            {
                                if (!bHasWorkFlow)
                                {
                                    Utilities.WBSPublicTools oWbsPublicTools = new Utilities.WBSPublicTools(ref oTools);
                                    // Looks up the task the document is attached to. An id of 0 or
                                    // less leads to the assign-workflow offer without a task
                                    // check. A result other than 1 ends with Failure and no
                                    // prompt.
                                    int iResult = oWbsPublicTools.Get_Task_ID(iDocId, Shared.NucleusEnumerators.Nucleus_Objects.Document, ref iTaskId, ref sErr);
                                    if (iResult == 1)
                                    {
                                        if (iTaskId > 0)
                                        {
                                            if (oWorkflow.HasWorkFlow(iTaskId, "TSK", ref bHasWorkFlow, ref iTaskNo, ref sErr) == 1)
                                            {
                                                // A workflow on the task blocks sending the document
                                                // on its own.
                                                if (bHasWorkFlow)
                                                {
                                                    MessageBox.Show("Document cannot be send. The workflow is linked with the Task.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    ReturnValue = CEnumerator.ReturnCode.Failure;
                                                    return ReturnValue;
                                                }
                                                else
                                                {
                                                    DialogResult dgrFrmMessage;
                                                    // Answering No returns Success even though no
                                                    // workflow was assigned.
                                                    dgrFrmMessage = MessageBox.Show("This document does not have a workflow.Do you want to assign workflow?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                                    if (dgrFrmMessage == DialogResult.Yes)
                                                    {
                                                        Document.DocumentTools oDocTools = new Document.DocumentTools(ref oTools);
                                                        // bIsFixed is always true here. A result below 1 is
                                                        // a failure, and sErr is added only when it has
                                                        // text.
                                                        iHasWorkFlow = oDocTools.AssignWorkflow(iDocId, bIsFixed, ref sErr);
                                                        if (iHasWorkFlow < 1)
                                                        {
                                                            if (!string.IsNullOrWhiteSpace(sErr))
                                                            {
                                                                rlError.Add(sErr);
                                                            }
                                                            ReturnValue = CEnumerator.ReturnCode.Failure;
                                                        }
                                                        else
                                                        {
                                                            ReturnValue = CEnumerator.ReturnCode.Success;
                                                        }
                                                    }
                                                    else
                                                        ReturnValue = CEnumerator.ReturnCode.Success;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            DialogResult dgrFrmMessage;
                                            dgrFrmMessage = MessageBox.Show("This document does not have a workflow.Do you want to assign workflow?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                            if (dgrFrmMessage == DialogResult.Yes)
                                            {
                                                Document.DocumentTools oDocTools = new Document.DocumentTools(ref oTools);
                                                iHasWorkFlow = oDocTools.AssignWorkflow(iDocId, bIsFixed, ref sErr);
                                                if (iHasWorkFlow < 1)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(sErr))
                                                    {
                                                        rlError.Add(sErr);
                                                    }
                                                    ReturnValue = CEnumerator.ReturnCode.Failure;
                                                }
                                                else
                                                {
                                                    ReturnValue = CEnumerator.ReturnCode.Success;
                                                }
                                            }
                                            else
                                                ReturnValue = CEnumerator.ReturnCode.Success;
                                        }
                                    }
                                }
                                else
                                {
                                    // Only a user in the document's active stage may go on. The
                                    // workflow window opens on its History tab.
                                    if (oWorkflow.CurrUsrInActStage(iDocId, "DOC", ref bIsUserInActStage, ref sErr) == 1)
                                    {
                                        if (bIsUserInActStage)
                                        {
                                            iHasWorkFlow = oCommonSearch.ShowWorkFlow(Workflow.cWorkFlow.DefaultWorkflowTab.History, iDocId, "DOC", ref sErr);
                                            if (iHasWorkFlow == 1)
                                            {
                                                ReturnValue = CEnumerator.ReturnCode.Success;
                                            }
                                            else
                                            {
                                                // A workflow window that does not return 1 shows
                                                // sErr only when it has text, and ReturnValue stays
                                                // Failure.
                                                if (sErr.Trim() != "")
                                                {
                                                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                }
                                            }
                                        }
                                        else
                                            rlError.Add("Current user is not in the active workflow stage");
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs on every path that finishes without an exception, including Success, so
                // rlError can hold an empty string after a successful send.
                rlError.Add(sErr);
            }
            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected Error in Sending the Document:" + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return ReturnValue;
            }

            return ReturnValue;
        }

        /// <summary>
        /// Returns genealogy nodes from a seed plus all of their descendants, keeping only nodes
        /// that have a DP_LEVEL_DOC row. iSpecifier 1 seeds with every node of OBJECT iValue whose
        /// LEVEL_NUMBER is above -1. iSpecifier 2 seeds with the single node whose GENO_KEY is
        /// iValue. Any other value throws ArgumentException, whose message and stack trace go into
        /// rsMsg. Any GetData result other than -1 counts as success. The method uses oTools
        /// without initialising.
        /// </summary>
        public int GetGeneologyList(int iSpecifier, int iValue, ref DataSet rdsGenealogy, ref List<string> rsMsg)
        {
            int iRes = -1;
            System.Text.StringBuilder sbQuery = null;
            string sErr = string.Empty;
            string[] sSql = new string[1];
            try
            {
                sbQuery = new System.Text.StringBuilder();
                sbQuery.Append("*, WITH GENEALOGY_LIST (PARENT_GENO_KEY,GENO_KEY) AS (");
                switch (iSpecifier)
                {
                    case 1:
                        sbQuery.Append("SELECT PARENT_GENO_KEY,GENO_KEY FROM GENEALOGY WHERE LEVEL_NUMBER > -1 AND OBJECT=" + iValue);
                        break;
                    case 2:
                        sbQuery.Append("SELECT PARENT_GENO_KEY,GENO_KEY FROM GENEALOGY WHERE GENO_KEY=" + iValue);
                        break;
                    default:
                        throw new ArgumentException("Invalid Specifier");
                }
                // UNION ALL, with the join on PARENT_GENO_KEY below, makes the CTE recursive: each
                // pass adds the children of keys already listed. Seeding with key 10, whose
                // children are 11 and 12 and whose grandchild under 11 is 13, yields 10, 11, 12
                // and 13.
                sbQuery.Append(" UNION ALL ");
                //Recursive Query
                sbQuery.Append("SELECT GENEALOGY.PARENT_GENO_KEY ,GENEALOGY.GENO_KEY FROM GENEALOGY INNER JOIN GENEALOGY_LIST ");
                sbQuery.Append("ON GENEALOGY_LIST.GENO_KEY= GENEALOGY.PARENT_GENO_KEY )");
                // DISTINCT removes repeats. These arise under specifier 1 when a seed node is also
                // a descendant of another seed, and when a node has several DP_LEVEL_DOC rows. The
                // inner join drops nodes that have no DP_LEVEL_DOC row.
                sbQuery.Append("SELECT DISTINCT GENEALOGY.GENO_KEY,GENEALOGY.PARENT_GENO_KEY,GENEALOGY.LEVEL_DESCRIPTION,GENEALOGY.LVL_CODE_DISP_STRING,SHEET_SIZE_ID,GENO_CORRES FROM (GENEALOGY_LIST INNER JOIN GENEALOGY ON GENEALOGY_LIST.GENO_KEY = GENEALOGY.GENO_KEY) INNER JOIN DP_LEVEL_DOC ON GENEALOGY.GENO_KEY= DP_LEVEL_DOC.GENO_KEY");

                sSql[0] = sbQuery.ToString();
                if (oTools.GetData(oTools.Native, sSql, ref rdsGenealogy, ref sErr) == -1)
                {
                    iRes = -1;
                    return iRes;
                }

                iRes = 1;
            }
            catch (Exception e)
            {

                rsMsg.Add(e.Message);
                rsMsg.Add(e.StackTrace);
            }
            finally { sbQuery = null; }
            return iRes;
        }

        /// <summary>
        /// Reads LOGIN_NAME, PASSWORD, USER_NAME, EXT_MAIL_ID and DEFAULT_CHECK_OUT_PATH from
        /// USER_MSTR for the current oTools.LoginName. Returns 1 only when GetData returns 1, even
        /// if no row matched. Other GetData results return -1 without adding the query error to
        /// rlError. The name passes through CompileSQL and is sent as an N'' Unicode literal.
        /// </summary>
        public int GetUserInformations(ref System.Data.DataSet rdsUserDetails, ref List<string> rlError)
        {
            int iRes = -1;
            int iResult = -1;
            string sql = string.Empty;
            string[] sFieldCriteria = new string[1];
            string sDBFieldNames = string.Empty;
            string sReqFieldNames = string.Empty;
            string sErr = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    rlError.Add(sErr);
                    return -1;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    rlError.Add(sErr);
                    return -1;
                }
                sReqFieldNames = "LOGIN_NAME,PASSWORD,USER_NAME,EXT_MAIL_ID,DEFAULT_CHECK_OUT_PATH";
                sql = "*, SELECT " + sReqFieldNames + " FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "'";


                sFieldCriteria[0] = sql;
                iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref rdsUserDetails, ref sErr);

                if (iResult == 1)
                {
                    iRes = 1;
                }


            }
            catch (Exception e)
            {
                rlError.Add(e.Message);
                rlError.Add(e.StackTrace);

            }
            finally
            {
                sDBFieldNames = null;
                sReqFieldNames = null;
                // Forces a full garbage collection on every call, after the result is known. It
                // costs time but does not change the outcome.
                GC.Collect();
            }
            return iRes;
        }


        /// <summary>
        /// Builds an empty, named DataSet layout for a caller to fill. Each query filters on -1, or
        /// calls the procedure with -1, so that as long as no record has that key only the column
        /// layout comes back. The ADDITIONAL_VALUES query returns one row of empty strings, since
        /// each ''NAME item is an empty literal aliased as NAME. Tables are then renamed by
        /// position, so the seven queries and the seven names must stay in the same order.
        /// </summary>
        public int GetSchema(ref System.Data.DataSet rdsSchema, ref List<string> rlMsg)
        {
            int iRes = -1;

            string[] sFieldCriteria = new string[7];
            string sErr = string.Empty;
            DataTable oDtRel;
            int iGet = -1;
            try
            {
                sFieldCriteria[0] = "*, SELECT * FROM DOC_INFO WHERE IDOC_ID = -1";
                sFieldCriteria[1] = "*,SELECT * FROM DOC_CORRESPONDENCE WHERE IDOC_ID = -1";
                sFieldCriteria[2] = "*,GET_CUSTOM_CHAR_DETAILS -1,0,''";
                sFieldCriteria[3] = "*, SELECT LOV_ID,CHAR_ID,OBJECT,OBJECT_ID,OBJECT_REV_NO FROM CUSTOM_OBJECT_CHAR_LOV_VALUES WHERE OBJECT = -1";
                sFieldCriteria[4] = "*, SELECT * FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = -1";
                sFieldCriteria[5] = "*,SELECT ''CORRESPONDENCE_REF_NO,''IS_TASK_DOCUMENT,''ADD_AS_RELEASED, ''WF_TEAM_NAME,''WF_TEAM_ID,''ADD_WITHOUT_FILE,''IS_GUIDED,''IS_WORKFLOW,''FILE_PATH,''FILE_NAME,''TASK_NAME,''IS_SELECTED_TAB,''LCS_STATUS_CODE,''LINK_CREATION_MODE,''ASSO_DOC_TYPE,''IS_RECEIPT_NEED,''IS_CORRESPONDENCE,'' TASK_ID, '' SELECTED_LINK_TYPE,''INT_REVISION_NO,''REV_SERIES_ID,''IS_MAIL_SELECTED,''PARENT_CORRES_MAILID, '' PARENT_GROUP_CORRES_MAILID,''PARENT_MAIL_DIRECTION,''PARENT_GROUP_CAPTION,''OBJECT_ID,''CALLFOR_ORDER,''CORRESPONDENCE_ORDER_ID";
                sFieldCriteria[6] = "*, SELECT * FROM DOC_REVISION_SERIES WHERE PK_REV_ID = -1";

                rdsSchema = new DataSet();
                iGet = oTools.GetData(oTools.Native, sFieldCriteria, ref rdsSchema, ref sErr);

                // Succeeds only when GetData did not return -1 and at least one table came back.
                if (iGet != -1 && rdsSchema.Tables.Count > 0)
                {
                    // Renaming by index throws if fewer than seven tables came back. The catch
                    // then adds the message and stack trace to rlMsg, and -1 is returned.
                    rdsSchema.Tables[0].TableName = "DOC_INFO";
                    rdsSchema.Tables[1].TableName = "DOC_CORRESPONDENCE";
                    rdsSchema.Tables[2].TableName = "CUSTOM_OBJECT_CHAR_DETAILS";
                    rdsSchema.Tables[3].TableName = "CHAR_LOV";
                    rdsSchema.Tables[4].TableName = "DOC_CORRESPONDENCE_DET";
                    rdsSchema.Tables[5].TableName = "ADDITIONAL_VALUES";
                    rdsSchema.Tables[6].TableName = "DOC_REVISION_SERIES";
                    oDtRel = new DataTable("DOC_RELATIONS");
                    // The DOC_RELATIONS column names carry trailing spaces, for example
                    // "PARENT_IDOC_ID ", so lookups by name must include the spaces exactly as
                    // written.
                    oDtRel.Columns.AddRange(new DataColumn[] { new DataColumn("PARENT_IDOC_ID ", typeof(int)), 
                        new DataColumn("CHILD_IDOC_ID ", typeof(int)), new DataColumn("CHILD_VERSION_NO  ", typeof(int)), 
                        new DataColumn("CHILD_REVISION_NO ", typeof(int)),new DataColumn("CHILD_FILE_PATH  ", typeof(string))});
                    rdsSchema.Tables.Add(oDtRel);

                    // Four API_* columns are added to DOC_INFO for values that are not in the
                    // query result.
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_IS_START_WORKFLOW", typeof(int)));
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_WF_TEAM_ID", typeof(int)));
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_DOC_FILE_LOCATION", typeof(string)));
                    rdsSchema.Tables["DOC_INFO"].Columns.Add(new DataColumn("API_DOC_FILE_TYPE", typeof(string)));
                    // The primary key over OBJECT, OBJECT_ID and OBJECT_REV_NO allows Rows.Find on
                    // those three values and rejects a second row with the same three values.
                    rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].PrimaryKey = new DataColumn[] { rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns["OBJECT"], 
                    rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns["OBJECT_ID"],rdsSchema.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns["OBJECT_REV_NO"]};

                    iRes = 1;
                }
            }
            catch (Exception ex)
            {

                rlMsg.Add(ex.Message);
                rlMsg.Add("<STACKTRACE>" + ex.StackTrace);
            }
            finally { sFieldCriteria = null; oDtRel = null; }
            return iRes;
        }

        /// <summary>
        /// Uses rdsDocument in both directions. On entry its first row supplies GENO_KEY and an
        /// optional FILE_TYPE filter; on success it is replaced by the DOC_INFO rows for that
        /// genealogy node. A missing first row leaves rdsDocument untouched and returns -1 without
        /// a message. GENO_KEY goes through Convert.ToInt32, so a non-numeric value throws and is
        /// reported in rlMsg.
        /// </summary>
        public int GetDocumentList(ref System.Data.DataSet rdsDocument, ref List<string> rlMsg)
        {
            int iRes = -1;
            string[] sFieldCriteria = new string[1];
            string sErr = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    rlMsg.Add(sErr);
                    return -1;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    rlMsg.Add(sErr);
                    return -1;
                }

                if (rdsDocument != null)
                    if (rdsDocument.Tables.Count > 0)
                        if (rdsDocument.Tables[0].Rows.Count > 0)
                        {
                            // A non-null FILE_TYPE narrows the files through BuildFileTypeList, so
                            // ".DWG,.DXF" becomes IN ('.DWG','.DXF'). Without it, every document
                            // of the node is returned.
                            if (rdsDocument.Tables[0].Rows[0]["FILE_TYPE"] != System.DBNull.Value)
                                sFieldCriteria[0] = "*, SELECT * FROM DOC_INFO WHERE GENO_KEY =" + Convert.ToInt32(rdsDocument.Tables[0].Rows[0]["GENO_KEY"].ToString()) + " AND FILE_ID IN (SELECT FILE_ID FROM FILE_INDEX WHERE FILE_TYPE IN (" + BuildFileTypeList(rdsDocument.Tables[0].Rows[0]["FILE_TYPE"].ToString()) + "))";
                            else
                                sFieldCriteria[0] = "*, SELECT * FROM DOC_INFO WHERE GENO_KEY =" + Convert.ToInt32(rdsDocument.Tables[0].Rows[0]["GENO_KEY"].ToString()) + "";
                            // A fresh DataSet keeps the criteria table out of the result. If
                            // GetData does not return 1, the caller is left with this new set
                            // instead of its criteria, and -1 is returned.
                            rdsDocument = new DataSet();
                            if (oTools.GetData(oTools.Native, sFieldCriteria, ref rdsDocument,
                                ref sErr) == 1)
                            {
                                iRes = 1;
                            }
                        }
            }
            catch (Exception e)
            {
                rlMsg.Add(e.Message);
                rlMsg.Add("<STACKTRACE>" + e.StackTrace);
            }
            finally { sFieldCriteria = null; }
            return iRes;
        }

        /// <summary>
        /// Turns a comma-separated list, quoted or not, into a quoted SQL IN list. Each item is
        /// trimmed of spaces and single quotes and escaped by CompileSQL, and empty items are
        /// dropped. "'.DOC' ,'.DOCX'" gives "'.DOC','.DOCX'", and ".DWG, ,.DXF" gives
        /// "'.DWG','.DXF'". With nothing left it returns "''", so IN ('') matches only an empty
        /// file type.
        /// </summary>
        private string BuildFileTypeList(string sFileTypes)
        {
            List<string> lstTypes = new List<string>();
            foreach (string sType in sFileTypes.Split(','))
            {
                string sValue = sType.Trim().Trim('\'').Trim();
                if (sValue.Length > 0) lstTypes.Add("'" + oTools.CompileSQL(sValue) + "'");
            }
            return lstTypes.Count > 0 ? string.Join(",", lstTypes) : "''";
        }

        /// <summary>
        /// Shows frmOpen in the given mode and, after the modal dialog closes, copies its file
        /// name, document id and details DataSet into the ref parameters, whatever the user did. It
        /// neither initialises nor checks login, so oTools must already be set up. Errors go to a
        /// message box.
        /// </summary>
        public void OpenFile(ref string sFileName, ref int iDoc_ID, CEnumerator.Application_Name eApplication_name, CEnumerator.OperationMode eOperationMode, CEnumerator.ButtonOption eButtonOption, ref DataSet oDsDocDetails)
        {
            GarraVo.frmOpen oFrmOpen = new GarraVo.frmOpen(ref oTools);

            try
            {
                oFrmOpen.eOperMode = eOperationMode;
                oFrmOpen.eBtnOption = eButtonOption;
                oFrmOpen.eApp = eApplication_name;

                oFrmOpen.ShowDialog();
                sFileName = oFrmOpen.sFile_Name;
                iDoc_ID = oFrmOpen.iDocument_ID;
                oDsDocDetails = oFrmOpen.oDsDocuDetails;
            }
            catch (Exception ex)
            {

                MessageBox.Show("Unexpected error while opening the document:" + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally { oFrmOpen = null; }
        }
        /// <summary>
        /// Logs out through oTools.LogOut. A result of 1 clears both oTools.LoginName and
        /// sLoginName, so the next Login starts empty; any other result is reported as not logged
        /// in. If oTools does not exist yet, it is created first, which also connects.
        /// </summary>
        public int Logout(ref List<string> rlError)
        {
            string sError = string.Empty;
            int retVal = -1;
            try
            {
                if (oTools == null)
                {
                    if (!InitialiseTools(ref sError))
                    {
                        MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return retVal;
                    }
                }
                if (oTools.LogOut(ref sError) == 1)
                {
                    retVal = 1;
                    oTools.LoginName = string.Empty;
                    sLoginName = string.Empty;
                    MessageBox.Show("You have been successfully logged out", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                    MessageBox.Show("You haven't logged in yet", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                

                return retVal;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Logout operation failed :" + ex.Message);
                return retVal;
            }
        }

        /// <summary>
        /// Lets the user pick a document in frmOpen's check-out mode and checks it out. Copy is a
        /// deep copy, so roDsDocInfo does not share rows with the form's set, and AcceptChanges
        /// marks the copied rows Unchanged. A dialog closed without a row adds the cancelled
        /// message. A DocumentTools.Checkout result other than 1 adds its error. This overload does
        /// no initialisation or login check of its own.
        /// </summary>
        public ReturnCode Checkout(ref DataSet roDsDocInfo, CEnumerator.Application_Name eApplication_Name, ref List<string> rlError)
        {
            string sErr = string.Empty;
            DataSet oDsFileInfo = new DataSet();
            int iDocId;
            int iResult = -1;
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools oDocTools = new Document.DocumentTools(ref oTools);
            GarraVo.frmOpen oFrmOpen = new GarraVo.frmOpen(ref oTools);
            try
            {
                oFrmOpen.eOperMode = OperationMode.CheckOut;
                oFrmOpen.eBtnOption = ButtonOption.Select;
                oFrmOpen.eApp = eApplication_Name;

                oFrmOpen.ShowDialog();
                if (oFrmOpen.oDsDocuDetails != null && oFrmOpen.oDsDocuDetails.Tables.Count > 0 && oFrmOpen.oDsDocuDetails.Tables[0].Rows.Count > 0)
                {
                    // A non-numeric IDOC_ID leaves iDocId at 0, which is passed to Checkout as it
                    // is.
                    int.TryParse(oFrmOpen.oDsDocuDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);

                    roDsDocInfo = oFrmOpen.oDsDocuDetails.Copy();
                    roDsDocInfo.AcceptChanges();

                    iResult = oDocTools.Checkout(iDocId, ref oDsFileInfo, ref sErr);
                    if (iResult == 1)
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        rlError.Add(sErr);
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                    }
                }
                else
                    rlError.Add("Operation Cancelled by the user");

                return ReturnValue;
            }


            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking out the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ReturnValue;
            }
            finally
            {
                oDocTools = null;
                oFrmOpen = null;
            }
        }

        /// <summary>
        /// Checks out the document stored at filePath and returns 1 or -1. userName replaces
        /// oTools.LoginName for the rest of the session, not only for this call. A failed check-out
        /// is thrown to the catch, which logs it and shows it unless its text contains "already
        /// checked out"; rsErr then keeps the check-out error. A path that matches no document
        /// returns -1 without a message box.
        /// </summary>
        public int Checkout(string filePath, string userName, int isCheckoutOriginal, ref string rsErr)
        {
            rsErr = string.Empty;
            DataSet oDsFileInfo = new DataSet();
            DataSet oDsDocInfo = new DataSet();
            int iDocId = -1;
            int iResult = -1;
            Document.DocumentTools oDocTools = null;
            try
            {
                // A blank path throws at once and is handled like any other failure.
                if (string.IsNullOrWhiteSpace(filePath)) throw new Exception("File path is empty");
                WriteLog("*************************Check out***************************", "Checkout", "CDocLibrary", "WA_DocLib");
                WriteLog("Check out - Login name is " + userName, "Checkout", "CDocLibrary", "WA_DocLib");
                if (!InitialiseTools(ref rsErr))
                {
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return iResult;
                }

                if (!oCnnetion.IsLogIn(ref rsErr))
                {
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                oTools.LoginName = userName;
                // These settings stay on the shared oTools between calls, so each call either sets
                // them for filePath or clears them.
                if (isCheckoutOriginal.Equals(1))
                {
                    oTools.checkoutPath = filePath;
                    oTools.CheckoutToOriginal = 1;
                }
                else
                {
                    oTools.checkoutPath = string.Empty;
                    oTools.CheckoutToOriginal = 0;
                }
                // filePath is rewritten to its shared-path form here, so the log lines and
                // messages below show that form.
                GetDocInfoFromFilePath(ref filePath, ref oDsDocInfo, ref rsErr);
                WriteLog(string.Format("Check out - Finished the method of fetching the document details based on the file path ({0})", filePath), "Checkout", "CDocLibrary", "WA_DocLib");
                if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    oDocTools = new Document.DocumentTools(ref oTools);
                    WriteLog("Check out - Finished object creation of document tools. IDOC_ID- " + iDocId, "Checkout", "CDocLibrary", "WA_DocLib");
                    iResult = oDocTools.Checkout(iDocId, ref oDsFileInfo, ref rsErr);
                    if (iResult < 1) throw new Exception(rsErr);
                    return 1;
                }
                else
                {
                    // rsErr carries the file and any lookup error.
                    rsErr = string.Format("Failed to read the document details of the file ({0}).{1}", filePath, rsErr);
                    WriteLog(rsErr, "Checkout", "CDocLibrary", "WA_DocLib");
                    return -1;
                }
            }
            catch (Exception ex)
            {
                WriteLog(string.Format("Check out (Exception) : " + ex.StackTrace, filePath), "Checkout", "CDocLibrary", "WA_DocLib");
                if (!string.IsNullOrWhiteSpace(ex.Message) && !ex.Message.Contains("already checked out"))
                    MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
            finally
            {
                oDocTools = null;
                oDsFileInfo = null;
                oDsDocInfo = null;
            }
        }

        /// <summary>
        /// Checks out the document found from filePath without a dialog; CheckoutFromAutocad uses
        /// it for files on the shared drive. roDsDocInfo receives the lookup result, then a copy of
        /// itself, and AcceptChanges marks its rows Unchanged. A path that matches no document adds
        /// "Operation Cancelled by the user" to rlError. Like the dialog overload, it does not
        /// initialise or check login itself.
        /// </summary>
        public ReturnCode Checkout(string filePath, ref DataSet roDsDocInfo, CEnumerator.Application_Name eApplication_Name, ref List<string> rlError)
        {
            string sErr = string.Empty;
            DataSet oDsFileInfo = new DataSet();
            int iDocId;
            int iResult = -1;
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools oDocTools = new Document.DocumentTools(ref oTools);
            GarraVo.frmOpen oFrmOpen = new GarraVo.frmOpen(ref oTools);
            try
            {
                // An exception from the drive-letter rewrite inside the lookup propagates here and
                // is shown by the catch.
                GetDocInfoFromFilePath(ref filePath, ref roDsDocInfo, ref sErr);
                if (roDsDocInfo != null && roDsDocInfo.Tables.Count > 0 && roDsDocInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(roDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);

                    roDsDocInfo = roDsDocInfo.Copy();
                    roDsDocInfo.AcceptChanges();

                    iResult = oDocTools.Checkout(iDocId, ref oDsFileInfo, ref sErr);
                    if (iResult == 1)
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        rlError.Add(sErr);
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                    }
                }
                else
                    rlError.Add("Operation Cancelled by the user");

                return ReturnValue;
            }


            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking out the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ReturnValue;
            }
            finally
            {
                oDocTools = null;
                oFrmOpen = null;
            }
        }

        /// <summary>
        /// Get DocInfo based on the file path
        /// </summary>
        /// <param name="filePath">Full file path</param>
        /// <param name="oDsDocInfo">Document details</param>
        /// <param name="rsErr">Error</param>
        public void GetDocInfoFromFilePath(ref string filePath, ref DataSet oDsDocInfo, ref string rsErr)
        {
            // Resolves a full file path to its document row through a chain of queries, each
            // feeding the next. oDsDocInfo is left as a DataSet with no tables when a step finds
            // nothing. A failed drive-letter rewrite is thrown to the caller, since there is no
            // catch here; empty query results are only logged. For W:\Proj\plan.dwg, with W mapped
            // to \\srv\files and WRENCH_DRIVE_SHARED_PATH also \\srv\files, the path becomes
            // \\srv\files\Proj\plan.dwg and the root is cut to \Proj\plan.dwg. FILE_INDEX is then
            // searched with VAULT_PATH LIKE N'%\Proj\plan.dwg'.
            rsErr = string.Empty;
            string fileExt = string.Empty;
            string filePathWithoutRoot = string.Empty;
            string logonSharedPath = string.Empty;
            oDsDocInfo = new DataSet();
            DataSet oDsServer = new DataSet();
            DataSet oDsFileIds = new DataSet();
            DataSet oDsDocIds = new DataSet();
            int iFileId = -1;
            int iDocId = -1;
            int iResult = -1;
            FileManager.FileManager oFileManager = null;

            try
            {
                oFileManager = new FileManager.FileManager(ref oTools);

                WriteLog("*************************GetDocInfoFromFilePath***************************", "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");

                // The ref filePath is rewritten for the caller as well. The rewrite must return at
                // least 1; otherwise its error is thrown out of this method.
                iResult = oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref rsErr);
                if (iResult < 1) throw new Exception(rsErr);
                WriteLog(string.Format("GetDocInfoFromFilePath - replaced the drive letter with shared path ({0})", filePath), "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");

                fileExt = Path.GetExtension(filePath).ToUpper();

                string[] sFieldCriteria = new string[1];

                // The shared-path root is read for oTools.ServerID, the server of the current
                // session, not the server stored on the file.
                sFieldCriteria[0] = string.Format(@"*,SELECT SERVER_VAULT_PATH ,WRENCH_DRIVE_SHARED_PATH  FROM SERVER_MST WHERE SERVER_ID = {0}", oTools.ServerID);
                iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsServer, ref rsErr);
                if (oDsServer != null && oDsServer.Tables.Count > 0 && oDsServer.Tables[0].Rows.Count > 0)
                {
                    logonSharedPath = oDsServer.Tables[0].Rows[0]["WRENCH_DRIVE_SHARED_PATH"].ToString();
                    WriteLog("GetDocInfoFromFilePath : sLogonSharedPath -> " + logonSharedPath, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
                    WriteLog("GetDocInfoFromFilePath :  oTools.ServerID -> " + oTools.ServerID, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
                }
                else
                    WriteLog("GetDocInfoFromFilePath : Failed to get the logon shared path details. " + rsErr, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");


                // Replace removes every occurrence of the root, and TrimStart strips only leading
                // whitespace, so the relative path keeps its leading backslash.
                filePathWithoutRoot = filePath.Replace(logonSharedPath, "").TrimStart();
                WriteLog("GetDocInfoFromFilePath : filePathWithoutRoot --> " + filePathWithoutRoot, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
                // LIKE '%...' matches every vault path that ends with the relative path, so files
                // under different roots with the same tail all match. ORDER BY FILE_ID DESC lists
                // the highest id first, and the path is escaped by CompileSQL.
                sFieldCriteria[0] = string.Format(@"*,SELECT FILE_ID FROM FILE_INDEX WHERE VAULT_PATH LIKE N'%{0}' ORDER BY FILE_ID DESC ", oTools.CompileSQL(filePathWithoutRoot));
                iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsFileIds, ref rsErr);

                if (oDsFileIds != null && oDsFileIds.Tables.Count > 0 && oDsFileIds.Tables[0].Rows.Count > 0)
                {
                    string sFileIds = string.Empty;
                    for (int i = 0; i < oDsFileIds.Tables[0].Rows.Count; i++)
                    {
                        int.TryParse(oDsFileIds.Tables[0].Rows[i]["FILE_ID"].ToString(), out iFileId);
                        if (sFileIds.Trim().Length < 1) sFileIds = iFileId.ToString();
                        else sFileIds = sFileIds + "," + iFileId.ToString();
                    }
                    WriteLog("GetDocInfoFromFilePath : FileIds --> " + sFileIds, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
                    if (sFileIds.Trim().Length > 0)
                    {
                        // The id list is built only from parsed integers, so it goes into the IN
                        // clause directly.
                        sFieldCriteria[0] = "*,SELECT IDOC_ID  FROM DOC_INFO WHERE FILE_ID IN(" + sFileIds.Trim() + ")";

                        iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsDocIds, ref rsErr);
                        if (oDsDocIds != null && oDsDocIds.Tables.Count > 0 && oDsDocIds.Tables[0].Rows.Count > 0)
                        {
                            // Only the first IDOC_ID is used. This query has no ORDER BY, so when
                            // several documents share the matched files, the database decides
                            // which comes first.
                            int.TryParse(oDsDocIds.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                            WriteLog("GetDocInfoFromFilePath : iDocId --> " + iDocId, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
                            // Returns the detail columns the callers read, such as IDOC_ID,
                            // FILE_ID, SERVER_ID, VAULT_PATH, DOC_STATUS, DOC_TYPE, COUT_BY and
                            // COUT_PATH. The left join keeps the row when the file's server has no
                            // SERVER_MST entry, leaving WRENCH_DRIVE_SHARED_PATH null.
                            sFieldCriteria[0] = string.Format(
                            @"*,SELECT FI.VAULT_PATH,FI.FILE_ID,FI.SERVER_ID,SM.WRENCH_DRIVE_SHARED_PATH, DI.IDOC_ID, DI.DOC_STATUS,FI.COUT_BY,FI.COUT_PATH,FI.COUT_ON, FI.DOC_TYPE,
                                        DI.INT_REV_NO,DI.VERSION_NO,DI.DOC_NO,FI.FILE_TYPE,FI.COUT_COMMENT,
                                        FI.CIN_COMMENT,FI.ORIGINAL_F_NAME,DI.IS_PUBLISHED,DI.FILE_COMPOSITION
                                        FROM FILE_INDEX FI INNER JOIN
                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID
                                        LEFT JOIN SERVER_MST SM ON FI.SERVER_ID = SM.SERVER_ID
                                        WHERE DI.IDOC_ID = {0}", iDocId);
                            iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsDocInfo, ref rsErr);

                            if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                            {
                                int.TryParse(oDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                                WriteLog("GetDocInfoFromFilePath - Fetched the IDOC_ID based on file path. IDOC_ID- " + iDocId, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");

                            }
                            else
                                WriteLog("GetDocInfoFromFilePath - oDsDocInfo is empty." + rsErr, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
                        }
                        else
                            WriteLog("GetDocInfoFromFilePath - oDsDocIDs is empty." + rsErr, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
                    }
                }
                else
                    WriteLog("GetDocInfoFromFilePath - oDsFileIDs is empty." + rsErr, "GetDocInfoFromFilePath", "CDocLibrary", "WA_DocLib");
            }
            finally
            {
                oFileManager = null;
            }
        }

        /// <summary>
        /// Rewrites a drive-letter path to the server's shared path. DRIVE_LETTER and SHARED_PATH
        /// are read once for oTools.ServerID and cached on oTools, so later calls reuse them until
        /// either field is cleared. With letter W and shared path \\srv\files, W:\Proj\a.dwg
        /// becomes \\srv\files\Proj\a.dwg. It returns 1 unless an exception occurs, in which case
        /// it logs the error and returns -1.
        /// </summary>
        public int replaceDriveLetterWithSharedPath(ref string localPath, ref string sErr)
        {
            string[] sSQL = new string[1];
            DataSet oDsDS = new DataSet();
            int iRes = -1;
            string driveLetter = string.Empty;
            string sharedPath = string.Empty;
            try
            {
                if (oTools.sharedDriveLetter.Equals(string.Empty) || oTools.sharedPath.Equals(string.Empty))
                {
                    sSQL[0] = string.Format("*,SELECT SHARED_PATH,DRIVE_LETTER,SHARED_FOLDER FROM SERVER_MST WHERE SERVER_ID = {0}", oTools.ServerID);
                    iRes = oTools.GetData(oTools.Native, sSQL, ref oDsDS, ref sErr);
                    if (iRes > 0 && oDsDS != null && oDsDS.Tables.Count > 0 && oDsDS.Tables[0].Rows.Count > 0)
                    {
                        driveLetter = oDsDS.Tables[0].Rows[0]["DRIVE_LETTER"].ToString().Trim();
                        sharedPath = oDsDS.Tables[0].Rows[0]["SHARED_PATH"].ToString().Trim();
                        oTools.sharedDriveLetter = driveLetter;
                        oTools.sharedPath = sharedPath;

                    }
                    else
                    {

                    }
                }
                else
                {
                    driveLetter = oTools.sharedDriveLetter;
                    sharedPath = oTools.sharedPath;
                }
                // Contains looks for the bare letter anywhere in the path, but Replace changes
                // only the letter followed by a colon. C:\Work\a.dwg contains W yet stays
                // unchanged. Both tests are case-sensitive, so w:\a.dwg is not rewritten when the
                // letter is stored as W.
                if (localPath.Contains(driveLetter))
                {
                    localPath = localPath.Replace(driveLetter.Trim() + ":", sharedPath);
                }
                return 1;
            }

            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    // Logging has its own try, so a failure to log does not replace the original
                    // error in sErr.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "replaceDriveLetterWithSharedPath", "FileManager", "FileManager");
                }
                catch (Exception exe) { }

                return -1;
            }
        }

        /// <summary>
        /// Returns true when filePath, after its drive letter is swapped for the shared path, is
        /// accepted by oTools.IsFileSavedToSharedDrive. The swap happens through the ref parameter
        /// before the check, so callers get the rewritten path even when the answer is false. False
        /// also results from a failed initialisation or login, a blank path, or an exception, with
        /// the reason in sErr.
        /// </summary>
        public bool IsFileSavedToSharedDrive(ref string filePath, ref string sErr)
        {
            string sLoginId = string.Empty;
            string sLogName = string.Empty;
            string sLoginAudit = string.Empty;
            FileManager.FileManager oFileManager = null;
            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    return false;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {

                    return false;
                }

                if (string.IsNullOrWhiteSpace(filePath)) return false;
                oFileManager = new FileManager.FileManager(ref oTools);
                // The rewrite's return value is not tested; if the rewrite fails, the path is
                // checked in its original form.
                oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);

                if (oTools.IsFileSavedToSharedDrive(0, 0, filePath).Equals(false))
                {
                    sErr = "Wrench cannot validate the file path : " + filePath;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Write log to a text file.
        /// </summary>
        /// <param name="vsMsg">Log message</param>
        public static void WriteLog(string vsMsg)
        {
            try
            {
                // Appends a timestamped line to a fixed file path. Every exception, such as a
                // missing drive or no write access, is swallowed, so logging cannot interrupt the
                // caller.
                File.AppendAllText(@"E:\WA.txt", DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces a document's file with sReplacePath through DocumentTools.Replace_Doc. Any
        /// iDocId of 0 or more is overwritten by a lookup on the file name in Replace mode, so only
        /// a negative id goes to Replace_Doc unchanged. A failed lookup returns Failure with its
        /// messages in rlError, which the lookup has replaced with a new list.
        /// </summary>
        public CEnumerator.ReturnCode Replace(int iDocId, string sReplacePath, CEnumerator.Application_Name eApplication_Name, ref List<string> rlError)
        {
            CEnumerator.ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools oDocTools = null;
            DataSet oDsFileInfo = null;
            int iResult = -1;
            string sErr = string.Empty;
            try
            {
                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";
                if (!(iDocId < 0))
                {
                    if (GetDocIdWithRefFileName(Path.GetFileName(sReplacePath), CEnumerator.OperationMode.Replace, ref iDocId, ref rlError) == ReturnCode.Success)
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                        return ReturnValue;
                    }
                }
                oDocTools = new Document.DocumentTools(ref oTools);
                // Set on this same object before Replace_Doc, the call that performs the
                // replacement.
                oDocTools.SReplacePath = sReplacePath;
                iResult = oDocTools.Replace_Doc(iDocId, ref oDsFileInfo, ref sErr);

                if (iResult == 1)
                {
                    ReturnValue = CEnumerator.ReturnCode.Success;
                }


                else
                {
                    rlError.Add(sErr);
                    ReturnValue = CEnumerator.ReturnCode.Failure;
                }


            }

            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while Replacing the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ReturnValue;
            }
            finally
            {
                oDocTools = null;
            }

            return ReturnValue;
        }

        /// <summary>
        /// Checks in a document through DocumentTools.Checkin. An id of 0 is resolved from the file
        /// name in CheckIn mode, which succeeds only when the current LoginName exactly equals
        /// COUT_BY; a failed lookup hands its own list back as rlError. A nonzero id is used as
        /// given, with no initialisation or login check. sErr is appended to rlError on every path
        /// that ends without an exception, so an empty entry can follow Success.
        /// </summary>
        public CEnumerator.ReturnCode CheckIn(int iDocId, string sCheckoutPath, int iKeepFileAsCheckOut, CEnumerator.Application_Name eApplication_Name, ref List<string> rlError)
        {
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools oDocTools = null;

            int iRetVal = -1;

            List<string> oErr = new List<string>();
            DataSet oInputDS = new DataSet();
            string sErr = string.Empty;
            int iResult = -1;
            int iSaveFileDialogresult = -1;


            try
            {
                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";

                if (iDocId == 0)
                {
                    // The lookup writes into the local oErr list, which replaces rlError only when
                    // the lookup fails.
                    if (GetDocIdWithRefFileName(Path.GetFileName(sCheckoutPath), CEnumerator.OperationMode.CheckIn, ref iDocId, ref oErr) == ReturnCode.Success)
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                        if (oErr.Count > 0)
                        {
                        }
                    }
                    else
                    {
                        rlError = oErr;
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                        return ReturnValue;
                    }

                }
                oDocTools = new Document.DocumentTools(ref oTools);
                iResult = oDocTools.Checkin(iDocId, ref oInputDS, ref sErr);

                if (iResult == 1)
                {
                    ReturnValue = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    ReturnValue = CEnumerator.ReturnCode.Failure;
                }
                rlError.Add(sErr);
                return ReturnValue;
            }

            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking in the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { oDocTools = null; }
            return ReturnValue;
        }


        /// <summary>
        /// Path-based check-in that returns 1 or -1. The document comes from
        /// GetDocInfoFromFilePath, so sCheckoutPath is also rewritten to its shared form. A path
        /// with no matching document, or a check-in result below 1, is thrown, logged and returned
        /// as -1 with the reason in sErr. No message box is shown, and the method does not
        /// initialise or check login itself.
        /// </summary>
        public int CheckIn(string sCheckoutPath, int iKeepFileAsCheckOut, CEnumerator.Application_Name eApplication_Name, ref string sErr)
        {
            Document.DocumentTools oDocTools = null;

            DataSet oInputDS = new DataSet();
            DataSet oDsFileDetails = new DataSet();
            sErr = string.Empty;
            int iDocId = -1;
            int iResult = -1;

            try
            {
                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";

                oDocTools = new Document.DocumentTools(ref oTools);

                GetDocInfoFromFilePath(ref sCheckoutPath, ref oDsFileDetails, ref sErr);
                if (oDsFileDetails != null && oDsFileDetails.Tables.Count > 0 && oDsFileDetails.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsFileDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    WriteLog("Finished fetching details of the checkout file. Path :" + sCheckoutPath + " IDOCID- " + iDocId, "CheckIn", "CDocLibrary", "WA_DocLib");
                    iResult = oDocTools.Checkin(iDocId, ref oInputDS, ref sErr);
                    if (iResult < 1) throw new Exception(sErr);
                    return 1;
                }
                else
                {
                    sErr = string.Format("Failed to retrieve the details of the current file ({0}). Please try from Wrench Client. {1} ", sCheckoutPath, sErr);
                    throw new Exception(sErr);
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message , "CheckIn", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally { oDocTools = null; }
        }

        /// <summary>
        /// Loads the documents waiting for the current user: open routing-history entries (STATUS
        /// 0, ROUTE_STATUS 0) sent to LoginName on runs of object type 'DOC'. These are joined to
        /// document details, order, workflow team, correspondence, status descriptions, and counts
        /// of referenced documents and external references. Returns 1 when a table comes back, even
        /// an empty one; otherwise it adds a message to rlMsg and returns -1. It uses oTools
        /// without initialising.
        /// </summary>
        public int GetDocumentWorkSpaceData(ref System.Data.DataSet rdsDocWorkSpaceData, ref List<string> rlMsg)
        {
            int iRes = -1;
            int iResult = -1;

            System.Text.StringBuilder sbQuery = null;
            string[] sFieldCriteria = new string[1];
            string sErr = string.Empty;
            try
            {
                sbQuery = new System.Text.StringBuilder();
                // The query is built from fragments that split identifiers across Append calls, as
                // with "WS." and "GUIDED_UNGUIDED", so an edit at a fragment boundary must keep
                // the pieces joined exactly. The embedded spaces and "\t" characters only separate
                // tokens.
                sbQuery.Append("*, SELECT DSTM_DOC_STATUS_DESC as DOC_STATUS_STR,DOCDETAILS_VIEW.COUT_ON,");
                sbQuery.Append("EXT_AGENCY_TRN_RCPT_DATE,EXPECTED_RCPT_DATE, DOCDETAILS_VIEW.LAST_EDITED_ON,CREATED_ON, RELEASED_ON,WS.*,NULL AS IS_TRANS, WTSD.STAGE_NAME, ");
                sbQuery.Append(" WTSD.APPROVAL_OF_PARALLEL_STAGES,");
                // SENT_TO_WS is 2 - (GUIDED_UNGUIDED + 1): a value of 0 gives 1, and a value of 1
                // gives 0.
                sbQuery.Append("WTSD.ACCEPTED, WTSD.REJECTED,  WTSD.MOREINFO, WTSD.TIME_ALLOT,  WTSD.IS_COND, DOCDETAILS_VIEW.*, ORDER_MASTER.*, WTM.WF_ID,  (2-(WS.");
                // HAS_FILES_ATTACHED is 0 when ASSOCIATION_STATUS is 0 and both counts are null.
                // It is 1 when the status is above 0 or either count is null, and 0 otherwise.
                // With status 0, DOC_COUNT 3 and XREF_COUNT null, the second test holds and the
                // result is 1. With status 0 and both counts present, it is 0.
                sbQuery.Append("GUIDED_UNGUIDED +1)) SENT_TO_WS,  (CASE   WHEN DOCDETAILS_VIEW.ASSOCIATION_STATUS = 0 AND DRD.DOC_COUNT IS NULL\tAND DXREF.XREF_COUNT  IS ");
                sbQuery.Append("NULL THEN 0   WHEN DOCDETAILS_VIEW.ASSOCIATION_STATUS > 0 OR DRD.DOC_COUNT IS NULL\tOR DXREF.XREF_COUNT  IS NULL THEN 1   ELSE 0 END)");
                // CORRESPONDANCE_TYPE, REPLY_REQUIRED, RCV_BACK_DATE and RECEIPT_DATE are filled
                // only for DOC_BRAND 2. MAIL_DIRECTION 0 reads as 'Incoming' and 1 as 'Outgoing';
                // other rows get an empty string or null.
                sbQuery.Append("HAS_FILES_ATTACHED,  DRD.DOC_COUNT REFERRED_DOC_COUNT, DXREF.XREF_COUNT ,  (CASE WHEN DC.MAIL_DIRECTION=0 AND DOCDETAILS_VIEW.DOC_BRAND=2");
                sbQuery.Append(" THEN 'Incoming' WHEN DC.MAIL_DIRECTION=1 AND DOCDETAILS_VIEW.DOC_BRAND=2 THEN 'Outgoing' ELSE '' END) CORRESPONDANCE_TYPE,  (CASE WHEN DC.");
                sbQuery.Append("REPLY_REQUIRED=0 AND DOCDETAILS_VIEW.DOC_BRAND=2  THEN 'NO' WHEN DC.REPLY_REQUIRED<>0 AND DOCDETAILS_VIEW.DOC_BRAND=2 THEN 'YES' ELSE ''");
                sbQuery.Append("END) REPLY_REQUIRED,DC.EXPT_REPLAY_DATE, (CASE WHEN DC.MAIL_DIRECTION=0 AND DOCDETAILS_VIEW.DOC_BRAND=2 THEN DC.EXPT_REPLAY_DATE  WHEN DC.");
                sbQuery.Append("MAIL_DIRECTION<>0 AND DOCDETAILS_VIEW.DOC_BRAND=2 THEN DC.RCV_BACK_DATE ELSE NULL END) AS RCV_BACK_DATE,DC.REPLAY_EXPECTED_FROM,DC.");
                sbQuery.Append("TO_BE_REPLIED_BY,DC.LETTER_DATE,DC.ISSUE_RECEIPT_DATE,(CASE WHEN DC.MAIL_DIRECTION=0 AND DOCDETAILS_VIEW.DOC_BRAND=2 THEN DC.RECEIPT_DATE");
                sbQuery.Append(" WHEN DC.MAIL_DIRECTION<>0 AND DOCDETAILS_VIEW.DOC_BRAND=2 THEN DC.ISSUE_RECEIPT_DATE ELSE NULL END)  AS  RECEIPT_DATE,  APPROV_STAT_MSTR.");
                sbQuery.Append("DESCRIPTION,ISNULL(PROJ_LCS.STATUS_DESC, LIFECYCLE_STATUS_MASTER.STATUS_DESC ) STATUS_DESC,INT_STAT_MSTR.INTR_STAT_DESC,DC.");
                // CLIENT_CODE comes from DP_LEVEL_DOC_APPR_MAP by genealogy key when ORDER_ID is
                // -2, and otherwise from ORDER_APPR_MAP by order. Both match on APP_STAT_CODE, and
                // as scalar subqueries each must find at most one row.
                sbQuery.Append("REPLAY_RECEIPT_DATE,  (CASE WHEN DOCDETAILS_VIEW.ORDER_ID=-2 THEN (SELECT DM.CLIENT_CODE FROM DP_LEVEL_DOC_APPR_MAP DM WHERE ");
                sbQuery.Append("DOCDETAILS_VIEW.GENO_KEY = DM.GENO_KEY AND DM.APP_STAT_CODE = DOCDETAILS_VIEW.APP_STAT_CODE) ELSE (SELECT CLIENT_CODE FROM ");
                sbQuery.Append("ORDER_APPR_MAP WHERE DOCDETAILS_VIEW.ORDER_ID = ORDER_APPR_MAP.ORDER_ID AND DOCDETAILS_VIEW.APP_STAT_CODE = ORDER_APPR_MAP.APP_STAT_CODE");
                sbQuery.Append(") END)  CLIENT_CODE,  (CASE WHEN DOCDETAILS_VIEW.PUBLISH_TYPE =1 THEN 'Yes' ELSE 'No' END) PUBLISH_TYPE_NEW  FROM (SELECT ");
                sbQuery.Append(" WR.OBJECT_TYPE, WR.OBJECT_ID, WFRH.ROUTING_ID, WFRH.ROUTING_SUB_ID, WFRH.RUN_ID, WFRH.GUIDED_UNGUIDED,WFRH.IS_READ,");
                sbQuery.Append("WFRH.SENT_BY,UM.USER_NAME, WFRH.SENT_DATE,WFRH.SENT_DATE AS SENT_DATE_STR, WFRH.FROM_STAGE_ID, WFRH.IS_EXTERNAL,");
                // ROUTING_COMMENTS takes the MESSAGE_CONTENT_MASTER text found by the OUTER APPLY
                // and falls back to the comment stored on the history row.
                sbQuery.Append("WFRH.SENT_TO_STAGE_ID, WFRH.SENT_TO,  ISNULL(MCM.MESSAGE_CONTENT,WFRH.ROUTING_COMMENTS) ROUTING_COMMENTS, WFRH.USR_ACCESS, WFRH.REQUEST, WFRH.PROGRESS_MODE,WRSS.");
                sbQuery.Append("APPROVAL_OF_STAGE,WRSS.STAGE_TYPE,  WRSS.STAGE_ID,  WRSS.PROGRESS_AND_CLOSURE, WR.WF_TEAM_ID, WR.GUIDED_UNGUIDED AS ");
                // MIN_VALUE is the lowest SEQUENCE among open history rows of the same routing,
                // computed for each row.
                sbQuery.Append("OBJECT_GUID_UNGUIDED, WFRH.DUE_DATE, SEQUENCE, (SELECT MIN(SEQUENCE) FROM WF_RUN_ROUTING_HISTORY I  WHERE I.ROUTING_ID =WFRH.");
                sbQuery.Append("ROUTING_ID AND STATUS = 0) MIN_VALUE,WRSS.IS_HELD  FROM WF_RUN_ROUTING_HISTORY WFRH ");
                sbQuery.Append(" OUTER APPLY(SELECT MESSAGE_CONTENT FROM MESSAGE_CONTENT_MASTER  WHERE MESSAGE_CONTENT_ID=WFRH.ROUTING_COMMENTS_ID )MCM ");
                sbQuery.Append(" INNER JOIN WF_RUN_STAGE_STATUS WRSS ON ");
                sbQuery.Append("WFRH.ROUTING_ID = WRSS.ROUTING_ID INNER JOIN USER_MSTR UM ON WFRH.SENT_BY=UM.LOGIN_NAME INNER JOIN WF_RUN WR ON WFRH.RUN_ID = WR.RUN_ID ");
                // The login name is escaped by CompileSQL and sent as an N'' literal.
                sbQuery.Append(" WHERE WFRH.SENT_TO = N'" + oTools.CompileSQL(oTools.LoginName) + "' AND WFRH.STATUS = 0 AND WR.OBJECT_TYPE = 'DOC' AND WFRH.ROUTE_STATUS=0) WS INNER JOIN DOCDETAILS_VIEW");
                sbQuery.Append(" ON WS.OBJECT_ID = DOCDETAILS_VIEW.IDOC_ID LEFT OUTER JOIN  ORDER_MASTER ON DOCDETAILS_VIEW.ORDER_ID = ORDER_MASTER.ORDER_ID  LEFT ");
                sbQuery.Append(" OUTER JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID = WS.WF_TEAM_ID  LEFT OUTER JOIN WF_TEAM_STAGE_DET WTSD ON WS.WF_TEAM_ID = WTSD.");
                sbQuery.Append(" WF_TEAM_ID AND WS.STAGE_ID = WTSD.STAGE_ID LEFT OUTER JOIN DOC_CORRESPONDENCE DC ON DOCDETAILS_VIEW.IDOC_ID = DC.IDOC_ID  LEFT ");
                sbQuery.Append(" OUTER JOIN APPROV_STAT_MSTR ON APPROV_STAT_MSTR.APP_STAT_CODE =DOCDETAILS_VIEW.APP_STAT_CODE  LEFT OUTER JOIN ");
                sbQuery.Append(" LIFECYCLE_STATUS_MASTER ON DOCDETAILS_VIEW.STATUS_CODE = LIFECYCLE_STATUS_MASTER.STATUS_CODE  LEFT OUTER JOIN INT_STAT_MSTR ON DOCDETAILS_VIEW.INT_APPR_STATUS_CODE=INT_STAT_MSTR.INTR_STAT_CODE  LEFT OUTER JOIN PROJ_LCS ");
                sbQuery.Append("ON PROJ_LCS.PROJ_ID=ORDER_MASTER.ORDER_ID AND  DOCDETAILS_VIEW.STATUS_CODE= PROJ_LCS.STATUS_CODE  INNER JOIN DOC_STATUS_MSTR DSTM ON DSTM.DOC_STATUS_ID=DOCDETAILS_VIEW.DOC_STATUS ");
                // DRD counts DOC_REF_DOC rows per document. DXREF counts DOC_INFO_LINKS rows per
                // document and revision, and its join also matches REVISION_NO, so only links of
                // the revision on the DOCDETAILS_VIEW row are counted.
                sbQuery.Append("LEFT OUTER JOIN (SELECT COUNT(IDOC_ID) AS DOC_COUNT,IDOC_ID FROM DOC_REF_DOC GROUP BY IDOC_ID) AS DRD ON DRD.IDOC_ID=");
                sbQuery.Append(" DOCDETAILS_VIEW.IDOC_ID  LEFT OUTER JOIN (SELECT COUNT(IDOC_ID) AS XREF_COUNT ,IDOC_ID,REVISION_NO from DOC_INFO_LINKS  GROUP BY IDOC_ID,REVISION_NO) AS DXREF ON DXREF.IDOC_ID=DOCDETAILS_VIEW.IDOC_ID  AND DXREF.REVISION_NO =DOCDETAILS_VIEW.REVISION_NO   ");
                sFieldCriteria[0] = sbQuery.ToString();

                iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref rdsDocWorkSpaceData, ref sErr);
                if (iResult == -1 || rdsDocWorkSpaceData == null || rdsDocWorkSpaceData.Tables.Count < 1)
                {
                    rlMsg.Add("Failed to get Work Space Documents.");
                    return iRes;
                }
                iRes = 1;
            }

            catch (Exception ex)
            {
                rlMsg.Add("Error while  while reading WorkSpace Details");
                rlMsg.Add(ex.Message);
                rlMsg.Add("<STACKTRACE>" + ex.StackTrace);
            }
            finally
            { }
            return iRes;
        }

        /// <summary>
        /// Loads tasks with open routing entries sent to the current user, together with the
        /// documents linked to them. Although the joins are LEFT, the WHERE tests on WFRH columns
        /// drop tasks with no matching open entry. A task with no linked document still appears
        /// once per entry, with null document columns. A task with several documents appears once
        /// per document per entry. Returns 1 when a table comes back, even an empty one.
        /// </summary>
        public int GetTaskWorkSpaceDocuments(ref System.Data.DataSet rdsTaskWorkSpaceDoc, ref List<string> rlMsg)
        {
            int iRes = -1;
            int iResult = -1;

            System.Text.StringBuilder sbTasks = null;
            string[] sSQL = new string[1];
            string sErr = string.Empty;
            try
            {
                sbTasks = new System.Text.StringBuilder();
                sbTasks.Append("*, SELECT WD.TASK_ID,WD.TASK_NAME, DI.IDOC_ID,DI.DOC_NO,DI.DOC_DESCRIPTION,ORR.ORDER_NO,WFRH.SENT_BY,WFRH.SENT_DATE,WFRH.REQUEST,DI.USER_REV_NO_VALUE AS USER_REV_NO ,");
                // LINK_TYPE 0 reads as 'LINK' and 1 as 'REFER'; any other value gives null.
                sbTasks.Append(" CASE WO.LINK_TYPE WHEN 0 THEN 'LINK' WHEN  1 THEN 'REFER' END AS LINK_TYPE,FI.FILE_TYPE,DI.FILE_ID,FI.ORIGINAL_F_NAME,DI.INT_REV_NO AS REVISION_NO ");
                sbTasks.Append(" FROM WBS_DETAILS WD");
                sbTasks.Append(" LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WD.TASK_ID AND WR.OBJECT_TYPE='TSK'");
                sbTasks.Append(" LEFT JOIN WF_RUN_ROUTING_HISTORY WFRH ON WFRH.RUN_ID=WR.RUN_ID");
                // Only WBS_OBJECTS rows with OBJECT_TYPE 0 are joined, and their OBJECT_ID is
                // matched to DOC_INFO.IDOC_ID.
                sbTasks.Append(" LEFT JOIN WBS_OBJECTS WO ON WD.TASK_ID =WO.TASK_ID AND WO.OBJECT_TYPE=0");
                sbTasks.Append(" LEFT JOIN DOC_INFO DI ON DI.IDOC_ID=WO.OBJECT_ID LEFT JOIN FILE_INDEX FI ON FI.FILE_ID=DI.FILE_ID");
                sbTasks.Append(" LEFT OUTER JOIN ORDER_MASTER ORR ON ORR.ORDER_ID=DI.ORDER_ID ");
                sbTasks.Append(" WHERE WFRH.SENT_TO = N'" + oTools.CompileSQL(oTools.LoginName) + "' AND WFRH.STATUS = 0 AND WD.IS_DELETED=0");

                sSQL[0] = sbTasks.ToString();

                iResult = oTools.GetData(oTools.Native, sSQL, ref rdsTaskWorkSpaceDoc, ref sErr);

                if (iResult == -1 || rdsTaskWorkSpaceDoc == null || rdsTaskWorkSpaceDoc.Tables.Count < 1)
                {
                    rlMsg.Add("Failed to Task WorkSpace Documents.");
                    return iRes;
                }
                iRes = 1;
            }

            catch (Exception ex)
            {
                rlMsg.Add("Error while  while reading  Task WorkSpace Details");
                rlMsg.Add(ex.Message);
                rlMsg.Add("<STACKTRACE>" + ex.StackTrace);
            }
            finally
            { sbTasks = null; }
            return iRes;
        }

        /// <summary>
        /// Resolves a bare file name to one document id and checks that id against the operation.
        /// Documents are matched on ORIGINAL_F_NAME, and with several matches the user picks one in
        /// frmListofDocuments. The single row must then pass the mode's rule. CheckIn needs COUT_BY
        /// equal to the current LoginName, UndoCheckOut needs any COUT_BY, and Replace needs a
        /// non-null IDOC_ID. Send, AddAsAttachment and AddAsComment accept any row. Any other mode,
        /// or several rows left after a cancelled picker, returns Failure.
        /// </summary>
        public CEnumerator.ReturnCode GetDocIdWithRefFileName(string rsFileName, CEnumerator.OperationMode eOperationMode, ref int riDocId, ref List<string> rlError)
        {
            CEnumerator.ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            string sFileName = string.Empty;
            sFileName = rsFileName;
            string sErr = string.Empty;
            List<string> oErrMessage = new List<string>();
            // rlError is replaced, not cleared. The caller's variable ends up holding this new
            // list, so anything added to the old list earlier is no longer in it.
            rlError = new List<string>();
            DataSet oDs = new DataSet();
            string sCheckOutBy = string.Empty;

            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    rlError.Add(sErr);
                    return ReturnValue;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    oErrMessage.Add(sErr);
                    return ReturnValue;
                }

                if (GetDocList(sFileName, ref oDs, ref oErrMessage) == CEnumerator.ReturnCode.Success)
                {
                    // More than one match opens the picker; a single match skips it.
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 1)
                    {
                        // The picker always receives "'.DWG'", whatever extension list the calling
                        // method set.
                        sFile_Type = "'.DWG'";
                        frmListofDocuments oFrmListofDoc = new frmListofDocuments(ref oTools, rsFileName, sFile_Type, eOperationMode);
                        oFrmListofDoc.ShowDialog();
                        // A picker closed with a table but no rows keeps the original matches, so
                        // none of the single-row branches below runs. With no table, the cancel
                        // text is recorded and reported at the end.
                        if (oFrmListofDoc.DocumentDetails.Tables.Count != 0)
                        {
                            if (oFrmListofDoc.DocumentDetails.Tables[0].Rows.Count > 0)
                                oDs = oFrmListofDoc.DocumentDetails.Copy();
                        }
                        else
                            sErr = " Operation cancelled by the user";
                    }
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count == 0)
                    {
                        riDocId = -1;
                    }
                    if (oDs != null && oDs.Tables[0].Rows.Count == 1)
                    {

                        // int.Parse throws on a non-numeric id, and the catch turns that into
                        // rlError entries.
                        riDocId = int.Parse(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString());
                        if (eOperationMode == OperationMode.CheckIn)
                        {
                            if (oDs.Tables[0].Rows[0]["COUT_BY"] != System.DBNull.Value)
                            {
                                // The comparison is exact and case-sensitive, unlike
                                // IsEligibleForInplaceEdit, which compares in upper case. A
                                // check-out by "user1" is refused to a session logged in as
                                // "USER1".
                                if (oDs.Tables[0].Rows[0]["COUT_BY"].ToString().Equals(oTools.LoginName.ToString()))
                                {
                                    int.TryParse(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                                    ReturnValue = CEnumerator.ReturnCode.Success;

                                }
                                else
                                {
                                    riDocId = -1;
                                    sCheckOutBy = oDs.Tables[0].Rows[0]["COUT_BY"].ToString();
                                    rlError.Add("'" + sCheckOutBy + "' has checked out this file.Cannot proceed");
                                    ReturnValue = CEnumerator.ReturnCode.Failure;
                                    return ReturnValue;
                                }
                            }
                            else
                            {
                                // A null COUT_BY means the file is not checked out. The message
                                // says it is already checked in, unless sErr already holds text.
                                riDocId = -1;
                                if (sErr != string.Empty) rlError.Add(sErr);
                                else
                                    rlError.Add("Document has already checked in");
                                ReturnValue = CEnumerator.ReturnCode.Failure;
                            }
                            return ReturnValue;
                        }
                        // Replace accepts the row whenever IDOC_ID is not null; COUT_BY is not
                        // checked.
                        if (eOperationMode == OperationMode.Replace)
                        {
                            if (oDs.Tables[0].Rows[0]["IDOC_ID"] != System.DBNull.Value)
                            {
                                int.TryParse(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                                ReturnValue = CEnumerator.ReturnCode.Success;

                            }
                            else
                            {
                                riDocId = -1;
                                rlError.Add("Document not Replaced");
                                ReturnValue = CEnumerator.ReturnCode.Failure;
                                return ReturnValue;
                            }
                            return ReturnValue;
                        }
                        // Undo accepts a check-out by any user; the holder is not compared with
                        // LoginName.
                        if (eOperationMode == OperationMode.UndoCheckOut)
                        {
                            if (oDs.Tables[0].Rows[0]["COUT_BY"] != System.DBNull.Value)
                            {
                                int.TryParse(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                                ReturnValue = CEnumerator.ReturnCode.Success;
                            }
                            else
                            {
                                riDocId = -1;
                                if (sErr != string.Empty) rlError.Add(sErr);
                                else
                                    rlError.Add("Document not checked out");
                                ReturnValue = CEnumerator.ReturnCode.Failure;
                                return ReturnValue;
                            }
                            return ReturnValue;
                        }
                        // These modes accept any single row without a check-out test.
                        if (eOperationMode == OperationMode.Send || eOperationMode == OperationMode.AddAsAttachment || eOperationMode == OperationMode.AddAsComment)
                        {
                            int.TryParse(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                            ReturnValue = CEnumerator.ReturnCode.Success;
                            return ReturnValue;

                        }

                    }
                    // Reached when GetDocList succeeded but no rule above returned, that is for an
                    // unlisted mode or after a cancelled picker. The lookup messages and the
                    // cancel text become the errors.
                    if (oErrMessage.Count != 0) rlError = oErrMessage;
                    if (sErr != string.Empty && !rlError.Contains(sErr)) rlError.Add(sErr);
                }
                else
                    rlError = oErrMessage;


            }
            catch (Exception ex)
            {
                // Both the message and the stack trace are added, so one exception gives two
                // entries.
                rlError.Add(ex.Message);
                rlError.Add(ex.StackTrace);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Finds documents whose stored original name equals sFileName, the name alone without
        /// folders. Success needs at least one row; an empty result adds "No document exists…" to
        /// rlMsg. Under the dangling-else rule, that else belongs to the row-count test. A null
        /// set, a set with no tables, or a GetData result other than 1 therefore returns Failure
        /// with no message.
        /// </summary>
        public CEnumerator.ReturnCode GetDocList(string sFileName, ref DataSet rDsDocDetails, ref List<string> rlMsg)
        {
            string[] sFieldCriteria = new string[1];
            CEnumerator.ReturnCode iResult = CEnumerator.ReturnCode.Failure;
            string sErr = string.Empty;
            try
            {
                // The name is escaped by CompileSQL and sent as an N'' literal. Whether the =
                // comparison ignores case depends on the database collation.
                sFieldCriteria[0] = "*, SELECT DI.IDOC_ID, DI.DOC_NO, FI.COUT_BY, DI.INT_REV_NO, DI.VERSION_NO FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE ORIGINAL_F_NAME =N'" + oTools.CompileSQL(sFileName) + "'";

                if (oTools.GetData(oTools.Native, sFieldCriteria, ref rDsDocDetails, ref sErr) == 1)
                {
                    if (rDsDocDetails != null)
                        if (rDsDocDetails.Tables.Count > 0)
                            if (rDsDocDetails.Tables[0].Rows.Count > 0)
                                iResult = CEnumerator.ReturnCode.Success;
                            else
                                rlMsg.Add("No document exists in Wrench with this file name.");
                }
                else
                {
                    iResult = CEnumerator.ReturnCode.Failure;
                }

            }
            catch (Exception ex)
            {
                rlMsg.Add(ex.Message);
                rlMsg.Add(ex.StackTrace);
            }
            return iResult;
        }

        /// <summary>
        /// Same copy-and-redirect as CopyFileToTempFolder, but into the system temp folder itself.
        /// For C:\Work\plan.dwg the path becomes &lt;temp&gt;\plan.dwg; GetTempPath ends with a
        /// separator, so plain concatenation works. A zero-length copy leaves the path unchanged
        /// but still returns Success. Failures add the full exception text to rlError.
        /// </summary>
        public CEnumerator.ReturnCode CopyFileToSystemTempFolder(ref string sChkOutFilePath, ref List<string> rlError)
        {
            CEnumerator.ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            List<string> oErr = new List<string>();
            FileStream ofsFileStream;
            string fileName = string.Empty;
            try
            {
                fileName = Path.GetFileName(sChkOutFilePath);
                if (System.IO.File.Exists(Path.GetTempPath() + fileName))
                {
                    System.IO.File.SetAttributes(Path.GetTempPath() + fileName, FileAttributes.Normal);
                    System.IO.File.Delete(Path.GetTempPath() + fileName);
                    System.IO.File.Copy(sChkOutFilePath, Path.GetTempPath() + fileName);
                }
                else
                {
                    System.IO.File.Copy(sChkOutFilePath, Path.GetTempPath() + fileName);
                }
                if (System.IO.File.Exists(Path.GetTempPath() + fileName))
                {
                    ofsFileStream = System.IO.File.OpenRead(Path.GetTempPath() + fileName);
                    if (ofsFileStream.Length > 0)
                    {
                        sChkOutFilePath = Path.GetTempPath() + fileName;
                    }
                    ofsFileStream.Close();
                }
                ReturnValue = CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                rlError.Add(ex.ToString());
            }
            return ReturnValue;
        }

        /// <summary>
        /// Runs caller-supplied SQL through oTools.GetData after adding the "*," prefix used by the
        /// other queries here, so callers pass plain SELECT text. A GetData result other than 1
        /// adds its error to rlError.
        /// </summary>
        public CEnumerator.ReturnCode Get_Data(string sql, ref DataSet roData, ref List<string> rlError)
        {
            string sErr = string.Empty;
            CEnumerator.ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            List<string> oErr = new List<string>();

            try
            {
                if (oTools.GetData(oTools.Native, new string[] { "*," + sql }, ref roData, ref sErr) == 1)
                    ReturnValue = CEnumerator.ReturnCode.Success;
                else
                    rlError.Add(sErr);
            }


            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking in the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            finally { }

            return ReturnValue;

        }

        /// <summary>
        /// For a .DWG file in any letter case, starts a new invisible instance of the native
        /// application through WrenchAutoCADLink, opens the file and calls ResetPath. Other
        /// extensions return Failure with no error. Start and open failures are thrown and end up
        /// in rlErr. The finally block acts only on an instance this method started: it closes the
        /// document with SaveMode.Save, even when ResetPath failed, and then quits the application.
        /// </summary>
        public CEnumerator.ReturnCode ClearXrefPath(string sMainFileName, ref List<string> rlErr)
        {
            string sFileExt = Path.GetExtension(sMainFileName);
            WrenchAutoCADLink oAutoCADLink = new WrenchAutoCADLink();
            string sErrMsg = string.Empty;
            bool bIsAutocadStarted = false;
            CEnumerator.ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            try
            {
                if (sFileExt.ToUpper() == ".DWG")
                {
                    if (oAutoCADLink.StartAutoCAD(WrenchAutoCADLink.ShowMode.Invisible, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                    {
                        throw new Exception("This operation requires the drawing to be opened in the native application. Wrench could not initialize the native application.");
                    }
                    bIsAutocadStarted = true;
                    if (oAutoCADLink.OpenFile(sMainFileName, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                    {
                        throw new Exception("Unable to read the external references of the drawing. This may be due to error while opening the file in native application.");
                    }

                    if (oAutoCADLink.ResetPath(ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                    {
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                    }
                    else
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                    }
                }
            }
            catch (Exception e)
            {
                rlErr.Add(e.Message);
            }
            finally
            {
                if (sFileExt.ToUpper() == ".DWG")
                {
                    if (bIsAutocadStarted)
                    {
                        oAutoCADLink.CloseDocument(WrenchAutoCADLink.SaveMode.Save, ref sErrMsg);
                        oAutoCADLink.QuitApplication(ref sErrMsg);
                    }
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Applies vsFilePath to the external references of a .DWG drawing and saves it, returning
        /// 1 only when ResetPath2 and SaveDocument both succeed. It first tries to attach to a
        /// running instance and starts an invisible one only if that fails. A failed ResetPath2
        /// shows a message. Exceptions are swallowed and give -1, and other extensions return -1
        /// without doing anything.
        /// </summary>
        public int SetXrefPath(string sMainFileName, string vsFilePath, int iIsCheckIn)
        {
            string sFileExt = Path.GetExtension(sMainFileName);
            bool bAutocadAttached = false;
            bool bOpen = false;
            WrenchAutoCADLink oAutoCADLink = new WrenchAutoCADLink();
            string sErrMsg = string.Empty;
            int iReturnValue = -1;
            try
            {

                if (sFileExt.ToUpper() == ".DWG")
                {
                    if (oAutoCADLink.ConnectToAutoCAD(WrenchAutoCADLink.ShowMode.Invisible, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                    {

                        if (oAutoCADLink.StartAutoCAD(WrenchAutoCADLink.ShowMode.Invisible, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                        {
                            throw new Exception("This operation requires the drawing to be opened in the native application. Wrench could not initialize the native application.");
                        }
                    }
                    else
                    {
                        bAutocadAttached = true;
                    }
                    if (oAutoCADLink.OpenFile(sMainFileName, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                    {
                        // An instance started here is quit at once when opening fails, because
                        // bOpen stays false and the cleanup after the try does not run.
                        if (!bAutocadAttached) oAutoCADLink.QuitApplication(ref sErrMsg);
                        throw new Exception("Unable to read the external references of the drawing. This may be due to error while opening the file in native application.......");
                    }
                    bOpen = true;
                    if (oAutoCADLink.ResetPath2(vsFilePath, iIsCheckIn, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                    {
                        MessageBox.Show(" Failed Reset path of UtilDoctools " + sErrMsg, "Plug in", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        iReturnValue = -1;
                    }
                    else
                    {
                        // SaveDocument writes to sMainFileName, the same file that was opened.
                        if (oAutoCADLink.SaveDocument(sMainFileName, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                            iReturnValue = -1;
                        else iReturnValue = 1;
                    }
                }
            }

            catch (Exception e)
            {
            }
            // bAutocadAttached is set when this method attached to an already running instance. The
            // quit below therefore runs only for an instance this method launched, and leaves the
            // user's own session open.
            if (bOpen)
            {
                // The drawing is closed with SaveMode.Abandon. A successful path change was
                // already saved by SaveDocument, and a failed one is discarded.
                if (oAutoCADLink.CloseDocument(WrenchAutoCADLink.SaveMode.Abandon, ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                {
                }
                if (!bAutocadAttached)
                {
                    if (oAutoCADLink.QuitApplication(ref sErrMsg) != WrenchAutoCADLink.ReturnCodes.Success)
                    {
                    }
                }
            }
            return iReturnValue;
        }

        public CEnumerator.ReturnCode UpdateDocLinks_ResetXrefPath(int iDoc_ID, ref List<string> sErr)
        {
            CEnumerator.ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            List<string> oErr = new List<string>();

            try
            {

            }

            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while updating Reset Xref Deatils. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            finally { }

            return ReturnValue;
        }


        /// <summary>
        /// Prefixes the message with project, form and function, so WriteLog("x", "CheckIn",
        /// "CDocLibrary", "WA_DocLib") writes "WA_DocLib --&gt; CDocLibrary --&gt; CheckIn : x".
        /// Lines go to a file in the temp folder named WA_DocLib_Log plus the date in yyyy_MMM_dd
        /// form, so there is one file per day, with month names from the current culture. Every
        /// exception is swallowed.
        /// </summary>
        public void WriteLog(string vsMsg, string sFunName, string sFormName, string sPjtName)
        {
            try
            {
                vsMsg = sPjtName + " --> " + sFormName + " --> " + sFunName +  " : "+ vsMsg;
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "WA_DocLib_Log" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Follows the same steps as CheckIn(int, ...). An id of 0 is resolved from the file name
        /// in CheckIn mode, which needs the exact current LoginName in COUT_BY. sErr is added to
        /// rlError on every path that ends without an exception.
        /// </summary>
        public CEnumerator.ReturnCode CheckInFromAutocad(int iDocId, string sCheckoutPath, int iKeepFileAsCheckOut, CEnumerator.Application_Name eApplication_Name, ref List<string> rlError)
        {
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools oDocTools = null;

            int iRetVal = -1;

            List<string> oErr = new List<string>();
            DataSet oInputDS = new DataSet();
            string sErr = string.Empty;
            int iResult = -1;
            int iSaveFileDialogresult = -1;


            try
            {
                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";

                if (iDocId == 0)
                {
                    if (GetDocIdWithRefFileName(Path.GetFileName(sCheckoutPath), CEnumerator.OperationMode.CheckIn, ref iDocId, ref oErr) == ReturnCode.Success)
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                        if (oErr.Count > 0)
                        {
                        }
                    }
                    else
                    {
                        rlError = oErr;
                        ReturnValue = CEnumerator.ReturnCode.Failure;
                        return ReturnValue;
                    }

                }
                oDocTools = new Document.DocumentTools(ref oTools);
                iResult = oDocTools.Checkin(iDocId, ref oInputDS, ref sErr);

                if (iResult == 1)
                {
                    ReturnValue = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    ReturnValue = CEnumerator.ReturnCode.Failure;
                }
                rlError.Add(sErr);
                return ReturnValue;
            }

            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking in the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { oDocTools = null; }
            return ReturnValue;
        }

        /// <summary>
        /// Chooses how to find the document to check out. A non-blank path accepted by
        /// IsFileSavedToSharedDrive is checked out directly in its shared-path form. Everything
        /// else opens the check-out dialog, including a blank path or an initialisation or login
        /// failure inside that check. The sErr from the shared-drive check is not passed on.
        /// </summary>
        public CEnumerator.ReturnCode CheckoutFromAutocad(string sFilePath, CEnumerator.Application_Name eAppName, ref DataSet roDsDocInfo, ref List<string> rlError)
        {
            ReturnCode ReturnValue = CEnumerator.ReturnCode.Failure;
            try
            {
                string sErr = string.Empty;
                bool isFileSavedToSharedDrive = false;

                if (string.IsNullOrWhiteSpace(sFilePath))
                {
                }
                else
                {
                    isFileSavedToSharedDrive = IsFileSavedToSharedDrive(ref sFilePath, ref sErr);
                }


                if (isFileSavedToSharedDrive)
                {
                    if (!string.IsNullOrWhiteSpace(sFilePath))
                    {
                        if (Checkout(sFilePath, ref roDsDocInfo, eAppName, ref rlError) == ReturnCode.Failure)
                        {

                        }
                        else
                        {
                            ReturnValue = CEnumerator.ReturnCode.Success;
                        }
                    }
                }
                else
                {
                    if (Checkout(ref roDsDocInfo, eAppName, ref rlError) == ReturnCode.Failure)
                    {

                    }
                    else
                    {
                        ReturnValue = CEnumerator.ReturnCode.Success;
                    }

                }
            }
            catch (Exception ex)
            {
                ReturnValue = CEnumerator.ReturnCode.Failure;
                rlError.Add(ex.Message);
                return ReturnValue;
            }
            return ReturnValue;
        }

        /// <summary>
        /// Checks out the file at filePath for in-place editing through Nucleus_GateWay.cDocument
        /// rather than DocumentTools. After initialising, logging in and resolving the path, it
        /// needs a positive IDOC_ID and FILE_ID and a readable server date. It then fills one
        /// INPUT_MAIN row of the CheckOut schema and calls CheckOut. On success the check-out is
        /// recorded through saveCheckOutDetToSharedXML for the current LoginName. Failures return
        /// -1 with the reason in sErr and a log line.
        /// </summary>
        public int CheckoutForInlnplaceEdit(string filePath, ref string sErr)
        {
            Utilities.DocumentTools oDocTools = null;
            int iResult = -1;
            int iDocId = -1;
            int iFileId = -1;
            int iDocCompsition = -1;
            string serverDate = string.Empty;
            string comment = string.Empty;
            string sMacId = string.Empty, sMacIP = string.Empty, sServerText = string.Empty;
            string[] fieldCriteria1 = new string[1];
            string[] fieldCriteria = new string[1];

            DataSet oDsDocDetails = new DataSet();
            Nucleus_GateWay.cDocument nucDoc = null;
            DataSet oDs = new DataSet();
            DataSet oDsRes = null;
            string sXMLForNucleus = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    return iResult;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return iResult;
                }

                oDocTools = new Utilities.DocumentTools(ref oTools);
                GetDocInfoFromFilePath(ref filePath, ref oDsDocDetails, ref sErr);
                if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    if (iDocId < 1)
                    {
                        sErr = "Failed to get the document identifier for the selected file.";
                        return -1;
                    }

                    int.TryParse(oDsDocDetails.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
                    if (iFileId < 1)
                    {
                        sErr = "Failed to get the file identifier for the selected file.";
                        return -1;
                    }

                    // A failed server-date read stops the method before anything is sent to the
                    // gateway.
                    iResult = oTools.GetDate(ref serverDate, ref sErr);
                    if (iResult != 1)
                    {
                        sErr = "Failed to get the server date.";
                        return -1;
                    }

                    serverDate = Convert.ToDateTime(serverDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                    comment = "Checkout for in place edit";

                    nucDoc = new Nucleus_GateWay.cDocument(ref oTools);
                    // On failure, the gateway returns its error text in sXMLForNucleus, which is
                    // thrown.
                    if (nucDoc.GetSchema_Document(Shared.NucleusEnumerators.Document.Operations.CheckOut, ref oDs, ref sXMLForNucleus) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        throw new Exception(sXMLForNucleus);
                    }
                    // A schema without an INPUT_MAIN table is treated as a failed schema request.
                    if (oDs != null && oDs.Tables.Contains("INPUT_MAIN"))
                    {
                        DataRow drMain = oDs.Tables["INPUT_MAIN"].NewRow();
                        drMain["PROCESS_ID"] = 1;
                        drMain["FILE_ID"] = iFileId;
                        drMain["MAC_ID"] = oTools.CompileSQL(sMacId);
                        // COUT_PATH receives filePath in the shared-path form produced by the
                        // lookup, passed through CompileSQL; MAC_ID receives sMacId after the same
                        // call.
                        drMain["COUT_PATH"] = oTools.CompileSQL(filePath);
                        drMain["COUT_COMMENT"] = comment;
                        oDs.Tables["INPUT_MAIN"].Rows.Add(drMain);
                        if (oDs.Tables["INPUT_MAIN"].Rows.Count > 0)
                        {
                            if (nucDoc.CheckOut(ref oDs, ref oDsRes, ref sXMLForNucleus) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                            {
                                throw new Exception(sXMLForNucleus);
                            }
                        }
                        else throw new Exception("Error in filling the nucleus schema.");

                    }
                    else throw new Exception("Failed to get the nucleus schema for check out.");
                    oDocTools.saveCheckOutDetToSharedXML(iDocId, filePath, oTools.LoginName);

                }
                else throw new Exception(string.Format("Failed to get the document details of the file ({0}).{1}", filePath, sErr));
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "CheckoutForInlnplaceEdit", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oDocTools = null;
            }
        }

        /// <summary>
        /// Checks in a file edited in place on the shared drive. After resolving the document and
        /// reading the server date, it requires GetBackupFileFromSharedDrive to find the backup
        /// that ApplyWindowsSecurityRightsForInplaceEdit made. It then sends one CheckIn row
        /// through Nucleus_GateWay.cDocument, with the shared path as both TEMP_FILE_URL and
        /// SOURCE_LOCATION. On success it records the check-in through saveCheckInDetToSharedXML.
        /// Every failure is thrown, logged and returned as -1 with sErr set.
        /// </summary>
        public int CheckInAfterInplaceEdit(string filePath, ref string sErr)
        {
            DataSet oDsDocInfo = new DataSet();
            DataSet oDsDS = new DataSet();
            int iResult = -1;
            int iDocId = -1;
            int iKeepFileAsCheckOut = -1;
            int iFileId = -1;
            int iServerId = -1;
            int result = -1;
            string serverDate = string.Empty;
            string sourcePath = string.Empty;
            string vaultPath = string.Empty;
            string wrenchSharedDrive = string.Empty;
            string centralPath = string.Empty;
            string storageLocation = string.Empty;
            string fileExt = string.Empty;
            string docDescription = string.Empty;
            string FileName = string.Empty;
            string ServerFileName = string.Empty;
            string dest = string.Empty;
            string originalFileName = string.Empty;
            string comments = string.Empty;
            string[] gstrFileData1 = null;
            string[] gstrFileData2 = null;
            FileManager.FileManager oFileManager = null;
            Utilities.DocumentTools oDocTools = null;
            Document.DocumentTools cDocu = null;
            int iBytesRead = -1;
            int FileVersion = -1;
            int iDocStatus = -1;
            string sFileBytes = string.Empty;
            string fpath = string.Empty;
            int iOperationType = -1;
            bool bError = false;
            DataSet oDsFileInfo = new DataSet();
            string sOrginalFname = string.Empty;
            string sFileExt = string.Empty;
            string sFilePath = string.Empty;
            string serverText = string.Empty;
            string macID = string.Empty;
            string macIP = string.Empty;
            string serverDetailsErr = string.Empty;
            string fileModifiedDT = string.Empty;
            Nucleus_GateWay.cDocument nucDoc = null;
            DataSet oDsSchema = new DataSet();
            string nucErr = string.Empty;

            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    return iResult;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return iResult;
                }

                oFileManager = new FileManager.FileManager(ref oTools);
                oDocTools = new Utilities.DocumentTools(ref oTools);
                cDocu = new Document.DocumentTools(ref oTools);

                GetDocInfoFromFilePath(ref filePath, ref oDsDocInfo, ref sErr);
                if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["SERVER_ID"].ToString(), out iServerId);
                    vaultPath = oDsDocInfo.Tables[0].Rows[0]["VAULT_PATH"].ToString();
                    wrenchSharedDrive = oDsDocInfo.Tables[0].Rows[0]["WRENCH_DRIVE_SHARED_PATH"].ToString();
                    if (iDocId < 1)
                    {
                        sErr = "Failed to get the document identifier for the selected file.";
                        return -1;
                    }

                    iResult = oTools.GetDate(ref serverDate, ref sErr);
                    if (iResult != 1)
                    {
                        sErr = "Failed to get the server date.";
                        return -1;
                    }

                    serverDate = Convert.ToDateTime(serverDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                    // A missing backup stops the check-in before the gateway is called.
                    if (oFileManager.GetBackupFileFromSharedDrive(filePath, ref sFilePath, ref sErr)
                        < 1) throw new Exception(sErr);

                    // Fills machine and server details into locals. Its error goes to
                    // serverDetailsErr and does not stop the check-in.
                    oTools.GetLogOnServerDetails(ref macID, ref macIP, ref serverText, ref serverDetailsErr);
                    string[] sFieldCriteria = new string[1];

                    sFieldCriteria[0] = string.Format(@"*,SELECT SERVER_VAULT_PATH ,WRENCH_DRIVE_SHARED_PATH  FROM SERVER_MST WHERE SERVER_ID = {0}", oTools.ServerID);
                    iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsDS, ref sErr);
                    if (oDsDS != null && oDsDS.Tables.Count > 0 && oDsDS.Tables[0].Rows.Count > 0)
                    {
                        wrenchSharedDrive = oDsDS.Tables[0].Rows[0]["WRENCH_DRIVE_SHARED_PATH"].ToString();
                        storageLocation = oDsDS.Tables[0].Rows[0]["SERVER_VAULT_PATH"].ToString() + "\\";
                    }

                    result = oFileManager.GetNextFileID();
                    string sTrimmedFileName = System.IO.Path.GetFileName(filePath);
                    string fileExtension = System.IO.Path.GetExtension(filePath);
                    sTrimmedFileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
                    // The name stem is cut to 120 characters before the extension is added back,
                    // so a 130-character stem with .dwg becomes its first 120 characters plus
                    // .dwg.
                    if (sTrimmedFileName.Length > 120)
                    {
                        sTrimmedFileName = sTrimmedFileName.Substring(0, 120);
                    }
                    sTrimmedFileName += fileExtension;

                    gstrFileData1 = new string[4];
                    gstrFileData2 = new string[4];
                    int iIS_File_Stored = 0;

                    storageLocation = System.IO.Path.GetFileName(filePath);
                    docDescription = "Modified by in place edit.";
                    fileModifiedDT = System.IO.File.GetLastWriteTime(filePath).ToString();
                    // ORIGINAL_F_NAME is the file name of the edited path, for example plan.dwg
                    // for \\srv\files\Proj\plan.dwg.
                    ServerFileName = storageLocation;
                    if (fileModifiedDT != "")
                    {
                        // The last-write time is reformatted with en-US rules as yyyy/MM/dd HH:mm
                        // for FILE_LAST_MODIFIED_ON.
                        fileModifiedDT = Convert.ToDateTime(fileModifiedDT).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                    }
                    oDsDocInfo.Tables[0].Rows[0]["FILE_ID"] = iFileId;

                    iDocStatus = System.Convert.ToInt32(oDsDocInfo.Tables[0].Rows[0]["DOC_STATUS"].ToString());
                    nucDoc = new Nucleus_GateWay.cDocument(ref oTools);
                    if (nucDoc.GetSchema_Document(Shared.NucleusEnumerators.Document.Operations.CheckIn, ref oDsSchema, ref nucErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    { throw new Exception(nucErr); }
                    DataRow drMain = oDsSchema.Tables[0].NewRow();
                    drMain["PROCESS_ID"] = 1;
                    drMain["FILE_ID"] = iFileId;
                    drMain["TEMP_FILE_URL"] = filePath;
                    drMain["COMMENTS"] = docDescription;
                    drMain["SOURCE_LOCATION"] = filePath;
                    drMain["FILE_COMPOSITION"] = 0;
                    drMain["ORIGINAL_F_NAME"] = ServerFileName;
                    // FILE_TYPE is the upper-cased extension with its dot, for example .DWG.
                    drMain["FILE_TYPE"] = fileExtension.ToUpper();
                    drMain["FILE_LAST_MODIFIED_ON"] = fileModifiedDT;
                    drMain["IS_ENCRYPTED"] = 0;
                    drMain["IS_PUBLISHED"] = 0;
                    drMain["MANAGE_PRESERVED_FILE"] = 1;
                    oDsSchema.Tables[0].Rows.Add(drMain);
                    // AcceptChanges marks the row Unchanged before the set goes to CheckIn.
                    oDsSchema.AcceptChanges();

                    // A result other than Success throws with sErr, so the shared-XML record below
                    // is written only after a successful check-in.
                    if (nucDoc.CheckIn(ref oDsSchema, false, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    { throw new Exception(sErr); }

                    oDocTools.saveCheckInDetToSharedXML(iDocId, filePath, oTools.LoginName);
                }
                else throw new Exception(string.Format("Failed to get the document details of the file ({0}).{1}", filePath, sErr));
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "CheckInAfterInplaceEdit", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oDocTools = null;
                oFileManager = null;
            }
        }

        /// <summary>
        /// Ends an in-place edit without keeping changes. The file is made read-only and access
        /// mode 0 is applied before the Nucleus_GateWay UndoCheckOut call, so both stay in place
        /// even if that call then fails. The undo sends only PROCESS_ID and FILE_ID, and success is
        /// recorded through saveCheckInDetToSharedXML. Returns 1, or -1 with the reason in sErr.
        /// </summary>
        public int UndoCheckoutAfterInplaceEdit(string filePath, ref string sErr)
        {
            Utilities.DocumentTools oDocTools = null;
            FileManager.FileManager oFileManager = null;
            DataSet oDsDocInfo = new DataSet();
            int iResult = -1;
            int iDocId = -1;
            int iFileId = -1;
            int result;

            string[] fieldCriteria1 = new string[1];
            string[] fieldCriteria = new string[1];
            string sServerDate = string.Empty;
            Nucleus_GateWay.cDocument nucDoc = null;
            DataSet oDsSchema = new DataSet();
            string nucErr = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    return -1;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return -1;
                }
                oDocTools = new Utilities.DocumentTools(ref oTools);
                oFileManager = new FileManager.FileManager(ref oTools);

                GetDocInfoFromFilePath(ref filePath, ref oDsDocInfo, ref sErr);
                if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    if (iDocId < 1)
                    {
                        sErr = "Failed to get the document identifier for the selected file.";
                        return -1;
                    }

                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
                    if (iFileId < 1)
                    {
                        sErr = "Failed to get the file identifier for the selected file.";
                        return -1;
                    }
                    // SetAttributes throws when the file is missing, so that case is reported by
                    // the catch.
                    File.SetAttributes(filePath, System.IO.FileAttributes.ReadOnly);
                    result = oTools.ApplyWindowsSecurityToDirectory(filePath, 0,
                            System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                    if (result < 1) throw new Exception(sErr);
                    if (File.Exists(filePath))
                    {
                        result = oTools.GetDate(ref sServerDate, ref sErr);
                        if (result != 1)
                        {
                            sErr = "Failed to get the server date.";
                            return -1;
                        }
                        // Culture names are not case-sensitive, so "en-Us" selects the same
                        // culture as "en-US" elsewhere.
                        sServerDate = Convert.ToDateTime(sServerDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-Us"));

                        nucDoc = new Nucleus_GateWay.cDocument(ref oTools);
                        if (nucDoc.GetSchema_Document(Shared.NucleusEnumerators.Document.Operations.UndoCheckOut, ref oDsSchema, ref nucErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                        { throw new Exception(nucErr); }

                        DataRow drMain = oDsSchema.Tables["INPUT_MAIN"].NewRow();
                        drMain["PROCESS_ID"] = 1;
                        drMain["FILE_ID"] = iFileId;
                        oDsSchema.Tables["INPUT_MAIN"].Rows.Add(drMain);
                        oDsSchema.AcceptChanges();

                        if (nucDoc.UndoCheckOut(ref oDsSchema, ref nucErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                        { throw new Exception(nucErr); }

                        oDocTools.saveCheckInDetToSharedXML(iDocId, filePath, oTools.LoginName);
                        return 1;
                    }
                    else
                    {
                        sErr = string.Format("File does not exists in the path ({0})", filePath);
                        return -1;
                    }

                }
                else throw new Exception(string.Format("Failed to get the document details of the file ({0}).{1}", filePath, sErr));

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "UndoCheckoutAfterInplaceEdit", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oDocTools = null;
                oFileManager = null;
                oDsDocInfo = null;
            }
        }

        /// <summary>
        /// Prepares a shared-drive file for in-place editing. The path is rewritten to shared form,
        /// access mode 4 is applied, a backup copy is made in the shared drive, and the file's
        /// attributes are set to Normal. The backup made here is the one CheckInAfterInplaceEdit
        /// later requires. Any failing step is thrown, logged and returned as -1.
        /// </summary>
        public int ApplyWindowsSecurityRightsForInplaceEdit(string filePath, ref string sErr)
        {
            FileManager.FileManager oFileManager = null;
            int iResult = -1;
            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    return iResult;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {

                    return iResult;
                }

                oFileManager = new FileManager.FileManager(ref oTools);
                oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);
                iResult = oTools.ApplyWindowsSecurityToDirectory(filePath, 4,
                        System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                if (iResult < 1) throw new Exception(sErr);

                if (oFileManager.CreateBackupFileInSharedDrive(filePath, ref sErr) < 1) throw new Exception(sErr);
                // Normal replaces all attributes, read-only included.
                File.SetAttributes(filePath, System.IO.FileAttributes.Normal);
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "ApplyWindowsSecurityRightsForInplaceEdit", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oFileManager = null;
            }
        }

        /// <summary>
        /// Same as ApplyWindowsSecurityRightsForInplaceEdit without the backup: it rewrites the
        /// path, applies access mode 4, and sets the file's attributes to Normal.
        /// </summary>
        public int ApplyWindowsSecurityRightsForReset(string filePath, ref string sErr)
        {
            FileManager.FileManager oFileManager = null;
            int iResult = -1;
            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    return iResult;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {

                    return iResult;
                }

                oFileManager = new FileManager.FileManager(ref oTools);
                oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);
                iResult = oTools.ApplyWindowsSecurityToDirectory(filePath, 4,
                        System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                if (iResult < 1) throw new Exception(sErr);
                File.SetAttributes(filePath, System.IO.FileAttributes.Normal);
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "ApplyWindowsSecurityRightsForReset", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oFileManager = null;
            }
        }

        /// <summary>
        /// Returns 1 when the file may be checked out for in-place editing, -1 with a reason in
        /// sErr when it may not, and 2 when the path matches no document. The rules, in order, are:
        /// a positive IDOC_ID, DocAsInplaceEditAllow access, a DOC_STATUS of 0, 1 or 3, no current
        /// check-out, and a DOC_TYPE other than 2.
        /// </summary>
        public int IsEligibleForInplaceEdit(string filePath, ref string sErr)
        {
            Utilities.DocumentTools oDocTools = null;
            WSecurity.CSecurity oCsecurity = null;
            DataSet oDsDocInfo = new DataSet();
            int iResult = -1;
            int iDocId = -1;
            int iDocStatus = -1;
            bool bHasInplaceEditAccess = false;
            string sCheckedOutBy = string.Empty;
            string[] sFieldCriteria = new string[1];
            System.Data.DataSet oDs = new System.Data.DataSet();
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    return -1;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return iResult;
                }

                oDocTools = new Utilities.DocumentTools(ref oTools);
                oCsecurity = new WSecurity.CSecurity(ref oTools);
                GetDocInfoFromFilePath(ref filePath, ref oDsDocInfo, ref sErr);
                if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    if (iDocId < 1)
                    {
                        sErr = "Failed to get the document identifier for the selected file." + sErr;
                        return -1;
                    }
                    // Access is checked before status and check-out state, so a user without
                    // DocAsInplaceEditAllow gets the permission message even for a document that
                    // fails later rules too.
                    bHasInplaceEditAccess = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Document, iDocId,
                          oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DocAsInplaceEditAllow, ref sErr);
                    if (!bHasInplaceEditAccess)
                    {
                        sErr = "You do not have checkout permission for the selected document";
                        return -1;
                    }
                    iDocStatus = System.Convert.ToInt32(oDsDocInfo.Tables[0].Rows[0]["DOC_STATUS"].ToString());
                    // Any other status is refused with the workflow message; status 2, for
                    // example, returns -1.
                    if (!(iDocStatus == 0 || iDocStatus == 1 || iDocStatus == 3))
                    {
                        sErr = "You cannot check out as document has completed its workflow";
                        return -1;
                    }
                    sCheckedOutBy = oDsDocInfo.Tables[0].Rows[0]["COUT_BY"].ToString();

                    // Any non-blank COUT_BY ends here with -1. Another user is reported by name.
                    // The caller's own name, compared in upper case so that user1 equals USER1, is
                    // reported as already checked out.
                    if (!oDsDocInfo.Tables[0].Rows[0]["COUT_BY"].ToString().Trim().Equals(""))
                    {
                        if (!oTools.LoginName.ToString().ToUpper().Equals(oDsDocInfo.Tables[0].Rows[0]["COUT_BY"].ToString().ToUpper()))
                        {
                            sErr = string.Format("{0} has checked out this file.Cannot proceed", sCheckedOutBy);
                            return -1;
                        }
                        if (oTools.LoginName.ToString().ToUpper().Equals(oDsDocInfo.Tables[0].Rows[0]["COUT_BY"].ToString().ToUpper()))
                        {
                            sErr = "You have already checked out this file.";
                            return -1;
                        }

                    }
                    // DOC_TYPE 2 is refused with the correspondence message. Convert.ToInt32
                    // throws on a null or non-numeric value, and the catch returns -1.
                    if (System.Convert.ToInt32(oDsDocInfo.Tables[0].Rows[0]["DOC_TYPE"].ToString()) == 2)
                    {
                        sErr = "You cannot check out a correspondence document";
                        return -1;
                    }

                }
                else return 2;
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "IsEligibleForInplaceEdit", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oDocTools = null;
                oCsecurity = null;
            }
        }

        /// <summary>
        /// Locks a shared-drive file again after an in-place check-in: it applies access mode 4,
        /// makes the file read-only, then applies access mode 0. Each rights call must return at
        /// least 1, or the remaining steps are skipped and -1 is returned. A path that matches no
        /// document also gives -1.
        /// </summary>
        public int ApplyWindowsSecurityRightsAfterCheckinByInplaceEdit(string filePath, ref string sErr)
        {
            FileManager.FileManager oFileManager = null;
            int iResult = -1;
            int iDocId = -1;
            DataSet oDsDocInfo = new DataSet();
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    return iResult;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return -1;
                }

                GetDocInfoFromFilePath(ref filePath, ref oDsDocInfo, ref sErr);
                if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                {
                    oFileManager = new FileManager.FileManager(ref oTools);
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    if (iDocId < 1)
                    {
                        sErr = "Failed to get the document identifier for the selected file.";
                        return -1;
                    }

                    iResult = oTools.ApplyWindowsSecurityToDirectory(filePath, 4,
                            System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                    if (iResult < 1) throw new Exception(sErr);
                    System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.ReadOnly);
                    iResult = oTools.ApplyWindowsSecurityToDirectory(filePath, 0,
                            System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                    if (iResult < 1) throw new Exception(sErr);
                    return 1;
                }
                else throw new Exception(string.Format("Failed to get the document details of the file ({0}).{1}", filePath, sErr));
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "ApplyWindowsSecurityRightsAfterCheckinByInplaceEdit", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oFileManager = null;
            }
        }

        /// <summary>
        /// Restores rights after a reset of a shared-drive file. A path matching no document, or
        /// one without a positive IDOC_ID, has the file made read-only and returns -1. A file that
        /// is not checked out is made read-only. Access mode 0 is applied only when a fresh read of
        /// COUT_PATH finds it blank; otherwise rights stay as they are and 1 is returned.
        /// </summary>
        public int ApplyWindowsSecurityRightsAfterReset(string filePath, ref string sErr)
        {
            FileManager.FileManager oFileManager = null;
            Utilities.DocumentTools oDocTools = null;
            int iResult = -1;
            int iDocId = -1;
            int iFileId = -1;
            string sCheckoutPath = string.Empty;
            string[] fieldCriteria = new string[1];
            DataSet oDsDocInfo = new DataSet();
            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    return iResult;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return -1;
                }

                GetDocInfoFromFilePath(ref filePath, ref oDsDocInfo, ref sErr);
                if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                {
                    oFileManager = new FileManager.FileManager(ref oTools);
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    int.TryParse(oDsDocInfo.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
                    if (iDocId < 1)
                    {
                        sErr = "Failed to get the document identifier for the selected file.";
                        if (File.Exists(filePath)) System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.ReadOnly);
                        return -1;
                    }
                    oDocTools = new Utilities.DocumentTools(ref oTools);
                    if (string.IsNullOrWhiteSpace(oDsDocInfo.Tables[0].Rows[0]["COUT_BY"].ToString()))
                    {
                        if (File.Exists(filePath)) System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.ReadOnly);
                    }
                    else
                    {
                        // A check-out to a local folder outside the shared drive still leaves the
                        // shared file read-only.
                        sCheckoutPath = oDsDocInfo.Tables[0].Rows[0]["COUT_PATH"].ToString();
                        if (!string.IsNullOrWhiteSpace(sCheckoutPath) && !oTools.IsFilePathInSharedDrive(sCheckoutPath))
                            if (File.Exists(sCheckoutPath)) System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.ReadOnly);
                    }

                    // COUT_PATH is read again into oDsDocInfo, replacing the earlier result. This
                    // value alone decides whether mode 0 is applied.
                    fieldCriteria[0] = string.Format(@"*,SELECT FI.COUT_PATH FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE IDOC_ID = {0}", iDocId);
                    iResult = oTools.GetData(oTools.Native, fieldCriteria, ref oDsDocInfo, ref sErr);
                    if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                    {
                        if (string.IsNullOrWhiteSpace(oDsDocInfo.Tables[0].Rows[0]["COUT_PATH"].ToString()))
                        {
                            iResult = oTools.ApplyWindowsSecurityToDirectory(filePath, 0,
                                System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                            if (iResult < 1) throw new Exception(sErr);
                        }
                    }
                    return 1;
                }
                else
                {
                    if (File.Exists(filePath)) System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.ReadOnly);
                    throw new Exception(string.Format("Failed to get the document details of the file ({0}).{1}", filePath, sErr));
                }

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "ApplyWindowsSecurityRightsAfterReset", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oFileManager = null;
                oDocTools = null;
            }
        }

        /// <summary>
        /// Sets file attributes. Shared-drive files go through oTools.ChangeFileAttributes using
        /// the shared-path form; all other files go through File.SetAttributes. The shared-drive
        /// test uses the path as given, before any rewrite. An initialisation or login failure is
        /// thrown as ApplicationException and returned as -1 like any other error.
        /// </summary>
        public int ChangeFileAttribute(string filePath, System.IO.FileAttributes fAttribute, ref string sErr)
        {
            FileManager.FileManager oFileManager = null;
            int iResult = -1;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    throw new ApplicationException(sErr);
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    throw new ApplicationException(sErr);
                }
                oFileManager = new FileManager.FileManager(ref oTools);
                if (oTools.IsFileSavedToSharedDrive(0, 0, filePath))
                {
                    oFileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);
                    if (oTools.ChangeFileAttributes(filePath, fAttribute, ref sErr) != 1) throw new Exception(sErr);
                }
                else
                {
                    // Local files are changed directly; a missing file makes SetAttributes throw
                    // into the catch.
                    File.SetAttributes(filePath, fAttribute);
                }
                iResult = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "ChangeFileAttribute", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oFileManager = null;
            }
            return iResult;
        }

        /// <summary>
        /// Replace the Wrench shared files path with the drive letter
        /// </summary>
        /// <param name="sPath">Shared path</param>
        /// <returns></returns>
        public int ReplaceSharedPathWithDriveLetter(ref string sPath, ref string sDriveLetter, ref string sSharedPath, ref string sErr)
        {
            // The drive letter and shared path act as a cache the caller supplies. Blank values
            // are read from SERVER_MST for oTools.ServerID and handed back through the refs, so
            // passing them in again skips the queries. With W and \\srv\files,
            // \\srv\files\Proj\a.dwg becomes W:\Proj\a.dwg. Returns 1, 0 for an
            // ApplicationException, or -1 for any other exception.
            int iRes = -1;
            try
            {
                // These lookups read WRENCH_DRIVE_LETTER and WRENCH_DRIVE_SHARED_PATH, not the
                // DRIVE_LETTER and SHARED_PATH pair that replaceDriveLetterWithSharedPath reads.
                if (sDriveLetter.Trim().Length < 1)
                    oTools.GetFieldValue("SELECT WRENCH_DRIVE_LETTER FROM SERVER_MST WHERE SERVER_ID = N'" + oTools.ServerID + "'",
                        ref sDriveLetter, ref sErr);

                if (sSharedPath.Trim().Length < 1)
                    oTools.GetFieldValue("SELECT WRENCH_DRIVE_SHARED_PATH FROM SERVER_MST WHERE SERVER_ID = N'" + oTools.ServerID + "'",
                        ref sSharedPath, ref sErr);

                // The letter is trimmed before the colon is added. The shared path is matched
                // exactly as stored, case-sensitively.
                sPath = sPath.Replace(sSharedPath, sDriveLetter.Trim() + ":");
                iRes = 1;
            }
            catch (System.ApplicationException Ex)
            {
                iRes = 0;
                sErr = Ex.Message;
            }
            catch (Exception ex)
            {
                iRes = -1;
                sErr = ex.Message;
            }

            return iRes;
        }

        /// <summary>
        /// Check the file is saved to shared drive
        /// </summary>
        /// <param name="filePath">File path to replace / check</param>
        /// <param name="sErr">Error</param>
        /// <returns></returns>

        public static bool IsFilePathIsInSharedDrvie(ref string filePath, ref string sErr)
        {
            // Uses the SharedDrive.xml settings rather than the database to decide whether the
            // path's first segment is the shared drive letter. For w:\Proj\a.dwg the first segment
            // becomes W: after upper-casing, so it matches only when the stored letter is an
            // upper-case W. A path with no backslash, such as W:, returns false. A failed XML read
            // leaves the letter empty, so no ordinary path matches.
            int iRes = -1;
            string sharedPath = string.Empty;
            string driveLetter = string.Empty;
            string driveName = string.Empty;
            try
            {
                if (string.IsNullOrWhiteSpace(filePath)) return false;
                // The read's return code is ignored; its errors appear only in sErr and in any
                // message box it shows.
                ReadSharedDriveDetailsFromXML(ref sharedPath, ref driveLetter, ref driveName, ref sErr);

                string[] filepathParts = filePath.Split(new string[] { @"\" }, StringSplitOptions.None);

                if (filepathParts.Length > 1 && filepathParts[0].ToUpper().Equals(driveLetter + ":"))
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
        /// Database-based form of the shared-drive test. The drive letter and shared path come from
        /// ReadSharedDriveDetails. If the path contains the shared path, every occurrence is
        /// replaced with the drive letter through the ref parameter, so the caller gets
        /// W:\Proj\a.dwg for \\srv\files\Proj\a.dwg. The first segment is then compared with the
        /// trimmed letter plus a colon.
        /// </summary>
        public bool IsInlineFilePathIsInSharedDrvie(ref string filePath, ref string sErr)
        {
            int iRes = -1;
            string sharedPath = string.Empty;
            string driveLetter = string.Empty;
            string driveName = string.Empty;
            try
            {
                if (string.IsNullOrWhiteSpace(filePath)) return false;
                if (!InitialiseTools(ref sErr))
                {
                    throw new ApplicationException(sErr);
                }
                iRes = ReadSharedDriveDetails(ref sharedPath, ref driveLetter, ref sErr);
                // A failed read is thrown as ApplicationException and returned as false with the
                // message in sErr.
                if (iRes != 1) throw new ApplicationException(sErr);
                if (!string.IsNullOrWhiteSpace(sharedPath))
                    if (filePath.Contains(sharedPath)) filePath = filePath.Replace(sharedPath, string.Format("{0}:", driveLetter));

                string[] filepathParts = filePath.Split(new string[] { @"\" }, StringSplitOptions.None);

                if (filepathParts.Length > 1 && filepathParts[0].ToUpper().Equals(driveLetter.Trim() + ":"))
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
        /// Read the shared drive details from xml file
        /// </summary>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public static int ReadSharedDriveDetailsFromXML(ref string sharedPath, ref string driveLetter, ref string driveName, ref string sErr)
        {
            // Finds SharedDrive.xml in the folder named by the registry value "Path" and reads
            // SharedPath, DriveLetter and DriveName from its first row. A folder of C:\Plugin or
            // C:\Plugin\ both give C:\Plugin\SharedDrive.xml. A missing file returns -1 with the
            // location in sErr. A file without rows returns 1 and leaves the outputs unchanged.
            // Exceptions, including a null registry value, show a message box and return -1.
            DataSet oDs = new DataSet();
            string sDestFile = string.Empty;
            string sRegistrypath = string.Empty;
            int iLastIndex = 0;
            try
            {
                sRegistrypath = ReadRegistry("Path");
                if (sDestFile == null)
                    throw new Exception("The xml file with shared drive path is empty");
                if (sRegistrypath == null)
                    throw new Exception("Registry path could not found");
                if (sRegistrypath.EndsWith("\\\\"))
                {
                    iLastIndex = sRegistrypath.LastIndexOf("\\\\");
                    sDestFile = sRegistrypath.Remove(iLastIndex);
                }

                if (sRegistrypath.EndsWith("\\")) sDestFile = sRegistrypath + "SharedDrive.xml";
                else sDestFile = sRegistrypath + "\\SharedDrive.xml";
                if (System.IO.File.Exists(sDestFile))
                {
                    // ReadXml infers the tables from the file, so the three column names must
                    // appear in it. A missing column makes the row indexer throw, and the method
                    // returns -1.
                    oDs.ReadXml(sDestFile);
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        sharedPath = oDs.Tables[0].Rows[0]["SharedPath"].ToString();
                        driveLetter = oDs.Tables[0].Rows[0]["DriveLetter"].ToString();
                        driveName = oDs.Tables[0].Rows[0]["DriveName"].ToString();
                    }
                }
                else
                {
                    sErr = string.Format("The xml file does not found in the location ({0}).", sDestFile);
                    return -1;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                MessageBox.Show(ex.Message, "Wrench Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
            finally
            {
                oDs = null;
            }
            return 1;
        }

        /// <summary>
        /// Reads the drive letter and shared path of the native server, the SERVER_MST row joined
        /// to SYS_CONFIG.NATIVE_SERVER_ID, rather than of oTools.ServerID. sharedPath is taken from
        /// WRENCH_DRIVE_SHARED_PATH and driveLetter from DRIVE_LETTER. A GetData result other than
        /// 1 returns -1 with its error. No row returns 1 and leaves the outputs unchanged.
        /// </summary>
        public int ReadSharedDriveDetails(ref string sharedPath, ref string driveLetter, ref string sErr)
        {
            int ires = -1;
            string[] strsqlTrn = new string[1];
            System.Data.DataSet dsShell = null;
            try
            {
                strsqlTrn[0] = "*, SELECT DRIVE_LETTER,SHARED_PATH , WRENCH_DRIVE_SHARED_PATH  FROM SERVER_MST SM INNER JOIN SYS_CONFIG SC ON SC.NATIVE_SERVER_ID = SM.SERVER_ID";

                if (oTools.GetData(oTools.Native, strsqlTrn, ref dsShell, ref sErr) != 1) throw new ApplicationException(sErr);
                if (dsShell != null && dsShell.Tables.Count > 0 && dsShell.Tables[0].Rows.Count > 0)
                {
                    sharedPath = dsShell.Tables[0].Rows[0]["WRENCH_DRIVE_SHARED_PATH"].ToString();
                    driveLetter = dsShell.Tables[0].Rows[0]["DRIVE_LETTER"].ToString();
                }

                ires = 1;
            }
            catch (Exception ex)
            {

                sErr = ex.Message;
            }
            finally
            {
                dsShell = null;
            }
            return ires;
        }




        /// <summary>
        /// Reads a string value from the PlugInPath subkey of the key named in subkey under
        /// HKEY_LOCAL_MACHINE, trying the normal location first and the Wow6432Node location
        /// second. Any failure shows a message box and returns null. That covers no key at either
        /// location, a missing PlugInPath subkey, and a value that is not a string, which makes the
        /// cast throw. A missing value name returns null without a message.
        /// </summary>
        public static string ReadRegistry(string KeyName)
        {
            string sPlugInSubKey = "PlugInPath";
            string subkey = @"Software\ElviNor";
            string subkey64 = @"Software\Wow6432Node\ElviNor";

            //In 32 bit
            //HKEY_LOCAL_MACHINE\Software\ElviNor
            //In 64 bit
            //HKEY_LOCAL_MACHINE\Software\Wow6432Node\ElviNor

            try
            {
                Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey);
                if (rkey == null)
                {
                    rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey64);
                    if (rkey == null)
                    {
                        // Shown only when neither location exists. The null returned here makes
                        // ReadSharedDriveDetailsFromXML throw its own registry-path error next, so
                        // the user sees two messages.
                        MessageBox.Show("Failed to start Plug In.\nThere is no path available in registry like '" + subkey + "'", "Wrench Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return null;
                    }
                }
                Microsoft.Win32.RegistryKey key = rkey.OpenSubKey(sPlugInSubKey);

                if (key == null)

                    throw new Exception("Registry key is null.");



                return (string)key.GetValue(KeyName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "Reading registry " + KeyName.ToUpper(), "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;

            }
        }

        /// <summary>
        /// Fills oDsXref with the documents that the file at mainFile references, using the same
        /// joins as GetXrefDetailsInternal. It then rewrites each VAULT_PATH from shared-path to
        /// drive-letter form through FileManager.replaceSharedPathWithDriveLetter, so a path under
        /// \\srv\files comes back under W:. AcceptChanges leaves the rewritten rows Unchanged.
        /// Returns 1 even when the path matches no document or nothing is referenced, leaving
        /// oDsXref untouched. It returns -1 only on an initialisation, login or exception failure.
        /// </summary>
        public int GetXrefDetails(string mainFile, ref DataSet oDsXref, ref string sErr)
        {
            sErr = string.Empty;
            int iResult = -1;
            int iDocId = -1;
            string[] sFieldCriteria = new string[1];
            string sFileType = string.Empty;
            DataSet oDs = new DataSet();
            string sNewFile = string.Empty;
            FileManager.FileManager oFileManager = null;
            try
            {
                if (!InitialiseTools(ref sErr))
                {

                    return -1;
                }

                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return -1;
                }
                GetDocInfoFromFilePath(ref mainFile, ref oDs, ref sErr);

                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);



                    if (iDocId > 0)
                    {
                        sFieldCriteria[0] = string.Format(@"*,SELECT DI.IDOC_ID, ORIGINAL_F_NAME,LINK_FILE_NAME,DILL.LINK_FILE_LOCATION, FI.VAULT_PATH
                                                FROM DOC_INFO DI
                                                INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID
                                                INNER JOIN DOC_INFO_LINKS_LOCATIONS DILL
                                                ON FI.ORIGINAL_F_NAME = DILL.LINK_FILE_NAME
                                                WHERE DI.IDOC_ID IN (
                                                SELECT X_IDOC_ID  FROM DOC_INFO_LINKS WHERE IDOC_ID = {0})", iDocId);
                        iResult = oTools.GetData(oTools.Native, sFieldCriteria, ref oDsXref, ref sErr);
                        if (iResult > 0 && oDsXref != null && oDsXref.Tables.Count > 0 && oDsXref.Tables[0].Rows.Count > 0)
                        {
                            oFileManager = new FileManager.FileManager(ref oTools);
                            for (int i = 0; i < oDsXref.Tables[0].Rows.Count; i++)
                            {
                                sNewFile = string.Empty;
                                sNewFile = oDsXref.Tables[0].Rows[i]["VAULT_PATH"].ToString();
                                oFileManager.replaceSharedPathWithDriveLetter(ref sNewFile, ref sErr);
                                oDsXref.Tables[0].Rows[i]["VAULT_PATH"] = sNewFile;
                            }
                            oDsXref.AcceptChanges();
                        }
                    }
                }
                else
                {
                }
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "GetXrefDetails", "CDocLibrary", "WA_DocLib");
                return -1;
            }

            finally
            {
                oDs = null;
                oFileManager = null;
                sFieldCriteria = null;
            }
        }

        /// <summary>
        /// Runs the caller's statements in one ExecuteSQL call and returns its result unchanged.
        /// The statements are passed as given, without the "*," prefix that queries here carry.
        /// sData has the same length, for whatever ExecuteSQL writes back per statement. The method
        /// uses oTools without initialising.
        /// </summary>
        public int UpdateLinkFileLocation(List<string> lstSQL, ref string sErr)
        {
            string[] sSQL;
            string[] sData;
            int iRes = -1;
            try
            {
                sSQL = new string[lstSQL.Count];
                sData = new string[lstSQL.Count];
                lstSQL.CopyTo(sSQL);

                iRes = oTools.ExecuteSQL(oTools.Native, sSQL, ref sData, ref sErr);
                return iRes;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.Message, "UpdateLinkFileLocation", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                sSQL = null;
                sData = null;
            }
        }

        /// <summary>
        /// Reports a pending sync alert on a central file to a local copy, then marks the alerts as
        /// seen. An alert counts when its ALERT_STATUS is 0 and its LOCAL_FILE_NAME differs from
        /// localFilePath or is null. The first such alert builds sAlertMessage, for example "D-100
        /// (central.ext) is modified by user1". The UPDATE then sets ALERT_STATUS 1 and
        /// LOCAL_FILE_NAME to localFilePath on every open alert for the central file, without the
        /// local-name filter. Returns 1 whether or not an alert was found.
        /// </summary>
        public int CheckForAlert(string localFilePath, string centralFilePath, ref string sAlertMessage, ref string rlMsg)
        {
            string[] sFields = new string[1];
            string[] sData = new string[1];
            int iRes = -1;
            string fileName = string.Empty;
            DataSet oDsResult = new DataSet();
            try
            {
                sFields[0] = string.Format(@"*,SELECT  ID,DI.DOC_NO,CENTRAL_FILE_NAME ,LOCAL_FILE_NAME, ALERT_FROM,ALERT_ON FROM REVIT_SYNCH_ALERT RSA LEFT JOIN
                                        DOC_INFO DI ON RSA.CENTRAL_IDOC_ID = DI.IDOC_ID 
                                        WHERE  CENTRAL_FILE_NAME = N'{0}'                                      
                                        AND ALERT_STATUS = 0  AND ( LOCAL_FILE_NAME <> '{1}'
                                        OR LOCAL_FILE_NAME IS NULL)", oTools.CompileSQL(centralFilePath.Trim()), oTools.CompileSQL(localFilePath.Trim()));
                iRes = oTools.GetData(oTools.Native, sFields, ref oDsResult, ref rlMsg);
                if (oDsResult != null && oDsResult.Tables.Count > 0 && oDsResult.Tables[0].Rows.Count > 0)
                {
                    sFields = new string[1];
                    sData = new string[1];
                    // Only the file name of the central path appears in the message; a blank path
                    // leaves that part empty.
                    if (!string.IsNullOrWhiteSpace(centralFilePath)) fileName = Path.GetFileName(centralFilePath);
                    sAlertMessage = string.Format("{0} ({1}) is modified by {2}", oDsResult.Tables[0].Rows[0]["DOC_NO"].ToString(), fileName, oDsResult.Tables[0].Rows[0]["ALERT_FROM"].ToString());
                    sFields[0] = string.Format("UPDATE REVIT_SYNCH_ALERT SET ALERT_STATUS = 1 , LOCAL_FILE_NAME = N'{0}' WHERE CENTRAL_FILE_NAME = N'{1}' AND ALERT_STATUS = 0", oTools.CompileSQL(localFilePath.Trim()), oTools.CompileSQL(centralFilePath.Trim()));
                    iRes = oTools.ExecuteSQL(oTools.Native, sFields, ref sData, ref rlMsg);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rlMsg = ex.Message;
                WriteLog(ex.StackTrace, "CheckForAlert", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                sFields = null;
                sData = null;
                oDsResult = null;
            }
        }

        /// <summary>
        /// Reads ROOT_PATH and ORDER_ID from CONFIG_WRENCH_DRIVE for the order of document iDocId,
        /// found by a subquery on DOC_INFO. The GetData result is ignored, so 1 is returned even
        /// when the query fails or finds nothing. -1 comes only from an exception.
        /// </summary>
        public int ReadWrenchDriveDetails(int iDocId, ref DataSet oDsWDrive, ref string sErr)
        {
            string[] strsqlTrn = new string[1];
            try
            {
                // iDocId is an int, so it goes into the subquery text directly.
                strsqlTrn[0] = "*,SELECT ROOT_PATH,ORDER_ID FROM CONFIG_WRENCH_DRIVE  WHERE ORDER_ID=(SELECT ORDER_ID FROM DOC_INFO WHERE IDOC_ID=" + iDocId + ")";
                oTools.GetData(oTools.Native, strsqlTrn, ref oDsWDrive, ref sErr);
                return 1;

            }
            catch (Exception ex)
            {

                sErr = ex.Message;
                return -1;
            }
            finally
            {
                strsqlTrn = null;
            }
        }
        #endregion
    }
}
