// Stand-ins for the framework's smaller Shared types that GarraVo uses: event arguments, result and
// settings types, the open-form registry, the cache (lookup lists read from the database), the download thread and the re-login screen
// (host program's screen). No explorer view is cached (UIOperations.ExplorerViewOperations has nothing to
// clear); InterFaceThread copies the files of a download as MultiThreadControl.DownloadContainer does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Shared
{
    #region "Event arguments and results"

    /// <summary>Arguments of Tools.FastTrackDocuments: the documents to fast-track as a change request.</summary>
    public class DCRArgs : EventArgs
    {
        public DataTable voDtObjects { get; set; }
        public int viCalledFrom { get; set; }
    }

    public class FunctionReturn
    {
        public enum Result { Success, Failure, Invalid }

        public Result FunctionResult { get; set; }
        public string Message { get; set; } = "";
    }

    public static class Global
    {
        public enum AUTHENTICATION_TYPE { MIX = 2 }
    }

    #endregion

    #region "Screens and helpers"

    /// <summary>Registry of the open module windows, found by caption.</summary>
    public class UIOperations
    {
        public enum ExpViewOprTypes { ClearViewCache }

        /// <summary>The open window with that caption, or null.</summary>
        public Form GetExistingFormObject(string vsCaption)
        {
            foreach (Form oForm in Application.OpenForms)
                if (!oForm.IsDisposed && oForm.Text == vsCaption) return oForm;
            return null;
        }

        public void DisposeExistingTransForm(string vsCaption)
        {
            Form oForm = GetExistingFormObject(vsCaption);
            if (oForm != null) oForm.Dispose();
        }

        /// <summary>Brings the open window with that caption to the front: 1, or 0 when none is open.</summary>
        public int ShowExistingForm(string vsCaption)
        {
            Form oForm = GetExistingFormObject(vsCaption);
            if (oForm == null) return 0;
            oForm.WindowState = FormWindowState.Normal;
            oForm.Activate();
            return 1;
        }

        /// <summary>Registers a new window under its caption; the open windows are the registry, so the caption is all it needs.</summary>
        public static void Load(string vsCaption, Form voForm, ref bool rbCreated)
        {
            voForm.Text = vsCaption;
            rbCreated = true;
        }

        /// <summary>Explorer views are read anew each time; no cache is kept to clear.</summary>
        public static void ExplorerViewOperations(ExpViewOprTypes eOperation) { }
    }

    /// <summary>The framework's client cache of lookup lists: each key is read from its table once per session.</summary>
    public class CacheManager
    {
        private Tools oTools;
        private static readonly Dictionary<string, DataTable> oCache = new Dictionary<string, DataTable>();

        public CacheManager(ref Tools roTools) { oTools = roTools; }

        /// <summary>The list of vsKey in table 0 ("MAIL_FILEATTACHTYPE": FILETYPE, FILETYPE_ID of MAIL_FILE_ATTACH_TYPE). 1, or -1 with the reason.</summary>
        public int GetFromCache(string vsKey, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oDt;
                lock (oCache)
                    if (!oCache.TryGetValue(vsKey, out oDt))
                    {
                        if (vsKey != "MAIL_FILEATTACHTYPE") throw new ArgumentException("No cached list " + vsKey + ".");
                        oCache[vsKey] = oDt = ServerSql.Table(oTools, "SELECT FILETYPE, FILETYPE_ID FROM MAIL_FILE_ATTACH_TYPE ORDER BY FILETYPE_ID");
                    }
                roDs = new DataSet();
                roDs.Tables.Add(oDt.Copy());
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return -1;
            }
        }
    }

    /// <summary>Runs a download described by a DataSet (started on its own thread by the caller).</summary>
    public class InterFaceThread
    {
        private Tools oTools;

        public InterFaceThread(ref Tools roTools) { oTools = roTools; }

        /// <summary>Copies the file of each job of table 0 in turn: FILE_OPERATION_TYPE 1 copies the vault file FILE_ID to
        /// CLIENT_FILE_PATH, 0 copies CLIENT_FILE_PATH into the vault file. A job that fails is logged and the next one
        /// runs; nothing is thrown, since the caller's thread has no one to catch it.</summary>
        public void StartThread(DataSet voDsInfo)
        {
            DataRow[] aoJobs = voDsInfo != null && voDsInfo.Tables.Count > 0 ? voDsInfo.Tables[0].Select() : new DataRow[0];
            foreach (DataRow oRow in aoJobs)
            {
                try
                {
                    Vault.Transfer(oTools, oRow);
                }
                catch (Exception eX)
                {
                    oTools.ErrorLog(eX.ToString(), eX.Message, "StartThread", "InterFaceThread", "Shared");
                }
            }
        }
    }

    /// <summary>Re-login screen kept on Tools (oFrmReloginShared) for the session.</summary>
    public class frmRelogin : Form
    {
        public frmRelogin(string vsLoginName, string vsUserName, string vsPassword, string vsAppName, bool vbFlag) { }
    }

    #endregion
}
