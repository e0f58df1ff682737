// Replacement of GarraVo's missing helper CTool: shows a list of error sentences to the user
// (called by cAutoCAD, cMsExcelWord and frmOpen with the messages a job collected).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarraVo
{
    public static class CTool
    {
        #region Public methods
        /// <summary>
        /// Shows the messages, one a line, beside the given icon in a small modal window with an OK
        /// button. Null or empty messages show nothing.
        /// </summary>
        public static void ShowError(string[] vsMessages, Icon voIcon)
        {
            if (vsMessages == null || vsMessages.Length == 0) return;

            using (Form oForm = new Form())
            {
                PictureBox picIcon = new PictureBox();
                TextBox txtMessages = new TextBox();
                Button btnOK = new Button();

                if (voIcon != null) picIcon.Image = voIcon.ToBitmap();
                picIcon.Location = new Point(12, 12);
                picIcon.Size = new Size(32, 32);
                picIcon.SizeMode = PictureBoxSizeMode.CenterImage;

                txtMessages.Multiline = true;
                txtMessages.ReadOnly = true;
                txtMessages.ScrollBars = ScrollBars.Both;
                txtMessages.WordWrap = false;
                txtMessages.Location = new Point(56, 12);
                txtMessages.Size = new Size(416, 150);
                txtMessages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                txtMessages.Name = "txtMessages";
                txtMessages.Text = string.Join(Environment.NewLine, vsMessages);

                btnOK.Text = "OK";
                btnOK.Name = "btnOK";
                btnOK.DialogResult = DialogResult.OK;
                btnOK.Location = new Point(397, 172);
                btnOK.Size = new Size(75, 25);
                btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

                oForm.Controls.Add(picIcon);
                oForm.Controls.Add(txtMessages);
                oForm.Controls.Add(btnOK);
                oForm.AcceptButton = btnOK;
                oForm.CancelButton = btnOK;
                oForm.ClientSize = new Size(484, 207);
                oForm.MinimizeBox = false;
                oForm.MaximizeBox = false;
                oForm.ShowInTaskbar = false;
                oForm.StartPosition = FormStartPosition.CenterScreen;
                oForm.Name = "frmShowError";
                oForm.Text = "GarraVo";
                oForm.ShowDialog();
            }
        }
        #endregion
    }
}
