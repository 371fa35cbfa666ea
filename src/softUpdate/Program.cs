/*
 * Starts the updater. It refuses to run when another process has the same name, and it checks that
 * ICSharpCode.SharpZipLib.dll is beside the executable. It then copies the command-line arguments
 * into appIoCtrl's isAuto flag and ExeFileName and runs the frmsoftup form. The arguments are
 * stored before the form starts, so later appIoCtrl calls can read them.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;


namespace softUpdate
{
    static class Program
    {
        public static bool isShowMsg;
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // A process with the same name counts as a running copy, even when it was started from
            // another folder.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            { MessageBox.Show("升级系统已经运行了"); return; }
            Application.EnableVisualStyles();//处理对 Windows XP Visual Styles 的使用;
            Application.SetCompatibleTextRenderingDefault(false);
            string dllfile = Application.StartupPath + "\\ICSharpCode.SharpZipLib.dll";
            isShowMsg = false;
            if (File.Exists(dllfile))
            {
                for(int i=0;i<args.Length;i++)
                {
                    // The match is exact and case-sensitive, and -a may appear at any position
                    // among the arguments.
                    if (string.Compare(args[i], "-a") == 0)
                    {
                        appIoCtrl.isAuto = 1;
                    }
                    else
                    {
                        // Non "-a" arguments are joined with one space: "C:\My" and "App.exe"
                        // give "C:\My App.exe".
                        appIoCtrl.ExeFileName += (appIoCtrl.ExeFileName.Length > 0 ? " " : "") + args[i];
                    }
                }
                Application.Run(new frmsoftup());
            }
            else
            { MessageBox.Show("文件缺失:\r\nICSharpCode.SharpZipLib.dll"); }

        }

    }
}
