// Replacement of the framework's MultiThreadControl namespace: the download/upload container that
// frmDownloadManager embeds. It is a Form (the caller sets TopLevel and FormBorderStyle on it) listing the
// jobs; Start copies each job's file on a worker thread between the vault (FILE_INDEX.VAULT_PATH, in full or
// under SERVER_MST.SERVER_VAULT_PATH) and CLIENT_FILE_PATH, and reports every finished job.
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Shared;

namespace MultiThreadControl
{
    public class DownloadContainer : Form
    {
        #region Delegates and events
        /// <summary>One finished transfer; the row carries FILE_OPERATION_TYPE, TO_BE_WATCHED, CLIENT_FILE_PATH,
        /// ORIGINAL_F_NAME and FILE_ID. Raised on the worker thread.</summary>
        public delegate void JobCompleted(DataRow voDrJob);
        public event JobCompleted evtJobCompleted;
        #endregion

        #region Fields
        private Tools oTools;
        private readonly ListView lvJobs = new ListView();
        #endregion

        #region Constructor
        public DownloadContainer(ref Tools roTools)
        {
            oTools = roTools;
            lvJobs.Name = "lvJobs";
            lvJobs.View = View.Details;
            lvJobs.Dock = DockStyle.Fill;
            lvJobs.Columns.Add("File", 200);
            lvJobs.Columns.Add("Operation", 90);
            lvJobs.Columns.Add("Status", 180);
            Controls.Add(lvJobs);
        }
        #endregion

        #region Transfers
        /// <summary>Lists the jobs of voDsJobs.Tables[0] and copies their files one after the other on a worker
        /// thread: FILE_OPERATION_TYPE 1 (check-out) copies the vault file FILE_ID to CLIENT_FILE_PATH, 0 (add)
        /// copies CLIENT_FILE_PATH into the vault file FILE_ID. Each job that succeeds raises evtJobCompleted.</summary>
        public void Start(DataSet voDsJobs)
        {
            DataTable oDtJobs = voDsJobs.Tables[0];
            foreach (DataRow oRow in oDtJobs.Rows)
                lvJobs.Items.Add(new ListViewItem(new string[] { oRow["ORIGINAL_F_NAME"].ToString(),
                    Convert.ToInt32(oRow["FILE_OPERATION_TYPE"]) == 1 ? "Download" : "Upload", "Waiting" }));
            Thread oWorker = new Thread(() =>
            {
                for (int i = 0; i < oDtJobs.Rows.Count; i++)
                {
                    string sStatus = "Done";
                    try
                    {
                        Vault.Transfer(oTools, oDtJobs.Rows[i]);
                    }
                    catch (Exception eX)
                    {
                        sStatus = "Failed: " + eX.Message;
                        oTools.ErrorLog(eX.ToString(), eX.Message, "Start", "DownloadContainer", "MultiThreadControl");
                    }
                    int iItem = i;
                    if (IsHandleCreated) BeginInvoke((MethodInvoker)delegate { lvJobs.Items[iItem].SubItems[2].Text = sStatus; });
                    if (sStatus == "Done" && evtJobCompleted != null) evtJobCompleted(oDtJobs.Rows[i]);
                }
            });
            oWorker.IsBackground = true;
            oWorker.Start();
        }

        #endregion
    }
}
