// Replacement of the framework's session object (Shared.Tools): settings, sign-in, logging and shared-drive
// members that GarraVo calls. Data access is in Tools.Data.cs.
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

        public void Initilise() { throw new NotImplementedException(); }

        public void ReadAndPopulateControlData() { throw new NotImplementedException(); }

        public string GetMAC_ID() { throw new NotImplementedException(); }

        public int GetMachineNameAndIp(ref string rsMachineName, ref string rsIpAddress, ref string rsErr) { throw new NotImplementedException(); }

        public int GetLogOnServerDetails(ref string rsMacID, ref string rsMacIP, ref string rsServerText, ref string rsErr) { throw new NotImplementedException(); }

        #endregion

        #region "Sign-in"

        public int ValidateAuthentication(ref string rsLoginName, ref string rsPassword, ref string rsLoginID, ref string rsErr) { throw new NotImplementedException(); }

        public int Relogin(ref string rsToken) { throw new NotImplementedException(); }

        public int LogOut(ref string rsErr) { throw new NotImplementedException(); }

        #endregion

        #region "Settings read from the server"

        public int ProjectSecurity { get; set; }
        public int ShowProjIndependentDocs { get; set; }
        public int IntegratePart { get; set; }
        public int IntegrateBOM { get; set; }
        public int IntegrateWrenchDrive { get; set; }
        public int DocumentPublishing { get; set; }
        public bool bShowAttachments { get; set; }

        public string GetCustomObjectTableName(int viObjectType, bool vbFlag) { throw new NotImplementedException(); }

        public int GetDefaultCommentShareType(int viAssoType) { throw new NotImplementedException(); }

        #endregion

        #region "Document operations"

        /// <summary>"SUCCESS" after the add-document dialog has added a document.</summary>
        public string DOC_OPERATION { get; set; } = "";
        public string checkoutPath { get; set; } = "";
        public int CheckoutToOriginal { get; set; }

        public int ValidateCopyFileToLocalServer(int viFileID) { throw new NotImplementedException(); }

        public void Refresh_CheckOutStatus() { throw new NotImplementedException(); }

        public void RefreshWorkspace_Event(RefreshWS eRefresh, int viValue1, int viValue2, int viValue3, bool vbFlag) { throw new NotImplementedException(); }

        #endregion

        #region "Shared drive"

        public string sharedDriveLetter { get; set; } = "";
        public string sharedPath { get; set; } = "";

        public string GetSharedDrivePath() { throw new NotImplementedException(); }

        public bool IsFileSavedToSharedDrive(int viValue1, int viValue2, string vsFilePath) { throw new NotImplementedException(); }

        public bool IsFilePathInSharedDrive(string vsFilePath) { throw new NotImplementedException(); }

        public int ChangeFileAttributes(string vsFilePath, FileAttributes eAttributes, ref string rsErr) { throw new NotImplementedException(); }

        public int ApplyWindowsSecurityToDirectory(string vsPath, int viRight, AccessControlType eControlType, ref string rsErr, bool vbFlag) { throw new NotImplementedException(); }

        #endregion

        #region "Messages and logging"

        public string GetMessage(string vsDefaultText, int viMessageNo, bool vbFlag) { throw new NotImplementedException(); }

        public void Msg() { throw new NotImplementedException(); }

        public void ErrorLog(string vsDetails, string vsMessage, string vsFunction, string vsClass, string vsProject) { throw new NotImplementedException(); }

        public void PrintDiagResult(string vsText) { throw new NotImplementedException(); }

        #endregion
    }
}
