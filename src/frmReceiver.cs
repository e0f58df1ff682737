// Replacement of GarraVo's missing helper window frmReceiver: cMsExcelWord shows it at the start of every
// command and closes it at the end, so that the dialogs the command opens have a foreground window of
// this process to sit on.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarraVo
{
    /// <summary>
    /// A borderless, invisible 1x1 window that takes the foreground when shown. Callers use only
    /// new frmReceiver(), Show() and Close().
    /// </summary>
    public class frmReceiver : Form
    {
        #region Constructor
        public frmReceiver()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            ClientSize = new Size(1, 1);
            Opacity = 0;
            TopMost = true;
            Name = "frmReceiver";
            Text = string.Empty;
        }
        #endregion

        #region Events
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Activate();
        }
        #endregion
    }
}
