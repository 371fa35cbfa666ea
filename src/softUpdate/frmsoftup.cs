/*
 * Runs one update pass when the window is first shown. cwfSoftUpdate.getUpFiles supplies the list
 * of files to replace and the server proxy ups. upSoft then ends running processes of the .exe
 * files in that list, unless the user cancels, and fetches each file as a zip, extracting it into
 * the program folder and stepping pb1 once per file. A failed download is written to err.log and
 * stops the remaining files. endUpSoft finishes the run in a fixed order: it starts the programs,
 * writes the copy batch for a new updater, then closes the form.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace softUpdate
{
    public partial class frmsoftup : Form
    {
        public frmsoftup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the update once. With -a the window ends the run by itself; otherwise linkLabel5
        /// does it.
        /// </summary>
        private void frmsoftup_Shown(object sender, EventArgs e)
        {
            upsoftTcpServer.upsoft ups;
            // A null list means the server could not be reached, and an empty list means nothing
            // needs replacing; ups is only read in the last branch.
            ArrayList upFiles = cwfSoftUpdate.getUpFiles(out ups);
            if (upFiles == null)
            {
                lblstatus.Text = "无法连接升级服务器";
            }
            else if (upFiles.Count == 0)
            {
                lblstatus.Text = "已经是最新版本";
            }
            else
            {
                upSoft(ups, upFiles);
            }
            if (appIoCtrl.isAuto == 1)
            {
                endUpSoft();
                return;
            }
            // Outside auto mode the loading picture is hidden and the link is left for the user,
            // who ends the run with it.
            pictureBox1.Visible = false;
            linkLabel5.Visible = true;
        }

        private void upSoft(upsoftTcpServer.upsoft ups, ArrayList upFiles)
        {
            ArrayList proNames = new ArrayList();
            foreach (string name in upFiles)
            {
                // softUpdate.exe is left out so the updater never ends its own process.
                if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) && !isSelf(name))
                {
                    // Replacing '\' with '/' lets the folder part be stripped even where '\' is
                    // not a path separator, so "sub\tool.exe" becomes the process name "tool".
                    proNames.Add(Path.GetFileNameWithoutExtension(name.Replace('\\', '/')));
                }
            }
            // A result of 1 means the user cancelled; nothing has been downloaded yet, so the
            // folder is unchanged.
            if (appIoCtrl.killProcess((string[])proNames.ToArray(typeof(string))) == 1)
            {
                lblstatus.Text = "升级已取消";
                return;
            }
            // With Step 1 the bar is full only after the last file succeeds.
            pb1.Maximum = upFiles.Count;
            foreach (string name in upFiles)
            {
                lblstatus.Text = "正在升级:" + name;
                lblstatus.Refresh();
                try
                {
                    // The running updater cannot overwrite itself: createCopybat takes its new copy
                    // from temp_update.
                    string folder = isSelf(name) ? Application.StartupPath + "\\temp_update" : Application.StartupPath;
                    // Each zip holds the file under its relative name, so extracting into folder
                    // recreates subfolders, and Overwrite.Always replaces the old copies.
                    new FastZip().ExtractZip(new MemoryStream(ups.DownZipNewFile(name)), folder, FastZip.Overwrite.Always, null, null, null, false, true);
                }
                catch (Exception ex)
                {
                    appIoCtrl.WriteErrLog(ex.Message, "DownZipNewFile", Application.StartupPath);
                    lblstatus.Text = "下载失败:" + name + "\r\n" + ex.Message;
                    // Returning here leaves later files untouched and skips the completion text;
                    // pb1 shows how many files arrived.
                    return;
                }
                pb1.PerformStep();
            }
            lblstatus.Text = "升级完成";
        }

        private static bool isSelf(string name)
        {
            // The whole relative name is compared, ignoring case, so "sub\softUpdate.exe" does not
            // count as the updater.
            return string.Compare(name, "softUpdate.exe", true) == 0;
        }

        private void endUpSoft()
        {
            appIoCtrl.StartSoft();
            appIoCtrl.createCopybat();
            this.Close();
        }

        private void linkLabel5_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            endUpSoft();
        }
    }
}
