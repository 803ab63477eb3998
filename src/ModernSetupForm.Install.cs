/*
 * The other half of the installer window: the controls that BuildUI creates, the constructor,
 * the two user32 calls behind window dragging, and PerformInstall, which the worker thread runs.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PrivoZo
{
    public partial class ModernSetupForm
    {
        // Vendor folder that groups the ecosystem's apps; the registry key Software\mivatix\zalo names it too.
        private const string ECOSYSTEM_ROOT_FOLDER = "mivatix";

        private readonly Image brandEyeImg = LoadEmbeddedImage("brand_eye.png");
        private readonly Image appLogoImg = LoadEmbeddedImage("app_logo.png");

        private TextBox txtInstallDir;
        private RoundedButton btnBrowse;
        private Label lblDiskSpace;
        private RoundedCheckBox chkDesktopShortcut;
        private RoundedCheckBox chkAutoLaunch;
        private Label lblProgressStatus;
        private RoundedProgressBar progressBar;
        private RoundedButton btnInstall;
        private bool isInstalling;

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        public ModernSetupForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ClientSize = new Size(700, 500);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = Color.FromArgb(6, 10, 18);
            this.Text = "Zalo Automation Pro";

            BuildUI();
            txtInstallDir.Text = DetectDefaultInstallDir();
            UpdateDiskSpaceLabel();
        }

        private static Image LoadEmbeddedImage(string name)
        {
            return new Bitmap(typeof(ModernSetupForm).Assembly.GetManifestResourceStream(name));
        }

        /// <summary>
        /// Installs the app into targetDir: creates the folder, sweeps leftovers, unpacks the
        /// embedded app.zip over it (other files such as data\ stay), saves InstallDir in the
        /// registry, then makes the shortcuts and starts the app when asked.
        /// </summary>
        public static void PerformInstall(string targetDir, bool createShortcut, bool autoLaunch, Action<int, string> progress)
        {
            progress(5, "Đang tạo thư mục cài đặt...");
            Directory.CreateDirectory(targetDir);

            progress(15, "Đang dọn dẹp phiên bản cũ...");
            CleanupOldVersionedExes(targetDir, Application.ExecutablePath);

            progress(30, "Đang giải nén phần mềm...");
            using (Stream payload = typeof(ModernSetupForm).Assembly.GetManifestResourceStream("app.zip"))
            using (ZipArchive zip = new ZipArchive(payload, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string destination = Path.Combine(targetDir, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    if (entry.Name.Length > 0) entry.ExtractToFile(destination, true);
                }
            }

            progress(75, "Đang lưu thông tin cài đặt...");
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\mivatix\zalo"))
            {
                regKey.SetValue("InstallDir", targetDir);
            }

            string mainExe = Path.Combine(targetDir, "ZaloAutomationPro.exe");
            if (createShortcut)
            {
                progress(85, "Đang tạo biểu tượng Desktop & Start Menu...");
                string shortcut = "[InternetShortcut]\r\nURL=" + new Uri(mainExe).AbsoluteUri + "\r\n";
                foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolder.Programs })
                {
                    string folderPath = Environment.GetFolderPath(folder);
                    if (Directory.Exists(folderPath))
                        File.WriteAllText(Path.Combine(folderPath, "Zalo Automation Pro.url"), shortcut);
                }
            }

            if (autoLaunch)
            {
                progress(95, "Đang khởi động phần mềm...");
                Process.Start(new ProcessStartInfo(mainExe) { WorkingDirectory = targetDir });
            }

            progress(100, "Cài đặt hoàn tất!");
        }
    }
}
