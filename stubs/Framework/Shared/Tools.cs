// Replacement of the framework's session object (Shared.Tools): settings, sign-in, logging and shared-drive
// members that GarraVo calls. Data access is in Tools.Data.cs. Refresh_CheckOutStatus, which no job reaches (no
// code raises oRefreshCheckOutStatus), throws NotImplementedException.
using System;
using System.Data;
using System.IO;
using System.Security.AccessControl;

namespace Shared
{
    public partial class Tools
    {
        #region "Types"

        public enum RefreshWS { All }

        public delegate void RefreshCheckOutStatus();

        #endregion

        #region "Session"

        /// <summary>Genealogy tree of the last connect, shared by every Tools of the process.</summary>
        public static DataSet oDsGenealogy;

        /// <summary>The server's database of the last connect: where the file service stand-in finds the server.</summary>
        internal static string ServerDatabase = "";

        public string ApplicationName { get; set; } = "";
        public string ApplicationPath { get; set; } = "";
        public string LocalUserAppDataPath { get; set; } = "";
        public string ServerURL { get; set; } = "";
        public string ProxyURL { get; set; } = "";
        public string ProxyUserName { get; set; } = "";
        public string ProxyPassword { get; set; } = "";
        public System.Net.ICredentials oCredentials { get; set; }

        public string sToken { get; set; } = "";
        public string sLogin_ID { get; set; } = "";
        public string SloginID { get; set; } = "";
        public string LoginName { get; set; } = "";
        public string UserName { get; set; } = "";
        public string Password { get; set; } = "";
        public string UserOriginCode { get; set; } = "";
        public int LogID { get; set; }
        public bool LoginSuccessStatus { get; set; }
        public int miLoginSessionExpired { get; set; }
        public DateTime NextIdleTime { get; set; }
        public int AuthenticationType { get; set; }
        public bool LDAPAuthentication { get; set; }
        public bool IsLoggERROR { get; set; }

        public int ServerID { get; set; }
        public int LocalServerID { get; set; }
        public int LogOnServerID { get; set; }
        public string LogOnServerName { get; set; } = "";
        public int MainServerID { get; set; }
        public int ServerConnectionMode { get; set; }
        public int RunningOnThread { get; set; }
        public IntPtr MainWindowHandle { get; set; }

        public IShowObjects oIShowObj { get; set; }
        public frmRelogin oFrmReloginShared { get; set; }
        public Tools oToolsShared { get; set; }

        public event EventHandler<DCRArgs> FastTrackDocuments;
        public event RefreshCheckOutStatus oRefreshCheckOutStatus;

        /// <summary>Checks the connection to the server's database and takes the server ids; throws when it fails.</summary>
        public void Initilise()
        {
            using (OpenConnection()) { }
            ServerDatabase = ServerURL;
            if (ServerID == 0) ServerID = LocalServerID;
            if (LogOnServerID == 0) LogOnServerID = ServerID;
            if (MainServerID == 0) MainServerID = ServerID;
        }

        /// <summary>Takes the server's settings (SYS_CONFIG) into the session.</summary>
        public void ReadAndPopulateControlData()
        {
            DataTable oDt = ServerSql.Table(this, "SELECT * FROM SYS_CONFIG");
            if (oDt.Rows.Count == 0) return;
            DataRow oRow = oDt.Rows[0];
            AuthenticationType = Convert.ToInt32(oRow["AUTHENTICATION_TYPE"]);
            ProjectSecurity = Convert.ToInt32(oRow["PROJECT_SECURITY"]);
            ShowProjIndependentDocs = Convert.ToInt32(oRow["SHOW_PROJ_INDEPENDENT_DOCS"]);
            IntegratePart = Convert.ToInt32(oRow["INTEGRATE_PART"]);
            IntegrateBOM = Convert.ToInt32(oRow["INTEGRATE_BOM"]);
            IntegrateWrenchDrive = Convert.ToInt32(oRow["INTEGRATE_WRENCH_DRIVE"]);
            DocumentPublishing = Convert.ToInt32(oRow["DOCUMENT_PUBLISHING"]);
        }

        /// <summary>The physical address of this machine's first working network card.</summary>
        public string GetMAC_ID()
        {
            foreach (System.Net.NetworkInformation.NetworkInterface oNic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                if (oNic.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback && oNic.GetPhysicalAddress().GetAddressBytes().Length > 0)
                    return oNic.GetPhysicalAddress().ToString();
            return "";
        }

        /// <summary>This machine's name and first IPv4 address. 1 or -1.</summary>
        public int GetMachineNameAndIp(ref string rsMachineName, ref string rsIpAddress, ref string rsErr)
        {
            try
            {
                rsMachineName = Environment.MachineName;
                rsIpAddress = "127.0.0.1";
                foreach (System.Net.IPAddress oIp in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
                    if (oIp.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) { rsIpAddress = oIp.ToString(); break; }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>This machine's physical address and first IPv4 address, and the log-on server's SERVER_DESC. 1 or -1.</summary>
        public int GetLogOnServerDetails(ref string rsMacID, ref string rsMacIP, ref string rsServerText, ref string rsErr)
        {
            try
            {
                rsMacID = GetMAC_ID();
                foreach (System.Net.IPAddress oIP in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
                    if (oIP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) { rsMacIP = oIP.ToString(); break; }
                DataTable oDt = ServerSql.Table(this, "SELECT SERVER_DESC FROM SERVER_MST WHERE SERVER_ID = @p0", LogOnServerID);
                rsServerText = oDt.Rows.Count == 0 ? "" : oDt.Rows[0][0].ToString();
                return 1;
            }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        #endregion

        #region "Sign-in"

        /// <summary>Windows sign-in: 1 when the operating-system user is a user of USER_MSTR (rsLoginName set), 0 when
        /// it is not (the sign-in screen is shown), -1 when the check fails.</summary>
        public int ValidateAuthentication(ref string rsLoginName, ref string rsPassword, ref string rsDomain, ref string rsErr)
        {
            try
            {
                object oLogin = ServerSql.Scalar(this, "SELECT LOGIN_NAME FROM USER_MSTR WHERE LOGIN_NAME = @p0", Environment.UserName);
                if (oLogin == null)
                {
                    rsErr = "The Windows user " + Environment.UserName + " is not a user of this server.";
                    return 0;
                }
                rsLoginName = oLogin.ToString();
                rsPassword = "";
                rsDomain = Environment.UserDomainName;
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }

        /// <summary>Signs the session's user in again after the session ended, with the password of the sign-in (the
        /// operating-system user of a Windows sign-in has none): 1 with the new token, -1 when that fails.</summary>
        public int Relogin(ref string rsToken)
        {
            Tools oThis = this;
            string sLoginId = "", sErr = "";
            bool bWindows = Password == "" && string.Equals(LoginName, Environment.UserName, StringComparison.OrdinalIgnoreCase);
            return new Nucleus_GateWay.cAccessControl(ref oThis).SignIn(ServerID, -1, LoginName, Password, !bWindows, SloginID, Environment.MachineName, ref rsToken, ref sLoginId, ref sErr) == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS ? 1 : -1;
        }

        /// <summary>Closes the session: 1 when a user was signed in, -1 when none was.</summary>
        public int LogOut(ref string rsErr)
        {
            if (sToken == "")
            {
                rsErr = "No user is logged in.";
                return -1;
            }
            Tools oThis = this;
            Nucleus_GateWay.cAccessControl oAccess = new Nucleus_GateWay.cAccessControl(ref oThis);
            int iRet = oAccess.Logout(sToken, ref rsErr) == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS ? 1 : -1;
            LoginName = sLogin_ID = sToken = UserName = Password = "";
            miLoginSessionExpired = 0;
            return iRet;
        }

        /// <summary>Marks the session of sToken as used now (GetData calls it); when the session was closed or had
        /// gone SYS_CONFIG.SESSION_TIMEOUT minutes without use, sets miLoginSessionExpired to 1 instead.</summary>
        internal void KeepSessionAlive(Npgsql.NpgsqlConnection voCon)
        {
            if (sToken == "" || miLoginSessionExpired == 1) return;
            if (ServerSql.Command(voCon, null, "UPDATE USER_SESSION S SET LAST_ACCESS_ON = LOCALTIMESTAMP FROM SYS_CONFIG C WHERE S.TOKEN = @p0 AND S.LAST_ACCESS_ON + C.SESSION_TIMEOUT * INTERVAL '1 minute' > LOCALTIMESTAMP", sToken).ExecuteNonQuery() == 0)
                miLoginSessionExpired = 1;
        }

        #endregion

        #region "Settings read from the server"

        public int ProjectSecurity { get; set; }
        public int ShowProjIndependentDocs { get; set; }
        public int IntegratePart { get; set; }
        public int IntegrateBOM { get; set; }
        public int IntegrateWrenchDrive { get; set; }
        public int DocumentPublishing { get; set; }
        public bool bShowAttachments { get; set; }

        /// <summary>The CUSTOM_*_CHAR_DETAILS table that holds the custom characteristics of an object type (Enumerators.Objects); "" for none.</summary>
        public string GetCustomObjectTableName(int viObjectType, bool vbFlag)
        {
            switch ((Enumerators.Objects)viObjectType)
            {
                case Enumerators.Objects.Document: return "CUSTOM_DOC_CHAR_DETAILS";
                case Enumerators.Objects.WBS: return "CUSTOM_TASK_CHAR_DETAILS";
                case Enumerators.Objects.Part: return "CUSTOM_PART_CHAR_DETAILS";
                case Enumerators.Objects.Project:
                case Enumerators.Objects.ProjectIssue: return "CUSTOM_PROJECT_CHAR_DETAILS";
                case Enumerators.Objects.ChangeRequest: return "CUSTOM_CHANGE_REQUEST_CHAR_DETAILS";
                case Enumerators.Objects.ChangeNote: return "CUSTOM_CHANGE_NOTE_CHAR_DETAILS";
                case Enumerators.Objects.ProductStructure: return "CUSTOM_PRODUCT_STRUCTURE_CHAR_DETAILS";
                case Enumerators.Objects.Transmittal: return "CUSTOM_TRANSMITTAL_CHAR_DETAILS";
                default: return "";
            }
        }

        /// <summary>The share type a new comment file gets: no setting names one, so 0 (not shared).</summary>
        public int GetDefaultCommentShareType(int viAssoType) { return 0; }

        #endregion

        #region "Document operations"

        /// <summary>"SUCCESS" after the add-document dialog has added a document.</summary>
        public string DOC_OPERATION { get; set; } = "";
        public string checkoutPath { get; set; } = "";
        public int CheckoutToOriginal { get; set; }

        /// <summary>1 when the file is in the vault and may be copied to this server, -1 when it is not.</summary>
        public int ValidateCopyFileToLocalServer(int viFileID)
        {
            return ServerSql.Scalar(this, "SELECT 1 FROM FILE_INDEX WHERE FILE_ID = @p0", viFileID) == null ? -1 : 1;
        }

        public void Refresh_CheckOutStatus() { throw new NotImplementedException(); }

        /// <summary>Raised by RefreshWorkspace_Event for the host's workspace window (none is open in a plug-in session).</summary>
        public event Action<RefreshWS, int, int, int, bool> WorkspaceRefresh;

        public void RefreshWorkspace_Event(RefreshWS eRefresh, int viValue1, int viValue2, int viValue3, bool vbFlag)
        {
            WorkspaceRefresh?.Invoke(eRefresh, viValue1, viValue2, viValue3, vbFlag);
        }

        #endregion

        #region "Shared drive"

        public string sharedDriveLetter { get; set; } = "";
        public string sharedPath { get; set; } = "";

        /// <summary>The product drive's folder (SERVER_MST.WRENCH_DRIVE_SHARED_PATH of the session's server).</summary>
        public string GetSharedDrivePath()
        {
            DataTable oDt = ServerSql.Table(this, "SELECT WRENCH_DRIVE_SHARED_PATH FROM SERVER_MST WHERE SERVER_ID = @p0", ServerID);
            return oDt.Rows.Count == 0 ? "" : oDt.Rows[0][0].ToString();
        }

        /// <summary>True when the path is on the shared drive: its letter ("W:"), SHARED_PATH or WRENCH_DRIVE_SHARED_PATH.</summary>
        public bool IsFileSavedToSharedDrive(int viValue1, int viValue2, string vsFilePath)
        {
            if (string.IsNullOrWhiteSpace(vsFilePath)) return false;
            DataTable oDt = ServerSql.Table(this, "SELECT DRIVE_LETTER, SHARED_PATH, WRENCH_DRIVE_SHARED_PATH FROM SERVER_MST WHERE SERVER_ID = @p0", ServerID);
            if (oDt.Rows.Count == 0) return false;
            if (oDt.Rows[0][0].ToString().Trim() != "" && vsFilePath.StartsWith(oDt.Rows[0][0].ToString().Trim() + ":", StringComparison.OrdinalIgnoreCase)) return true;
            return SharedRest(vsFilePath, oDt.Rows[0][1].ToString()) != null || SharedRest(vsFilePath, oDt.Rows[0][2].ToString()) != null;
        }

        /// <summary>
        /// What follows the shared root in vsPath, null when vsPath is not below it. The code maps "W:\x" to the
        /// root + "\x" by plain concatenation, so the rest is taken as it stands and "W:" + rest gives the
        /// drive-letter form back exactly.
        /// </summary>
        internal static string SharedRest(string vsPath, string vsRoot)
        {
            if (vsRoot == "" || !vsPath.StartsWith(vsRoot, StringComparison.OrdinalIgnoreCase)) return null;
            string sRest = vsPath.Substring(vsRoot.Length);
            return sRest == "" || sRest[0] == '\\' || sRest[0] == '/' || vsRoot.EndsWith("\\") || vsRoot.EndsWith("/") ? sRest : null;
        }

        public bool IsFilePathInSharedDrive(string vsFilePath) { return IsFileSavedToSharedDrive(0, 0, vsFilePath); }

        /// <summary>Sets the attributes of a shared-drive file. 1 or -1.</summary>
        public int ChangeFileAttributes(string vsFilePath, FileAttributes eAttributes, ref string rsErr)
        {
            try { File.SetAttributes(vsFilePath, eAttributes); return 1; }
            catch (Exception eX) { rsErr = eX.Message; return -1; }
        }

        /// <summary>
        /// Gives the user edit rights (4) on a shared-drive file or takes them back (0). Windows ACLs do not exist on
        /// this platform: the path is checked and the rights are left to the file's attributes, which the callers set.
        /// </summary>
        public int ApplyWindowsSecurityToDirectory(string vsPath, int viRight, AccessControlType eControlType, ref string rsErr, bool vbFlag)
        {
            if (File.Exists(vsPath) || Directory.Exists(vsPath)) return 1;
            rsErr = "The path " + vsPath + " does not exist.";
            return -1;
        }

        #endregion

        #region "Messages and logging"

        /// <summary>The text of message viMessageNo in MESSAGE_CONTENT_MASTER, else the caller's default text.</summary>
        public string GetMessage(string vsDefaultText, int viMessageNo, bool vbFlag)
        {
            try
            {
                object oText = ServerSql.Scalar(this, "SELECT MESSAGE_CONTENT FROM MESSAGE_CONTENT_MASTER WHERE MESSAGE_CONTENT_ID = @p0", viMessageNo);
                if (oText != null) return oText.ToString();
            }
            catch (Exception) { }
            return vsDefaultText;
        }

        /// <summary>Lets the screen catch up (pending paints and events) before the caller goes on.</summary>
        public void Msg() { System.Windows.Forms.Application.DoEvents(); }

        /// <summary>Appends the error to WA_DocLib_Log.txt in the session's temporary folder; never fails.</summary>
        public void ErrorLog(string vsDetails, string vsMessage, string vsFunction, string vsClass, string vsProject)
        {
            PrintDiagResult(string.Format("ERROR {0}.{1}.{2}: {3} {4}", vsProject, vsClass, vsFunction, vsMessage, vsDetails));
        }

        public void PrintDiagResult(string vsText)
        {
            try
            {
                string sFolder = LocalUserAppDataPath == "" ? Path.GetTempPath() : LocalUserAppDataPath;
                File.AppendAllText(Path.Combine(sFolder, "WA_DocLib_Log.txt"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + vsText + Environment.NewLine);
            }
            catch (Exception) { }
        }

        #endregion
    }
}
