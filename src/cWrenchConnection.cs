/*
 * Configures a shared Tools object from an XML settings file and then logs a user in by one of
 * three authentication types. The settings path comes from the sConfigPath property in the
 * ConnectToWrenchSrv overloads, or from a machine registry value in InitialiseTools. Each of these
 * reads the encrypted server and proxy settings, decrypts them, strips NUL characters, and copies
 * them onto Tools. It then calls Tools.Initilise, CAccessGateway.Initialise and
 * ReadAndPopulateControlData in that order. Login and IsLogIn set up oTools themselves when it is
 * still null, and static helpers store and read a chosen client folder in ClientPath.xml beside
 * the executable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Shared;
using WBizLogics;

namespace GarraVo
{
    /// <summary>
    /// Instance members all work through the oTools field, while the client-path, registry and
    /// download-manager members are static and need no instance.
    /// </summary>
    internal class cWrenchConnection
    {
        public static IntPtr iFormHandle;
        /// <summary>
        /// Holds the Tools reference given to the constructor. ConnectToWrenchSrv_old replaces it
        /// with a new instance, and ConnectToWrenchSrv(ref string) sets it to null on failure,
        /// which makes Login and IsLogIn initialise again on their next call.
        /// </summary>
        private Tools oTools = null;
        /// <summary>
        /// Set by the authentication type 0 and type 2 branches of Login. The type 1 branch
        /// declares a local form with the same name, so this field keeps its earlier value there.
        /// </summary>
        private Utilities.frmLogin wndLogin = null;
        #region Public Members

        /// <summary>
        /// Property of LogInID
        /// </summary>
        public string sLoginId
        {
            // Reads and writes straight through to oTools, so the property needs a non-null Tools.
            get { return oTools.sLogin_ID; }
            set { oTools.sLogin_ID = value; }
        }

        /// <summary>
        /// Property of Logged in Name
        /// </summary>
        public string sLogName
        {
            get { return oTools.LoginName; }
            set { oTools.LoginName = value; }
        }

        public bool bAlreadyLogined { get; set; }

        /// <summary>
        /// property for the Configuration File path
        /// </summary>
        public string sConfigPath { get; set; }

        /// <summary>
        /// Becomes true only after a ConnectToWrenchSrv overload completes every step; nothing here
        /// resets it to false, and InitialiseTools does not set it.
        /// </summary>
        public bool InilializationSuccess { get; set; }

        /// <summary>
        /// Application Name for Showing Messages
        /// </summary>
        public static string ApplicationName = "Wrench Enterprise";

        #endregion Public Members

        public static frmDownloadManager ofrmDownloadManager = null;

        #region Constructor

        /// <summary>
        /// Default Constructor for the Main Wrench Connection
        /// </summary>
        public cWrenchConnection(ref Tools rTools)
        {
            // Only the reference value is stored, so later reassignments of the field do not
            // change the caller's variable.
            oTools = rTools;
        }

        #endregion Constructor

        #region Public Functions

        #region old Method

        /// <summary>
        /// Unlike the newer overloads, every read or decrypt failure here throws, and the catch
        /// turns it into FAILURE with the message in sErr instead of showing a message box. It
        /// treats sConfigPath as a folder and works on a brand-new Tools rather than the one passed
        /// to the constructor.
        /// </summary>
        public int ConnectToWrenchSrv_old(ref string sErr)
        {
            string sServer = string.Empty;
            string sResult = string.Empty;



            int iResult = CConstants.SUCCESS;

            try
            {
                // Discards the constructor's Tools, so every setting below lands on this new
                // instance.
                oTools = new Tools();

                // Overwrites the property itself: a folder path becomes folder\WrenchConfig.xml,
                // and a second call combines the file name onto that result again.
                sConfigPath = Path.Combine(sConfigPath, "WrenchConfig.xml");

                if (!File.Exists(sConfigPath))
                {
                    sErr = "WrenchConfig.xml does not exist";
                    return CConstants.FAILURE;
                }

                if (Manager.ReadData("SERVER", "SERVER_URL", ref sServer, sConfigPath, ref sErr) != CConstants.SUCCESS)
                    throw new Exception(string.Format("Failed to read Wrench server URL. ERROR : {0}", sErr));

                if (Cryptography.Decrypt_String(sServer, ref sResult, ref  sErr) != CConstants.SUCCESS)
                    throw new Exception(string.Format("Failed to decrypt Wrench server URL. ERROR : {0}", sErr));

                // Any NUL characters left in the decrypted text are removed before the URL is
                // stored.
                oTools.ServerURL = sResult.Replace("\0", "");

                if (Manager.ReadData("SERVER", "PROXY_URL", ref sServer, sConfigPath, ref sErr) != CConstants.SUCCESS)
                    throw new Exception(string.Format("Failed to read proxy server URL. ERROR : {0}", sErr));

                // An empty proxy URL skips every proxy setting. With a proxy URL present, an empty
                // user name throws, while an empty password is simply left unset.
                if (!string.IsNullOrEmpty(sServer))
                {
                    if (Cryptography.Decrypt_String(sServer, ref sResult, ref  sErr) != CConstants.SUCCESS)
                        throw new Exception(string.Format("Failed to decrypt Wrench server URL. ERROR : {0}", sErr));

                    oTools.ProxyURL = sResult.Replace("\0", "");

                    if (Manager.ReadData("SERVER", "PROXY_USER_NAME", ref sServer, sConfigPath, ref sErr) != CConstants.SUCCESS)
                        throw new Exception(string.Format("Failed to read proxy server login name. ERROR : {0}", sErr));

                    if (String.IsNullOrEmpty(sServer) || Cryptography.Decrypt_String(sServer, ref sResult, ref  sErr) != CConstants.SUCCESS)
                        throw new Exception(string.Format("Failed to decrypt Wrench server login name. ERROR : {0}", sErr));

                    oTools.ProxyUserName = sResult.Replace("\0", "");

                    if (Manager.ReadData("SERVER", "PROXY_PASSWORD", ref sServer, sConfigPath, ref sErr) != CConstants.SUCCESS)
                        throw new Exception(string.Format("Failed to read proxy server login password. ERROR : {0}", sErr));

                    if (!String.IsNullOrEmpty(sServer))
                    {
                        if (Cryptography.Decrypt_String(sServer, ref sResult, ref  sErr) != CConstants.SUCCESS)
                            throw new Exception(string.Format("Failed to decrypt proxy server login password. ERROR : {0}", sErr));

                        oTools.ProxyPassword = sResult.Replace("\0", "");
                    }
                }
                // A failed read sets LocalServerID to 0, and an empty value leaves it unchanged.
                // Non-numeric text makes int.Parse throw, which ends in FAILURE.
                if (Manager.ReadData("OPTIONS", "LOCAL_SERVER", ref sResult, sConfigPath, ref sErr) != CConstants.SUCCESS)
                {
                    oTools.LocalServerID = 0;
                }
                else
                {
                    if (!string.IsNullOrEmpty(sResult))
                        oTools.LocalServerID = int.Parse(sResult.Replace("\0", ""));
                }
                oTools.LoginName = "ADMIN";

                // Runs only after all connection values and the fixed login name are on the new
                // Tools.
                oTools.Initilise();



            }
            catch (Exception Ex)
            {
                iResult = CConstants.FAILURE;
                sErr = Ex.Message;
            }
            return iResult;
        }

        #endregion

        /// <summary>
        /// The oTools parameter hides the field, so everything here targets the caller's variable
        /// through ref. The FastTrackDocs handler attached below still uses the field oTools. Only
        /// a missing settings file returns early; read and decrypt failures are just logged, and
        /// the run continues with whatever strings they produced.
        /// </summary>
        public int ConnectToWrenchSrv(ref string sErr, ref Tools oTools)
        {
            int iStatus = CConstants.FAILURE;
            int iConfigFlag = CConstants.FAILURE;
            sErr = "";
            string ConfigFilePath = "";

            string sServerURL = " ";
            string sServerURL_Enc = "";
            string sProxyURL_Enc = "";
            string sProxyUser_Enc = "";
            string sProxyPassword = "";


            string sServerURL_DE = "";
            string sProxyURL_DE = "";
            string sProxyUser_DE = "";
            string sProxyPassword_DE = "";

            try
            {
                // A null caller variable gets a fresh Tools, which the caller then sees through
                // ref.
                if (oTools == null)
                    oTools = new Tools();

                oTools.ApplicationName = "Wrench Enterprise";

                ConfigFilePath = sConfigPath;

                // sConfigPath must already be the full file path here, unlike
                // ConnectToWrenchSrv_old, which appends the file name itself.
                if (!File.Exists(ConfigFilePath))
                {
                    sErr = "Configuration File is missing";
                    return CConstants.FAILURE;
                }
                sErr = string.Empty;

                // Each status code below is overwritten by the next call. Only a failed server URL
                // read shows a message, and processing continues either way, with sErr holding the
                // last error for the log lines.
                iStatus = Manager.ReadData("SERVER", "SERVER_URL", ref sServerURL_Enc, ConfigFilePath, ref sErr);
                if (iStatus != CConstants.SUCCESS)
                {
                    MessageBox.Show("Configuration URL is missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                Writelog("Before Read Servers....");
                iStatus = Manager.ReadData("SERVER", "PROXY_URL", ref sProxyURL_Enc, ConfigFilePath, ref sErr);
                Writelog("ConnectToWrenchServer(), Read Proxy URL [ProxyUrl='" + sProxyURL_Enc + "' ,Error:'" + sErr + "' ]");

                iStatus = Manager.ReadData("SERVER", "PROXY_USER_NAME", ref sProxyUser_Enc, ConfigFilePath, ref sErr);
                Writelog("ConnectToWrenchServer(), Read PROXY_USER_NAME [PROXY_USER_NAME='" + sProxyUser_Enc + "' ,Error:'" + sErr + "' ]");

                iStatus = Manager.ReadData("SERVER", "PROXY_PASSWORD", ref sProxyPassword, ConfigFilePath, ref sErr);
                // The encrypted password is never written to the log; asterisks stand in its
                // place.
                Writelog("ConnectToWrenchServer(), Read PROXY_PASSWORD [PROXY_PASSWORD='*****' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sServerURL_Enc, ref sServerURL_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sServerURL_DE [sServerURL_DE='" + sServerURL_DE + "' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sProxyURL_Enc, ref sProxyURL_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sProxyURL_DE [sProxyURL_DE='" + sProxyURL_DE + "' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sProxyUser_Enc, ref sProxyUser_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sProxyUser_DE [sProxyUser_DE='" + sProxyUser_DE + "' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sProxyPassword, ref sProxyPassword_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sProxyPassword [sProxyPassword='*****' ,Error:'" + sErr + "' ]");

                // Strips NUL characters from all four decrypted values before the URL checks and
                // before they are stored.
                sServerURL_DE = sServerURL_DE.Replace("\0", "");
                sProxyURL_DE = sProxyURL_DE.Replace("\0", "");
                sProxyUser_DE = sProxyUser_DE.Replace("\0", "");
                sProxyPassword_DE = sProxyPassword_DE.Replace("\0", "");

                if (sServerURL_DE.Contains(@"http:\\"))
                {
                    sServerURL_DE = sServerURL_DE.Replace("\\", "/");
                }
                if (sProxyURL_DE.Contains(@"http:\\"))
                {
                    sProxyURL_DE = sProxyURL_DE.Replace("\\", "/");
                }
                if (sProxyUser_DE.Contains(@"http:\\"))
                {
                    sProxyUser_DE = sProxyUser_DE.Replace("\\", "/");
                }
                if (sProxyPassword_DE.Contains(@"http:\\"))
                {
                    sProxyPassword_DE = sProxyPassword_DE.Replace("\\", "/");
                }
                // A blank server URL only produces a warning; it is still stored and setup carries
                // on.
                if (sServerURL_DE.Trim().Equals(""))
                {
                    MessageBox.Show("Invalid target server specified in configuration file.  Please contact your administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                oTools.ServerURL = sServerURL_DE;
                oTools.ProxyURL = sProxyURL_DE;
                oTools.ProxyUserName = sProxyUser_DE;
                oTools.ProxyPassword = sProxyPassword_DE;

                //Get MAC ID
                oTools.SloginID = oTools.GetMAC_ID();

                try
                {
                    // Each successful call adds one more subscription to the same Tools event. A
                    // failure to subscribe is ignored.
                    oTools.FastTrackDocuments += FastTrackDocs;
                }
                catch { }


                //Assign Interfaces
                oTools.oIShowObj = new cInterfaceImpl(ref oTools);
                try
                {
                    // ApplicationPath is the settings file's folder with any trailing backslash
                    // removed, so a root folder C:\ becomes C:. A failure here is only logged and
                    // leaves ApplicationPath unchanged.
                    string spath = System.IO.Path.GetDirectoryName(ConfigFilePath);
                    if (spath.EndsWith(@"\"))
                    {
                        spath = spath.Substring(0, spath.Length - 1);
                    }
                    Writelog("Path=" + spath);
                    oTools.ApplicationPath = spath;
                    oTools.LocalUserAppDataPath = Path.GetTempPath();
                }
                catch (Exception ex)
                {
                    Writelog("Error spath=" + ex.Message);
                }
                Writelog("ConnectToWrenchServer(), AssignInterfaces");


                try
                {
                    // LOCAL_SERVER is parsed only for the log line; LocalServerID is set to 1
                    // afterwards. Non-numeric text makes Convert.ToInt32 throw, which skips that
                    // assignment and shows sErr in a message box.
                    int iLocal_Server = -1;
                    string sLocalServer = "-1";
                    Writelog("ConnectToWrenchServer(), Going To ReadLocal Server");
                    if (Manager.ReadData("OPTIONS", "LOCAL_SERVER", ref sLocalServer, ConfigFilePath, ref sErr) == CConstants.SUCCESS)
                        iLocal_Server = Convert.ToInt32(sLocalServer);

                    Writelog("ConnectToWrenchServer(), After Reading LOCAL_SERVER,Local Server=" + iLocal_Server + ", Error: " + sErr);

                    oTools.LocalServerID = 1;

                }
                catch
                {
                    MessageBox.Show("Error:" + sErr, "WrenchENT", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }


                Writelog("ConnectToWrenchServer(), Before initialize tools");

                // Runs after every setting above is stored. The initialised Tools then goes to
                // CAccessGateway, and control data is read last. An exception in any of the three
                // jumps to the catch.
                oTools.Initilise();
                Writelog("ConnectToWrenchServer(), After initialize tools");
                CAccessGateway.Initialise(CEnum.AppLocation.Plugin, ref oTools);

                oTools.ReadAndPopulateControlData();
                iStatus = CConstants.SUCCESS;
                InilializationSuccess = true;
            }
            catch (Exception Ex)
            {
                // Leaves null in the caller's variable. sErr keeps the last read or decrypt error,
                // not the exception message, which only appears in the message box.
                oTools = null;
                MessageBox.Show("Unexpected Error while fetching data from configuration file: " + Ex.Message, "WrenchENT", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iStatus = CConstants.FAILURE;

            }
            return iStatus;

        }

        #region Client Path

        #region public member
        /// <summary>
        /// Returns the CLIENT_DIRECTORY_PATH value from the first row of ClientPath.xml beside the
        /// executable. When the file is absent and bPromptRequired is true, the user can choose a
        /// folder through SaveClientPath. It returns false when the file has no rows, when no
        /// prompt is wanted, when the user declines, or when any exception is swallowed.
        /// sClientPath changes only on success.
        /// </summary>
        public static bool ReadClientPath(ref string sClientPath, bool bPromptRequired = true)
        {
            DataSet dsClientPath = new DataSet();
            string sMessage = string.Empty;
            bool bSatus = false;

            try
            {
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sClientPathXML)))
                {
                    dsClientPath.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sClientPathXML));
                    if (dsClientPath != null && dsClientPath.Tables.Count > 0 && dsClientPath.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row is used. A file without this column throws, and the
                        // method ends with false.
                        sClientPath = dsClientPath.Tables[0].Rows[0]["CLIENT_DIRECTORY_PATH"].ToString();
                        bSatus = true;
                    }
                }
                else if (bPromptRequired)
                {
                    // On Yes the result comes from SaveClientPath; on No bSatus stays false.
                    if (MessageBox.Show("Fail to locate Wrench Configuration file. Do you want to select client folder now ?", "WrenchENT",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        bSatus = SaveClientPath(ref sClientPath);
                }
            }
            catch (Exception)
            {
            }

            return bSatus;
        }

        /// <summary>
        /// Lets the user pick a folder and accepts it only if WrenchConfig.xml is inside it. It
        /// then writes a one-table, one-row DataSet holding that folder to ClientPath.xml, in the
        /// layout ReadClientPath reads back. Cancelling, or picking a folder without the settings
        /// file, returns false and leaves sClientPath unchanged.
        /// </summary>
        public static bool SaveClientPath(ref string sClientPath)
        {
            bool bSatus = false;
            string sFilePath = string.Empty;
            try
            {
                sFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sClientPathXML);

                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    if (File.Exists(Path.Combine(folderBrowserDialog.SelectedPath, "WrenchConfig.xml")))
                    {
                        DataSet dsClientPath = new DataSet();
                        DataTable dtClientPath = new DataTable();

                        dtClientPath.Columns.Add("CLIENT_DIRECTORY_PATH", typeof(string));
                        DataRow drClientPath = dtClientPath.NewRow();
                        drClientPath["CLIENT_DIRECTORY_PATH"] = folderBrowserDialog.SelectedPath;
                        dtClientPath.Rows.Add(drClientPath);

                        dsClientPath.Tables.Add(dtClientPath);

                        if (File.Exists(sFilePath))
                            File.Delete(sFilePath);

                        // Writes the DataSet's XML form, with the table and its single row, to the
                        // path next to the executable.
                        dsClientPath.WriteXml(sFilePath);

                        MessageBox.Show("Configuration Successful!", "WrenchENT", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        sClientPath = folderBrowserDialog.SelectedPath;
                        bSatus = true;
                    }
                    else
                    {
                        MessageBox.Show("WrenchConfig.xml does not exist in the selected path", "WrenchENT", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception)
            {
            }

            return bSatus;
        }
        #endregion public member

        #region private member

        /// <summary>
        /// file name for client path xml
        /// </summary>
        private static string sClientPathXML = "ClientPath.xml";
        #endregion private member

        #endregion Client Path

        #region Registry
        /// <summary>
        /// Read Registry
        /// </summary>
        public static string ReadRegistry(string KeyName)
        {
            // Opens the vendor key under LocalMachine, trying the non-Wow6432Node path first and
            // then the Wow6432Node path. It then returns value KeyName from that key's PlugInPath
            // subkey. The result is null if neither key exists (after a message naming only the
            // first path), if the value is absent, or if any exception occurs, such as a missing
            // subkey or a non-string value failing the cast.
            string sRegKey = "PlugInPath";
            string sRegx86 = "Software\\Wow6432Node\\ElviNor";
            string sRegx64 = "Software\\ElviNor";

            try
            {
                Microsoft.Win32.RegistryKey regWSolution = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegx64);

                if (regWSolution == null)
                {
                    regWSolution = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegx86);
                    if (regWSolution == null)
                    {
                        MessageBox.Show("Failed to start Plug In.\nThere is no path available in registry like '" + sRegx64 + "'", "Wrench Enterprise",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return null;
                    }
                }

                Microsoft.Win32.RegistryKey regPlugIn = regWSolution.OpenSubKey(sRegKey);
                if (regPlugIn == null)
                    throw new Exception("Registry key is null.");

                // GetValue returns null for a missing name, so a missing value reaches the caller
                // as null without a message.
                return (string)regPlugIn.GetValue(KeyName);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message + "Reading registry " + KeyName.ToUpper(), "GarraVo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
        }

        #endregion Registry

        /// <summary>
        /// Write log for Search Failure Reason
        /// </summary>
        /// <param name="vsMsg">Message</param>
        /// <param name="sFunName">Function name where WriteLog() get called</param>
        /// <param name="sFormName">Class Name where WriteLog() get called</param>
        /// <param name="sPjtName">Project Name where WriteLog() get called</param>
        public void WriteLog(string vsMsg, string sFunName, string sFormName, string sPjtName)
        {
            // Appends one line to a file in the temp folder whose name embeds the current date as
            // yyyy_MMM_dd, so each day gets its own file. Each line starts with a dd-MMM-yyyy
            // HH:mm stamp and a tab, and any write error is swallowed.
            try
            {
                // For example, WriteLog("x", "F", "C", "P") produces the text "P --> C --> F : x".
                vsMsg = sPjtName + " --> " + sFormName + " --> " + sFunName + " : " + vsMsg;
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "WA_DocLib_Log" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm")
                    + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs one query over GENEALOGY left-joined to LEVEL_MASTER on both OBJECT and
        /// LEVEL_NUMBER through oTools.GetData, into a DataSet that replaces whatever oDs held. It
        /// returns Success only when GetData reports SUCCESS; any other result falls through to
        /// Failure. An exception shows a message box and also returns Failure.
        /// </summary>
        private CEnumerator.ReturnCode GetTreeListData(ref DataSet oDs)
        {
            CEnumerator.ReturnCode iReturnValue = CEnumerator.ReturnCode.Failure;

            StringBuilder SqlBuilder = null;
            try
            {
                oDs = new DataSet();

                string[] Arr_Query = new string[1];
                string sErr = string.Empty;
                int iRetVal = -1;
                SqlBuilder = new StringBuilder();
                // The query string starts with "*, ", the same form as the query string built in
                // Login.
                SqlBuilder.Append("*, ");

                SqlBuilder.Append("SELECT GENEALOGY.GENO_KEY, GENEALOGY.PARENT_GENO_KEY, GENEALOGY.OBJECT, GENEALOGY.LEVEL_NUMBER,GENEALOGY.OBJECT_CATEGORY,0 as IS_P_FOLDER_ITEM,");
                SqlBuilder.Append("GENEALOGY.LEVEL_CODE, GENEALOGY.LEVEL_DESCRIPTION, LEVEL_MASTER.LARGE_ICON_FILE_ID AS LARGE_ICON, LEVEL_MASTER.SMALL_ICON_FILE_ID AS SMALL_ICON,GENEALOGY_STRING,LVL_CODE_DISP_STRING,GEN_STR_DISP_STYLE_DESCR ");
                // IMAGE_INDEX depends on the level. LEVEL_NUMBER -2 gives 0, and -1 gives OBJECT +
                // 1, so OBJECT 3 yields 4. Every other level gives 11.
                SqlBuilder.Append(",CASE WHEN GENEALOGY.LEVEL_NUMBER = -2 THEN " + " 0");
                SqlBuilder.Append(" WHEN ");
                SqlBuilder.Append(" GENEALOGY.LEVEL_NUMBER = -1 THEN " + " GENEALOGY.OBJECT + 1 ELSE " + " 11" + " END AS IMAGE_INDEX ");
                SqlBuilder.Append("FROM GENEALOGY LEFT OUTER JOIN LEVEL_MASTER ON GENEALOGY.OBJECT = LEVEL_MASTER.OBJECT AND GENEALOGY.LEVEL_NUMBER = LEVEL_MASTER.LEVEL_NUMBER ");
                // Drops rows marked hidden in the tree and rows whose OBJECT is any of the four
                // listed values.
                SqlBuilder.Append("WHERE GENEALOGY.IS_HIDDEN_IN_TREE=0 AND GENEALOGY.OBJECT<>2 AND GENEALOGY.OBJECT<>8 AND GENEALOGY.OBJECT<>17 AND GENEALOGY.OBJECT<>26 ");

                Arr_Query[0] = SqlBuilder.ToString();
                iRetVal = oTools.GetData(oTools.Native, Arr_Query, ref oDs, ref sErr);

                if (iRetVal == CConstants.SUCCESS)
                    return CEnumerator.ReturnCode.Success;
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.MessageBox.Show(Ex.Message, ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                SqlBuilder = null;
            }

            return iReturnValue;
        }

        #region FastTrack DCR

        private void FastTrackDocs(Object Sender, DCRArgs e)
        {
            // Creates a new change-management object on the field oTools for each event, then
            // passes along the event's voDtObjects and viCalledFrom values.
            ChangeManagement.CChangeManagement oDocReview = new ChangeManagement.CChangeManagement(ref oTools);
            oDocReview.FastTrackDCR(e.voDtObjects, e.viCalledFrom);
        }

        #endregion FastTrack DCR

        #endregion Public Functions

        //Add public function to intialise the DL tools from WrenchConfig.xml file
        #region Public Functions

        #region InitilaiseTools

        public int InitialiseTools(ref string sErrorConfig)
        {
            // Follows the ConnectToWrenchSrv steps, but the folder comes from the registry value
            // Path. It also reads and decrypts AUTHENTICATION SERVER_ID into Tools.ServerID, turns
            // on IsLoggERROR, and ends by storing tree data in the static Tools.oDsGenealogy. It
            // attaches no FastTrackDocuments handler and sets no ApplicationPath. It returns
            // FAILURE when the registry lookup fails, when the file is missing, or on any
            // exception.
            int iStatus = CConstants.FAILURE;
            int iConfigFlag = CConstants.FAILURE;
            int nTempStr = 0;
            string sErr = "";
            string ConfigFilePath = "";

            string sServerURL = " ";
            string sServerURL_Enc = "";
            string sProxyURL_Enc = "";
            string sProxyUser_Enc = "";
            string sProxyPassword = "";

            string sServerURL_De = "";
            string sProxyURL_De = "";
            string sProxyUser_De = "";
            string sProxyPassword_De = "";
            string sServId_Enc = string.Empty;
            string sServerId = string.Empty;

            try
            {
                if (oTools == null)
                    oTools = new Tools();

                oTools.ApplicationName = "Wrench Enterprise";

                // ReadRegistry shows its own message and returns null on failure, and that null
                // ends this method early.
                ConfigFilePath = ReadRegistry("Path");
                WriteLog("Configuraion Path : " + ConfigFilePath, "InitialiseTools", "CDocLibrary", "WA_DocLib");
                if (ConfigFilePath == null)
                {
                    return CConstants.FAILURE;
                }

                if (ConfigFilePath.EndsWith(@"\\"))
                {
                    nTempStr = ConfigFilePath.LastIndexOf(@"\\");
                    ConfigFilePath = ConfigFilePath.Remove(nTempStr);

                }
                ConfigFilePath = ConfigFilePath.EndsWith(@"\") ? (ConfigFilePath + "WrenchConfig.xml") : ConfigFilePath + @"\WrenchConfig.xml";


                if (!File.Exists(ConfigFilePath))
                {
                    sErrorConfig = "Configuration File is missing";
                    return CConstants.FAILURE;
                }
                // sErrorConfig is cleared here and never set again, so later problems surface only
                // as message boxes and log lines.
                sErrorConfig = string.Empty;
                iStatus = Manager.ReadData("SERVER", "SERVER_URL", ref sServerURL_Enc, ConfigFilePath, ref sErr);
                if (iStatus != CConstants.SUCCESS)
                {
                    MessageBox.Show("Configuration URL is missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                // As in ConnectToWrenchSrv, these statuses are overwritten without checks, so a
                // missing proxy entry or server id does not stop initialisation.
                iStatus = Manager.ReadData("SERVER", "PROXY_URL", ref sProxyURL_Enc, ConfigFilePath, ref sErr);
                iStatus = Manager.ReadData("SERVER", "PROXY_USER_NAME", ref sProxyUser_Enc, ConfigFilePath, ref sErr);
                iStatus = Manager.ReadData("SERVER", "PROXY_PASSWORD", ref sProxyPassword, ConfigFilePath, ref sErr);
                iStatus = Manager.ReadData("AUTHENTICATION", "SERVER_ID", ref sServId_Enc, ConfigFilePath, ref sErr);
                iStatus = Cryptography.Decrypt_String(sServerURL_Enc, ref sServerURL_De, ref sErr);
                iStatus = Cryptography.Decrypt_String(sProxyURL_Enc, ref sProxyURL_De, ref sErr);
                iStatus = Cryptography.Decrypt_String(sProxyUser_Enc, ref sProxyUser_De, ref sErr);
                iStatus = Cryptography.Decrypt_String(sProxyPassword, ref sProxyPassword_De, ref sErr);
                iStatus = Cryptography.Decrypt_String(sServId_Enc, ref sServerId, ref sErr);

                sServerURL_De = sServerURL_De.Replace("\0", "");
                sProxyURL_De = sProxyURL_De.Replace("\0", "");
                sProxyUser_De = sProxyUser_De.Replace("\0", "");
                sProxyPassword_De = sProxyPassword_De.Replace("\0", "");
                sServerId = sServerId.Replace("\0", "");
                if (sServerURL_De.Contains(@"http:\\"))
                {
                    sServerURL_De = sServerURL_De.Replace("\\", "/");
                }
                if (sProxyURL_De.Contains(@"http:\\"))
                {
                    sProxyURL_De = sProxyURL_De.Replace("\\", "/");
                }
                if (sProxyUser_De.Contains(@"http:\\"))
                {
                    sProxyUser_De = sProxyUser_De.Replace("\\", "/");
                }
                if (sProxyPassword_De.Contains(@"http:\\"))
                {
                    sProxyPassword_De = sProxyPassword_De.Replace("\\", "/");
                }
                if (sServerURL_De.Trim().Equals(""))
                {
                    MessageBox.Show("Invalid target server specified in configuration file.  Please contact your administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                WriteLog(string.Format("[Server URL : {0} ],", sServerURL_De), "InitialiseTools", "CDocLibrary", "WA_DocLib");
                // A missing or non-numeric server id makes TryParse set nTempStr to 0, so ServerID
                // becomes 0. The variable is reused here after its earlier role in the path
                // trimming.
                int.TryParse(sServerId, out nTempStr);
                oTools.ServerURL = sServerURL_De;
                oTools.ProxyURL = sProxyURL_De;
                oTools.ProxyUserName = sProxyUser_De;
                oTools.ProxyPassword = sProxyPassword_De;

                //Get MAC ID
                oTools.SloginID = oTools.GetMAC_ID();
                oTools.ServerID = nTempStr;

                //Assign Interfaces
                oTools.oIShowObj = new cInterfaceImpl(ref oTools);

                try
                {
                    int iLocal_Server = -1;
                    string sLocalServer = "-1";
                    // As in ConnectToWrenchSrv, LOCAL_SERVER is parsed but LocalServerID is fixed
                    // at 1. Non-numeric text throws before that assignment and shows sErr.
                    if (Manager.ReadData("OPTIONS", "LOCAL_SERVER", ref sLocalServer, ConfigFilePath, ref sErr) == CConstants.SUCCESS)
                        iLocal_Server = Convert.ToInt32(sLocalServer);

                    oTools.LocalServerID = 1;
                }
                catch
                {
                    MessageBox.Show("Error:" + sErr, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }


                oTools.Initilise();

                WriteLog("InitializeTools - Finished  oTools.Initilise()", "InitialiseTools", "CDocLibrary", "WA_DocLib");

                // Set after Initilise and before the access gateway receives this Tools.
                oTools.IsLoggERROR = true;

                CAccessGateway.Initialise(CEnum.AppLocation.Plugin, ref oTools);

                WriteLog("InitializeTools - Finished WBizLogics.CAccessGateway.Initialise", "InitialiseTools", "CDocLibrary", "WA_DocLib");

                oTools.ReadAndPopulateControlData();

                WriteLog("InitializeTools - Finished ReadAndPopulateControlData", "InitialiseTools", "CDocLibrary", "WA_DocLib");

                DataSet ds = new DataSet();

                // The return code is not checked, so the DataSet is published to
                // Tools.oDsGenealogy whatever GetTreeListData reported.
                GetTreeListData(ref ds);

                WriteLog("InitializeTools - Finished GetTreeListData", "InitialiseTools", "CDocLibrary", "WA_DocLib");

                Tools.oDsGenealogy = ds;

                WriteLog("InitializeTools - Finished assigning  Shared.Tools.oDsGenealogy", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                iStatus = CConstants.SUCCESS;
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Unexpected Error while fetching data from configuration file: " + Ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iStatus = CConstants.FAILURE;

            }
            return iStatus;

        }

        #endregion InilaiseTools

        #region Connect To Server

        /// <summary>
        /// Connects to the Server Using the Configuration Values in the configuration file given by sConfigPath
        /// </summary>
        /// <param name="sErr">errors captured from the classes are stored in this string</param>
        /// <returns>Returns 1 if successful, -1 if unsuccessful</returns>
        public int ConnectToWrenchSrv(ref string sErr)
        {
            // Same sequence as the overload that takes a Tools, but it works on the field oTools
            // and the full file path in sConfigPath. IsLogIn calls it when oTools is null and
            // treats a result above zero as success.
            int iStatus = CConstants.FAILURE;
            int iConfigFlag = CConstants.FAILURE;
            sErr = "";
            string ConfigFilePath = "";

            string sServerURL = " ";
            string sServerURL_Enc = "";
            string sProxyURL_Enc = "";
            string sProxyUser_Enc = "";
            string sProxyPassword = "";


            string sServerURL_DE = "";
            string sProxyURL_DE = "";
            string sProxyUser_DE = "";
            string sProxyPassword_DE = "";

            try
            {
                if (oTools == null)
                    oTools = new Tools();

                oTools.ApplicationName = "Wrench Enterprise";

                ConfigFilePath = sConfigPath;

                // A missing file returns before any Tools property besides ApplicationName is
                // touched.
                if (!File.Exists(ConfigFilePath))
                {
                    sErr = "Configuration File is missing";
                    return CConstants.FAILURE;
                }
                sErr = string.Empty;

                iStatus = Manager.ReadData("SERVER", "SERVER_URL", ref sServerURL_Enc, ConfigFilePath, ref sErr);
                if (iStatus != CConstants.SUCCESS)
                {
                    MessageBox.Show("Configuration URL is missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                Writelog("Before Read Servers....");
                iStatus = Manager.ReadData("SERVER", "PROXY_URL", ref sProxyURL_Enc, ConfigFilePath, ref sErr);
                Writelog("ConnectToWrenchServer(), Read Proxy URL [ProxyUrl='" + sProxyURL_Enc + "' ,Error:'" + sErr + "' ]");

                iStatus = Manager.ReadData("SERVER", "PROXY_USER_NAME", ref sProxyUser_Enc, ConfigFilePath, ref sErr);
                Writelog("ConnectToWrenchServer(), Read PROXY_USER_NAME [PROXY_USER_NAME='" + sProxyUser_Enc + "' ,Error:'" + sErr + "' ]");

                iStatus = Manager.ReadData("SERVER", "PROXY_PASSWORD", ref sProxyPassword, ConfigFilePath, ref sErr);
                Writelog("ConnectToWrenchServer(), Read PROXY_PASSWORD [PROXY_PASSWORD='*****' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sServerURL_Enc, ref sServerURL_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sServerURL_DE [sServerURL_DE='" + sServerURL_DE + "' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sProxyURL_Enc, ref sProxyURL_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sProxyURL_DE [sProxyURL_DE='" + sProxyURL_DE + "' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sProxyUser_Enc, ref sProxyUser_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sProxyUser_DE [sProxyUser_DE='" + sProxyUser_DE + "' ,Error:'" + sErr + "' ]");

                iStatus = Cryptography.Decrypt_String(sProxyPassword, ref sProxyPassword_DE, ref sErr);
                Writelog("ConnectToWrenchServer(), decrypt sProxyPassword [sProxyPassword='*****' ,Error:'" + sErr + "' ]");

                sServerURL_DE = sServerURL_DE.Replace("\0", "");
                sProxyURL_DE = sProxyURL_DE.Replace("\0", "");
                sProxyUser_DE = sProxyUser_DE.Replace("\0", "");
                sProxyPassword_DE = sProxyPassword_DE.Replace("\0", "");

                if (sServerURL_DE.Contains(@"http:\\"))
                {
                    sServerURL_DE = sServerURL_DE.Replace("\\", "/");
                }
                if (sProxyURL_DE.Contains(@"http:\\"))
                {
                    sProxyURL_DE = sProxyURL_DE.Replace("\\", "/");
                }
                if (sProxyUser_DE.Contains(@"http:\\"))
                {
                    sProxyUser_DE = sProxyUser_DE.Replace("\\", "/");
                }
                if (sProxyPassword_DE.Contains(@"http:\\"))
                {
                    sProxyPassword_DE = sProxyPassword_DE.Replace("\\", "/");
                }
                if (sServerURL_DE.Trim().Equals(""))
                {
                    MessageBox.Show("Invalid target server specified in configuration file.  Please contact your administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                oTools.ServerURL = sServerURL_DE;
                oTools.ProxyURL = sProxyURL_DE;
                oTools.ProxyUserName = sProxyUser_DE;
                oTools.ProxyPassword = sProxyPassword_DE;

                //Get MAC ID
                oTools.SloginID = oTools.GetMAC_ID();

                try
                {
                    // Attached to the field's Tools, so repeated successful calls make
                    // FastTrackDocs run once per subscription.
                    oTools.FastTrackDocuments += FastTrackDocs;
                }
                catch { }

                //Assign Interfaces
                oTools.oIShowObj = new cInterfaceImpl(ref oTools);
                try
                {
                    string spath = System.IO.Path.GetDirectoryName(ConfigFilePath);
                    if (spath.EndsWith(@"\"))
                    {
                        spath = spath.Substring(0, spath.Length - 1);
                    }
                    Writelog("Path=" + spath);
                    oTools.ApplicationPath = spath;
                    oTools.LocalUserAppDataPath = Path.GetTempPath();
                }
                catch (Exception ex)
                {
                    Writelog("Error spath=" + ex.Message);
                }
                Writelog("ConnectToWrenchServer(), AssignInterfaces");


                try
                {
                    int iLocal_Server = -1;
                    string sLocalServer = "-1";
                    Writelog("ConnectToWrenchServer(), Going To ReadLocal Server");
                    // Non-numeric LOCAL_SERVER text throws here, skipping LocalServerID = 1 and
                    // showing sErr.
                    if (Manager.ReadData("OPTIONS", "LOCAL_SERVER", ref sLocalServer, ConfigFilePath, ref sErr) == CConstants.SUCCESS)
                        iLocal_Server = Convert.ToInt32(sLocalServer);

                    Writelog("ConnectToWrenchServer(), After Reading LOCAL_SERVER,Local Server=" + iLocal_Server + ", Error: " + sErr);

                    oTools.LocalServerID = 1;

                }
                catch
                {
                    MessageBox.Show("Error:" + sErr, "WrenchENT", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                Writelog("ConnectToWrenchServer(), Before initialize tools");
                oTools.Initilise();
                Writelog("ConnectToWrenchServer(), After initialize tools");
                CAccessGateway.Initialise(CEnum.AppLocation.Plugin, ref oTools);

                oTools.ReadAndPopulateControlData();
                iStatus = CConstants.SUCCESS;
                InilializationSuccess = true;
                
            }
            catch (Exception Ex)
            {
                // Setting the field to null makes the next Login call run InitialiseTools, and the
                // next IsLogIn call run this method again.
                oTools = null;
                MessageBox.Show("Unexpected Error while fetching data from configuration file: " + Ex.Message, "WrenchENT", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iStatus = CConstants.FAILURE;

            }
            return iStatus;

        }

        #endregion Connect To Server

        /// <summary>
        /// Logs In the User to the System
        /// </summary>
        /// <param name="rsLoginName">Login Name supplied by the Users</param>
        /// <returns></returns>
        public CEnumerator.ReturnCode Login(ref string rsLoginName)
        {
            // Reads AUTHENTICATION_TYPE from SYS_CONFIG and picks a login path. Type 0 shows the
            // login dialog, while types 1 and 2 first call ValidateAuthentication and either log
            // in silently with the returned credentials or show the dialog. Success depends only
            // on oTools.LoginName being non-empty afterwards. The name is then copied out,
            // sLoginId is synced, and a new frmRelogin is stored on Tools.
            CEnumerator.ReturnCode iReturn = CEnumerator.ReturnCode.Failure;
            frmRelogin oFrmRelogin = null;
            string[] sArrQuery = null;
            string AppName = string.Empty;
            string sUserName = string.Empty;
            string sPassword = string.Empty;
            DataSet ds = new DataSet(); ;
            string err = string.Empty;
            int nVal = 0;
            int returnVal = 0;
            try
            {
                if (oTools == null)
                {
                    // A null oTools is built from the registry path rather than from sConfigPath.
                    if (InitialiseTools(ref err) < 0)
                    {
                        MessageBox.Show("Configuration File is Missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        iReturn = CEnumerator.ReturnCode.Failure;
                        return  iReturn;
                    }

                }

                sArrQuery = new string[1];
                sArrQuery[0] = "*,SELECT AUTHENTICATION_TYPE FROM SYS_CONFIG";
                // A failed query only shows the error. With no row, a null value or non-numeric
                // text, nVal stays 0 and the ordinary login dialog is used.
                if (oTools.GetData(oTools.Native, sArrQuery, ref ds, ref err) != CConstants.SUCCESS)
                {
                    MessageBox.Show(err, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {

                    if (ds.Tables[0].Rows[0]["AUTHENTICATION_TYPE"] != DBNull.Value)
                    {
                        int.TryParse(ds.Tables[0].Rows[0]["AUTHENTICATION_TYPE"].ToString(), out nVal);
                    }
                }
                if (nVal == 0)
                {

                    oTools.AuthenticationType = 0;
                    // The modal dialog is kept in the field; its outcome is judged afterwards
                    // through oTools.LoginName.
                    wndLogin = new Utilities.frmLogin(ref oTools);
                    wndLogin.Load += HandleLoginWindowLoadEvent;
                    wndLogin.IsCalledFromPlugIn = CConstants.SUCCESS;
                    wndLogin.ShowDialog();
                }
                else if (nVal == 1)
                {
                    oTools.LDAPAuthentication = false;
                    returnVal = oTools.ValidateAuthentication(ref sUserName, ref sPassword, ref AppName, ref err);
                    // For type 1, -1 returns Failure after a message, 0 shows the dialog, and 1
                    // logs in silently through the form without showing it. Any other value
                    // creates the form but neither shows it nor logs in.
                    if (returnVal != 0)
                    {
                        if (returnVal == -1)
                        {
                            MessageBox.Show("Windows authentication failed,please contact your Administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return iReturn;
                        }
                    }
                    // This local form hides the field wndLogin for the rest of this branch.
                    Utilities.frmLogin wndLogin = new Utilities.frmLogin(ref oTools);

                    if (returnVal == 0)
                    {
                        oTools.AuthenticationType = 1;
                        wndLogin.Load += HandleLoginWindowLoadEvent;
                        wndLogin.ShowDialog();
                    }
                    else if (returnVal == 1)
                    {
                        oTools.AuthenticationType = 1;
                        wndLogin.AutoLogin = CConstants.SUCCESS;
                        wndLogin.Load += HandleLoginWindowLoadEvent;
                        wndLogin.Login(sUserName, AppName, sPassword, ref err);

                    }
                }
                else if (nVal == 2)
                {

                    oTools.LDAPAuthentication = false;
                    returnVal = oTools.ValidateAuthentication(ref sUserName, ref sPassword, ref AppName, ref err);
                    wndLogin = new Utilities.frmLogin(ref oTools);

                    // Type 2 treats both -1 and 0 as a reason to show the dialog, so a validation
                    // failure falls back to manual login instead of stopping.
                    if (returnVal == -1 || returnVal == 0)
                    {
                        oTools.AuthenticationType = 2;
                        wndLogin.Load += HandleLoginWindowLoadEvent;
                        wndLogin.ShowDialog();
                    }
                    else if (returnVal == 1)
                    {
                        wndLogin.AutoLogin = CConstants.SUCCESS;
                        oTools.AuthenticationType = 2;
                        wndLogin.Load += HandleLoginWindowLoadEvent;
                        wndLogin.Login(sUserName, AppName, sPassword, ref err);

                    }
                }
                // An empty LoginName after the chosen path counts as not logged in, and Failure is
                // returned.
                if (oTools.LoginName.ToString() == string.Empty)
                {
                    return iReturn;
                }

                rsLoginName = oTools.LoginName.ToString(); //Assigning login id to the Global Property
                // Reads and writes oTools.sLogin_ID through the property, keeping both in step.
                sLoginId = oTools.sLogin_ID;
                sUserName = rsLoginName;
                // Stores login name, user name, password and application name in a new frmRelogin
                // that Tools keeps as oFrmReloginShared.
                oFrmRelogin = new frmRelogin(oTools.LoginName, oTools.UserName, oTools.Password,oTools.ApplicationName,false); // Creating the frmReloginShared object

                oTools.oFrmReloginShared = oFrmRelogin; // Assigning the Frm Relogin Object to Shared

                iReturn = CEnumerator.ReturnCode.Success;
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.MessageBox.Show("Unexpected error during login. ERROR : " + Ex.Message, "WrenchENT", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return iReturn;
        }

        /// <summary>
        /// Check the User is Logged In
        /// </summary>
        /// <param name="sErr"> param is an out param which returns the error, if failed</param>
        /// <returns>if user is already logged in returns true else returns false</returns>
        public bool IsLogIn(ref string sErr)
        {
            string sLoginName = string.Empty;
            bool bLogIn = false;
            sErr = string.Empty;
            try
            {
                if (oTools == null)
                {
                    if (ConnectToWrenchSrv(ref sErr) > 0)
                    {
                        if (Login(ref sLoginName).Equals(CEnumerator.ReturnCode.Success))
                        {
                            bLogIn = true;
                        }
                    }
                      
                }

                else if ((oTools.sLogin_ID).Length == 0)
                {
                    if (Login(ref sLoginName).Equals(CEnumerator.ReturnCode.Success))
                    {
                        bLogIn = true;
                    }
                }
                else
                {
                    bLogIn = true;
                }
                // Reads oTools after every branch, so a null oTools here throws into the catch and
                // returns false.
                object frmRelogin = oTools.oFrmReloginShared ;

            }
            catch (Exception Ex)
            {
            }
            return bLogIn;

        }

        private void HandleLoginWindowLoadEvent(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception Ex)
            {
            }
        }

        #region Write Log
        /// <summary>
        /// Write Error Messages in the File
        /// </summary>
        /// <param name="sMsg"></param>
        private void Writelog(string sMsg)
        {
            // Wraps the message between a timestamped header and an End footer. The same block is
            // appended to Log_Gotoobject.txt beside the executable and beside the file in
            // sConfigPath. A failed first write skips the second, a null sConfigPath makes only
            // the second write fail, and every error is swallowed.
            try
            {
                sMsg = "\r\n====================" + System.DateTime.Now.ToString() + "===================\r\n" + sMsg + "\r\n====================End=====================";
                System.IO.File.AppendAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log_Gotoobject.txt"), sMsg);
                System.IO.File.AppendAllText(System.IO.Path.Combine(Path.GetDirectoryName(sConfigPath), "Log_Gotoobject.txt"), sMsg);
            }
            catch (Exception e)
            {
            }
        }
        #endregion
        #endregion Public Functions
    }
}
