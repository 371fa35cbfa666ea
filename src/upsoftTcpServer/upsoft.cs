/*
 * Declares the remotable type that the client gets from Activator.GetObject. Because it derives
 * from MarshalByRefObject, instance calls on such a proxy run on the server's object, while these
 * local bodies return only default values.
 */
using System;
using System.Data;

namespace upsoftTcpServer
{
    public class upsoft : MarshalByRefObject, Iupsoft
    {
        public string ServerVer() { return null; }
        public string getSoftVer() { return ""; }
        public string[] NewFiles() { return null; }
        public int AllFileSize() { return 0; }
        public int AllzipFileSize() { return 0; }
        public byte[] GetZipNewFile(string requestFileName) { return null; }
        public byte[] GetNewFile(string requestFileName) { return null; }
        public string[] NewZipFile() { return null; }
        /// <summary>
        /// As a static method it is not dispatched through a remoting proxy and runs in the
        /// caller's own process.
        /// </summary>
        public static string UpdateServerPath() { return null; }
        public DataSet getFileList() { return null; }
        public byte[] DownZipNewFile(string requestFileName) { return null; }
        public byte[] DownZipNewFile(string requestFileName, int begin, int bylength) { return null; }
        public long getZipNewFileSize(string requestFileName) { return 0; }
        public int appCtrl_UpNewfile(byte[] filebyte, string FileName, DateTime editTime) { return 0; }
        public int appCtrl_deletefile(string requestFileName) { return 0; }
        public int appCtrl_deleteZipfile(string requestFileName) { return 0; }
    }
}
