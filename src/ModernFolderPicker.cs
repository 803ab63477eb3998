using System;
using System.IO;
using System.Windows.Forms;

namespace PrivoZo
{
    /// <summary>
    /// Shows the folder dialog behind the "Chọn thư mục..." button.
    /// </summary>
    public static class ModernFolderPicker
    {
        /// <summary>
        /// Returns the folder the user chose, or null when the dialog is cancelled.
        /// </summary>
        public static string PickFolder(IntPtr ownerHandle, string currentPath, string title)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = title;
                if (Directory.Exists(currentPath)) dialog.SelectedPath = currentPath;
                return dialog.ShowDialog(Control.FromHandle(ownerHandle)) == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
