// Replacement of the framework's MultiThreadControl namespace: the download/upload container that
// frmDownloadManager embeds. It is a Form (the caller sets TopLevel and FormBorderStyle on it).
// Only the members GarraVo calls; a later issue gives their work.
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace MultiThreadControl
{
    public class DownloadContainer : Form
    {
        #region Delegates and events
        /// <summary>One finished transfer; the row carries FILE_OPERATION_TYPE, TO_BE_WATCHED, CLIENT_FILE_PATH,
        /// ORIGINAL_F_NAME and FILE_ID. May be raised on a worker thread.</summary>
        public delegate void JobCompleted(DataRow voDrJob);
        public event JobCompleted evtJobCompleted;
        #endregion

        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public DownloadContainer(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Transfers
        /// <summary>Starts the transfers listed in voDsJobs.</summary>
        public void Start(DataSet voDsJobs)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
