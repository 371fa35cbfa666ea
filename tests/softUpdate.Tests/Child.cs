/*
 * Lets the tests run the built programs end to end. Each test gets a fresh folder under the temp
 * path, with a copy of a project's build output that Bin finds from the test assembly's own
 * folder. Config points the copied config at a server URL, and Run starts the program under mono
 * and gathers its output with a one-minute limit. Server starts the upsoftTcpServer build on a
 * free loopback port, serving files written into its own folder. Program writes shell scripts that
 * leave a marker file when started, which Ran waits for. The assembly attribute stops tests from
 * running side by side while they start processes, take ports and copy folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace softUpdate.Tests
{
    /// <summary>
    /// Programs run as the user runs them: built output copied into a temp folder, started with mono.
    /// </summary>
    static class Child
    {
        public static string NewDir()
        {
            // Format "N" gives 32 hex digits without dashes, so every call yields a folder of its
            // own.
            string dir = Path.Combine(Path.GetTempPath(), "softUpdate.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A copy of a project's build output (src/softUpdate, examples/UpSoftExample).</summary>
        public static string CopyOutput(string project)
        {
            string from = Bin(project);
            string dir = NewDir();
            // Only top-level files are copied; subfolders of the build output are not.
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            return dir;
        }

        static string Bin(string project)
        {
            // For example, …/tests/softUpdate.Tests/bin/Debug/ becomes
            // …/src/softUpdate/bin/Debug/, so each project must build to the same relative output
            // folder.
            return AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "softUpdate.Tests"), project);
        }

        /// <summary>Points the copied softUpdate.exe.config at url and adds settings (key, value, ...).</summary>
        public static void Config(string dir, string url, params string[] settings)
        {
            // The URL closes the server's value attribute, and each key/value pair follows as a
            // further add element: ("appfile", "a.exe") gives value="url" /><add key="appfile"
            // value="a.exe" />. An odd number of settings throws at settings[i + 1].
            string adds = "value=\"" + url + "\" />";
            for (int i = 0; i < settings.Length; i += 2)
            {
                adds += "<add key=\"" + settings[i] + "\" value=\"" + settings[i + 1] + "\" />";
            }
            string config = Path.Combine(dir, "softUpdate.exe.config");
            // The empty appfile entry is dropped so a configured one can take its place; if either
            // exact text is absent, that Replace changes nothing.
            File.WriteAllText(config, File.ReadAllText(config).Replace("<add key=\"appfile\" value=\"\" />", "")
                .Replace("value=\"tcp://127.0.0.1:8085\" />", adds));
        }

        /// <summary>Runs mono exe args in dir and returns all that it and its children print.</summary>
        public static string Run(string dir, string exeAndArgs)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", exeAndArgs);
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // MONO_IOMAP=all makes Mono accept '\' separators and mismatched letter case in file
            // paths, which the Windows-style paths in the programs under test rely on.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                // Reading to the end waits until every process holding the output pipe has closed
                // it, so output from children the program starts is included.
                Task<string> output = p.StandardOutput.ReadToEndAsync();
                if (!output.Wait(60000))
                {
                    p.Kill();
                    // Assert.Fail throws, so a timed-out run never reaches the return.
                    Assert.Fail(exeAndArgs + " did not end");
                }
                return output.Result;
            }
        }

        /// <summary>The update-server stand-in serving the files given as (path, text, ...); kill it after.</summary>
        public static Process Server(out string url, params string[] files)
        {
            string folder = NewDir();
            for (int i = 0; i < files.Length; i += 2)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, files[i])));
                File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
            }
            int port = FreePort();
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin(Path.Combine("stubs", "upsoftTcpServer")), "upsoftTcpServer.exe") + "\" " + port + " \"" + folder + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process server = Process.Start(psi);
            // The server prints its first line only after its channel is registered, so waiting
            // for that line means the returned server already listens.
            server.StandardOutput.ReadLine();
            url = "tcp://127.0.0.1:" + port;
            return server;
        }

        /// <summary>A port where nothing listens.</summary>
        public static int FreePort()
        {
            // Port 0 lets the system choose; after Stop the port is free at that moment, but
            // another process could still take it before it is used.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A program that leaves path + ".ran" when started.</summary>
        public static string Program(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The script touches "$0.ran", its own path plus ".ran"; Chmod makes it executable so
            // it can be started like a program.
            File.WriteAllText(path, "#!/bin/sh\ntouch \"$0.ran\"\n");
            Chmod(path);
            return path;
        }

        public static bool Ran(string program)
        {
            // Polls at most 50 times, 100 ms apart (about 5 s), because started programs may still
            // be running when Run returns.
            for (int i = 0; i < 50 && !File.Exists(program + ".ran"); i++)
            {
                Thread.Sleep(100);
            }
            return File.Exists(program + ".ran");
        }

        public static void Chmod(string path)
        {
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }
    }
}
