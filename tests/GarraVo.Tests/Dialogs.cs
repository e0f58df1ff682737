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
    /// run under Xvfb does not block. Mono shows a message box as a Form of type MessageBoxForm.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer oTimer = new Timer { Interval = 50 };
        private readonly string[] asNames;

        public Dialogs(params string[] vasFormNames)
        {
            asNames = vasFormNames;
            oTimer.Tick += (s, e) => CloseOpen();
            oTimer.Start();
        }

        private void CloseOpen()
        {
            foreach (Form oForm in Application.OpenForms.Cast<Form>().ToList())
            {
                if (oForm.GetType().Name == "MessageBoxForm")
                {
                    FieldInfo oField = oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Texts.Add((string)oField.GetValue(oForm));
                    oForm.Close();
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
        }
    }
}
