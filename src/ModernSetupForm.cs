/*
 * Picks and normalizes an install folder, builds the borderless installer window, reports free
 * disk space, and runs the install on a worker thread. DetectDefaultInstallDir first reuses the
 * folder the installer runs from or a folder saved in the registry, and otherwise falls back to
 * GetPreferredDriveRoot. NormalizeInstallFolder turns any path the user types or picks into a
 * folder ending in the app folder under ECOSYSTEM_ROOT_FOLDER, and StartInstallation applies it
 * again just before installing. The isInstalling flag is shared by the close button, Browse,
 * window dragging and StartInstallation, so nothing can be changed while the worker runs. The
 * worker reports back through SetProgress, which moves each update onto the UI thread, and
 * CleanupOldVersionedExes is a standalone static sweep of leftover files.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Compression;
using System.Threading;
using Microsoft.Win32;

namespace PrivoZo
{
    public partial class ModernSetupForm : Form
    {
        /// <summary>
        /// Tự động quét các ổ đĩa trên máy tính của người dùng Windows. 
        /// ★ NGHIỆP VỤ: Ưu tiên chọn Ổ đĩa D:\ nếu có. Nếu không có D:\, ưu tiên E:\, sau đến F:\ và các ổ đĩa khác.
        /// Cuối cùng mới fallback về ổ C:\.
        /// </summary>
        public static string GetPreferredDriveRoot()
        {
            // Lần lượt quét theo thứ tự: D -> E -> F -> G... cuối cùng mới dùng C
            string[] priorityDrives = { "D:\\", "E:\\", "F:\\", "G:\\", "H:\\", "I:\\" };
            // Drives are tried strictly in array order and the first acceptable one wins. If D:
            // has 300 MB free and E: has 2 GB, E:\ is returned.
            foreach (string drive in priorityDrives)
            {
                // A drive that fails to be queried is skipped by the empty catch, so one bad drive
                // letter never stops the scan.
                try
                {
                    DriveInfo info = new DriveInfo(drive);
                    // Absent drives report IsReady false and are skipped. Only fixed and removable
                    // drives qualify, so optical and network drives are never chosen.
                    if (info.IsReady && (info.DriveType == DriveType.Fixed || info.DriveType == DriveType.Removable))
                    {
                        // The threshold is 500 × 1024 × 1024 = 524,288,000 bytes, and the
                        // comparison is strict, so a drive with exactly that much free space is
                        // rejected.
                        if (info.AvailableFreeSpace > 500L * 1024 * 1024) // Dung lượng khả dụng trên 500MB
                        {
                            return drive;
                        }
                    }
                }
                catch {}
            }
            // C: is returned without any readiness or free-space check. It is the result whenever
            // none of D: through I: qualifies.
            return "C:\\";
        }

        /// <summary>
        /// Phát hiện thư mục cài đặt cũ nếu máy tính đã từng cài đặt bản mã nguồn Zalo trước đó (Hỗ trợ Auto-Update).
        /// </summary>
        public static string DetectDefaultInstallDir()
        {
            // Any exception in either lookup falls through to the default path at the end rather
            // than reaching the caller.
            try
            {
                // 1. Nếu installer đang đứng ngay trên thư mục phần mềm đã cài thì giữ nguyên thư mục đó.
                // Không ưu tiên ổ D: khi người dùng đang chạy từ một thư mục cài đặt thủ công khác.
                string exeDir = Path.GetDirectoryName(Application.ExecutablePath);
                // Running from the installed folder is detected by the presence of a data folder,
                // a profiles folder or a profiles.json file beside the executable. That folder is
                // then returned as is, even when the registry points elsewhere.
                if (!string.IsNullOrEmpty(exeDir))
                {
                    if (Directory.Exists(Path.Combine(exeDir, "data")) ||
                        Directory.Exists(Path.Combine(exeDir, "profiles")) ||
                        File.Exists(Path.Combine(exeDir, "profiles.json")))
                    {
                        return exeDir;
                    }
                }

                // 2. Ưu tiên lấy đường dẫn cài đặt cũ từ khóa USER Registry riêng biệt của Zalo Automation Pro
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\mivatix\zalo"))
                {
                    // A missing key yields null here, and the method then drops to the drive-based
                    // default.
                    if (regKey != null)
                    {
                        string savedDir = regKey.GetValue("InstallDir") as string;
                        // The test is a case-insensitive substring match on "\temp\" with
                        // backslashes on both sides. A path like ...\AppData\Local\Temp\abc is
                        // rejected, but one ending exactly in \Temp with nothing after it is not.
                        bool looksLikeTempInstallerDir =
                            !string.IsNullOrWhiteSpace(savedDir) &&
                            savedDir.IndexOf(@"\temp\", StringComparison.OrdinalIgnoreCase) >= 0;
                        // The saved folder is reused only if it still exists and still contains
                        // the main executable. A stale registry value left after the files were
                        // deleted is therefore ignored.
                        if (!string.IsNullOrWhiteSpace(savedDir) &&
                            !looksLikeTempInstallerDir &&
                            Directory.Exists(savedDir) &&
                            File.Exists(Path.Combine(savedDir, "ZaloAutomationPro.exe")))
                        {
                            return savedDir;
                        }
                    }
                }
            }
            catch {}

            // Tự động khởi tạo trên ổ đĩa ưu tiên: <thư mục hệ sinh thái>\ZaloAutomationPro
            return Path.Combine(GetPreferredDriveRoot(), ECOSYSTEM_ROOT_FOLDER, "ZaloAutomationPro");
        }

        /// <summary>
        /// Maps any user-chosen path to the final install folder. Blank input becomes the
        /// preferred-drive default, a bare drive gets ECOSYSTEM_ROOT_FOLDER and folderName
        /// appended, and an existing install is kept as is. The result ends in folderName, so
        /// calling the method again on its own output returns it unchanged, which StartInstallation
        /// relies on.
        /// </summary>
        public static string NormalizeInstallFolder(string selectedDir, string folderName)
        {
            if (string.IsNullOrWhiteSpace(selectedDir))
                return Path.Combine(GetPreferredDriveRoot(), ECOSYSTEM_ROOT_FOLDER, folderName);

            // Trailing separators are trimmed so that "D:\" becomes "D:" for the drive check
            // below. Without the trim, Path.GetFileName would return an empty leaf for a path like
            // "E:\Apps\" and the leaf checks would never match.
            string clean = selectedDir.Trim().TrimEnd('\\', '/');
            // Example: "D:\" trims to "D:", which has length 2, so the result is "D:\" +
            // ECOSYSTEM_ROOT_FOLDER + "\" + folderName.
            if (clean.Length == 2 && clean[1] == ':')
                return clean + "\\" + ECOSYSTEM_ROOT_FOLDER + "\\" + folderName;

            // An existing install is kept even when its folder has a different name. The
            // executable name is checked as written here, whatever folderName is passed.
            if (Directory.Exists(Path.Combine(clean, "data")) ||
                File.Exists(Path.Combine(clean, "ZaloAutomationPro.exe")))
                return clean;

            // Example: "E:\Apps" has leaf "Apps", which matches neither name, so it becomes
            // E:\Apps\<ECOSYSTEM_ROOT_FOLDER>\<folderName>. Picking the root folder itself only
            // gets folderName appended, which avoids nesting the root folder twice.
            string leaf = Path.GetFileName(clean);
            if (string.Equals(leaf, folderName, StringComparison.OrdinalIgnoreCase))
                return clean;
            if (string.Equals(leaf, ECOSYSTEM_ROOT_FOLDER, StringComparison.OrdinalIgnoreCase))
                return Path.Combine(clean, folderName);

            return Path.Combine(clean, ECOSYSTEM_ROOT_FOLDER, folderName);
        }


        #region GIAO DIỆN
        /// <summary>
        /// Creates every control once, in code, at fixed pixel positions. Fields assigned here
        /// (txtInstallDir, btnBrowse, lblDiskSpace, the check boxes, progressBar, btnInstall,
        /// lblProgressStatus) must exist before UpdateDiskSpaceLabel, SetProgress or
        /// StartInstallation run.
        /// </summary>
        private void BuildUI()
        {
            Color bgColor = Color.FromArgb(6, 10, 18);

            PictureBox picEye = new PictureBox()
            {
                Image = brandEyeImg,
                SizeMode = PictureBoxSizeMode.Zoom,
                Location = new Point(32, 16),
                Size = new Size(46, 46),
                BackColor = bgColor
            };
            this.Controls.Add(picEye);

            // The doubled ampersand shows as one "&" because Label treats a single "&" as a
            // mnemonic marker by default.
            Label lblBrand = new Label()
            {
                Text = "AI && AUTOMATION",
                Font = new Font("Segoe UI", 7.5f, FontStyle.Bold),
                ForeColor = Color.FromArgb(56, 189, 248),
                Location = new Point(86, 16),
                AutoSize = true,
                BackColor = bgColor
            };
            this.Controls.Add(lblBrand);

            Label lblTitle = new Label()
            {
                Text = "AI TỰ ĐỘNG HÓA",
                Font = new Font("Segoe UI", 12f, FontStyle.Bold),
                ForeColor = Color.White,
                Location = new Point(85, 30),
                AutoSize = true,
                BackColor = bgColor
            };
            this.Controls.Add(lblTitle);

            Label lblSlogan = new Label()
            {
                Text = "Việc gì cần tự động hóa — Nghĩ ngay tới mivatix.example",
                Font = new Font("Segoe UI", 8f, FontStyle.Regular),
                ForeColor = Color.FromArgb(148, 163, 184),
                Location = new Point(86, 51),
                AutoSize = true,
                BackColor = bgColor
            };
            this.Controls.Add(lblSlogan);

            RoundedBadge badge = new RoundedBadge
            {
                Text = "● BỘ CÀI ĐẶT CHÍNH THỨC",
                Font = new Font("Segoe UI", 8f, FontStyle.Bold),
                ForeColor = Color.FromArgb(34, 211, 238),
                BackColor = bgColor,
                FillColor = Color.FromArgb(10, 25, 47),
                BorderColor = Color.FromArgb(14, 116, 144),
                CornerRadius = 15,
                Location = new Point(438, 23),
                Size = new Size(184, 30)
            };
            this.Controls.Add(badge);

            // Custom Close Button
            RoundedButton btnClose = new RoundedButton
            {
                Text = "✕",
                Font = new Font("Segoe UI", 10.5f, FontStyle.Bold),
                ForeColor = Color.FromArgb(148, 163, 184),
                BackColor = bgColor,
                FillStart = Color.FromArgb(15, 23, 42),
                FillEnd = Color.FromArgb(15, 23, 42),
                HoverStart = Color.FromArgb(220, 38, 38),
                HoverEnd = Color.FromArgb(185, 28, 28),
                BorderColor = Color.FromArgb(30, 41, 59),
                BorderWidth = 1,
                CornerRadius = 10,
                Size = new Size(34, 34),
                Location = new Point(this.Width - 64, 21)
            };
            btnClose.MouseEnter += (s, e) => { btnClose.ForeColor = Color.White; };
            btnClose.MouseLeave += (s, e) => { btnClose.ForeColor = Color.FromArgb(148, 163, 184); };
            // Closing is ignored while an install is running, so the worker thread is never left
            // posting to a closed form through this button.
            btnClose.Click += (s, e) => { if (!isInstalling) this.Close(); };
            this.Controls.Add(btnClose);

            RoundedAppIcon appBox = new RoundedAppIcon
            {
                IconImage = appLogoImg,
                BackColor = bgColor,
                BorderColor = Color.FromArgb(56, 189, 248),
                CornerRadius = 14,
                Location = new Point(32, 90),
                Size = new Size(52, 52)
            };
            this.Controls.Add(appBox);

            Label lblAppName = new Label()
            {
                Text = "Zalo Automation Pro",
                Font = new Font("Segoe UI", 18.5f, FontStyle.Bold),
                ForeColor = Color.White,
                Location = new Point(96, 89),
                AutoSize = true,
                BackColor = bgColor
            };
            this.Controls.Add(lblAppName);

            // UseMnemonic is turned off here so the single "&" in this text is shown literally
            // instead of being treated as a mnemonic marker.
            Label lblVer = new Label()
            {
                Text = "Phiên bản v2.4.4  •  Windows 64-bit  •  Tự động tạo thư mục & dọn sạch bản cũ",
                Font = new Font("Segoe UI", 9.5f, FontStyle.Regular),
                ForeColor = Color.FromArgb(56, 189, 248),
                Location = new Point(98, 126),
                AutoSize = true,
                UseMnemonic = false,
                BackColor = bgColor
            };
            this.Controls.Add(lblVer);

            // Target Dir Panel Card
            Color cardBg = Color.FromArgb(12, 20, 37);
            RoundedCard dirCard = new RoundedCard
            {
                Location = new Point(32, 164),
                Size = new Size(636, 98),
                BackColor = bgColor,
                CardFillColor = cardBg,
                CardBorderColor = Color.FromArgb(30, 52, 88),
                CornerRadius = 16
            };

            Label lblDirLabel = new Label()
            {
                Text = "THƯ MỤC CÀI ĐẶT MẶC ĐỊNH (TỰ ĐỘNG ƯU TIÊN Ổ D:\\, E:\\, F:\\ — BẤM 'CHỌN THƯ MỤC...' ĐỂ ĐỔI):",
                Font = new Font("Segoe UI", 8f, FontStyle.Bold),
                ForeColor = Color.FromArgb(148, 163, 184),
                BackColor = cardBg,
                Location = new Point(18, 13),
                AutoSize = true
            };
            dirCard.Controls.Add(lblDirLabel);

            RoundedInputBox dirBoxWrap = new RoundedInputBox
            {
                Location = new Point(16, 38),
                Size = new Size(432, 42),
                BackColor = cardBg,
                BoxFillColor = bgColor,
                BoxBorderColor = Color.FromArgb(38, 68, 112),
                CornerRadius = 10
            };

            // The initial Text is set before the TextChanged handler is attached, so the
            // disk-space label stays empty until the text changes or UpdateDiskSpaceLabel is
            // called directly.
            txtInstallDir = new TextBox
            {
                Text = "C:\\ZaloAutomationPro",
                Font = new Font("Consolas", 11f, FontStyle.Bold),
                BackColor = bgColor,
                ForeColor = Color.FromArgb(240, 249, 255),
                BorderStyle = BorderStyle.None,
                Location = new Point(14, 11),
                Size = new Size(404, 22)
            };
            txtInstallDir.TextChanged += (s, e) => UpdateDiskSpaceLabel();
            dirBoxWrap.Controls.Add(txtInstallDir);
            dirCard.Controls.Add(dirBoxWrap);

            btnBrowse = new RoundedButton
            {
                Text = "📁 Chọn thư mục...",
                Font = new Font("Segoe UI", 9.5f, FontStyle.Bold),
                BackColor = cardBg,
                FillStart = Color.FromArgb(16, 32, 58),
                FillEnd = Color.FromArgb(22, 44, 78),
                HoverStart = Color.FromArgb(24, 48, 86),
                HoverEnd = Color.FromArgb(30, 64, 114),
                BorderColor = Color.FromArgb(0, 212, 255),
                BorderWidth = 1.3f,
                CornerRadius = 10,
                ForeColor = Color.FromArgb(56, 224, 255),
                Location = new Point(460, 38),
                Size = new Size(160, 42)
            };
            btnBrowse.Click += (s, e) =>
            {
                // Browsing is blocked during installation. The text box is also disabled then, so
                // the target folder cannot change under the worker.
                if (!isInstalling)
                {
                    string selectedDir = ModernFolderPicker.PickFolder(
                        this.Handle,
                        txtInstallDir.Text,
                        "Chọn nơi cài đặt Zalo Automation Pro");
                    // A null or empty result is treated as the user cancelling, and the current
                    // path is left unchanged.
                    if (!string.IsNullOrEmpty(selectedDir))
                    {
                        txtInstallDir.Text = NormalizeInstallFolder(selectedDir, "ZaloAutomationPro");
                        // Clearing the selection and moving the caret to the end keeps the tail of
                        // a long path, the folder name, in view.
                        txtInstallDir.SelectionLength = 0;
                        txtInstallDir.SelectionStart = txtInstallDir.Text.Length;
                        // This explicit refresh is needed because assigning the same text does not
                        // raise TextChanged, for example when the normalized folder equals the
                        // current one.
                        UpdateDiskSpaceLabel();
                    }
                }
            };
            dirCard.Controls.Add(btnBrowse);

            this.Controls.Add(dirCard);

            lblDiskSpace = new Label()
            {
                Text = "",
                Font = new Font("Segoe UI", 9f, FontStyle.Regular),
                ForeColor = Color.FromArgb(52, 211, 153),
                Location = new Point(34, 272),
                AutoSize = true,
                BackColor = bgColor
            };
            this.Controls.Add(lblDiskSpace);

            chkDesktopShortcut = new RoundedCheckBox
            {
                Text = "Tạo biểu tượng (Shortcut) ra ngoài màn hình Desktop & Start Menu",
                Font = new Font("Segoe UI", 9.5f, FontStyle.Regular),
                ForeColor = Color.FromArgb(226, 232, 240),
                BackColor = bgColor,
                Location = new Point(34, 302),
                Size = new Size(600, 26),
                Checked = true
            };
            this.Controls.Add(chkDesktopShortcut);

            chkAutoLaunch = new RoundedCheckBox
            {
                Text = "Tự động mở phần mềm ngay sau khi cài đặt hoàn tất",
                Font = new Font("Segoe UI", 9.5f, FontStyle.Regular),
                ForeColor = Color.FromArgb(226, 232, 240),
                BackColor = bgColor,
                Location = new Point(34, 332),
                Size = new Size(600, 26),
                Checked = true
            };
            this.Controls.Add(chkAutoLaunch);

            lblProgressStatus = new Label()
            {
                Text = "",
                Font = new Font("Segoe UI", 9f, FontStyle.Bold),
                ForeColor = Color.FromArgb(56, 189, 248),
                Location = new Point(34, 362),
                AutoSize = true,
                Visible = false,
                BackColor = bgColor
            };
            this.Controls.Add(lblProgressStatus);

            progressBar = new RoundedProgressBar
            {
                Location = new Point(32, 383),
                Size = new Size(636, 10),
                BackColor = bgColor,
                Visible = false
            };
            this.Controls.Add(progressBar);

            btnInstall = new RoundedButton
            {
                Text = "🚀  CÀI ĐẶT NGAY VÀO THƯ MỤC ĐÃ CHỌN   →",
                Font = new Font("Segoe UI", 11.5f, FontStyle.Bold),
                BackColor = bgColor,
                FillStart = Color.FromArgb(0, 88, 255),
                FillEnd = Color.FromArgb(0, 148, 255),
                HoverStart = Color.FromArgb(14, 110, 255),
                HoverEnd = Color.FromArgb(20, 172, 255),
                BorderColor = Color.FromArgb(56, 189, 248),
                BorderWidth = 1.2f,
                CornerRadius = 14,
                ForeColor = Color.White,
                Location = new Point(32, 398),
                Size = new Size(636, 52)
            };
            btnInstall.Click += (s, e) => StartInstallation();
            this.Controls.Add(btnInstall);

            Label lblFooter = new Label()
            {
                Text = "✔ Một tài khoản Cloud SSO chung     •     ✔ Bảo toàn 100% dữ liệu cũ     •     ✔ Tự động dọn sạch file .exe cũ",
                Font = new Font("Segoe UI", 8.5f, FontStyle.Regular),
                ForeColor = Color.FromArgb(100, 116, 139),
                Location = new Point(32, 460),
                Size = new Size(636, 20),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = bgColor
            };
            this.Controls.Add(lblFooter);

            // Enable true-dragging of the borderless setup window
            this.MouseDown += (s, e) =>
            {
                // Dragging is disabled while installing, matching the locked close and browse
                // controls.
                if (e.Button == MouseButtons.Left && !isInstalling)
                {
                    // The mouse capture held by the form is released first, and only then is the
                    // message sent to the form's own handle.
                    ReleaseCapture();
                    SendMessage(this.Handle, 0xA1, 0x2, 0);
                }
            };
        }

        /// <summary>
        /// Shows free space for the drive of the typed path and falls back to a warning when that
        /// drive cannot be read. It runs on every keystroke through TextChanged, so each failure is
        /// swallowed rather than raised.
        /// </summary>
        private void UpdateDiskSpaceLabel()
        {
            try
            {
                // A relative path such as "foo" has an empty root and goes straight to the
                // warning. A path with invalid characters throws, and the catch also leads to the
                // warning.
                string pathRoot = Path.GetPathRoot(txtInstallDir.Text);
                if (!string.IsNullOrEmpty(pathRoot))
                {
                    DriveInfo drive = new DriveInfo(pathRoot);
                    if (drive.IsReady)
                    {
                        // The byte count is divided by 1024³ to get gigabytes. For example,
                        // 53,687,091,200 free bytes shows as 50.0 GB.
                        double freeGb = drive.AvailableFreeSpace / 1073741824.0;
                        lblDiskSpace.Text = string.Format("✔ Đường dẫn hợp lệ • Ổ đĩa {0} còn trống: {1:0.0} GB • Sẽ cài vào: {2}", pathRoot.TrimEnd('\\'), freeGb, txtInstallDir.Text);
                        lblDiskSpace.ForeColor = Color.FromArgb(52, 211, 153);
                        return;
                    }
                }
            }
            catch {}
            lblDiskSpace.Text = "⚠ Vui lòng chọn ổ đĩa hợp lệ trên máy tính";
            lblDiskSpace.ForeColor = Color.FromArgb(251, 191, 36);
        }

        private void SetProgress(int percent, string statusText)
        {
            // When called from the install thread, the update is re-posted to the UI thread with
            // BeginInvoke. The worker does not wait for it, and updates are applied in the order
            // they were posted.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => SetProgress(percent, statusText)));
                return;
            }
            // Out-of-range values are clamped before they reach the bar, so 120 shows as 100 and
            // -5 shows as 0.
            int safePercent = Math.Max(0, Math.Min(100, percent));
            // The status label and bar start hidden, and the first progress update is what makes
            // them visible.
            lblProgressStatus.Visible = true;
            progressBar.Visible = true;
            lblProgressStatus.Text = statusText;
            progressBar.Value = safePercent;
        }

        private void StartInstallation()
        {
            // A second click while a run is active is ignored. The button is also disabled below,
            // but this guard covers calls made before that takes effect.
            if (isInstalling) return;

            // The folder is normalized again here because the user may have typed into the box
            // instead of using Browse. Writing it back raises TextChanged, which refreshes the
            // disk-space line for the final path.
            string targetDir = NormalizeInstallFolder(txtInstallDir.Text, "ZaloAutomationPro");
            txtInstallDir.Text = targetDir;

            isInstalling = true;
            txtInstallDir.Enabled = false;
            btnBrowse.Enabled = false;
            chkDesktopShortcut.Enabled = false;
            chkAutoLaunch.Enabled = false;
            btnInstall.Enabled = false;
            btnInstall.Text = "⏳ ĐANG CÀI ĐẶT HỆ THỐNG...";

            // The check-box values are read here on the UI thread and captured as locals, so the
            // worker never touches controls directly.
            bool createShortcut = chkDesktopShortcut.Checked;
            bool autoLaunch = chkAutoLaunch.Checked;

            // PerformInstall runs off the UI thread and receives SetProgress as its progress
            // callback, which keeps the window responsive.
            Thread installThread = new Thread(() =>
            {
                try
                {
                    PerformInstall(targetDir, createShortcut, autoLaunch, SetProgress);
                    // On success the form is closed through BeginInvoke, because Close must run on
                    // the UI thread. isInstalling is never reset on this path.
                    this.BeginInvoke(new Action(() =>
                    {
                        this.Close();
                    }));
                }
                catch (Exception ex)
                {
                    // On failure every control locked above is re-enabled and the button text is
                    // restored, so the user can change the folder and retry, and the error message
                    // is shown.
                    this.BeginInvoke(new Action(() =>
                    {
                        isInstalling = false;
                        txtInstallDir.Enabled = true;
                        btnBrowse.Enabled = true;
                        chkDesktopShortcut.Enabled = true;
                        chkAutoLaunch.Enabled = true;
                        btnInstall.Enabled = true;
                        btnInstall.Text = "🚀  CÀI ĐẶT NGAY VÀO THƯ MỤC ĐÃ CHỌN   →";
                        MessageBox.Show(this, "Lỗi trong quá trình cài đặt:\n" + ex.Message, "Lỗi cài đặt", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
            });
            // As a background thread, the worker does not keep the process alive once the main
            // window has exited.
            installThread.IsBackground = true;
            installThread.Start();
        }

        /// <summary>
        /// ★ TỰ ĐỘNG XÓA TRIỆT ĐỂ CÁC PHIÊN BẢN EXE CŨ VÀ THỨ RÁC ĐUÔI .EXE ★
        /// </summary>
        public static void CleanupOldVersionedExes(string targetDir, string selfExePath)
        {
            // Every failure is swallowed, both for the whole sweep and per file, so cleanup can
            // never make the install fail.
            try
            {
                // A missing target folder is treated as nothing to clean.
                if (string.IsNullOrEmpty(targetDir) || !Directory.Exists(targetDir)) return;

                string mainExeName = "ZaloAutomationPro.exe";
                string baseName = Path.GetFileNameWithoutExtension(mainExeName); // "ZaloAutomationPro"

                // Only files directly in targetDir are examined; subfolders such as data are never
                // entered.
                foreach (string file in Directory.GetFiles(targetDir))
                {
                    try
                    {
                        string filename = Path.GetFileName(file);
                        // The current main executable and the running installer itself are always
                        // kept. selfExePath must be a full path in the same form
                        // Directory.GetFiles returns, because the comparison is a case-insensitive
                        // whole-string match.
                        if (string.Equals(filename, mainExeName, StringComparison.OrdinalIgnoreCase)) continue;
                        if (string.Equals(file, selfExePath, StringComparison.OrdinalIgnoreCase)) continue;

                        string lower = filename.ToLowerInvariant();

                        bool isTarget = false;
                        // Among .exe files, a name is targeted if it contains "_v", "-v",
                        // "_update", "-update" or "setup", or starts with "update_". For example,
                        // "ZaloAutomationPro_v2.4.3.exe" is removed because it contains "_v".
                        if (lower.EndsWith(".exe"))
                        {
                            // Dọn dẹp triệt để mọi phiên bản exe cũ
                            if (lower.Contains("_v") || lower.Contains("-v") || lower.Contains("_update") ||
                                lower.Contains("-update") || lower.Contains("setup") || lower.StartsWith("update_"))
                            {
                                isTarget = true;
                            }
                            else if (!string.IsNullOrEmpty(baseName) &&
                                     lower.StartsWith(baseName.ToLowerInvariant()) &&
                                     !string.Equals(lower, mainExeName.ToLowerInvariant()))
                            {
                                isTarget = true;
                            }
                        }
                        else if (lower.EndsWith(".old") || lower.EndsWith(".tmp"))
                        {
                            isTarget = true;
                        }

                        if (isTarget)
                        {
                            // Attributes are reset to Normal first so that a read-only file does
                            // not make File.Delete throw. A file that is locked or in use still
                            // fails and is skipped by the inner catch.
                            File.SetAttributes(file, FileAttributes.Normal);
                            File.Delete(file);
                        }
                    }
                    catch {}
                }
            }
            catch {}
        }
        #endregion
    }
}
