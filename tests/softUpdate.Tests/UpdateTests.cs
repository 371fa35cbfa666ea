/*
 * End-to-end update tests against the server process started by Child.Server. They cover the
 * updater run by itself in auto mode, the example program handing over to the updater, and the
 * example with no server listening. Each test copies build output into a fresh folder, points the
 * config at the server URL, runs it under mono and checks the files left behind. The server is
 * killed in finally, so a failed assertion does not leave it running.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace softUpdate.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void UpdateRun_BringsTheServersFilesAndKeepsTheLocalConfig()
        {
            string url;
            // Arguments are pairs of path and text; "sub/b.txt" creates a subfolder on the server.
            // The server also offers its own config and a new softUpdate.exe.
            Process server = Child.Server(out url, "a.txt", "new a", "sub/b.txt", "new b", "softUpdate.exe.config", "<configuration />",
                "softUpdate.exe", "new updater");
            try
            {
                string app = Child.CopyOutput(Path.Combine("src", "softUpdate"));
                Child.Config(app, url);
                // The config is read after Config has edited it, so the comparison below is
                // against the local settings, not the server's copy.
                string config = File.ReadAllText(Path.Combine(app, "softUpdate.exe.config"));

                Child.Run(app, "softUpdate.exe -a");

                Assert.Equal("new a", File.ReadAllText(Path.Combine(app, "a.txt")));
                Assert.Equal("new b", File.ReadAllText(Path.Combine(app, "sub", "b.txt")));
                Assert.Equal(config, File.ReadAllText(Path.Combine(app, "softUpdate.exe.config")));
                // The running updater's new copy waits in temp_update for upsoftcopy.bat.
                Assert.Equal("new updater", File.ReadAllText(Path.Combine(app, "temp_update", "softUpdate.exe")));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void Example_CountsOutdatedFilesAndHandsOverToTheUpdater()
        {
            string url;
            // skip.txt is listed below as outfile1, so it is neither counted nor fetched, though
            // the server has it.
            Process server = Child.Server(out url, "same.txt", "same", "changed.txt", "new", "sub/missing.txt", "new", "skip.txt", "new");
            try
            {
                string app = Child.CopyOutput(Path.Combine("examples", "UpSoftExample"));
                Child.Config(app, url, "outfile1", "skip.txt");
                File.WriteAllText(Path.Combine(app, "same.txt"), "same");
                File.WriteAllText(Path.Combine(app, "changed.txt"), "old!!");

                // Output of the example and of the programs it starts is gathered together, so two
                // numbers arrive in either order.
                string output = Child.Run(app, "UpSoftExample.exe -a");

                // 2: changed.txt and sub\missing.txt; 0 from the example that softUpdate.exe started again.
                Assert.Equal(new[] { "0", "2" }, output.Split('\n').Where(line => line != "").OrderBy(line => line));
                Assert.Equal("new", File.ReadAllText(Path.Combine(app, "changed.txt")));
                Assert.Equal("new", File.ReadAllText(Path.Combine(app, "sub", "missing.txt")));
                Assert.False(File.Exists(Path.Combine(app, "skip.txt")));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void Example_WithNoServerListening_PrintsMinusOneAndLogs()
        {
            string app = Child.CopyOutput(Path.Combine("examples", "UpSoftExample"));
            // A free port gives a URL where nothing listens.
            Child.Config(app, "tcp://127.0.0.1:" + Child.FreePort());

            string output = Child.Run(app, "UpSoftExample.exe -a");

            Assert.Equal("-1", output.Trim());
            // The failed check leaves exactly one line in err.log.
            Assert.Single(File.ReadAllLines(Path.Combine(app, "err.log")));
        }
    }
}
