// Stand-in for the update server, which is not part of this project. It publishes
// upsoftTcpServer.upsoft at tcp://127.0.0.1:PORT/softup.aspx with only the members softUpdate calls,
// serving the files under FOLDER. Start: upsoftTcpServer.exe PORT FOLDER
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

namespace upsoftTcpServer
{
    public class upsoft : MarshalByRefObject
    {
        private static string folder;

        /// <summary>
        /// One row per file under the folder, subfolders included: rightname ('\' separated), size
        /// and lasttime.
        /// </summary>
        public DataSet getFileList()
        {
            DataTable dt = new DataTable("files");
            dt.Columns.Add("rightname", typeof(string));
            dt.Columns.Add("size", typeof(int));
            dt.Columns.Add("lasttime", typeof(DateTime));
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                FileInfo fi = new FileInfo(file);
                dt.Rows.Add(file.Substring(folder.Length + 1).Replace('/', '\\'), (int)fi.Length, fi.LastWriteTime);
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// A zip archive holding the file, under its rightname.
        /// </summary>
        public byte[] DownZipNewFile(string requestFileName)
        {
            byte[] data = File.ReadAllBytes(Path.Combine(folder, requestFileName.Replace('\\', '/')));
            MemoryStream ms = new MemoryStream();
            using (ZipOutputStream zip = new ZipOutputStream(ms))
            {
                zip.PutNextEntry(new ZipEntry(ZipEntry.CleanName(requestFileName)));
                zip.Write(data, 0, data.Length);
            }
            return ms.ToArray();
        }

        static void Main(string[] args)
        {
            folder = Path.GetFullPath(args[1]).TrimEnd('/');
            IDictionary props = new Hashtable();
            props["port"] = int.Parse(args[0]);
            props["bindTo"] = "127.0.0.1";
            ChannelServices.RegisterChannel(new TcpChannel(props, null, null), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(upsoft), "softup.aspx", WellKnownObjectMode.SingleCall);
            Console.WriteLine("upsoftTcpServer: tcp://127.0.0.1:" + args[0] + "/softup.aspx serves " + folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
