/*
 * Hosts a job container form that runs download and upload jobs, and handles each job as it
 * completes. The constructor builds a separate Tools object from the caller's settings and creates
 * the container with it. The container is docked borderless inside this window. startDownload
 * passes a DataSet of jobs to the container. When the container raises evtJobCompleted, the
 * handler moves to the UI thread and reads the job row's FILE_OPERATION_TYPE. It sends type 1 to
 * CheckOut and type 0 to AddDoc. CheckOut can append the checked-out file to a watch-list XML file
 * in the user's local application data folder. CloseDownloadWIndow may be called from any thread.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using System.IO;
using System.Security;

namespace GarraVo
{
    /// <summary>
    /// Displays the Job Container where download operations can be monitored.
    /// Add one container pe thread.
    /// </summary>
    /// <category>Files</category>
    /// <example>
    /// frmDownloadManager oCurrentDownMgr = new frmDownloadManager(ref m_oToolsShared);
    /// oCurrentDownMgr.startDownload(odsFileInfo, ref m_oToolsShared);
    /// </example>
    public partial class frmDownloadManager : Form
    {
        /// <summary>
        /// Container form that runs the jobs. It is created with this form's Tools copy, shown
        /// inside this form, and its evtJobCompleted event drives CheckOut and AddDoc.
        /// </summary>
        MultiThreadControl.DownloadContainer dwncntr;
        /// <summary>
        /// Tools instance built in the constructor from the caller's values, not the caller's
        /// object. ErrorLog, ServerURL, ServerID and LoginName below all come from it.
        /// </summary>
        Shared.Tools oTools;

        /// <category>Files</category>
        /// <param name="roTools">Nucleus Tools Object</param>
        /// <example>    
        /// frmDownloadManager oCurrentDownMgr = new frmDownloadManager(ref m_oToolsShared);
        /// </example>
        public frmDownloadManager( ref Shared.Tools roTools)
        {
            try
            {
                // Connection, proxy and credential settings are copied before the Initilise call,
                // and the session values such as LoginName, IDs and token after it.
                // RunningOnThread is set to 1 on this copy only.
                oTools = new Shared.Tools();
                oTools.oCredentials = roTools.oCredentials;
                oTools.ApplicationName = roTools.ApplicationName;
                oTools.ApplicationPath = roTools.ApplicationPath;
                oTools.LocalUserAppDataPath = roTools.LocalUserAppDataPath;
                oTools.ServerURL = roTools.ServerURL;
                oTools.ProxyURL = roTools.ProxyURL;
                oTools.ProxyUserName = roTools.ProxyUserName;
                oTools.ProxyPassword = roTools.ProxyPassword;
                oTools.LocalServerID = roTools.LogOnServerID;
                oTools.RunningOnThread = 1;
                oTools.Initilise();
                oTools.LoginName = roTools.LoginName;
                // Check-out status refreshes raised by the copy are forwarded to the caller's
                // Refresh_CheckOutStatus handler, so the original Tools still receives them.
                oTools.oRefreshCheckOutStatus += new Shared.Tools.RefreshCheckOutStatus(roTools.Refresh_CheckOutStatus);
                oTools.SloginID = roTools.SloginID;
                oTools.ServerID = roTools.ServerID;
                oTools.UserName = roTools.UserName;
                oTools.UserOriginCode = roTools.UserOriginCode;
                oTools.NextIdleTime = roTools.NextIdleTime;
                oTools.LogID = roTools.LogID;
                oTools.MainServerID = roTools.MainServerID;
                oTools.LogOnServerID = roTools.LogOnServerID;
                oTools.LogOnServerName = roTools.LogOnServerName;
                oTools.ServerConnectionMode = roTools.ServerConnectionMode;
                oTools.sToken = roTools.sToken;
                oTools.oIShowObj = roTools.oIShowObj;
                //reference when ever the call to the wrench proxy service is required the 
                //reference of wrenchDrive will be used
                oTools.oFrmReloginShared = roTools.oFrmReloginShared;
                //reference required for progress bar in showmessage
                oTools.oToolsShared = roTools;
                oTools.MainWindowHandle = roTools.MainWindowHandle;
                oTools.LDAPAuthentication = roTools.LDAPAuthentication;
                // The container gets the copy rather than roTools, so every job it runs uses this
                // form's Tools instance.
                dwncntr = new MultiThreadControl.DownloadContainer(ref oTools);
                InitializeComponent();

                //Unwire Event
                dwncntr.evtJobCompleted -=new MultiThreadControl.DownloadContainer.JobCompleted(dwncntr_evtJobCompleted);
                // Following the removal just above, this leaves exactly one
                // dwncntr_evtJobCompleted subscription on the container.
                dwncntr.evtJobCompleted += new MultiThreadControl.DownloadContainer.JobCompleted(dwncntr_evtJobCompleted);
                 // TopLevel must be false before Parent is set to this form, because WinForms will
                 // not add a top-level form to another control. With no border and Dock Fill, the
                 // container fills the client area.
                 dwncntr.TopLevel = false;
                 dwncntr.FormBorderStyle = FormBorderStyle.None;
                 dwncntr.Parent = this;
                 dwncntr.Dock = DockStyle.Fill;
                // Adds the user control to the main form and displays the control.
                dwncntr.BringToFront();
                dwncntr.Show();
            }
            catch (Exception ex)
            {
                // The error is only logged and the constructor still returns, possibly before
                // InitializeComponent or the container setup has run.
                oTools.ErrorLog(ex.ToString(), ex.Message, "frmDownloadMgr", "frmDownloadmgr", "Framework");
            }
        }

        /// <summary>
        /// Handles evtJobCompleted, which may be raised on a worker thread. A FILE_OPERATION_TYPE
        /// that is not numeric throws a FormatException, which is logged and shown in a message
        /// box.
        /// </summary>
        private void dwncntr_evtJobCompleted(DataRow oDrowObject)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Invoke waits until the UI-thread call finishes. That second call takes the
                    // branches below, so CheckOut and AddDoc run only on the UI thread.
                    Invoke(new MultiThreadControl.DownloadContainer.JobCompleted(dwncntr_evtJobCompleted), new object[] { oDrowObject });
                }
                else if (Convert.ToInt32(oDrowObject["FILE_OPERATION_TYPE"].ToString()) == 1)
                {
                    // For example, "1" goes here and "0" goes to AddDoc. Any other number matches
                    // neither branch and the job is ignored.
                    CheckOut(oDrowObject);
                }
                else if (Convert.ToInt32(oDrowObject["FILE_OPERATION_TYPE"].ToString()) == 0)
                {
                    AddDoc(oDrowObject);
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.Message, ex.ToString(), "dwncntr_evtJobCompleted", "Download", "Framework");
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        private void AddDoc(DataRow oDrowObject)
        {
            try
            {
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.Message, ex.ToString(), "AddDoc", "Download", "Framework");
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            
        }
        /// <summary>
        /// Writes to the watch list only when the job row's TO_BE_WATCHED is 1. A non-numeric
        /// FILE_ID or TO_BE_WATCHED throws, and the error is logged and shown.
        /// </summary>
        private void CheckOut(DataRow oDrowObject)
        {
            try
            {
                string sMsg = string.Empty;
                string sFilePath = string.Empty;
                string[] sFileNames = new string[1];
                string[] sFilePaths = new string[1];
                string sFileId = string.Empty;
                Document.DocumentTools oDocTools = new Document.DocumentTools(ref oTools);
                Utilities.DocumentTools oUtilDocTools = new Utilities.DocumentTools(ref oTools);
                // Open On watch or not
                if (Convert.ToInt32(oDrowObject["TO_BE_WATCHED"]) == 1)
                {
                    //update the file_info. xml file information
                    DataSet oDsFile = new DataSet(); ;
                    DataRow oDrFile;
                    string sXmlpath;
                    // The watch list file lives in the local application data path. When the file
                    // exists, its contents are loaded; otherwise the DataSet stays empty.
                    sXmlpath = Path.Combine(oTools.LocalUserAppDataPath, "WrenchFileWatcher.xml");
                    if (File.Exists(sXmlpath))
                    {
                        oDsFile.ReadXml(sXmlpath);
                    }
                    // If there is no file, or the file yields no tables, a FILE_INFO table with
                    // the seven watch columns is built; the Contains checks pass on this fresh
                    // table. If the file did load tables, the code expects one named FILE_INFO
                    // with these columns.
                    if (oDsFile == null || oDsFile.Tables.Count < 1)
                    {
                        DataTable oDtable = new DataTable();
                        oDtable.TableName = "FILE_INFO";
                        oDsFile.Tables.Add(oDtable);
                        if (!oDsFile.Tables["FILE_INFO"].Columns.Contains("FILE_PATH")) oDsFile.Tables["FILE_INFO"].Columns.Add("FILE_PATH", typeof(string));
                        if (!oDsFile.Tables["FILE_INFO"].Columns.Contains("FILE_NAME")) oDsFile.Tables["FILE_INFO"].Columns.Add("FILE_NAME", typeof(string));

                        if (!oDsFile.Tables["FILE_INFO"].Columns.Contains("CHECKOUT_PATH")) oDsFile.Tables["FILE_INFO"].Columns.Add("CHECKOUT_PATH", typeof(string));
                        if (!oDsFile.Tables["FILE_INFO"].Columns.Contains("SERVER_URL")) oDsFile.Tables["FILE_INFO"].Columns.Add("SERVER_URL", typeof(string));
                        if (!oDsFile.Tables["FILE_INFO"].Columns.Contains("SERVER_ID")) oDsFile.Tables["FILE_INFO"].Columns.Add("SERVER_ID", typeof(int));
                        if (!oDsFile.Tables["FILE_INFO"].Columns.Contains("FILE_ID")) oDsFile.Tables["FILE_INFO"].Columns.Add("FILE_ID", typeof(int));
                        if (!oDsFile.Tables["FILE_INFO"].Columns.Contains("COUT_BY")) oDsFile.Tables["FILE_INFO"].Columns.Add("COUT_BY", typeof(string));



                    }
                    if (oDsFile != null && oDsFile.Tables.Count > 0)
                    {
                        // Each completed check-out appends one row and rewrites the whole file, so
                        // entries read from the file are kept. FILE_PATH and CHECKOUT_PATH both
                        // get CLIENT_FILE_PATH.
                        oDrFile = oDsFile.Tables["FILE_INFO"].NewRow();
                        oDrFile["FILE_PATH"] = oDrowObject["CLIENT_FILE_PATH"].ToString() ;
                        oDrFile["FILE_NAME"] = oDrowObject["ORIGINAL_F_NAME"].ToString();
                        oDrFile["CHECKOUT_PATH"] = oDrowObject["CLIENT_FILE_PATH"].ToString();

                        oDrFile["SERVER_URL"] = oTools.ServerURL;
                        oDrFile["SERVER_ID"] = oTools.ServerID;
                        oDrFile["FILE_ID"] = Convert.ToInt32(oDrowObject["FILE_ID"].ToString());
                        oDrFile["COUT_BY"] = oTools.CompileSQL(oTools.LoginName);
                       
                        oDsFile.Tables["FILE_INFO"].Rows.Add(oDrFile);
                        // WriteXml with only a path writes no schema. On the next ReadXml the
                        // column types are inferred, not the int types set for SERVER_ID and
                        // FILE_ID when the table is built.
                        oDsFile.WriteXml(sXmlpath);
                        oDsFile = null;
                        oDrFile = null;
                    }

                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.Message, ex.ToString(), "CheckOut", "Download", "Framework");
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Starts the download operations
        /// </summary>
        /// <category>Files</category>
        /// <param name="voDsInfo">Dataset of download operation setailsd</param>
        /// <param name="roTools">NUcleus Tools object</param>
        /// <example>
        /// frmDownloadManager oCurrentDownMgr = new frmDownloadManager(ref m_oToolsShared);
        /// oCurrentDownMgr.startDownload(odsFileInfo, ref m_oToolsShared);
        /// </example>
        public void startDownload(DataSet voDsInfo, ref Shared.Tools roTools)
        {
            try
            {
                // Logs a diagnostic line and hands the DataSet to the container, which runs the
                // jobs with the Tools copy it was given in the constructor. Failures are only
                // logged.
                oTools.PrintDiagResult("Start Download/Upload Operation");
                dwncntr.Start(voDsInfo);

            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "startDownload", "frmDownloadMgr", "Framework");
            }
            finally
            {

            }

        }

        /// <summary>
        /// Delegate type used to marshal CloseDownloadWIndow onto the UI thread.
        /// </summary>
        public delegate void CloseForm();
        /// <summary>
        /// Safe to call from any thread. Off the UI thread it re-invokes itself through Invoke,
        /// which waits for the close to finish; on the UI thread it closes the form directly.
        /// </summary>
        public void CloseDownloadWIndow()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new CloseForm(CloseDownloadWIndow));
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "frmDownloadManager_FormClosed", "frmDownloadMgr", "Framework");
            }
        }

        private void frmDownloadManager_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "frmDownloadManager_FormClosed", "frmDownloadMgr", "Framework");
            }
        }
    }
}
