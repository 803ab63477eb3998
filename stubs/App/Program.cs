/*
 * Stand-in for the app that the setup installs, which is not part of this project: a window
 * that says what it is and shows the folder it runs from. It is built as ZaloAutomationPro.exe
 * and packed into the setup's embedded app.zip.
 */
using System;
using System.Windows.Forms;

namespace PrivoZo.App
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Form window = new Form { Text = "Zalo Automation Pro (stand-in)", Width = 520, Height = 140 };
            window.Controls.Add(new Label
            {
                Text = "Stand-in for the installed app, running from:\n" + Application.StartupPath,
                Dock = DockStyle.Fill
            });
            Application.Run(window);
        }
    }
}
