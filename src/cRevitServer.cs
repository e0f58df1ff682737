/*
 * Connects a desktop CAD add-in to a document-vault server. It logs users in and out, maps .rvt
 * files to vault records and checks per-document rights. It also records which local copy of a
 * central file each machine holds, and turns synchronised files into new document versions. Most
 * public entry points first call InitialiseTools, which reuses or rebuilds the oTools/oCnnetion
 * pair, then check the login before querying through oTools.GetData and oTools.ExecuteSQL.
 * GetRevitFileInfo is the common lookup feeding IsCheckoutPermissionExists, CheckUserAccess and
 * UpdateRevitRecentFileInfo on the open, collaborate, save and sync paths. The version path runs
 * CreateAsyncVersion, CreateVersionAsync, CopyFile, CreateVersion, CreateRevitDocumenVersion and
 * CreateSynchAlert, while UploadFile sends a temporary copy to the server in chunks through
 * UploadFile_InChunks.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Shared;
using WBizLogics;
using Utilities;
using Nucleus_GateWay.Nucleus_FileManager;
using WSecurity;
using FileManager;

using WMsg;
#endregion


namespace GarraVo
{
    /// <summary>
    /// Public methods report results in three ways: a CEnumerator.ReturnCode; an int where 1 means
    /// success and -1 failure, with 0 in one initialisation path; and error text passed back
    /// through a ref string. Many also show a MessageBox themselves, so a caller cannot assume a
    /// failure was silent.
    /// </summary>
    public class cRevitServer
    {
        #region Private Data members

        /// <summary>
        /// The Tools instance behind every query, the login name and the server id. It is handed to
        /// forms and helpers by ref, and InitialiseTools replaces it when it has to build a new
        /// connection.
        /// </summary>
        private Tools oTools = null;
        /// <summary>
        /// cAutoCAD helper used for file attribute changes. Several methods assign a fresh instance
        /// and set the field back to null in finally, so it does not carry over from those calls.
        /// Others re-create it when they find it null.
        /// </summary>
        private cAutoCAD oAcad = null;
        /// <summary>
        /// Connection wrapper paired with oTools. Its IsLogIn check gates most public methods, and
        /// its InilializationSuccess flag decides whether InitialiseTools rebuilds the pair.
        /// </summary>
        private cWrenchConnection oCnnetion = null;
        /// <summary>
        /// Directory part of the executing assembly's CodeBase, which is a URI-style string rather
        /// than a plain file path.
        /// </summary>
        string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
        /// <summary>
        /// Login refuses to go on, and shows a missing-configuration message, whenever this holds
        /// any text.
        /// </summary>
        public string sErrorConfig = string.Empty;
        /// <summary>
        /// Set to the user's name by a successful Login and cleared by a successful Logout.
        /// </summary>
        public string sLoginName = string.Empty;
        /// <summary>
        /// Web service proxy reused by UploadFile and UploadFile_InChunks. Both rewrite its Url
        /// before use, so it points at whatever server the last call chose.
        /// </summary>
        private Nucleus_GateWay.Nucleus_FileManager.FileManager oNucleusFileManager = new Nucleus_GateWay.Nucleus_FileManager.FileManager();
        /// <summary>
        /// Session token passed by ref to the file service calls. CopyFile, UploadFile and
        /// UploadFile_InChunks reload it from oTools.sToken at their start, and a call that hands
        /// it back empty triggers a relogin attempt.
        /// </summary>
        string sToken = string.Empty;
        #endregion

        /// <summary>
        /// Static caption for message boxes raised in catch blocks, where oTools may not be
        /// available.
        /// </summary>
        public static string ApplicationName = "Wrench Enterprise";

        #region Public Properties

        /// <summary>
        /// Gets/Sets tools class object 
        /// </summary>
        public object ToolsObject
        {
            get { return oTools; }
            // The setter casts, so assigning anything but a Tools instance or null throws
            // InvalidCastException. The getter simply returns the oTools field.
            set { oTools = (Tools)value; }
        }

        /// <summary>
        /// Gets/Sets Wrench Connection object
        /// </summary>
        public object ConnectionObject
        {
            get { return oCnnetion; }
            // Same cast rule as ToolsObject, and the getter returns the oCnnetion field.
            // InitialiseTools rebuilds the pair when this is null or its InilializationSuccess
            // flag is false.
            set { oCnnetion = (cWrenchConnection)value; }
        }

        /// <summary>
        /// Copied into the new connection's sConfigPath whenever InitialiseTools creates a
        /// connection, so it has to be set before the first call that initialises.
        /// </summary>
        public string CLientDllPath { get; set; }

        public string sLoginId
        {
            // Reads through to oTools, giving null before any Tools object exists.
            get { if (oTools != null)return oTools.sLogin_ID; return null; }
            set
            {
                // Writes straight into oTools, so a Tools object has to exist first.
                oTools.sLogin_ID = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Implements Login operation.
        /// </summary>
        /// <param name="rsLoginName">Login name of the user</param>
        /// <returns>Returns <see cref="CEnumerator.ReturnCode" /> Success or Failure</returns>
        public CEnumerator.ReturnCode Login(ref string rsLoginName)
        {
            // Starts as Failure; only the final check on oTools.LoginName switches it to Success.
            CEnumerator.ReturnCode lenReturnCode = CEnumerator.ReturnCode.Failure;
            string[] sSQL = null;
            string sWinLoginName = string.Empty, sDomainName = string.Empty, sPwd = string.Empty, sErr = string.Empty;

            DataSet oDs = new DataSet();
            string sError = string.Empty;
            int iAuthenticationType = 0;
            int iRet = 0;

            try
            {
                // Initialisation runs only when no Tools object exists yet, unlike the other entry
                // points, which call InitialiseTools every time.
                if (oTools == null)
                {
                    if (!InitialiseTools(ref sError))
                    {
                        MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return lenReturnCode;
                    }
                }


                // A non-empty sErrorConfig stops the login before any database query.
                if (sErrorConfig != string.Empty)
                {
                    MessageBox.Show("Configuration File is Missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    lenReturnCode = CEnumerator.ReturnCode.Failure;
                    return lenReturnCode;
                }

                sSQL = new string[1];
                // Reads the authentication mode that picks which branch below runs.
                sSQL[0] = "*,SELECT AUTHENTICATION_TYPE FROM SYS_CONFIG";

                // A failed query is reported but does not stop the login. oDs stays empty and
                // iAuthenticationType keeps its default of 0, so the interactive login form is
                // shown.
                if (!(oTools.GetData(oTools.Native, sSQL, ref oDs, ref sError) == 1))
                {
                    MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {

                    if (oDs.Tables[0].Rows[0]["AUTHENTICATION_TYPE"] != DBNull.Value)
                    {
                        // TryParse writes 0 for text that is not a number, which also leads to the
                        // form-based branch. A null column leaves the default 0.
                        int.TryParse(oDs.Tables[0].Rows[0]["AUTHENTICATION_TYPE"].ToString(), out iAuthenticationType);

                    }
                }

                // Mode 0 shows the login form modally. The form does its own validation and writes
                // the result into the shared oTools.
                if (iAuthenticationType == 0)
                {
                    oTools.AuthenticationType = 0;
                    frmLogin oForm = new frmLogin(ref oTools);
                    oForm.IsCalledFromPlugIn = 1;
                    oForm.ShowDialog();
                }
                else if (iAuthenticationType == 1)
                {

                    // Mode 1 asks oTools.ValidateAuthentication for the current Windows
                    // credentials, and its result picks the outcome. -1 stops with a warning, 0
                    // falls back to the login form, and 1 logs in directly with the returned name,
                    // domain and password without showing the form.
                    oTools.LDAPAuthentication = false;

                    iRet = oTools.ValidateAuthentication(ref sWinLoginName, ref sPwd, ref sDomainName, ref sError);

                    if (iRet == -1)
                    {
                        MessageBox.Show("Windows authentication failed,please contact your Administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return lenReturnCode;
                    }

                    frmLogin oForm = new frmLogin(ref oTools);

                    if (iRet == 0)
                    {
                        oTools.AuthenticationType = 1;
                        oForm.IsCalledFromPlugIn = 1;
                        oForm.ShowDialog();
                    }
                    else if (iRet == 1)
                    {
                        oTools.AuthenticationType = 1;
                        oForm.AutoLogin = 1;
                        // AutoLogin is set before Login so that the form performs the login
                        // without being displayed.
                        oForm.Login(sWinLoginName, sDomainName, sPwd, ref sError);
                    }

                }
                else if (iAuthenticationType == 2)// LDAP authentication
                {

                    // Mode 2 uses the same credential probe as mode 1 but never stops on -1. Both
                    // -1 and 0 show the login form, and only 1 logs in automatically.
                    oTools.LDAPAuthentication = false;

                    iRet = oTools.ValidateAuthentication(ref sWinLoginName, ref sPwd, ref sDomainName, ref sError);

                    frmLogin oForm = new frmLogin(ref oTools);

                    if (iRet == -1 || iRet == 0)
                    {
                        oTools.AuthenticationType = 2;
                        oForm.IsCalledFromPlugIn = 1;
                        oForm.ShowDialog();
                    }

                    if (iRet == 1)
                    {
                        oForm.AutoLogin = 1;
                        oTools.AuthenticationType = 2;
                        oForm.Login(sWinLoginName, sDomainName, sPwd, ref sError);
                    }

                }

                // Whichever branch ran, success is judged only by oTools.LoginName being non-empty
                // afterwards. A stored AUTHENTICATION_TYPE other than 0, 1 or 2 runs no branch and
                // reaches this check directly.
                if (oTools.LoginName.ToString() == string.Empty)
                {
                    return lenReturnCode;
                }

                // The login name goes back to the caller, the login id is written again through
                // the sLoginId property, and the name is kept in sLoginName.
                rsLoginName = oTools.LoginName.ToString();
                sLoginId = oTools.sLogin_ID;
                this.sLoginName = rsLoginName;
                lenReturnCode = CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error during login. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return lenReturnCode;
        }

        /// <summary>
        /// Logout Operation for the current user
        /// </summary>
        public int Logout(ref List<string> rlError)
        {
            string sErr = string.Empty;
            // Returns 1 only when oTools.LogOut reports 1. Every other outcome, including an
            // exception, returns -1.
            int iRetVal = -1;
            try
            {
                if (oTools == null)
                {
                    if (!InitialiseTools(ref sErr))
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return iRetVal;
                    }
                }

                // On success both oTools.LoginName and sLoginName are cleared, so the next Login
                // starts from an empty name. Any other LogOut result is reported to the user as
                // not being logged in.
                if (oTools.LogOut(ref sErr) == 1)
                {
                    iRetVal = 1;
                    oTools.LoginName = string.Empty;
                    sLoginName = string.Empty;
                    MessageBox.Show("You have been successfully logged out", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                    MessageBox.Show("You haven't logged in yet", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);


                return iRetVal;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Logout operation failed :" + ex.Message);
                return iRetVal;
            }
        }

        /// <summary>
        /// Gets the path and meta data for a file. This call when Save As/ Save/ Document synchrinzation with central happens
        /// </summary>
        /// <param name="RDoc_Type">This is 0 if the file to be saved is not central.Otherwise it is 1</param>
        public CEnumerator.ReturnCode GetSaveAsPathAndMetaData(ref int iFileId, ref string filePath, ref DataSet oDsFileInfo, ref bool bWrenchDoc, bool bCentralFile, ref string sErr, int RDoc_Type, string RevitLocalPath)
        {
            CEnumerator.ReturnCode lenReturnValue = CEnumerator.ReturnCode.Failure;
            frmAddCentralFile oFrmAddToCentralFile = null;
            string sLoginName = string.Empty;
            string sSharedPath = string.Empty;
            string sRevitDriveLetter = string.Empty;
            string sDriveLetter = string.Empty;

            try
            {

                // Unlike Login, this calls InitialiseTools every time. That keeps the current
                // Tools and connection unless the connection is missing or flagged as failed.
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                // Returns Failure without a message when no user is logged in; sErr carries
                // whatever IsLogIn wrote.
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    return CEnumerator.ReturnCode.Failure;
                }

                // Any result other than 1 from ReadSharedDriveDetail becomes an exception, whose
                // message reaches sErr through the catch below.
                if (ReadSharedDriveDetail(ref sSharedPath, ref sDriveLetter, ref sErr, ref sRevitDriveLetter) != 1)
                    throw new ApplicationException(sErr);



                // Turns a bare letter into a drive root: a stored value of Z becomes Z:\ while Z:\
                // is kept as it is.
                if (!(sDriveLetter.Contains(":\\")))
                    sDriveLetter += ":\\";

                // The dialog receives the shared oTools by ref, the connection and the local path,
                // and performs the actual path choice. RevitDocumentType tells it whether the
                // target document is central.
                oFrmAddToCentralFile = new frmAddCentralFile(bCentralFile, sDriveLetter, ref oTools, RevitLocalPath, (object)oCnnetion);
                oFrmAddToCentralFile.RevitDocumentType = RDoc_Type;
                oFrmAddToCentralFile.ShowDialog();
                // Whatever the dialog leaves in its fields is handed back once it closes. Success
                // is reported from here on, however the dialog was closed.
                iFileId = oFrmAddToCentralFile.iFileId;
                filePath = oFrmAddToCentralFile.filePath;
                oDsFileInfo = oFrmAddToCentralFile.oDsDocMetaData;
                bWrenchDoc = oFrmAddToCentralFile.bWrenchDoc;
                lenReturnValue = CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                lenReturnValue = CEnumerator.ReturnCode.Failure;
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "GetSaveAsPathAndMetaData", "CDocLibrary", "WA_DocLib");
            }
            finally
            {
                // The dialog is disposed in every outcome, after its values have been copied out.
                if (oFrmAddToCentralFile != null)
                    oFrmAddToCentralFile.Dispose();
            }

            return lenReturnValue;
        }

        /// <summary>
        /// Gets the shared drive details from the database
        /// </summary>
        /// <param name="sharedPath">Nucleus server vault is shared and mapped in client machine as drive .
        /// This contains the path of shared.</param>
        /// <param name="driveLetter">Drive letter from which wrench documents are accessed</param>
        /// <param name="sErr">Error message</param>
        /// <returns> Assigns sharedPath and driveLetter details</returns>
        public int ReadSharedDriveDetail(ref string sharedPath, ref string driveLetter, ref string sErr, ref string RevitDriveLetter)
        {
            // Returns 1 when the query ran, even if it found no row. Returns 0 when initialisation
            // fails, and -1 when the query fails or throws.
            int iRet = -1;
            string[] sSQL = new string[1];
            DataSet oDsRevitPath = null;
            string sError = string.Empty;

            try
            {
                if (!InitialiseTools(ref sError))
                {
                    MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }
                // The drive letter and shared path come from the server row that SYS_CONFIG names
                // as the native server.
                sSQL[0] = "*, SELECT WRENCH_DRIVE_LETTER, WRENCH_DRIVE_SHARED_PATH  FROM SERVER_MST SM INNER JOIN SYS_CONFIG SC ON SC.NATIVE_SERVER_ID = SM.SERVER_ID";
                if (!(oTools.GetData(oTools.Native, sSQL, ref oDsRevitPath, ref sErr) == 1))
                    throw new ApplicationException(sErr);
                // With no matching row, both ref outputs keep the values the caller passed in.
                if (oDsRevitPath != null && oDsRevitPath.Tables.Count > 0 && oDsRevitPath.Tables[0].Rows.Count > 0)
                {
                    sharedPath = oDsRevitPath.Tables[0].Rows[0]["WRENCH_DRIVE_SHARED_PATH"].ToString();
                    driveLetter = oDsRevitPath.Tables[0].Rows[0]["WRENCH_DRIVE_LETTER"].ToString();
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
        /// Validates whether all external linked revit documents are present under wrench
        /// </summary>
        /// <param name="linkedDocuments">External linked revit documents are passed as list</param>
        /// <param name="sErr">Error message</param>
        /// <returns>Returns "CEnumerator.ReturnCode.Success" if all external linked revit documents are present in wrench,otherwase returns "Failure"</returns>
        public CEnumerator.ReturnCode ValidateExternalLinksRevitDocument(List<string> linkedDocuments, ref string sErr)
        {
            CEnumerator.ReturnCode lenReturnVal = CEnumerator.ReturnCode.Failure;

            string sPathList = string.Empty;
            string[] sSQL = new string[1];
            DataSet oDsObject = new DataSet();
            int rowCount = 0;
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

                // An empty list skips the query and goes on to the Success below.
                if (linkedDocuments.Count > 0)
                {
                    // Each path goes through oTools.CompileSQL and the results are joined with
                    // commas. Every comma is then turned into quote, comma, N, quote, so paths a
                    // and b become a',N'b and the format below yields IN (N'a',N'b').
                    sPathList = string.Join(",", linkedDocuments.Select(sDocument => oTools.CompileSQL(sDocument)));
                    sPathList = sPathList.Replace(",", "',N'");

                    sSQL[0] = string.Format("*,SELECT VAULT_PATH FROM FILE_INDEX WHERE VAULT_PATH IN (N'{0}')", sPathList);
                    // A failed query leaves the dataset empty, rowCount stays 0, and the count
                    // comparison then reports the links as missing.
                    int iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsObject, ref sErr);

                    if (oDsObject != null && oDsObject.Tables.Count > 0 && oDsObject.Tables[0].Rows.Count > 0)
                    {
                        rowCount = oDsObject.Tables[0].Rows.Count;
                    }

                    // Validation is by count: the number of FILE_INDEX rows found must equal the
                    // number of paths passed. Otherwise the links form lists the documents and the
                    // method returns Failure.
                    if (!rowCount.Equals(linkedDocuments.Count))
                    {
                        frmRevitExternalLinks oFormObject = new frmRevitExternalLinks(linkedDocuments, ref oTools);
                        oFormObject.ShowDialog();
                        sErr = "External linked documents are not added to wrench vault";
                        return CEnumerator.ReturnCode.Failure;
                    }
                    else
                    {
                        return CEnumerator.ReturnCode.Success;
                    }
                }

                lenReturnVal = CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "ValidateExternalLinksRevitDocument", "CDocLibrary", "WA_DocLib");
                lenReturnVal = CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                oDsObject = null;
                sSQL = null;
            }
            return lenReturnVal;
        }

        /// <summary>
        /// Initilialise tools class
        /// </summary>
        private bool InitialiseTools(ref string sError)
        {
            // Returns true when the current Tools/connection pair is kept or a fresh connection
            // succeeds. Otherwise returns false, with sError set by the connection attempt or by
            // an exception.
            bool bRetVal = false;
            try
            {
                // ToolsObject and ConnectionObject read back the oTools and oCnnetion fields, so
                // these assignments keep the current pair and mark it usable.
                if (ToolsObject != null)
                {
                    oTools = (Tools)ToolsObject;
                    oCnnetion = (cWrenchConnection)ConnectionObject;
                    bRetVal = true;
                }

                // The pair is replaced by new instances when either field is null or the
                // connection reports InilializationSuccess false, overriding the true set above. A
                // Tools assigned without a connection is therefore discarded.
                if ((ToolsObject == null || ConnectionObject == null) || (ConnectionObject != null && ((cWrenchConnection)ConnectionObject).InilializationSuccess == false))
                {
                    bRetVal = false;
                    oTools = new Tools();
                    oCnnetion = new cWrenchConnection(ref oTools);
                    // The configuration path for the new connection comes from CLientDllPath, so
                    // it must already be set here.
                    oCnnetion.sConfigPath = CLientDllPath;
                    // Only a positive ConnectToWrenchSrv result makes the method return true. On
                    // failure the fields already hold the new, unconnected objects, so the next
                    // call sees those and repeats this rebuild if their flag is still false.
                    if (oCnnetion.ConnectToWrenchSrv(ref sError, ref oTools) > 0)
                    {
                        ToolsObject = oTools;
                        ConnectionObject = oCnnetion;
                        bRetVal = true;
                        // Error logging is switched on and the access gateway initialised before
                        // the tree query, which runs through the same oTools.
                        oTools.IsLoggERROR = true;
                        CAccessGateway.Initialise(CEnum.AppLocation.WAInterface, ref oTools);
                        WriteLog("InitializeTools - Finished WBizLogics.CAccessGateway.Initialise", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        WriteLog("InitializeTools - Finished ReadAndPopulateControlData", "InitialiseTools", "CDocLibrary", "WA_DocLib");

                        DataSet oDs = new DataSet();
                        GetTreeListData(ref oDs);
                        WriteLog("InitializeTools - Finished GetTreeListData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        // Whatever GetTreeListData filled, even after a failed query, is stored in
                        // the static Tools.oDsGenealogy, where every Tools user in the process can
                        // see it.
                        Tools.oDsGenealogy = oDs;
                        WriteLog("InitializeTools - Finished assigning  Shared.Tools.oDsGenealogy", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                    }
                }
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            return bRetVal;
        }

        /// <summary>
        /// Gets all Wrench projects
        /// </summary>
        private CEnumerator.ReturnCode GetTreeListData(ref DataSet oDs)
        {
            // Returns Success only when GetData returns 1. The ref dataset is replaced with a new
            // DataSet before the query in every case that reaches the try.
            CEnumerator.ReturnCode lenReturnValue = CEnumerator.ReturnCode.Failure;
            StringBuilder oSB = null;
            try
            {
                oDs = new DataSet();
                string[] asSSQL = new string[1];
                string sErr = string.Empty;
                int iRetVal = -1;
                oSB = new StringBuilder();

                oSB.Append("*, SELECT 0 AS CORR_SOURCE,GENEALOGY.GENO_KEY, GENEALOGY.PARENT_GENO_KEY, GENEALOGY.OBJECT, GENEALOGY.LEVEL_NUMBER,GENEALOGY.OBJECT_CATEGORY,0 as IS_P_FOLDER_ITEM,");
                oSB.Append("GENEALOGY.LEVEL_CODE, GENEALOGY.LEVEL_DESCRIPTION, LEVEL_MASTER.LARGE_ICON_FILE_ID AS LARGE_ICON, LEVEL_MASTER.SMALL_ICON_FILE_ID AS SMALL_ICON,GENEALOGY_STRING,LVL_CODE_DISP_STRING,GEN_STR_DISP_STYLE_DESCR ");
                // IMAGE_INDEX is derived per row. LEVEL_NUMBER -2 gives 0, -1 gives OBJECT + 1 (so
                // OBJECT 3 at level -1 gives 4), and any other level gives 11.
                oSB.Append(",CASE WHEN GENEALOGY.LEVEL_NUMBER = -2 THEN  0 WHEN  GENEALOGY.LEVEL_NUMBER = -1 THEN  GENEALOGY.OBJECT + 1 ELSE  11 END AS IMAGE_INDEX ");
                // The left join keeps genealogy rows that have no LEVEL_MASTER entry; their icon
                // columns then come back null.
                oSB.Append("FROM GENEALOGY LEFT OUTER JOIN LEVEL_MASTER ON GENEALOGY.OBJECT = LEVEL_MASTER.OBJECT AND GENEALOGY.LEVEL_NUMBER = LEVEL_MASTER.LEVEL_NUMBER ");
                // Rows flagged as hidden in the tree, and four listed OBJECT values, are left out.
                oSB.Append("WHERE GENEALOGY.IS_HIDDEN_IN_TREE=0 AND GENEALOGY.OBJECT<>2 AND GENEALOGY.OBJECT<>8 AND GENEALOGY.OBJECT<>17 AND GENEALOGY.OBJECT<>26 ");
                asSSQL[0] = oSB.ToString();
                iRetVal = oTools.GetData(oTools.Native, asSSQL, ref oDs, ref sErr);

                if (iRetVal == 1) return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user rather than returned as text, and the method
                // answers Failure.
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                oSB = null;
            }
            return lenReturnValue;
        }

        /// <summary>
        /// Gets file details from the file path. This is used to collaborate from wrench from Revit document given for collaborate
        /// </summary>
        /// <param name="filepath">Revit follder path</param>
        public CEnumerator.ReturnCode GetRevitFileInforForRSN(String filepath, ref string Error)
        {
            try
            {
                if (!InitialiseTools(ref Error))
                {
                    MessageBox.Show(Error, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                String[] sSQL = new string[1];
                DataSet oDs = new DataSet();
                // Only the file name part is matched. Two paths ending in the same name, such as
                // one\a.rvt and two\a.rvt, therefore hit the same REVIT_SERVER_FILES row.
                sSQL[0] = "*,SELECT FILE_ID FROM REVIT_SERVER_FILES WHERE REVIT_SERVER_PATH=N'" + oTools.CompileSQL(Path.GetFileName(filepath)) + "'";
                int retVal = oTools.GetData(oTools.Native, sSQL, ref oDs, ref Error);

                // Success means a row exists. A failed query and an empty result both give Empty,
                // so only an initialisation failure or an exception gives Failure.
                if (retVal == 1 &&
                    oDs != null && oDs.Tables != null && oDs.Tables.Count > 0 &&
                    oDs.Tables[0] != null && oDs.Tables[0].Rows.Count > 0)
                {
                    // File already added 
                    return CEnumerator.ReturnCode.Success;
                }
                else
                    return CEnumerator.ReturnCode.Empty;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
            finally { }
        }

        /// <summary>
        /// Gets file information.This is used when open,Save operation happen from Wrench
        /// </summary>
        public CEnumerator.ReturnCode GetRevitFileInfo(string filePath, ref int isCentralFile, ref string localFilePath, ref int iDocId, ref int fileID, ref string sCreatedBy, ref int iOrderId, ref string sErr)
        {
            // Resolves a path to its vault file id, document id, central flag, creator and order
            // id, then to the newest local copy recorded on this machine. Two query slots let a
            // second query supply the row when the first finds none.
            sErr = string.Empty;
            int ret = -1;
            string[] sSQL = new string[2];
            string hostName = string.Empty;

            DataSet oDsFileId = new DataSet();
            DataSet oDsLocalFilePath = new DataSet();
            DataSet oDsGetRSNPath = new DataSet();
            FileManager.FileManager fileManager = null;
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

                // The cAutoCAD helper is created only when the shared field is null. The
                // FileManager is needed for the drive-letter replacement below.
                if (oAcad == null) oAcad = new cAutoCAD(ref oTools);
                fileManager = new FileManager.FileManager(ref oTools);
                WriteLog("before if");
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    string[] sSQLs = new string[1];
                    int retVal = -1;
                    string sFileName = string.Empty;

                    // A path ending in a separator has no file name, so the whole path is then
                    // used as the lookup key.
                    sFileName = Path.GetFileName(filePath);
                    try
                    {
                        if (String.IsNullOrWhiteSpace(sFileName))
                            sFileName = filePath;
                    }
                    catch (Exception)
                    {
                        sFileName = filePath;
                    }

                    // The first lookup treats the name as a server-hosted entry in
                    // REVIT_SERVER_FILES.
                    sSQLs[0] = "*,SELECT FILE_ID FROM REVIT_SERVER_FILES WHERE REVIT_SERVER_PATH=N'" + oTools.CompileSQL(sFileName) + "'";
                    retVal = oTools.GetData(oTools.Native, sSQLs, ref oDsGetRSNPath, ref sErr);

                    if (retVal == 1 &&
                        oDsGetRSNPath != null && oDsGetRSNPath.Tables != null && oDsGetRSNPath.Tables.Count > 0 &&
                        oDsGetRSNPath.Tables[0] != null && oDsGetRSNPath.Tables[0].Rows.Count > 0)
                    {
                        // File already added 
                        int fileId = -1;
                        int.TryParse(oDsGetRSNPath.Tables[0].Rows[0]["FILE_ID"].ToString(), out fileId);
                        // Both slots run the same FILE_ID query, so tables 0 and 1 hold the same
                        // rows. A FILE_ID of 0 or less, or one that cannot be parsed, runs no
                        // query and ends in the not-found exception below.
                        if (fileId > 0)
                        {
                            sSQL[0] = string.Format("*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN\r\n                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE FI.FILE_ID ={0}", fileId);
                            WriteLog(sSQL[0]);

                            sSQL[1] = string.Format("*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN\r\n                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE  FI.FILE_ID ={0}", fileId);
                            WriteLog(sSQL[1]);
                            ret = oTools.GetData(oTools.Native, sSQL, ref oDsFileId, ref sErr);
                        }
                    }
                    else
                    {
                        WriteLog("Enterd into IsInlineFilePathIsInSharedDrvie(ref filePath, ref sErr).Equals(true)");
                        // Otherwise the path is treated as a vault path and the mapped drive
                        // letter is swapped for the shared path. Because filePath is changed in
                        // place, the later REVIT_LATEST_FILES lookup also uses the swapped form.
                        fileManager.replaceDriveLetterWithSharedPath(ref filePath, ref sErr);
                        WriteLog("filePath = " + filePath);

                        // Slot 0 matches FILE_INDEX.VAULT_PATH directly. Slot 1 matches a
                        // FILE_REPLICA copy held on this client's server, which can supply the row
                        // when the index path differs.
                        sSQL[0] = string.Format("*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN\r\n                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE VAULT_PATH = N'{0}'", oTools.CompileSQL(filePath.Trim()));
                        WriteLog(sSQL[0]);

                        sSQL[1] = string.Format("*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,FR.VAULT_PATH,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN\r\n                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID INNER JOIN FILE_REPLICA FR ON FR.FILE_ID=DI.FILE_ID WHERE  FR.VAULT_PATH = \r\n                                        '{0}' AND FR.SERVER_ID={1}", oTools.CompileSQL(filePath.Trim()), oTools.ServerID);
                        WriteLog(sSQL[1]);
                        ret = oTools.GetData(oTools.Native, sSQL, ref oDsFileId, ref sErr);
                    }


                }
                else //local revit file deleted case
                {
                    // A blank path is looked up as a local copy in REVIT_LATEST_FILES, and
                    // localFilePath is set to that same blank value. A query failure throws here,
                    // unlike the other branches.
                    localFilePath = filePath;
                    sSQL[0] = "*, SELECT FILE_ID FROM REVIT_LATEST_FILES WHERE LOCAL_FILE_PATH = N'" + filePath + "'";
                    WriteLog(sSQL[0]);
                    if (!(oTools.GetData(oTools.Native, sSQL, ref oDsFileId, ref sErr) == 1)) throw new ApplicationException(sErr);
                    // fileID keeps the caller's value when no row matches, and that value then
                    // drives both follow-up queries.
                    if (oDsFileId != null && oDsFileId.Tables.Count > 0 && oDsFileId.Tables[0].Rows.Count > 0) fileID = int.Parse(oDsFileId.Tables[0].Rows[0]["FILE_ID"].ToString());
                    WriteLog(fileID.ToString());
                    sSQL[0] = string.Format("*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN\r\n                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE FI.FILE_ID = " + fileID.ToString());
                    sSQL[1] = string.Format("*,SELECT FI.FILE_ID,IS_REVIT_CENTRALFILE,DI.IDOC_ID,DI.CREATED_BY,DI.ORDER_ID,FR.VAULT_PATH,DI.GENO_KEY FROM FILE_INDEX FI LEFT JOIN\r\n                                        DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID INNER JOIN FILE_REPLICA FR ON FR.FILE_ID=DI.FILE_ID WHERE  FI.FILE_ID = \r\n                                        {0} AND FR.SERVER_ID={1}", fileID, oTools.ServerID);
                    WriteLog(sSQL[0]);
                    WriteLog(sSQL[1]);
                    ret = oTools.GetData(oTools.Native, sSQL, ref oDsFileId, ref sErr);
                }

                // The first table with a row wins, so table 1 is used only when table 0 is empty.
                // If neither has a row, the method fails with a message naming the path.
                if (oDsFileId != null && oDsFileId.Tables.Count > 0 && oDsFileId.Tables[0].Rows.Count > 0)
                {
                    // TryParse writes 0 when a column is null, as happens when the left-joined
                    // DOC_INFO row is missing. iDocId, iOrderId and isCentralFile then become 0
                    // rather than keeping the caller's values.
                    int.TryParse(oDsFileId.Tables[0].Rows[0]["FILE_ID"].ToString(), out fileID);
                    int.TryParse(oDsFileId.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    int.TryParse(oDsFileId.Tables[0].Rows[0]["IS_REVIT_CENTRALFILE"].ToString(), out isCentralFile);
                    sCreatedBy = oDsFileId.Tables[0].Rows[0]["CREATED_BY"].ToString();
                    int.TryParse(oDsFileId.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iOrderId);
                }
                else if (oDsFileId != null && oDsFileId.Tables.Count > 1 && oDsFileId.Tables[1].Rows.Count > 0)
                {
                    int.TryParse(oDsFileId.Tables[1].Rows[0]["FILE_ID"].ToString(), out fileID);
                    int.TryParse(oDsFileId.Tables[1].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    int.TryParse(oDsFileId.Tables[1].Rows[0]["IS_REVIT_CENTRALFILE"].ToString(), out isCentralFile);
                    sCreatedBy = oDsFileId.Tables[1].Rows[0]["CREATED_BY"].ToString();
                    int.TryParse(oDsFileId.Tables[1].Rows[0]["ORDER_ID"].ToString(), out iOrderId);
                }
                else
                {
                    throw new Exception("Wrench cannot find any information regarding the file : " + filePath);
                }
                hostName = System.Environment.MachineName;

                sSQL[0] = null;
                oDsLocalFilePath = new DataSet();
                // Picks the most recent SAVED_ON row for this central path on this machine. With
                // no row, localFilePath keeps the value it came in with, which
                // OpenCheckoutFromRevit seeds from its own caller.
                sSQL[0] = string.Format("*,SELECT TOP 1 LOCAL_FILE_PATH FROM REVIT_LATEST_FILES WHERE CENTRAL_FILE_PATH = N'{0}' AND MACHINE_NAME = N'{1}' ORDER BY SAVED_ON DESC"
                    , oTools.CompileSQL(filePath.Trim()), oTools.CompileSQL(hostName));
                ret = oTools.GetData(oTools.Native, sSQL, ref oDsLocalFilePath, ref sErr);
                if (oDsLocalFilePath != null && oDsLocalFilePath.Tables.Count > 0 && oDsLocalFilePath.Tables[0].Rows.Count > 0)
                {
                    localFilePath = oDsLocalFilePath.Tables[0].Rows[0]["LOCAL_FILE_PATH"].ToString();
                }

                // Success is returned even when the local-copy lookup fails or finds nothing.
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
                oDsFileId = null;
                sSQL = null;
            }


        }

        /// <summary>
        /// Checks whether project security and genealogy security are set. 
        /// </summary>
        public int CheckProjectAndGenealogySecurity(ref bool bIsAllowed, int iOrderId, int iGenoKey, int iDocId, ref string sErr)
        {
            // Returns -1 at the first failed check, or the GetData result when every check passes.
            // bIsAllowed holds the answer of the last check that ran.
            int ret = -1;
            string[] sSQL = new string[2];

            DataSet oDsCheckOut = new DataSet();
            CSecurity oSecurity = null;



            try
            {
                // The user must be an ORDER_RESOURCES member of the given order with project
                // security switched on. No such row means no permission.
                sSQL[0] = string.Format("*,SELECT UM.LOGIN_NAME,UM.ENABLE_PROJ_SECURITY FROM USER_MSTR UM INNER JOIN \r\n                                        ORDER_RESOURCES ORS ON UM.LOGIN_NAME = ORS.LOGIN_NAME WHERE UM.ENABLE_PROJ_SECURITY = 1 \r\n                                        AND ORS.ORDER_ID = {0} AND ORS.LOGIN_NAME = N'{1}'", iOrderId, oTools.CompileSQL(oTools.LoginName));

                // The user's genealogy rights on iGenoKey fill the second table of the same call.
                sSQL[1] = string.Format("*,SELECT CAN_COPY,CAN_EDIT,CAN_VIEW FROM SEC_GENEALOGY_USER WHERE LOGIN_NAME = N'{0}' AND GENO_KEY={1} AND OBJECT_TYPE = 0", oTools.CompileSQL(oTools.LoginName), iGenoKey);

                ret = oTools.GetData(oTools.Native, sSQL, ref oDsCheckOut, ref sErr);
                // Any error text counts as failure, even with a non-negative return.
                if (ret < 0 || !string.IsNullOrWhiteSpace(sErr))
                {
                    return -1;
                }

                if (oDsCheckOut != null && oDsCheckOut.Tables.Count > 0 && oDsCheckOut.Tables[0].Rows.Count > 0)
                {
                    bIsAllowed = true;
                }
                else
                {
                    bIsAllowed = false;
                    sErr = "You dont have permission in this project.";
                    return -1;
                }



                if (oSecurity == null) oSecurity = new CSecurity(ref oTools);

                // Three document rights are tested in order: check-out/revise, then check-in, then
                // view. The first one denied returns -1 with bIsAllowed false and sErr as
                // SM_CheckSecurity left it.
                bIsAllowed = oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.WDOCUMENT, iDocId, oTools.LoginName, CSecurity.SecurityAccess.eCheckOutReviseDoc, ref sErr);
                if (!bIsAllowed)
                {
                    return -1;
                }

                if (oSecurity == null) oSecurity = new CSecurity(ref oTools);

                bIsAllowed = oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.WDOCUMENT, iDocId, oTools.LoginName, CSecurity.SecurityAccess.eCheckInDoc, ref sErr);
                if (!bIsAllowed)
                {
                    return -1;
                }
                if (oSecurity == null) oSecurity = new CSecurity(ref oTools);

                bIsAllowed = oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.WDOCUMENT, iDocId, oTools.LoginName, CSecurity.SecurityAccess.eViewDoc, ref sErr);
                if (!bIsAllowed)
                {
                    return -1;
                }




            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                ret = -1;
            }

            return ret;

        }

        /// <summary>
        /// Open file from wrench renderer
        /// </summary>
        private CEnumerator.ReturnCode OpenRevitFile(int iFileId, string filePath, ref string localFilePath, int isCentralFile, ref string sErr)
        {
            string oLastOpendFilePath = string.Empty;
            string sErrMsg = string.Empty;
            bool bSecurity = false;
            try
            {
                // The test is a case-insensitive substring match, so a path already holding .rvt
                // anywhere is kept. A path without it gains .rvt, for example ...\Tower becomes
                // ...\Tower.rvt.
                if (!filePath.ToUpper().Contains(".RVT")) filePath += ".rvt";
                if (!string.IsNullOrWhiteSpace(filePath) && filePath.Length != 0)
                {
                    // A non-central file (flag 0) is handed to the shell, which opens it with the
                    // application registered for its extension. Any other flag value is treated as
                    // central.
                    if (isCentralFile.Equals(0))
                    {
                        System.Diagnostics.Process.Start(filePath);
                    }
                    else
                    {
                        // A central file needs the check-out/revise right before any local-copy
                        // work. A lookup failure throws its message, and a denial throws either
                        // the security text or a default message.
                        if (!string.IsNullOrWhiteSpace(localFilePath) && System.IO.File.Exists(localFilePath))
                        {
                            if (IsCheckoutPermissionExists(filePath, ref bSecurity, ref sErrMsg) == CEnumerator.ReturnCode.Failure)
                                throw new Exception(sErrMsg);
                            if (bSecurity.Equals(false))
                            {
                                if (!string.IsNullOrWhiteSpace(sErrMsg))
                                    throw new Exception(sErrMsg);
                                else
                                    throw new Exception("You do not have edit permission for the current document.");
                            }
                            // With a recorded local path, CreateLocalCopy only registers it; with
                            // a blank one, it prompts for a place to save a copy.
                            if (CreateLocalCopy(iFileId, filePath, ref localFilePath, ref sErr) == CEnumerator.ReturnCode.Failure)
                                throw new Exception(sErr);

                        }
                        else
                        {
                            if (IsCheckoutPermissionExists(filePath, ref bSecurity, ref sErrMsg) == CEnumerator.ReturnCode.Failure)
                                throw new Exception(sErrMsg);
                            if (bSecurity.Equals(false))
                            {
                                if (!string.IsNullOrWhiteSpace(sErrMsg))
                                    throw new Exception(sErrMsg);
                                else
                                    throw new Exception("You do not have edit permission for the current document.");
                            }
                            if (!string.IsNullOrWhiteSpace(filePath))
                            {
                                if (CreateLocalCopy(iFileId, filePath, ref localFilePath, ref sErr) == CEnumerator.ReturnCode.Failure)
                                    throw new Exception(sErr);
                            }

                            else
                            {
                                if (MessageBox.Show("Do you want to save it locally?", ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    if (CreateLocalCopy(iFileId, filePath, ref localFilePath, ref sErr) == CEnumerator.ReturnCode.Failure)
                                        throw new Exception(sErr);
                                }
                                else
                                {
                                    localFilePath = string.Empty;
                                }
                            }

                        }

                    }
                    return CEnumerator.ReturnCode.Success;
                }

                sErr = "Failed to read file path.";
                return CEnumerator.ReturnCode.Failure;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
        }

        /// <summary>
        /// Creates local copy when open from wrench
        /// </summary>
        private CEnumerator.ReturnCode CreateLocalCopy(int iFileId, string sFilePath, ref string sLocalFilePath, ref string sErr)
        {

            FileStream fs = null;
            CEnumerator.ReturnCode iRetVal = CEnumerator.ReturnCode.Failure;
            string sPath = string.Empty;

            try
            {
                // When both paths are known, no file is copied. The pair is only recorded in
                // REVIT_LATEST_FILES and that result returned.
                if (!string.IsNullOrWhiteSpace(sFilePath) && !string.IsNullOrWhiteSpace(sLocalFilePath))
                {
                    iRetVal = UpdateRevitRecentFileInfo(iFileId, sFilePath, sLocalFilePath);
                    return iRetVal;
                }

                SaveFileDialog saveDialogue = new SaveFileDialog();
                saveDialogue.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                saveDialogue.Filter = "Revit files (*.RVT)|*.rvt|All Files (*.*)|*.*";

                // The proposed name is the central name, the login name and today's date in
                // dd-MM-yyyy form, keeping the extension. Tower.rvt for login user1 becomes
                // Tower_user1_<dd-MM-yyyy>.rvt.
                saveDialogue.FileName = Path.GetFileNameWithoutExtension(sFilePath) + "_" + oTools.LoginName + "_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + Path.GetExtension(sFilePath);
                // Cancelling the dialog takes the else branch and fails with a message.
                if (saveDialogue.ShowDialog() == DialogResult.OK && (!string.IsNullOrWhiteSpace(saveDialogue.FileName)))
                {

                    // An existing file at the chosen place is deleted first, because File.Copy
                    // without the overwrite flag throws when the target exists.
                    if (File.Exists(saveDialogue.FileName))
                        File.Delete(saveDialogue.FileName);
                    File.Copy(sFilePath, saveDialogue.FileName);


                    if (File.Exists(saveDialogue.FileName))
                    {
                        iRetVal = UpdateRevitRecentFileInfo(iFileId, sFilePath, saveDialogue.FileName);

                        try
                        {
                            File.Delete(saveDialogue.FileName);
                        }
                        catch (Exception ex) { }
                    }
                    // The chosen path is passed back to the caller through sLocalFilePath.
                    sLocalFilePath = saveDialogue.FileName;
                }
                else
                {
                    throw new Exception("Failed to create the local copy of the file");
                }

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            return CEnumerator.ReturnCode.Success;

        }

        /// <summary>
        /// Collaborate from Revit document for collaborate function
        /// </summary>
        public int CollaborateFromRevit(string filePath, string userName, ref string rsErr)
        {
            // Returns 1 only when a new local copy was made and opened; every other outcome
            // returns -1. Errors are shown to the user, and rsErr also holds the last error text.
            CEnumerator.ReturnCode lenReturnVal = CEnumerator.ReturnCode.Failure;
            rsErr = string.Empty;
            DataSet oDs = new DataSet();
            int iDocId = -1;
            int iFileId = -1;
            int iRetVal = -1;
            int isCentralFile = 0;
            int iRetStatus = -1;
            int iOrderId = -1;
            string localFilePath = string.Empty;
            string sCreatdeBy = string.Empty;
            bool bSecurity = false;
            int securityValidatedReturnValue = -1;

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

                // A fresh cAutoCAD is created with the current connection, and finally sets the
                // shared field back to null.
                oAcad = new cAutoCAD(ref oTools);
                oAcad.ConnectionObject = ConnectionObject;

                if (string.IsNullOrWhiteSpace(filePath)) throw new Exception("File path is empty");

                // Only paths containing .RVT, in any case, go on; others raise the message asking
                // for an .RVT file.
                if (filePath.ToUpper().Contains(".RVT"))
                {
                    if (oTools == null)
                    {
                        if (!InitialiseTools(ref rsErr))
                        {
                            MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return iRetStatus;
                        }
                    }

                    if (oAcad == null) oAcad = new cAutoCAD(ref oTools);

                    // An unsuccessful lookup ends with the default -1 and no message.
                    lenReturnVal = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId, ref sCreatdeBy, ref iOrderId, ref rsErr);

                    if (lenReturnVal == CEnumerator.ReturnCode.Success)
                    {
                        // Collaboration is allowed only on central files (flag 1) and needs the
                        // check-out/revise right.
                        if (isCentralFile.Equals(1))
                        {

                            if (IsCheckoutPermissionExists(filePath, ref bSecurity, ref rsErr) == CEnumerator.ReturnCode.Failure)
                                throw new Exception(rsErr);
                            if (bSecurity.Equals(false))
                            {
                                if (!string.IsNullOrWhiteSpace(rsErr))
                                    throw new Exception(rsErr);
                                else
                                    throw new Exception("You do not have edit permission for the current document.");
                            }

                            // With a recorded local copy, a new copy is made only when that file
                            // is gone from disk, and UndoCheckout first removes the old record. If
                            // the recorded file still exists, nothing is done and -1 is returned.
                            if (!string.IsNullOrWhiteSpace(localFilePath))
                            {
                                if (!File.Exists(localFilePath))
                                {

                                    string hostName = System.Environment.MachineName;
                                    if (UndoCheckout(userName, iFileId, filePath, hostName, ref rsErr) == CEnumerator.ReturnCode.Failure)
                                    {
                                        throw new Exception(rsErr);
                                    }
                                    iRetStatus = CreateLocalCopyForCollaborateFromRevit(iDocId, iFileId, filePath, userName);
                                }
                            }
                            else
                            {
                                // No local copy is recorded yet, so the method goes straight to
                                // the save-and-open step.
                                iRetStatus = CreateLocalCopyForCollaborateFromRevit(iDocId, iFileId, filePath, userName);
                            }

                        }
                        else
                        {
                            throw new Exception("The selected file is not a central file");

                        }
                    }
                    else
                    {
                        iRetVal = -1;
                    }
                }
                else
                {
                    iRetVal = -1;
                    throw new Exception("Please select a .RVT file to collaborate");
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

            return iRetStatus;
        }

        /// <summary>
        /// Create's local copy when collaborate from Revit
        /// </summary>
        public int CreateLocalCopyForCollaborateFromRevit(int iDocId, int iFileId, string sFilePath, string userName)
        {
            string sErr = string.Empty;
            string sPath = string.Empty;
            string backupFolder = string.Empty;
            string sFileName = string.Empty;
            // Replaces the shared oAcad with a new instance and clears it in finally, so the
            // caller's instance is gone afterwards.
            oAcad = new cAutoCAD(ref oTools);
            int iRetVal = 0;
            try
            {

                oAcad.ConnectionObject = ConnectionObject;
                SaveFileDialog saveDialogue = new SaveFileDialog();
                saveDialogue.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                saveDialogue.Filter = "Revit files (*.RVT)|*.rvt|All Files (*.*)|*.*";
                // The dialog proposes the central file's own name.
                saveDialogue.FileName = Path.GetFileName(sFilePath);
                if (saveDialogue.ShowDialog() == DialogResult.OK && (!string.IsNullOrWhiteSpace(saveDialogue.FileName)))
                {

                    // As in CreateLocalCopy, an existing target is removed so that File.Copy does
                    // not throw.
                    if (File.Exists(saveDialogue.FileName))
                        File.Delete(saveDialogue.FileName);
                    File.Copy(sFilePath, saveDialogue.FileName);
                    // The copy is launched through the shell before it is recorded and before its
                    // attributes are reset.
                    System.Diagnostics.Process.Start(saveDialogue.FileName);
                    UpdateRevitRecentFileInfo(iFileId, sFilePath, saveDialogue.FileName);

                    // The copy is made writable both through File.SetAttributes and through
                    // oAcad.ChangeFileAttribute.
                    File.SetAttributes(saveDialogue.FileName, System.IO.FileAttributes.Normal);
                    oAcad.ChangeFileAttribute(saveDialogue.FileName, System.IO.FileAttributes.Normal, ref sErr);
                    if (iRetVal < 0)
                    {
                        throw new Exception(sErr);
                    }

                    // The central file is also set to Normal. A negative result throws oAcad's
                    // message, which is shown to the user, and the method returns -1.
                    iRetVal = oAcad.ChangeFileAttribute(sFilePath, System.IO.FileAttributes.Normal, ref sErr);
                    if (iRetVal < 0)
                    {
                        throw new Exception(sErr);
                    }
                    // Returns 1 after the copy; a cancelled dialog skips to -1 without a message.
                    return 1;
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
        /// Undo check out the Revit document
        /// </summary>
        public CEnumerator.ReturnCode UndoCheckout(string sUsername, int fileID, string filePath, string sMachineName, ref string sErr)
        {
            string[] asResults = null;
            string sLoginErr = string.Empty;
            int iRetVal = -1;
            string[] sSQL = new string[1];
            string sPath = string.Empty;
            string sFolderPath = string.Empty;
            string sFilenameWithoutExtension = string.Empty;
            DataSet oDs = new DataSet();
            FileManager.FileManager fileManager = null;
            oAcad = new cAutoCAD(ref oTools);
            try
            {

                // Without a login the result is Failure. With a login but no file at filePath,
                // nothing is changed and Success is returned from the end of the method.
                if (oCnnetion.IsLogIn(ref sLoginErr))
                {
                    oAcad = new cAutoCAD(ref oTools);
                    if (System.IO.File.Exists(filePath))
                    {
                        sPath = Path.GetDirectoryName(filePath);

                        sFilenameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);

                        // The backup folder sits beside the file: ...\Tower.rvt gives
                        // ...\Tower_backup.
                        sPath = sPath + "\\" + sFilenameWithoutExtension + "_backup";

                        if (Directory.Exists(sPath))
                        {
                            // The backup folder's rights are taken back, as for the file below.
                            iRetVal = oTools.ApplyWindowsSecurityToDirectory(sPath, 0, System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                            // A negative result from the directory security call aborts with its
                            // message as Failure.
                            if (iRetVal < 0)
                            {
                                throw new Exception(sErr);
                            }

                        }

                        oAcad.ConnectionObject = ConnectionObject;
                        // The file is set read-only before its record is removed.
                        iRetVal = oAcad.ChangeFileAttribute(filePath, System.IO.FileAttributes.ReadOnly, ref sErr);
                        if (iRetVal < 0)
                        {
                            throw new Exception(sErr);
                        }

                        // Only the REVIT_LATEST_FILES row matching all four of file id, path, user
                        // and machine is deleted. The path and machine name are trimmed; the user
                        // name is not.
                        sSQL[0] = string.Format("DELETE FROM REVIT_LATEST_FILES WHERE FILE_ID={0} AND LOCAL_FILE_PATH=N'{1}' AND SAVED_BY=N'{2}' AND MACHINE_NAME=N'{3}' ",
                            fileID,
                            oTools.CompileSQL(filePath.Trim()),
                            oTools.CompileSQL(sUsername),
                            oTools.CompileSQL(sMachineName.Trim()));
                        if (oTools.ExecuteSQL(oTools.Native, sSQL, ref asResults, ref sErr) < 0)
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
        /// Checks checkout permission if it exists
        /// </summary>
        public CEnumerator.ReturnCode IsCheckoutPermissionExists(string filePath, ref bool bSecurity, ref string sErr)
        {
            int isCentralFile = 0;
            string localFilePath = string.Empty;
            int iDocId = -1;
            int iFileId = -1;
            int iorderId = -1;
            CEnumerator.ReturnCode lenReturnVal = CEnumerator.ReturnCode.Failure;
            string sCreatdeBy = string.Empty;
            CSecurity oSecurity = null;
            int iRow = -1;

            try
            {
                // Only the check-out/revise right decides bSecurity. When the lookup fails, its
                // Failure is returned and bSecurity keeps the caller's value.
                lenReturnVal = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId, ref sCreatdeBy, ref iorderId, ref sErr);
                // After a successful lookup the ids come from TryParse, which writes 0 for null or
                // unparsable values. The -1 guards therefore reject only ids stored as -1.
                if (lenReturnVal == CEnumerator.ReturnCode.Success && !iDocId.Equals(-1) && !iFileId.Equals(-1))
                {
                    if (oSecurity == null) oSecurity = new CSecurity(ref oTools);

                    bSecurity = oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.WDOCUMENT, iDocId, oTools.LoginName, CSecurity.SecurityAccess.eCheckOutReviseDoc, ref sErr);
                    lenReturnVal = CEnumerator.ReturnCode.Success;
                }
                return lenReturnVal;
            }
            catch (Exception ex)
            {
                // An exception with a blank message is neither logged nor copied into sErr.
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    sErr = ex.Message;
                    WriteLog(ex.StackTrace, "IsCheckoutPermissionExists", "CDocLibrary", "WA_DocLib");
                }
                return lenReturnVal;
            }

        }

        /// <summary>
        /// Updates local revit file information when opened from wrench
        /// </summary>
        public CEnumerator.ReturnCode UpdateRevitRecentFileInfo(int iFileID, string sCentralFilePath, string sLocalFilePath)
        {
            // Adds one REVIT_LATEST_FILES row linking a central path to a local path for the
            // logged-in user on this machine. Rows accumulate, and GetRevitFileInfo takes the
            // newest by SAVED_ON.
            string sSavedDate = string.Empty;
            string sErr = string.Empty;
            int iRetVal = -1;
            string sHost_name = string.Empty;
            string[] sSQL = new string[1];
            string[] asResults = new string[1];
            int iSlNo = 0;

            try
            {
                try
                {
                    // Server time is preferred and reformatted to yyyy/MM/dd HH:mm. If the server
                    // call fails or its text cannot be parsed, local time in the current culture's
                    // default format is used instead.
                    iRetVal = oTools.GetDate(ref sSavedDate, ref sErr);
                    if (!(iRetVal == 1))
                    {
                        sSavedDate = DateTime.Now.ToString();
                    }


                    else
                    {
                        sSavedDate = Convert.ToDateTime(sSavedDate).ToString("yyyy/MM/dd HH:mm");
                    }
                }
                catch
                {
                    sSavedDate = DateTime.Now.ToString();
                }

                sHost_name = System.Environment.MachineName;

                // SL_NO comes from the shared counter in SYS_COUNTERS; a result below 1 aborts
                // before the insert.
                if (oTools.GetNextID("NEXT_REVIT_RECENT_FILE_SLNO", "SYS_COUNTERS", ref iSlNo, ref sErr) < 1) throw new ApplicationException(sErr);

                sSQL[0] = string.Format("INSERT INTO REVIT_LATEST_FILES (SL_NO,FILE_ID,CENTRAL_FILE_PATH,LOCAL_FILE_PATH,SAVED_ON,SAVED_BY,MACHINE_NAME)\r\n                                   VALUES({0},{1},N'{2}',N'{3}',N'{4}',N'{5}',N'{6}')"
                    , iSlNo, iFileID, oTools.CompileSQL(sCentralFilePath), oTools.CompileSQL(sLocalFilePath), sSavedDate, oTools.CompileSQL(oTools.LoginName), oTools.CompileSQL(sHost_name));
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref asResults, ref sErr);

                if (iRetVal < 0) throw new Exception(sErr);

                return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                WriteLog(ex.StackTrace, "UpdateRevitRecentFileInfo", "CDocLibrary", "WA_DocLib");
                return CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                sSQL = null;
                asResults = null;
            }

        }

        /// <summary>
        /// Chcek's whether user is eligible to save or sync the local Revit document as some other users might have checked out
        /// </summary>
        public CEnumerator.UserAccess CheckUserAccess(string sUserName, int iFileId, string sCreatdeBy)
        {
            // Decides from the user's own REVIT_LATEST_FILES row for the file. ALLOW_ACCESS above
            // 0 allows; otherwise the row's saver must equal sCreatdeBy. Since the query already
            // limits SAVED_BY to the trimmed user name, this means the user must be the creator:
            // u1 with ALLOW_ACCESS 0 is allowed on a document created by u1 and denied on one
            // created by u2.
            string sErr = string.Empty;
            int ret = -1;
            int iAllowAccess = 0;
            string[] sSQL = new string[1];
            string sSavedBy = string.Empty;
            DataSet oDsRevitFileInfo = new DataSet();
            CEnumerator.UserAccess eUserAccess = CEnumerator.UserAccess.Deny;

            try
            {
                sSQL[0] = string.Format("*,SELECT ALLOW_ACCESS,SAVED_BY FROM REVIT_LATEST_FILES WHERE FILE_ID = {0} AND SAVED_BY = N'{1}'"
                    , iFileId, oTools.CompileSQL(sUserName.Trim()));

                // A failed query leaves the dataset empty and yields NotFound, the same as a user
                // with no recorded copy.
                ret = oTools.GetData(oTools.Native, sSQL, ref oDsRevitFileInfo, ref sErr);
                if (oDsRevitFileInfo != null && oDsRevitFileInfo.Tables.Count > 0 && oDsRevitFileInfo.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read, and the query has no ORDER BY, so with several
                    // rows any one of them may decide.
                    int.TryParse(oDsRevitFileInfo.Tables[0].Rows[0]["ALLOW_ACCESS"].ToString(), out iAllowAccess);
                    sSavedBy = oDsRevitFileInfo.Tables[0].Rows[0]["SAVED_BY"].ToString();
                    if (iAllowAccess > 0)
                    {
                        eUserAccess = CEnumerator.UserAccess.Allow;
                    }
                    else
                    {
                        // string.Equals compares ordinally and case-sensitively, so u1 and U1
                        // differ.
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
                // Exceptions deny access and are shown to the user.
                eUserAccess = CEnumerator.UserAccess.Deny;
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return eUserAccess;
        }



        /// <summary>
        /// Open Revit document when open from wrench operation is happened
        /// </summary>
        public CEnumerator.ReturnCode OpenCheckoutFromRevit(ref string filePath, string sLastPath, ref string rCentralFilePath, ref string rLocalFilePath, ref string sErr)
        {
            CEnumerator.ReturnCode lenReturnVal = CEnumerator.ReturnCode.Failure;
            CEnumerator.ReturnCode lenCheckOutFromWrench = CEnumerator.ReturnCode.Failure;
            int iDocId = -1;
            int isCentralFile = 0;
            int iRetVal = -1;
            int iFileId = -1;
            int iorderId = -1;
            // Seeding from rLocalFilePath means GetRevitFileInfo hands back the caller's local
            // path when no copy is recorded for this machine.
            string localFilePath = rLocalFilePath;
            string sCreatdeBy = string.Empty;
            bool bSecurity = false;
            int securityValidatedReturnValue = -1;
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

                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    // The incoming path is returned as the central path before any lookup, so it
                    // is set even if later steps fail.
                    rCentralFilePath = filePath;

                    lenReturnVal = GetRevitFileInfo(filePath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId, ref sCreatdeBy, ref iorderId, ref sErr);
                    if (lenReturnVal == CEnumerator.ReturnCode.Success)
                    {
                        if (OpenRevitFile(iFileId, filePath, ref localFilePath, isCentralFile, ref sErr) == CEnumerator.ReturnCode.Success)
                        {
                            // On success, the caller's filePath is replaced by the local path, and
                            // the same value goes to rLocalFilePath.
                            filePath = localFilePath;
                            rLocalFilePath = localFilePath;
                            return CEnumerator.ReturnCode.Success;
                        }
                        else
                        {
                            return CEnumerator.ReturnCode.Failure;
                        }
                    }
                    else
                    {
                        return CEnumerator.ReturnCode.Failure;
                    }

                }
                else
                {
                    // A blank path is treated as a user cancel and reported as Failure with that
                    // message.
                    throw new ApplicationException("Operation cancelled by user");
                }

            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return CEnumerator.ReturnCode.Failure;
            }
        }
        /// <summary>
        /// Handles Revit Document Synchrinizing With Central for both file or editors
        /// </summary>
        /// <param name="sCentralPath">Central file path</param>
        /// <param name="sFilePath">Local file path</param>
        /// <param name="bCancel">If sync operation is canceled then is will be true.Otherwise false</param>
        /// <param name="bOpenFromWrench">Document is opened from wrench or Revit added to wrench</param>
        /// <param name="bIsSync">Revit document is sync from wrench renderer or Revit</param>
        /// <param name="sErr">Error message</param>
        /// <returns>Returns Success or Failure</returns>
        public CEnumerator.ReturnCode RevitDocumentSynchronizingWithCentral(string sCentralPath, string sFilePath, ref bool bCancel, ref bool bOpenFromWrench, ref bool bIsSync, ref string sErr)
        {
            // Gate for a sync: bCancel is set true on each denial so the caller can stop the
            // operation, and sErr explains why.
            CEnumerator.ReturnCode lenReturnVal = CEnumerator.ReturnCode.Failure;
            CEnumerator.UserAccess userAccess = CEnumerator.UserAccess.Deny;
            int iDocId = -1;
            CSecurity oSecurityHandle = null;
            bool bSecurity = false;

            int isCentralFile = 0;
            string localFilePath = string.Empty;
            int iRetVal = -1;
            int iFileId = -1;
            int iorderId = -1;
            string sCreatdeBy = string.Empty;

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

                FileManager.FileManager fileManager = new FileManager.FileManager(ref oTools);
                // bOpenFromWrench is set true once the user is logged in, before the file lookup.
                bOpenFromWrench = true;

                WriteLog_RevitVersion("GetRevitFileInfo() Started");
                if (GetRevitFileInfo(sCentralPath, ref isCentralFile, ref localFilePath, ref iDocId, ref iFileId, ref sCreatdeBy, ref iorderId, ref sErr) == CEnumerator.ReturnCode.Failure)
                {
                    bCancel = true;
                    return CEnumerator.ReturnCode.Failure;
                }
                WriteLog_RevitVersion("GetRevitFileInfo() >> isCentralFile :" + isCentralFile + "\t localFilePath : " + localFilePath + " \t iDocId :" + iDocId + "\t iFileId :" + iFileId + "\t sCreatdeBy :" + sCreatdeBy + "\t iOrderId:" + iorderId + "  End");


                userAccess = CheckUserAccess(oTools.LoginName, iFileId, sCreatdeBy);
                WriteLog_RevitVersion("CheckUserAccess() UserAccess: " + userAccess + " End");

                // The sync may go on when the access row allows it or the logged-in user created
                // the document. The second test also covers a creator who has no
                // REVIT_LATEST_FILES row.
                if (userAccess == CEnumerator.UserAccess.Allow || sCreatdeBy.Equals(oTools.LoginName))
                {
                    WriteLog_RevitVersion("UserAccess IS Allow or Created by is logged in user");
                    WriteLog_RevitVersion("IsCheckoutPermissionExists() Start. sCentralPath :" + sCentralPath ?? "");
                    if (IsCheckoutPermissionExists(sCentralPath, ref bSecurity, ref sErr) == CEnumerator.ReturnCode.Failure)
                    {
                        WriteLog_RevitVersion("IsCheckoutPermissionExists() Failure");
                        return CEnumerator.ReturnCode.Failure;
                    }
                    WriteLog_RevitVersion("IsCheckoutPermissionExists() End");
                    // A denied check-out/revise right cancels the sync. The security message is
                    // kept when present; otherwise a default text is supplied.
                    if (bSecurity.Equals(false))
                    {
                        WriteLog_RevitVersion("CheckoutPermission is false and project security is not allowed");
                        bCancel = true;
                        if (!string.IsNullOrWhiteSpace(sErr))
                            return CEnumerator.ReturnCode.Failure;
                        else
                            sErr = "You do not have edit permission for the current document.";
                        return CEnumerator.ReturnCode.Failure;
                    }

                    lenReturnVal = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    // NotFound means the user has no recorded local copy of this central file.
                    // Deny means a row exists but neither ALLOW_ACCESS nor authorship grants
                    // access.
                    if (userAccess == CEnumerator.UserAccess.NotFound)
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
                // Exceptions also cancel the sync.
                bCancel = true;
                sErr = ex.Message;
                lenReturnVal = CEnumerator.ReturnCode.Failure;
            }
            return lenReturnVal;

        }

        /// <summary>
        /// Upload the Revit document to server asynchronusly. 
        /// </summary>
        public void CreateAsyncVersion(Object dynamicObj)
        {
            // The object argument is converted to VersionDetails by a dynamic conversion at run
            // time, so a value that cannot convert throws a binder exception here.
            VersionDetails details = new VersionDetails();
            details = (dynamic)dynamicObj;

            // An empty string goes in by value, so error text from the chain only reaches the
            // version log and is never returned.
            CreateVersionAsync(details.CentralFilePath, details.FilePath, "", details.FileId, details.DocumentId, details.LocalFilePath);

        }

        /// <summary>
        /// Create version asynchronusly
        /// </summary>
        /// <param name="sCentralPath">Central file path</param>
        /// <param name="sFilePath">Local file path</param>
        private void CreateVersionAsync(string sCentralPath, string sFilePath, string sErr, int iFileId, int iDocId, string localFilePath)
        {
            int iRetTransportVal = -1;
            CEnumerator.ReturnCode lenReturnVal = CEnumerator.ReturnCode.Failure;

            // Only central paths containing RSN, matched case-sensitively, are processed; every
            // other path returns without doing anything.
            if (sCentralPath.Contains("RSN"))
            {
                #region Upload To Server
                Nucleus_GateWay.cFileManager oFileManager = new Nucleus_GateWay.cFileManager(ref oTools);
                string sUploadedFileName = string.Empty;
                int iEncrypted = -1;
                int iUploadedFileSize = -1;
                // The local file is uploaded first. Its reported name is rebased onto the client
                // file manager's temp path, and that path is the source handed to CopyFile.
                if (oFileManager.UploadFile(sFilePath, ref sUploadedFileName, ref iEncrypted, ref sErr, iUploadedFileSize, null) == 1)
                {
                    if (!string.IsNullOrWhiteSpace(sUploadedFileName))
                    {
                        sUploadedFileName = Path.Combine(oFileManager.GetTempFilePath(ref sErr), Path.GetFileName(sUploadedFileName));

                        string[] sSQL = new string[1];
                        string sServerPath = string.Empty;
                        string sTargetFileName = string.Empty;
                        string sTargetPath = string.Empty;
                        string sTargetFolder = string.Empty;

                        DataSet oDsServer = new DataSet();

                        sSQL[0] = "*,SELECT SERVER_VAULT_PATH FROM SERVER_MST WHERE SERVER_ID=" + oTools.ServerID;
                        iRetTransportVal = oTools.GetData(oTools.Native, sSQL, ref oDsServer, ref sErr);

                        if (iRetTransportVal == 1 && oDsServer != null && oDsServer.Tables != null && oDsServer.Tables.Count > 0 && oDsServer.Tables[0].Rows.Count > 0)
                        {
                            sServerPath = oDsServer.Tables[0].Rows[0]["SERVER_VAULT_PATH"].ToString();

                            // The target name is the file id, an underscore, the local file's name
                            // and an upper-case .RVT: id 42 and Tower_local.rvt give
                            // <vault>\42_Tower_local.RVT.
                            sTargetFileName = iFileId + "_" + Path.GetFileNameWithoutExtension(sFilePath) + ".RVT";
                            sTargetPath = sServerPath + "\\" + sTargetFileName;

                            // CopyFile must return a positive value before anything is written to
                            // the database.
                            iRetTransportVal = CopyFile(sUploadedFileName, sTargetPath, ref sErr);

                            if (iRetTransportVal > 0)
                            {
                                WriteLog_RevitVersion("CreateVersion() Started iDocId : " + iDocId + ",\t iFileId :" + iFileId + ",\t sCentralPath :" + sCentralPath + "" ?? "");
                                // CreateSynchAlert runs after CreateVersion whatever CreateVersion
                                // returned. Both report only through sErr and the version log.
                                CreateVersion(iDocId, iFileId, sTargetPath, ref sErr);
                                WriteLog_RevitVersion("CreateVersion() End. If error, sErr: " + sErr ?? "");

                                WriteLog_RevitVersion("CreateSynchAlert Started. iDocId : " + iDocId + ", \t iFileId :" + iFileId + ", \t sCentralPath :" + sCentralPath + "\t localFilePath : " + localFilePath + "" ?? "");


                                CreateSynchAlert(iFileId, iDocId, sCentralPath, localFilePath, ref sErr);
                                WriteLog_RevitVersion("CreateSynchAlert End");
                                lenReturnVal = CEnumerator.ReturnCode.Success;
                            }
                        }
                    }

                }

                #endregion
            }
        }

        /// <summary>
        /// Copies file from one path to other on the server
        /// </summary>
        public int CopyFile(string sSourcePath, string sTargetPath, ref string rsError)
        {
            // Asks the server's file service to copy a file between two server-side paths and
            // returns the service's result code.
            int iRetVal = -1;
            string[] sMult_Err = new string[1];
            int iRet = -1;
            string sServerUrl = string.Empty;
            Nucleus_GateWay.Nucleus_FileManager.FileManager oWebServiceHandle = new Nucleus_GateWay.Nucleus_FileManager.FileManager();

            try
            {

                sToken = oTools.sToken;

                string[] asSQL = new string[1];
                DataSet oDs = new DataSet();

                asSQL[0] = "*,SELECT * FROM SERVER_MST WHERE SERVER_ID=" + oTools.ServerID;
                iRet = oTools.GetData(oTools.Native, asSQL, ref oDs, ref rsError);
                if (oDs != null && oDs.Tables != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    sServerUrl = oDs.Tables[0].Rows[0]["SERVER_URL"].ToString();
                    // The service endpoint comes from SERVER_URL by swapping WrenchENTService.asmx
                    // for FileManager.asmx, ignoring case. With no SERVER_MST row, the proxy keeps
                    // its default Url.
                    oWebServiceHandle.Url = Regex.Replace(sServerUrl, "WrenchENTService.asmx", "FileManager.asmx", RegexOptions.IgnoreCase);
                }

                iRetVal = oWebServiceHandle.CopyFile(ref sToken, sSourcePath, sTargetPath, ref sMult_Err);

                // A failed call that left the token empty is treated as an expired session and
                // gets one relogin and one retry. A failed relogin returns -1.
                if (iRetVal != 1 && sToken.Length == 0)
                {
                    if (oTools.Relogin(ref sToken) == 1)
                        iRetVal = oWebServiceHandle.CopyFile(ref sToken, sSourcePath, sTargetPath, ref sMult_Err);
                    else
                        return -1;
                }
            }
            catch (Exception ex)
            {
                if (sMult_Err == null || sMult_Err.Length == 0) sMult_Err = new string[1];
                sMult_Err[0] = ex.Message;
            }
            finally
            {
                // rsError is overwritten here in every case, from the service's error array or the
                // exception text, so a message from the GetData step above does not survive.
                rsError = Nucleus_GateWay.CNucleusTools.RemoveMessageTag(sMult_Err);
                sMult_Err = null;
            }
            return iRetVal;
        }

        /// <summary>
        /// Creates version
        /// </summary>
        public CEnumerator.ReturnCode CreateVersion(int iDocId, int fileId, string filePath, ref string sErr, string RSNPath = null)
        {
            // Makes the current file entry a version. The entry is cloned, the clone is recorded
            // as the new DOC_INFO_VER row, and then the original entry is re-pointed at filePath
            // on this server. The clone must come first so that the version row keeps the entry as
            // it was before the update.
            string sCheckinDate = string.Empty;
            CEnumerator.ReturnCode lenReturnValue = CEnumerator.ReturnCode.Failure;
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);

            DataSet oDsFileLock = new DataSet();
            int iCloneFileId = -1;
            int ret = -1;
            string hostName = string.Empty;
            string sHostIP = string.Empty;
            string[] asSQL = new string[2];
            string[] asResults = new string[2];
            string sMoveSourcePath = string.Empty;
            string sMoveTargetPath = string.Empty;
            try
            {
                try
                {
                    // Same date rule as UpdateRevitRecentFileInfo: server time as yyyy/MM/dd
                    // HH:mm, local time on any failure.
                    ret = oTools.GetDate(ref sCheckinDate, ref sErr);
                    if (!(ret == 1))
                    {
                        sCheckinDate = DateTime.Now.ToString();
                    }


                    else
                    {
                        sCheckinDate = Convert.ToDateTime(sCheckinDate).ToString("yyyy/MM/dd HH:mm");
                    }



                }
                catch
                {
                    sCheckinDate = DateTime.Now.ToString();
                }

                #region Create the version ENTITY. First clone the file
                WriteLog_RevitVersion("fileManager.Clone() Started");
                // A negative clone result aborts before any version row exists.
                ret = oFileManager.Clone(fileId, ref iCloneFileId, ref sErr);
                if (ret < 0)
                {
                    WriteLog_RevitVersion("fileManager.Clone() Error:" + sErr);
                    throw new Exception(sErr);
                }
                WriteLog_RevitVersion("fileManager.Clone() End");
                #endregion

                #region Create Version

                WriteLog_RevitVersion("CreateRevitDocumenVersion() Started. iDocId" + iDocId + " \t iCloneFileID:" + iCloneFileId);
                ret = CreateRevitDocumenVersion(iDocId, iCloneFileId, ref sErr);
                if (ret < 0)
                {
                    WriteLog_RevitVersion("CreateRevitDocumenVersion() Started. Error : " + sErr);
                    throw new Exception(sErr);
                }
                WriteLog_RevitVersion("CreateRevitDocumenVersion() End");
                #endregion

                #region Update The Main File

                // Both updates run in one ExecuteSQL call. DOC_INFO gets the editor and edit date;
                // FILE_INDEX gets the new vault path, server id and modified date for the original
                // file id.
                asSQL[0] = string.Format("UPDATE DOC_INFO SET  LAST_EDITED_BY = N'{1}',LAST_EDITED_ON = N'{2}'\r\n                                        WHERE IDOC_ID = {3}", fileId, oTools.CompileSQL(oTools.LoginName), sCheckinDate, iDocId);

                asSQL[1] = string.Format("UPDATE FILE_INDEX SET VAULT_PATH =N'{0}',SERVER_ID={1}, FILE_LAST_MODIFIED_ON = N'{2}'\r\n                                        WHERE FILE_ID = {3}", oTools.CompileSQL(filePath), oTools.ServerID, sCheckinDate, fileId);

                WriteLog_RevitVersion("UPdate Doc_info : " + asSQL[0]);
                WriteLog_RevitVersion("UPdate FILE_INDEX : " + asSQL[1]);

                ret = oTools.ExecuteSQL(oTools.Native, asSQL, ref asResults, ref sErr);
                if (ret < 0)
                {
                    WriteLog_RevitVersion("Error executing the above query" + sErr);
                    throw new Exception(sErr);
                }
                WriteLog_RevitVersion("Executed the above query successfully");
                #endregion
                return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // A blank exception message leaves sErr untouched; the result is Failure either
                // way.
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    sErr = ex.Message;
                    WriteLog(ex.StackTrace, "CreateVersion", "CDocLibrary", "WA_DocLib");
                }
                return lenReturnValue;
            }
            finally
            {
                oFileManager = null;
                oDsFileLock = null;
            }



        }


        /// <summary>
        /// Creates Revit document version
        /// </summary>
        private int CreateRevitDocumenVersion(int iDocId, int cloneFildID, ref string sErr)
        {
            int ret = -1;
            int iWsebd = 0;
            int iExistCr = 0;
            int isPublish = 0;
            sErr = string.Empty;
            int iRevNo = 0;
            string sDate = "";
            string dbType = "";
            string sTemp = "";
            string[] asSQL = new string[2];
            string[] asResults = new string[1];

            DataSet oDs = new DataSet();
            DataSet odSControl = new DataSet();
            DataSet odSVersion = new DataSet();
            Document.DocumentTools docTools = new Document.DocumentTools(ref oTools);

            try
            {
                // The document's current DOC_INFO values supply every copied column of the version
                // row below; a negative result stops with -1.
                ret = docTools.Get_DocumentDetails(iDocId, ref oDs, ref sErr);


                if (ret < 0) return -1;
                asSQL[0] = "*, Select DB_TYPE From SYS_CONFIG";

                // NUMBER_OF_VERSIONS is read for the level matching the document's genealogy key.
                asSQL[1] = "*, Select NUMBER_OF_VERSIONS  From DP_LEVEL_DOC WHERE GENO_KEY = (SELECT TOP 1 GENO_KEY FROM DOC_INFO WHERE IDOC_ID = " + iDocId + ")";
                ret = oTools.GetData(oTools.Native, asSQL, ref odSControl, ref sErr);

                if (ret < 0)
                {
                    sErr = "Failed to read version details from control settings - (Control data may be missing). Error: " + sErr;
                    return -1;
                }

                // Reading row 0 throws when SYS_CONFIG returns no row, and the catch turns that
                // into -1 with the exception text.
                dbType = odSControl.Tables[0].Rows[0]["DB_TYPE"].ToString();


                try
                {
                    // When server time is unavailable, local time is formatted and then parsed
                    // again. If any step throws, local time is used directly.
                    ret = oTools.GetDate(ref sDate, ref sErr);
                    if (!(ret == 1))
                    {
                        sDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                    }
                    sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm");
                }
                catch
                {
                    sDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                }

                int iInt_Rev_no = 0;

                // Insert into new version
                asSQL = new string[3];
                asResults = new string[3];
                // The version row copies the document's current revision and version numbers,
                // document number, status, publish, composition and dependency flags. It takes
                // LAST_EDITED_BY as creator, the clone as its file and this client's server id.
                // IS_UNDER_REV and TIME_TAKEN stay NULL, and IS_TRANS_DOC is 0.
                asSQL[0] = string.Format("INSERT INTO DOC_INFO_VER \r\n                                        (IDOC_ID, INT_REV_NO, VERSION_NO, DOC_NO\r\n                                        ,DOC_STATUS, IS_UNDER_REV,TIME_TAKEN, CREATED_BY,CREATED_ON,\r\n                                        FILE_ID,IS_PUBLISHED,FILE_COMPOSITION,IS_TRANS_DOC,IS_DEPENDENT,SERVER_ID) VALUES\r\n                                        ({0},{1},{2},N'{3}',{4}\r\n                                        ,NULL,NULL,N'{5}',N'{6}',{7}\r\n                                        ,{8},{9},0,{10},{11})"
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["INT_REV_NO"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["VERSION_NO"].ToString())
                    , oTools.CompileSQL(oDs.Tables[0].Rows[0]["DOC_NO"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["DOC_STATUS"].ToString())
                    , oTools.CompileSQL(oDs.Tables[0].Rows[0]["LAST_EDITED_BY"].ToString())
                    , sDate
                    , cloneFildID
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["IS_PUBLISHED"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["FILE_COMPOSITION"].ToString())
                    , Convert.ToInt32(oDs.Tables[0].Rows[0]["IS_DEPENDENT"].ToString())
                    , oTools.ServerID);


                // The insert comes before the increment in the same batch, so the version row
                // keeps the old number: VERSION_NO 3 is archived as 3 and the document moves to 4.
                asSQL[1] = string.Format("UPDATE DOC_INFO SET VERSION_NO = VERSION_NO + 1 WHERE IDOC_ID = {0}"
                    , iDocId);

                // Only the clone's VAULT_TYPE changes; the original entry is left for
                // CreateVersion to re-point.
                asSQL[2] = string.Format("UPDATE FILE_INDEX SET VAULT_TYPE = 0 WHERE FILE_ID = {0}"
                    , cloneFildID);


                ret = oTools.ExecuteSQL(oTools.Native, asSQL, ref asResults, ref sErr);
                if (ret < 0) return ret;

                try
                {
                    // Errors from HandleVersions are ignored; the version row already exists at
                    // this point, so 1 is returned.
                    docTools.HandleVersions(iDocId);
                }
                catch { }
                return 1;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                return -1;
            }
            finally
            {
                docTools = null;
                oDs = null;
                odSControl = null;
                odSVersion = null;
            }

        }

        /// <summary>
        /// Creates revit checkin alert 
        /// </summary>
        public int CreateSynchAlert(int iCentralFileId, int centralFileiDocId, string centralFileName, string localFileName, ref string sErr)
        {
            // Records one alert row per sync for the central file, with the logged-in user as
            // ALERT_FROM and the local file name. Returns 1 or -1.
            string[] asSQL = new string[1];
            string[] asResults = new string[1];
            string sCheckinDate = string.Empty;
            int ret = -1;
            int iSlNo = 0;

            try
            {
                try
                {
                    ret = oTools.GetDate(ref sCheckinDate, ref sErr);
                    if (!(ret == 1))
                    {
                        sCheckinDate = DateTime.Now.ToString();
                    }


                    else
                    {
                        sCheckinDate = Convert.ToDateTime(sCheckinDate).ToString("yyyy/MM/dd HH:mm");
                    }



                }
                catch
                {
                    sCheckinDate = DateTime.Now.ToString();
                }

                #region Create Alert



                // Alert IDs come from the shared counter. ALERT_ON is the check-in date and
                // ALERT_STATUS starts at 0.
                if (oTools.GetNextID("NEXT_REVIT_SYNC_ALERT_ID", "SYS_COUNTERS", ref iSlNo, ref sErr) < 1) throw new ApplicationException(sErr);

                asSQL[0] = string.Format("INSERT INTO REVIT_SYNCHRONIZATION_ALERT(ID,CENTRAL_IDOC_ID,CENTRAL_FILE_ID,CENTRAL_FILE_NAME,ALERT_FROM,ALERT_ON,ALERT_STATUS,LOCAL_FILE_NAME)\r\n                                         VALUES({0},{1},{2},N'{3}',N'{4}',N'{5}',0,N'{6}')"
                    , iSlNo, centralFileiDocId, iCentralFileId, oTools.CompileSQL(centralFileName), oTools.CompileSQL(oTools.LoginName), sCheckinDate, oTools.CompileSQL(localFileName));

                // A negative ExecuteSQL result is turned into an exception so that the catch logs
                // it.
                ret = oTools.ExecuteSQL(oTools.Native, asSQL, ref asResults, ref sErr);
                if (ret < 0) throw new Exception(sErr);

                #endregion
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
        /// Writes sync messages to a log file
        /// </summary>
        public void WriteLog_RevitVersion(string vsMsg)
        {
            try
            {
                // Appends to one file per day in oTools.ApplicationPath, named Revit_LogVersion_
                // followed by the date in yyyy_MMM_dd form. Every error is swallowed, including a
                // missing oTools, so logging cannot break a sync.
                File.AppendAllText(Path.Combine(oTools.ApplicationPath, "Revit_LogVersion_" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Writes exception messages to a log file
        /// </summary>
        public void WriteLog(string vsMsg)
        {
            try
            {
                // Same daily scheme, but with the Revit_Log prefix and no separator before the
                // date; write failures are ignored.
                File.AppendAllText(Path.Combine(oTools.ApplicationPath, "Revit_Log" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes exception messages to a log file. This overload has parameters which specify form and function in
        /// which logging is called.Useful in exception logging.
        /// </summary>
        /// <param name="sFunName">Function inside which the exception is occured</param>
        /// <param name="sFormName">Form inside which the exception is occured</param>
        /// <param name="sPjtName">Project inside which the exception is occured</param>
        public void WriteLog(string vsMsg, string sFunName, string sFormName, string sPjtName)
        {
            try
            {
                // Prefixes the message as project --> form --> function : message before the same
                // daily append.
                vsMsg = sPjtName + " --> " + sFormName + " --> " + sFunName + " : " + vsMsg;
                File.AppendAllText(Path.Combine(oTools.ApplicationPath, "Revit_Log" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles Revit Document Saving from hotkeys
        /// </summary>
        /// <param name="sSavedpath">File saved in this path</param>
        /// <param name="sOriginalPath">Original File path.As file can be saved by Save or Save As,these path are distinguished</param>
        /// <param name="sErr">Error message</param>
        /// <returns>Returns "Success" or "Failure"</returns>
        public CEnumerator.ReturnCode RevitDocumentSavedAs(string sSavedpath, string sOriginalPath, ref string sErr)
        {
            CEnumerator.ReturnCode lenReturnVal = CEnumerator.ReturnCode.Failure;
            int iRetVal = 0;
            string sLastPath = string.Empty;
            int iDocId = -1;
            int iFileId = -1;
            int iorderId = -1;
            int isCentralFile = 0;
            string sCreatdeBy = string.Empty;
            string filePath = string.Empty;


            try
            {
                // The original path is preferred as the key, and the saved path is used only when
                // no original is given. Either way, the path must resolve through GetRevitFileInfo
                // for the save to be recorded.
                if (!string.IsNullOrWhiteSpace(sOriginalPath))
                    filePath = sOriginalPath;
                else if (!string.IsNullOrWhiteSpace(sSavedpath))
                    filePath = sSavedpath;

                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CEnumerator.ReturnCode.Failure;
                }

                if (oAcad == null) oAcad = new cAutoCAD(ref oTools);
                // GetRevitFileInfo takes the path by value, so its drive-letter replacement does
                // not change filePath here, and sLastPath just receives the looked-up local path.
                // A Save As from X\a.rvt to Y\b.rvt records central X\a.rvt with local Y\b.rvt.
                if (GetRevitFileInfo(filePath, ref isCentralFile, ref sLastPath, ref iDocId, ref iFileId, ref sCreatdeBy, ref iorderId, ref sErr) == CEnumerator.ReturnCode.Success)
                {
                    // A save registers the saved path as the local copy under the original central
                    // path.
                    if (UpdateRevitRecentFileInfo(iFileId, filePath, sSavedpath) == CEnumerator.ReturnCode.Failure) return CEnumerator.ReturnCode.Failure;
                    lenReturnVal = CEnumerator.ReturnCode.Success;
                }
                else return CEnumerator.ReturnCode.Failure;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                lenReturnVal = CEnumerator.ReturnCode.Failure;
            }

            return lenReturnVal;


        }


        /// <summary>
        /// This method is called to upload files to server.
        /// </summary>
        public int UploadFile(string sFilePath, ref string sFileURL, ref Int32 iEncrypted, ref string rsErr, Int32 iGenoKey = -1, BackgroundWorker oWrker = null)
        {
            // Uploads a copy of sFilePath to the server's temp area and returns its URL in
            // sFileURL. Returns 1 on success, or -1 with rsErr set. The copy lives in the user's
            // TEMP folder and is removed in finally.
            string sFileName = string.Empty;
            DataSet oDsTopLvlInfo = new DataSet();
            string sTempFilePath = string.Empty;
            string sSystemTempPath = string.Empty;
            string sTempPath = string.Empty;
            string sServerArchieveURL = string.Empty;
            string sTargetPath = string.Empty;

            string[] asTempFilePath = null;
            int iChunkSize = 0;
            int iFileTransport = 0;
            Boolean isEncryptionReqd = false;

            try
            {
                if (!InitialiseTools(ref rsErr))
                {
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return -1;
                }
                sToken = oTools.sToken;


                // An empty path is rejected with M_6742 before any file check.
                if (sFilePath.Length == 0)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6742");
                    return -1;
                }

                if (!File.Exists(sFilePath))
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6227");
                    return -1;
                }


                // Mode 1 reads the FILE_TRANSPORT setting; file id -1 is passed, so the FILE_INDEX
                // table may be empty.
                if (GetDetailsForFileTransfer(1, oTools.ServerID, iGenoKey, -1, ref oDsTopLvlInfo, ref rsErr) < 1)
                {
                    return -1;
                }

                if (oDsTopLvlInfo == null || oDsTopLvlInfo.Tables.Count < 4)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_5868");
                    return -1;
                }

                // The temporary name combines a two-digit year, month, day and 12-hour time with a
                // random name and a .txt extension, whatever the source's own extension.
                sFileName = DateTime.Now.ToString("yy_MMM_dd_hhmmss_") + Path.GetRandomFileName() + ".txt";
                sSystemTempPath = Environment.GetEnvironmentVariable("TEMP");
                sTempFilePath = sSystemTempPath + "\\" + sFileName;

                if (iGenoKey > 0)
                {
                    if (oDsTopLvlInfo.Tables.Contains("DOC_GENO_SETTINGS") && oDsTopLvlInfo.Tables["DOC_GENO_SETTINGS"].Rows.Count > 0)
                        if (oDsTopLvlInfo.Tables["DOC_GENO_SETTINGS"].Rows[0]["DOC_ENCRYPTION"].ToString() != string.Empty && Convert.ToInt32(oDsTopLvlInfo.Tables["DOC_GENO_SETTINGS"].Rows[0]["DOC_ENCRYPTION"].ToString()) == 1) isEncryptionReqd = true;
                }

                iEncrypted = 0;

                if (File.Exists(sTempFilePath))
                    File.Delete(sTempFilePath);

                // The upload reads this copy. Its attributes are reset so a read-only source does
                // not pass its flag on, and a failed reset is ignored.
                File.Copy(sFilePath, sTempFilePath);

                try
                {
                    File.SetAttributes(sTempFilePath, FileAttributes.Normal);
                }
                catch
                {
                }

                // SERVER_DET (table 3) supplies the server URL, and the service name is swapped to
                // FileManager.asmx.
                sServerArchieveURL = oDsTopLvlInfo.Tables[3].Rows[0]["SERVER_URL"].ToString();

                oNucleusFileManager.Url = Regex.Replace(sServerArchieveURL, "WrenchENTService.asmx", "FileManager.asmx", RegexOptions.IgnoreCase);
                try
                {
                    // If asking the primary URL for the server temp path throws, the catch falls
                    // back to EXT_SERVER_URL when that column exists and is non-empty. An empty
                    // token after either call triggers one relogin and retry.
                    sTempPath = oNucleusFileManager.GetTempFilePath(ref sToken, ref asTempFilePath);

                    #region Relogin purpose
                    if (sToken.Length == 0)
                    {
                        if (oTools.Relogin(ref sToken) == 1)
                            sTempPath = oNucleusFileManager.GetTempFilePath(ref sToken, ref asTempFilePath);
                        else
                            return -1;
                    }
                    #endregion
                }
                catch
                {
                    // With no external URL the catch does nothing, sTempPath stays empty, and the
                    // target path becomes a separator followed by the file name.
                    if (oDsTopLvlInfo.Tables[3].Columns.Contains("EXT_SERVER_URL") && oDsTopLvlInfo.Tables[3].Rows[0]["EXT_SERVER_URL"].ToString().Length > 0)
                    {
                        sServerArchieveURL = oDsTopLvlInfo.Tables[3].Rows[0]["EXT_SERVER_URL"].ToString();
                        oNucleusFileManager.Url = Regex.Replace(sServerArchieveURL, "WrenchENTService.asmx", "FileManager.asmx", RegexOptions.IgnoreCase);
                        sTempPath = oNucleusFileManager.GetTempFilePath(ref sToken, ref asTempFilePath);

                        #region Relogin purpose
                        if (sToken.Length == 0)
                        {
                            if (oTools.Relogin(ref sToken) == 1)
                                sTempPath = oNucleusFileManager.GetTempFilePath(ref sToken, ref asTempFilePath);
                            else
                                return -1;
                        }
                        #endregion
                    }
                }
                sTargetPath = sTempPath + "\\" + sFileName;

                // The chunk size comes from CONFIG_DET (table 2); a value that cannot be parsed
                // leaves 0.
                System.Int32.TryParse(oDsTopLvlInfo.Tables[2].Rows[0]["FILE_CHUNK_SIZE"].ToString(), out iChunkSize);

                if (System.Int32.TryParse(oDsTopLvlInfo.Tables[0].Rows[0]["FILE_TRANSPORT"].ToString(), out iFileTransport) == false)
                    iFileTransport = 0;

                // Transport mode 1 retries the chunked upload once when the error text reports
                // malformed XML. Modes 2 and 3 use the same chunked upload without a retry, and
                // any other value is rejected with M_6346.
                if (iFileTransport == 1)
                {
                    if (UploadFile_InChunks(sTempFilePath, sTargetPath, sServerArchieveURL, iChunkSize, ref rsErr, oWrker) <= 0)
                    {
                        // Response is not well formed when xml is not received fully. Correcting this by calling it again.
                        if (rsErr.Contains("Response is not well-formed XML"))
                        {
                            if (UploadFile_InChunks(sTempFilePath, sTargetPath, sServerArchieveURL, iChunkSize, ref rsErr, oWrker) <= 0)
                            {
                                return -1;
                            }
                        }
                        else
                            return -1;
                    }
                }
                else if (iFileTransport == 2 || iFileTransport == 3)
                {
                    if (UploadFile_InChunks(sTempFilePath, sTargetPath, sServerArchieveURL, iChunkSize, ref rsErr, oWrker) <= 0)
                    {
                        return -1;
                    }

                }
                else
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6346");
                    return -1;
                }

                // The URL is the server URL with its last segment replaced by TEMP/ plus the temp
                // name: a/b/Service.asmx gives a/b/TEMP/<name>.
                sFileURL = Path.Combine(sServerArchieveURL.Substring(0, sServerArchieveURL.Length - Path.GetFileName(sServerArchieveURL).Length), "TEMP/" + sFileName);
            }
            catch (Exception ex)
            {
                // Any exception becomes the generic M_6246 message; the original text is not kept.
                rsErr = WMsg.MsgManager.GetMessage("M_6246");
                return -1;
            }
            finally
            {
                if (sFilePath != sTempFilePath && File.Exists(sTempFilePath)) File.Delete(sTempFilePath);
                oDsTopLvlInfo = null;
                asTempFilePath = null;
            }

            return 1;
        }

        /// <summary>
        /// Runs six queries in one GetData call and names the resulting tables TRANSPORT_DET,
        /// FILE_UPLOAD_DET, CONFIG_DET, SERVER_DET, DOC_GENO_SETTINGS and FILE_INDEX, in that
        /// order. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int GetDetailsForFileTransfer(Int32 iMode, Int32 iServerID, Int32 iGenoKey, Int32 iFileID, ref DataSet oDsDetails, ref string rsErr)
        {
            string[] sSQL = null;
            string sFileSrcKey = string.Empty;
            List<string> lSQL = new List<string>();

            try
            {
                // iMode 0 selects the DATA_ZIP column of CONFIG_TRANSPORT. Every other mode
                // selects FILE_TRANSPORT, which is the column UploadFile reads.
                if (iMode == 0)
                    sFileSrcKey = "DATA_ZIP";
                else if (iMode == 1)
                    sFileSrcKey = "FILE_TRANSPORT";
                else
                    sFileSrcKey = "FILE_TRANSPORT";

                lSQL.Add("*,SELECT " + sFileSrcKey + " FROM CONFIG_TRANSPORT");
                // The order in which queries are added fixes each result's table index, which the
                // renaming below and the callers' numeric indexes depend on.
                lSQL.Add("*, SELECT FILE_UPLOAD_MODE FROM USER_MSTR WHERE LOGIN_NAME = '" + oTools.CompileSQL(oTools.LoginName) + "'");
                lSQL.Add("*, SELECT FILE_CHUNK_SIZE FROM SYS_CONFIG");
                lSQL.Add("*, SELECT SERVER_DESC, SERVER_URL, SERVER_VAULT_PATH,EXT_SERVER_URL FROM SERVER_MST WHERE SERVER_ID = " + iServerID);
                lSQL.Add("*, SELECT DOC_ENCRYPTION FROM DP_LEVEL_DOC WHERE GENO_KEY = " + iGenoKey);
                lSQL.Add(@"*, SELECT FI.SERVER_ID,SM.SERVER_URL,FI.IS_ENCRYPTED FROM FILE_INDEX FI 
                                            INNER JOIN SERVER_MST SM
                                            ON FI.SERVER_ID=SM.SERVER_ID WHERE FILE_ID=" + iFileID);

                sSQL = new string[lSQL.Count];
                lSQL.CopyTo(sSQL);

                if (oTools.GetData(oTools.Native, sSQL, ref oDsDetails, ref rsErr) < 1) return -1;

                // All six tables must exist and the first three must have rows. The server,
                // genealogy and file tables may be empty, for example when iGenoKey or iFileID is
                // -1 and matches nothing.
                if (oDsDetails == null || oDsDetails.Tables.Count < 6 || oDsDetails.Tables[0].Rows.Count == 0 || oDsDetails.Tables[1].Rows.Count == 0 || oDsDetails.Tables[2].Rows.Count == 0)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_5969");
                    return -1;
                }

                oDsDetails.Tables[0].TableName = "TRANSPORT_DET";
                oDsDetails.Tables[1].TableName = "FILE_UPLOAD_DET";
                oDsDetails.Tables[2].TableName = "CONFIG_DET";
                oDsDetails.Tables[3].TableName = "SERVER_DET";
                oDsDetails.Tables[4].TableName = "DOC_GENO_SETTINGS";
                oDsDetails.Tables[5].TableName = "FILE_INDEX";
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
            finally
            {
                sSQL = null;
                lSQL = null;
            }
            return 1;
        }

        /// <summary>
        /// UPlaod file to server in chunks with size = iChunkSize
        /// </summary>
        private int UploadFile_InChunks(string sLocalPath, string sTargetPath, string sServerURL, int iChunkSize, ref string rsErr, BackgroundWorker oWorker = null)
        {
            long lBufferSize = 0;
            long oFileSize = (1024 * 1024 * 20);
            long lRead = 0;
            int iBytesRead = 1;
            long lBytesSent = 0;
            long lTotalBytesRead = 0;
            Double iSecondsRemaining = 0;
            long iByteSent = 0;
            int iPercent = 0;
            TimeSpan oElapsedTime = TimeSpan.Zero;
            bool bLastChunk;
            System.IO.FileStream oFileStream = null;
            byte[] btFile;
            DateTime dFirst = DateTime.Now;
            DateTime dSecond;
            int iSpeed = 0;
            int CHUNK_SIZE = 0;
            DateTime oCurStartTime;
            double bytesSentPerSecond = 0;
            string sTimeRemaining = string.Empty;
            string sSpeed = string.Empty;
            TimeSpan oSpeedTimer = TimeSpan.Zero;
            string[] asErr = null;
            int iRetVal = -1;


            try
            {
                // The token is refreshed on each call, and PutFile may rewrite it by ref.
                sToken = oTools.sToken;

                if (sLocalPath.Length == 0 || sServerURL.Length == 0)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6742");
                    return -1;
                }

                if (!File.Exists(sLocalPath))
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6227");
                    return -1;
                }

                // The chunk size is in thousands of bytes, so 512 gives 512000-byte chunks. A
                // chunk size of 0 gives empty chunks, so nothing is sent and the method still
                // returns 1.
                lBufferSize = iChunkSize * 1000;

                oNucleusFileManager.Url = Regex.Replace(sServerURL, "WrenchENTService.asmx", "FileManager.asmx", RegexOptions.IgnoreCase);

                using (oFileStream = System.IO.File.OpenRead(sLocalPath))
                {
                    lRead = oFileStream.Length;
                    double iFileSize = lRead / 1024;
                    // The loop runs until Read returns 0. A 1,200,000-byte file in 512000-byte
                    // chunks sends 512000, 512000 and 176000 bytes, marking the third as last; a
                    // fourth pass then reads 0 bytes and ends. An empty file never calls PutFile.
                    while (iBytesRead > 0)
                    {
                        lBytesSent = (lRead - lTotalBytesRead) > lBufferSize ? lBufferSize : (lRead - lTotalBytesRead);

                        if (lTotalBytesRead + lBufferSize <= lRead)
                            lBytesSent = lBufferSize;
                        else
                            lBytesSent = (lRead - lTotalBytesRead);

                        btFile = null;
                        btFile = new byte[lBytesSent];
                        // A chunk is last when it is shorter than the buffer or ends exactly at
                        // the file end. For a 1,024,000-byte file, the second 512000-byte chunk
                        // leaves 0 bytes after it, so it carries the last flag.
                        if (lBytesSent < lBufferSize || (lRead - (lTotalBytesRead + lBufferSize)) == 0) bLastChunk = true;
                        else bLastChunk = false;

                        oCurStartTime = DateTime.Now;
                        iBytesRead = oFileStream.Read(btFile, 0, (int)lBytesSent);

                        if (iBytesRead != 0)
                        {
                            // Every chunk goes to the same target path along with the total file
                            // length and the last-chunk flag.
                            iRetVal = oNucleusFileManager.PutFile(ref sToken, sTargetPath, btFile, bLastChunk, lRead, ref asErr);

                            #region Relogin Purpose
                            // Same expired-session rule as CopyFile: one relogin and one retry of
                            // this chunk, or -1.
                            if (iRetVal != 1 && sToken.Length == 0)
                            {
                                if (oTools.Relogin(ref sToken) == 1)
                                    iRetVal = oNucleusFileManager.PutFile(ref sToken, sTargetPath, btFile, bLastChunk, lRead, ref asErr);
                                else
                                    return -1;
                            }
                            #endregion

                            // Only -1 counts as failure here; other results let the loop continue.
                            if (iRetVal == -1)
                            {
                                if (asErr != null && asErr.Length != 0)
                                    rsErr = asErr[0];
                                else
                                    rsErr = WMsg.MsgManager.GetMessage("M_6210");
                                return -1;
                            }
                        }




                        lTotalBytesRead += iBytesRead;
                        iByteSent += iBytesRead;
                        oSpeedTimer = DateTime.Now - oCurStartTime;
                        // Speed in KB/s is whole kilobytes divided by elapsed seconds, using 1 ms
                        // when no time elapsed. 512000 bytes in 500 ms give 512 / 0.5 = 1024,
                        // shown as KB/s; in 250 ms they give 2048, shown as 2 MB/s.
                        iSpeed = System.Convert.ToInt32(iBytesRead / 1000 / ((oSpeedTimer.TotalMilliseconds == 0 ? 1 : oSpeedTimer.TotalMilliseconds) / 1000));
                        if (iSpeed > 1024)
                        {
                            sSpeed = (iSpeed / (1024)) + " MB/s ";
                        }
                        else
                        {
                            sSpeed = iSpeed + " KB/s ";
                        }

                        if (oWorker != null)
                        {
                            // Cancellation is checked after each chunk, so a cancel stops before
                            // the next chunk with message M_6606.
                            if (oWorker.CancellationPending == true)
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_6606");
                                return -1;
                            }

                            // The percent is bytes read over file length times 100, rounded:
                            // 512000 of 1,200,000 gives 43.
                            iPercent = System.Convert.ToInt32((((Double)lTotalBytesRead / (Double)lRead) * 100));

                            dSecond = DateTime.Now;

                            // The rate and remaining time are recomputed only when the clock's
                            // seconds field differs from the start time's; otherwise the previous
                            // text is reused.
                            if (dSecond.Second - dFirst.Second != 0)
                            {
                                oElapsedTime = dSecond - dFirst;
                                bytesSentPerSecond = (Double)(iByteSent / 100) / oElapsedTime.Seconds;
                                iSecondsRemaining = (lRead - iByteSent) / 100 / bytesSentPerSecond;
                                if (iSecondsRemaining > 60)
                                {
                                    sTimeRemaining = Math.Round(iSecondsRemaining / 60, 2) + " Minutes";
                                }
                                else
                                {
                                    sTimeRemaining = Math.Round(iSecondsRemaining, 0) + " Seconds";
                                }
                            }
                            // The progress text shows remaining time, megabytes sent, total
                            // megabytes (from whole kilobytes divided by 1024), the percent and
                            // the speed.
                            oWorker.ReportProgress(iPercent, sTimeRemaining + " remaining: " + Math.Round(((Double)lTotalBytesRead / 1024 / 1024), 2).ToString() + " of " + Math.Round(iFileSize / 1024, 2).ToString() + " MB Total " + iPercent.ToString() + " % (" + sSpeed + " )");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are told apart by their message text, so arithmetic faults from the
                // rate maths get their own message.
                if (ex.Message.Contains("Arithmetic"))
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6241");
                }
                else
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_7361") + ex.Message;
                }
                return -1;
            }
            finally
            {
                if (oFileStream != null) oFileStream.Close();
                oFileStream = null;
                btFile = null;
            }
            return 1;
        }

        #endregion
    }
}
