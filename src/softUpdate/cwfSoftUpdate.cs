/*
 * Checks the files listed by a remote update server against the files in the program's startup
 * folder, and when any differ it starts the external updater and then calls
 * appIoCtrl.killExeProcess. getUpFiles reads the server address and the excluded names from
 * softUpdate.exe.config. It then asks the server for its file list through remoting and keeps the
 * names whose local copy is missing, has a different size or is older. getUpFileRows turns that
 * list into a count, or -1 when the check could not run. UpSoft asks the user before starting the
 * updater, while UpSoftAuto starts it with the -a switch without asking.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace softUpdate
{
    public class cwfSoftUpdate
    {
        /// <summary>
        /// Returns 0 when nothing differs, the count of names when some do, or -1 when getUpFiles
        /// gives null; the proxy it hands back is not used here.
        /// </summary>
        public static int getUpFileRows()
        {
            upsoftTcpServer.upsoft ups;
            ArrayList upFiles = getUpFiles(out ups);
            return upFiles == null ? -1 : upFiles.Count;
        }

        /// <summary>
        /// Returns the server's names of the files to update, or null when no server is configured
        /// or it cannot be reached; ups is the server that was asked.
        /// </summary>
        internal static ArrayList getUpFiles(out upsoftTcpServer.upsoft ups)
        {
            ups = null;
            string upsofturl = "";
            ArrayList noUpFile = new ArrayList();
            // The config is read again on every call, and a missing file or a config without
            // appSettings throws instead of returning null.
            string strConfigpath = Application.StartupPath + "\\softUpdate.exe.config";
            XmlDocument doc = new XmlDocument();
            doc.Load(strConfigpath);
            XmlNodeList nodes = doc.GetElementsByTagName("appSettings").Item(0).ChildNodes;
            foreach (XmlNode node in nodes)
            {
                // Comments and other non-element nodes hold no setting.
                if (node.NodeType != XmlNodeType.Element) continue;
                XmlElement el = (XmlElement)node;
                string name = el.GetAttribute("key");
                if (name == "upsofturl") { upsofturl = el.GetAttribute("value"); }
                if (name == "outfile") { noUpFile.Add(el.GetAttribute("value")); }
                // A key that is exactly "outfile" matches only the line above, while longer keys
                // such as "outfile1" match here, so any number of names can be kept from updating.
                if (name.Length > 7 && name.Substring(0, 7) == "outfile") { noUpFile.Add(el.GetAttribute("value")); }
            }
            
            // null (-1 from getUpFileRows) means the check could not run, as distinct from 0 files
            // to update.
            if (string.IsNullOrEmpty(upsofturl)) {
                return null;
            }
            // The configured value is taken as a base address, and the page name is appended to it
            // before the proxy is made.
            upsofturl += "/softup.aspx";
            // Making the proxy does not contact the server, so a connection failure first shows up
            // at getFileList below.
            ups = (upsoftTcpServer.upsoft)Activator.GetObject(typeof(upsoftTcpServer.upsoft), upsofturl);
            DataSet ds = null;
            try
            {
                ds = ups.getFileList();
            }
            catch (Exception ex) when (ex is System.Net.Sockets.SocketException || ex is System.Runtime.Remoting.RemotingException)
            {
                appIoCtrl.WriteErrLog(ex.Message, "", Application.StartupPath);
                return null;
            }
            ArrayList upFiles = new ArrayList();
            // A null DataSet or one with no tables gives an empty list, so the count is 0, not -1.
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string name = dt.Rows[i]["rightname"].ToString();
                    if (!noUpFile.Contains(name))
                    {
                        string temp = Path.GetFullPath(Application.StartupPath + "\\" + name);
                        // Names that resolve outside the startup folder, such as "..\x.dll", are
                        // skipped.
                        if (!isUnderFolder(temp, Application.StartupPath))
                        {
                            continue;
                        }
                        FileInfo fi = new FileInfo(temp);
                        // A file counts as current only if it exists, its length equals the size
                        // column and its last write time is not earlier than lasttime; with equal
                        // sizes, a local time one second earlier still lists it.
                        if (!(fi.Exists && fi.Length == (int)dt.Rows[i]["size"] && fi.LastWriteTime >= DateTime.Parse(dt.Rows[i]["lasttime"].ToString())))
                        {
                            upFiles.Add(name);
                        }
                    }
                }
            }
            return upFiles;
        }

        private static bool isUnderFolder(string fullPath, string folder)
        {
            // The trailing separator keeps a sibling such as "C:\AppOld" from matching the folder
            // "C:\App".
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

		public static int UpSoft(string filename)
		{
			int fileRows = getUpFileRows();
		    if (fileRows > 0)
		    {
		        DialogResult dr = MessageBox.Show("检查到有新版本，是否执行升级?", "升级提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		        if (dr == DialogResult.Yes)
		        {
		            // The name is quoted so that a path with spaces stays one argument, and the
		            // updater is started before killExeProcess is called with the same name.
		            ProcessStartInfo p1 = new ProcessStartInfo("softUpdate.exe", "\"" + filename + "\"");
		            p1.UseShellExecute = false;
		            p1.RedirectStandardOutput = false;
		            p1.CreateNoWindow = true;
		            Process.Start(p1);
                    appIoCtrl.killExeProcess(filename);
		        }
		    }
            // The count is returned whether the user agreed or not.
            return fileRows;
		}

		public static int UpSoftAuto(string filename)
		{
		    int fileRows = getUpFileRows();
            if (fileRows > 0)
            {
                ProcessStartInfo p1 = new ProcessStartInfo("softUpdate.exe", "\"" + filename + "\" -a");
                p1.UseShellExecute = false;
                p1.RedirectStandardOutput = false;
                p1.CreateNoWindow = true;
                Process.Start(p1);
                appIoCtrl.killExeProcess(filename);
            }
            return fileRows;
		}
    }
}
