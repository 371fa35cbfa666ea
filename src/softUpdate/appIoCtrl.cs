/*
 * Static helpers for the updater. They append error logs, end processes by name or by full path,
 * start the target programs, and replace softUpdate.exe with a downloaded copy. ExeFileName and
 * isAuto are shared state that Main fills before the form runs. StartSoft uses ExeFileName first
 * and falls back to appSettings entries. Lookups by path compare MainModule.FileName ignoring case
 * and skip any process whose module cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Configuration;
using System.Windows.Forms;
using System.Diagnostics;

namespace softUpdate
{
    public class appIoCtrl
    {
        /// <summary>
        /// Main builds this from its non-"-a" arguments; when it is empty, StartSoft reads the
        /// appfile settings instead.
        /// </summary>
        public static string ExeFileName = "";
        /// <summary>
        /// Main sets this to 1 when the -a argument is present; otherwise it stays 0.
        /// </summary>
        public static int isAuto=0;
        /// <summary>
        /// Appends a line of the form "time:strerr(modename)" to err.log in the filePath folder. If
        /// that write throws IOException, the same text plus the exception message goes to
        /// io_err.log; any other exception sends it to Exc_err.log. An exception raised while
        /// writing a fallback file is not caught here.
        /// </summary>
        public static void WriteErrLog(string strerr, string modename, string filePath)
        {
            string strSavePath;
            string strline;
            try
            {
                // GetFullPath resolves a relative filePath against the current directory. filePath
                // should name a folder, because the file name is joined after a backslash.
                strSavePath = System.IO.Path.GetFullPath(filePath) + "\\err.log";
                StreamWriter strSW = File.AppendText(strSavePath);  //追加
                strline = System.DateTime.Now.ToString() + ":";
                strSW.Write(strline);
                strline = strerr + "(" + modename + ")";
                strSW.WriteLine(strline);
                strSW.Flush();
                strSW.Close();
            }
            catch (IOException ex)
            {
                strSavePath = System.IO.Path.GetFullPath(filePath) + "\\io_err.log";
                StreamWriter strSW = File.AppendText(strSavePath);  //追加
                strline = System.DateTime.Now.ToString() + ":";
                strSW.Write(strline);
                strline = strerr + "(" + modename + ")\r\n" + ex.Message;
                strSW.WriteLine(strline);
                strSW.Flush();
                strSW.Close();

            }
            catch (Exception ex)
            {
                strSavePath = System.IO.Path.GetFullPath(filePath) + "\\Exc_err.log";
                StreamWriter strSW = File.AppendText(strSavePath);  //追加
                strline = System.DateTime.Now.ToString() + ":";
                strSW.Write(strline);
                strline = strerr + "(" + modename + ")\r\n" + ex.Message;
                strSW.WriteLine(strline);
                strSW.Flush();
                strSW.Close();
            }
        }

        /// <summary>
        /// Calls the single-name overload for each name in order and returns the first nonzero
        /// result. Later names are still processed, but their results are ignored. For example,
        /// results 0, 1, 0 give 1.
        /// </summary>
        public static int killProcess(string[] proNames)
        {
            int iskill = 0;
            for (int i = 0; i < proNames.Length; i++)
            {
                if (iskill == 0)
                {
                    iskill = killProcess(proNames[i]);
                }
                else
                {
                    killProcess(proNames[i]);
                }
            }
            return iskill;
        }
        /// <summary>
        /// Builds StartupPath\idName.exe and ends every process running that exact file; a null or
        /// empty idName does nothing.
        /// </summary>
        public static void killProcess_Exeid(string idName)
        {
            if (!string.IsNullOrEmpty(idName))
            {
                string exeName = Application.StartupPath + "\\" + idName + ".exe";
                killExeProcess(exeName);
            }
        }
        /// <summary>
        /// Kills every process whose main module path equals exeName, ignoring case. An exception
        /// from reading the module or from Kill skips only that process.
        /// </summary>
        public static void killExeProcess(string exeName)
        {
            if (String.IsNullOrEmpty(exeName)) return;
            foreach (Process thisProc in Process.GetProcesses())
            {
                try
                {

                    string procFileName = thisProc.MainModule.FileName;
                    if (string.Compare(procFileName, exeName, true)== 0)
                    {
                        thisProc.Kill();
                        
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Returns 1 only when the frmSay dialog ends without OK. It returns 0 for an empty name,
        /// for no matching process, or after the kills were attempted. ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        public static int killProcess(string proName)
        {
            if (!string.IsNullOrEmpty(proName))
            {
                int proNum = Process.GetProcessesByName(proName).Length;
                if (proNum > 0)
                {
                    frmSay fr = new frmSay(proName);
                    fr.ShowDialog();
                    // Fetched again because processes may have exited during the countdown.
                    Process[] pros = Process.GetProcessesByName(proName);
                    // isExit is OK after 立即关闭 or a finished countdown and Cancel after 取消. Any
                    // other close leaves the default None, which also leads to returning 1.
                    if (fr.isExit== DialogResult.OK)
                    {
                        try
                        {
                            // The list is taken once, so each process in it is ended.
                            for (int i = 0; i < pros.Length; i++)
                            {
                                pros[i].Kill();
                            }
                        }
                            catch (InvalidOperationException ex)
                            {
                                // A message that starts with the three characters 进程( is dropped
                                // silently, and any other message is shown. Either way the loop
                                // has stopped, so the remaining processes in the list are not
                                // killed.
                                if (String.Compare(ex.Message.Substring(0, 3), "进程(") != 0)
                                {
                                    MessageBox.Show("发生错误\r\n" + ex.Message, "killProcess");
                                }

                            }
                        catch (IndexOutOfRangeException ex2)
                        {

                                MessageBox.Show("发生错误\r\n" + ex2.Message, "killProcess");
                            
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns the Id, as text, of the first process whose module path matches exeName ignoring
        /// case. It returns an empty string when nothing matches or exeName is empty. createCopybat
        /// puts this Id into the taskkill line.
        /// </summary>
        private static string GetTaskId(string exeName)
        {
            if (String.IsNullOrEmpty(exeName)) return "";
            foreach (Process thisProc in Process.GetProcesses())
            {
                try
                {

                    string procFileName = thisProc.MainModule.FileName;
                    if (string.Compare(procFileName, exeName, true) == 0)
                    {
                        return thisProc.Id.ToString();
                    }
                }
                catch { }
            }
            return "";
        }
        /// <summary>
        /// Uses the same scan as GetTaskId but returns 1 on a match and 0 otherwise.
        /// </summary>
        private static int ExeIsRun(string exeName)
        {
            if (String.IsNullOrEmpty(exeName)) return 0;
            foreach (Process thisProc in Process.GetProcesses())
            {
                try
                {

                    string procFileName = thisProc.MainModule.FileName;
                    if (string.Compare(procFileName, exeName, true) == 0)
                    {
                        return 1;
                        
                    }
                }
                catch { }
            }
            return 0;
        }
        /// <summary>
        /// Resolves filename under StartupPath and starts it unless it is already running. It
        /// returns "" after starting, "is run" when already running, a not-found message when the
        /// file is missing, and "file not find" for null or empty input.
        /// </summary>
        private static string runexefile(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                
                        filename = Application.StartupPath + "\\" + filename;
                        
                        if (File.Exists(filename))
                        {
                            if (ExeIsRun(filename)!= 0)
                            {
                                return "is run";
                               
                            }
                            Process.Start(filename);
                            return "";
                        }
                        else
                        {
                            return "程序文件不存在!\r\n"+ filename;
                        }
                    
                
            }
            return "file not find";
        }
        /// <summary>
        /// When ExeFileName is set, starts only that path and returns. Otherwise it starts the
        /// appfile setting from StartupPath, asking first if that program is already running. It
        /// then tries appfile1 to appfile10 without prompts, ignoring runexefile's result.
        /// </summary>
        internal static void StartSoft()
        {
            if (!string.IsNullOrEmpty(ExeFileName))
            {
                if (File.Exists(ExeFileName))
                {
                    // No check is made here for an already running copy; a relative ExeFileName is
                    // resolved against the current directory.
                    Process.Start(ExeFileName);
                }
                else
                {
                    MessageBox.Show("程序文件不存在!\r\n" + ExeFileName, "软件启动");
                }
                return;
            }
            string filename = ConfigurationManager.AppSettings["appfile"];
            if (!string.IsNullOrEmpty(filename))
            {

                filename = Application.StartupPath + "\\" + filename;
                if (File.Exists(filename))
                {
                    if (ExeIsRun(filename)!=0)
                    {
                        DialogResult dr = MessageBox.Show("程序已经在运行,确实要启动吗?\r\n\r\n" + filename, "软件启动", MessageBoxButtons.OKCancel,
                                 MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (dr == DialogResult.Cancel)
                        {
                            // This return leaves the method, so appfile1 to appfile10 are not
                            // started either.
                            return;
                        }
                    }
                    Process.Start(filename);

                }
                else
                {
                    MessageBox.Show("程序文件不存在!\r\n" + filename, "软件启动");
                }
            }
            // i runs from 1 to 10, which reads the keys appfile1 to appfile10. Missing keys give
            // null, and runexefile skips them.
            for (int i = 1; i < 11; i++)
            {
                filename = ConfigurationManager.AppSettings["appfile" + i.ToString()];
                runexefile(filename);


            }
        }
        /// <summary>
        /// A running executable cannot overwrite its own file, so a batch file ends it by pid, waits
        /// until it has exited, and copies the new file over it. The update runs only when the new
        /// file is non-empty and differs in length or is newer. When no current executable exists,
        /// the file is copied directly.
        /// </summary>
        internal static void createCopybat()
        {
            
            
                string sourceFile = System.Windows.Forms.Application.StartupPath + "\\temp_update" + "\\softUpdate.exe";
                string destFile = System.Windows.Forms.Application.StartupPath + "\\softUpdate.exe";
                if (File.Exists(sourceFile))
                {
                    FileInfo sourceFile_info = new FileInfo(sourceFile);
                    if (sourceFile_info.Exists)
                    {
                        FileInfo destFile_info = new FileInfo(destFile);
                        if (destFile_info.Exists)
                        {
                            // A 0-byte download never replaces the file. An equal-length download
                            // replaces it only if the download is newer, and any difference in
                            // length replaces it.
                            if (sourceFile_info.Length > 0 && (sourceFile_info.Length != destFile_info.Length || sourceFile_info.LastWriteTime > destFile_info.LastWriteTime))
                            {
                                string batFileName = Application.StartupPath + "\\upsoftcopy.bat";

                                // If the running updater is StartupPath\softUpdate.exe itself,
                                // this finds its own pid, so the script ends this process before
                                // copying.
                                string pid = GetTaskId(destFile);
                                string tskillstr = "";
                                if (!string.IsNullOrEmpty(pid))
                                {
                                    // After the forced kill, the wait loop runs tasklist filtered
                                    // by the pid and pipes it to find. find succeeds while the
                                    // process is still listed, so goto wait repeats until the
                                    // process is gone.
                                    tskillstr = "taskkill /f /pid " + pid + " \r\n:wait\r\ntasklist /fi \"pid eq " + pid + "\" | find \"" + pid + "\" >nul && goto wait\r\n";
                                }
                                tskillstr = tskillstr + "copy /y \"" + Application.StartupPath + "\\temp_update" + "\\softUpdate.exe\" \"" + Application.StartupPath + "\\softUpdate.exe\"";
                                File.WriteAllText(batFileName, tskillstr, Encoding.Default);
                                // Process.Start returns at once and the script runs on its own, so
                                // the copy happens after this method has returned.
                                Process.Start(batFileName);
                                return;
                            }
                        }
                        else
                        {
                            // With no current softUpdate.exe there is nothing to end, so the file
                            // is copied directly. CopyTo is called without overwrite.
                            sourceFile_info.CopyTo(destFile_info.FullName);
                            return;
                        }
                    }
                }
            
        }
    }
}
