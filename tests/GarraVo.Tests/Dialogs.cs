using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GarraVo.Tests
{
    /// <summary>
    /// Records and closes the message boxes (and the dialogs named) that the code under test opens, so that a
    /// run under Xvfb does not block. Mono shows a message box as a Form of type MessageBoxForm. On Dispose it
    /// disposes every form it saw or that is still open: Mono makes the active form the owner of a dialog and
    /// keeps it after the dialog closes, and neither the code nor Mono's MessageBox disposes its dialogs, so
    /// the finalizer would detach a dialog from an owner whose font is already finalized (GDI+ InvalidParameter
    /// on the finalizer thread, which ends the test run).
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer oTimer = new Timer { Interval = 50 };
        private readonly string[] asNames;
        private readonly Dictionary<string, Action<Form>> oAnswers = new Dictionary<string, Action<Form>>();
        private bool bYes;
        private readonly HashSet<Form> oSeen = new HashSet<Form>();

        public Dialogs(params string[] vasFormNames)
        {
            asNames = vasFormNames;
            oTimer.Tick += (s, e) => CloseOpen();
            oTimer.Start();
        }

        /// <summary>Hands the dialog of that type name, once shown, to vAnswer (which fills and closes it).</summary>
        public Dialogs Answer(string vsFormName, Action<Form> vAnswer)
        {
            oAnswers[vsFormName] = vAnswer;
            return this;
        }

        /// <summary>Answers Yes to the message boxes that ask Yes or No (their text is still recorded).</summary>
        public Dialogs Yes()
        {
            bYes = true;
            return this;
        }

        /// <summary>Clicks OK on the dialog of that type name, once shown.</summary>
        public Dialogs OK(string vsFormName)
        {
            return Answer(vsFormName, f => ((Button)f.Controls["btnOK"]).PerformClick());
        }

        /// <summary>Signs in as admin on the sign-in screen.</summary>
        public Dialogs SignIn(string vsLogin = "admin", string vsPassword = "admin")
        {
            return Answer("frmLogin", f =>
            {
                f.Controls["txtLoginName"].Text = vsLogin;
                f.Controls["txtPassword"].Text = vsPassword;
                ((Button)f.Controls["btnOK"]).PerformClick();
                if (f.Visible) { Texts.Add(f.Controls["lblError"].Text); f.Close(); }
            });
        }

        private void CloseOpen()
        {
            foreach (Form oForm in Application.OpenForms.Cast<Form>().ToList())
            {
                oSeen.Add(oForm);
                if (oForm.GetType().Name == "MessageBoxForm")
                {
                    FieldInfo oField = oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Texts.Add((string)oField.GetValue(oForm));
                    Button oYes = oForm.Controls.OfType<Button>().FirstOrDefault(b => bYes && b.Text == "Yes");
                    if (oYes != null) oYes.PerformClick(); else oForm.Close();
                }
                else if (oAnswers.ContainsKey(oForm.GetType().Name) && oForm.Visible)
                {
                    oAnswers[oForm.GetType().Name](oForm);
                }
                else if (asNames.Contains(oForm.GetType().Name) && oForm.Visible)
                {
                    Texts.Add(oForm.Text);
                    oForm.Close();
                }
            }
        }

        public void Dispose()
        {
            oTimer.Stop();
            oTimer.Dispose();
            foreach (Form oForm in oSeen.Concat(Application.OpenForms.Cast<Form>()).ToList()) oForm.Dispose();
        }
    }
}
