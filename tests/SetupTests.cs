using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using PrivoZo;
using Xunit;

// The tests share the registry key and open windows, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivoZo.Tests
{
    public class SetupTests
    {
        private const string AppFolder = "ZaloAutomationPro";
        private const string KeyPath = @"Software\mivatix\zalo";

        private static T Field<T>(ModernSetupForm form, string name)
        {
            return (T)typeof(ModernSetupForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work", Guid.NewGuid().ToString("N"))).FullName;
        }

        // Runs a test that writes InstallDir, then puts back whatever value was there before.
        private static void KeepingInstallDir(Action test)
        {
            object saved = Registry.CurrentUser.CreateSubKey(KeyPath).GetValue("InstallDir");
            try { test(); }
            finally
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
                {
                    if (saved != null) key.SetValue("InstallDir", saved);
                    else key.DeleteValue("InstallDir", false);
                }
            }
        }

        // A real mouse click on the X display that the tests run on.
        private static void ClickOn(Control control)
        {
            Point p = control.PointToScreen(new Point(10, control.Height / 2));
            Application.DoEvents();
            Process.Start("xdotool", string.Format("mousemove {0} {1} click 1", p.X, p.Y)).WaitForExit();
            for (int i = 0; i < 40; i++)
            {
                Application.DoEvents();
                Thread.Sleep(25);
            }
        }

        [Fact]
        public void StartShowsDefaultFolderAndDiskSpace()
        {
            using (ModernSetupForm form = new ModernSetupForm())
            {
                Assert.Equal(ModernSetupForm.DetectDefaultInstallDir(), Field<TextBox>(form, "txtInstallDir").Text);
                Assert.NotEmpty(Field<Label>(form, "lblDiskSpace").Text);
            }
        }

        [Fact]
        public void InstallUnpacksAppKeepsDataAndSavesFolder()
        {
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            File.WriteAllText(Path.Combine(dir, "data", "profile.json"), "kept");
            File.WriteAllText(Path.Combine(dir, "ZaloAutomationPro_v2.4.3.exe"), "old");
            int lastPercent = -1;

            KeepingInstallDir(() =>
            {
                ModernSetupForm.PerformInstall(dir, false, false, (percent, status) => lastPercent = percent);
                Assert.Equal(dir, Registry.CurrentUser.OpenSubKey(KeyPath).GetValue("InstallDir"));
            });

            Assert.True(File.Exists(Path.Combine(dir, "ZaloAutomationPro.exe")));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(dir, "data", "profile.json")));
            Assert.False(File.Exists(Path.Combine(dir, "ZaloAutomationPro_v2.4.3.exe")));
            Assert.Equal(100, lastPercent);
        }

        [Fact]
        public void NormalizeInstallFolderFollowsItsRules()
        {
            string apps = NewFolder();
            string target = Path.Combine(apps, "mivatix", AppFolder);
            string oldInstall = NewFolder();
            Directory.CreateDirectory(Path.Combine(oldInstall, "data"));

            Assert.Equal(Path.Combine(ModernSetupForm.GetPreferredDriveRoot(), "mivatix", AppFolder), ModernSetupForm.NormalizeInstallFolder("  ", AppFolder));
            Assert.Equal(@"D:\mivatix\ZaloAutomationPro", ModernSetupForm.NormalizeInstallFolder(@"D:\", AppFolder));
            Assert.Equal(oldInstall, ModernSetupForm.NormalizeInstallFolder(oldInstall + "/", AppFolder));
            Assert.Equal(target, ModernSetupForm.NormalizeInstallFolder(target, AppFolder));
            Assert.Equal(target, ModernSetupForm.NormalizeInstallFolder(Path.Combine(apps, "mivatix"), AppFolder));
            Assert.Equal(target, ModernSetupForm.NormalizeInstallFolder(apps, AppFolder));
        }

        [Fact]
        public void CleanupDeletesOnlyLeftoversDirectlyInTheFolder()
        {
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            string[] kept = { "ZaloAutomationPro.exe", "PrivoZoSetup.exe", "Helper.exe", "notes.txt", Path.Combine("data", "cache.tmp") };
            string[] swept = { "ZaloAutomationPro_v2.4.3.exe", "ZaloAutomationPro (1).exe", "download.old" };
            foreach (string name in kept) File.WriteAllText(Path.Combine(dir, name), "");
            foreach (string name in swept) File.WriteAllText(Path.Combine(dir, name), "");

            ModernSetupForm.CleanupOldVersionedExes(dir, Path.Combine(dir, "PrivoZoSetup.exe"));

            foreach (string name in kept) Assert.True(File.Exists(Path.Combine(dir, name)), name);
            foreach (string name in swept) Assert.False(File.Exists(Path.Combine(dir, name)), name);
        }

        [Fact]
        public void DetectReusesSavedFolderOnlyWhileItHoldsTheApp()
        {
            string fallback = Path.Combine(ModernSetupForm.GetPreferredDriveRoot(), "mivatix", AppFolder);
            string saved = NewFolder();
            string mainExe = Path.Combine(saved, "ZaloAutomationPro.exe");
            File.WriteAllText(mainExe, "");

            KeepingInstallDir(() =>
            {
                Registry.CurrentUser.CreateSubKey(KeyPath).SetValue("InstallDir", saved);
                Assert.Equal(saved, ModernSetupForm.DetectDefaultInstallDir());
                File.Delete(mainExe);
                Assert.Equal(fallback, ModernSetupForm.DetectDefaultInstallDir());
                Registry.CurrentUser.CreateSubKey(KeyPath).DeleteValue("InstallDir");
                Assert.Equal(fallback, ModernSetupForm.DetectDefaultInstallDir());
            });
        }

        [Fact]
        public void ProgressIsClampedAndDiskLineTellsRootedFromRelative()
        {
            using (ModernSetupForm form = new ModernSetupForm())
            {
                MethodInfo setProgress = typeof(ModernSetupForm).GetMethod("SetProgress", BindingFlags.NonPublic | BindingFlags.Instance);
                RoundedProgressBar bar = Field<RoundedProgressBar>(form, "progressBar");
                setProgress.Invoke(form, new object[] { 120, "" });
                Assert.Equal(100, bar.Value);
                setProgress.Invoke(form, new object[] { -5, "" });
                Assert.Equal(0, bar.Value);

                TextBox folderBox = Field<TextBox>(form, "txtInstallDir");
                Label diskLine = Field<Label>(form, "lblDiskSpace");
                folderBox.Text = AppDomain.CurrentDomain.BaseDirectory;
                Assert.StartsWith("✔", diskLine.Text);
                folderBox.Text = "relative";
                Assert.StartsWith("⚠", diskLine.Text);
            }
        }

        [Fact]
        public void ClickTogglesCheckBoxUnlessDisabled()
        {
            using (ModernSetupForm form = new ModernSetupForm())
            {
                RoundedCheckBox shortcut = Field<RoundedCheckBox>(form, "chkDesktopShortcut");
                RoundedCheckBox autoLaunch = Field<RoundedCheckBox>(form, "chkAutoLaunch");
                autoLaunch.Enabled = false;
                form.Show();

                ClickOn(shortcut);
                ClickOn(autoLaunch);

                Assert.False(shortcut.Checked);
                Assert.True(autoLaunch.Checked);
            }
        }
    }
}
