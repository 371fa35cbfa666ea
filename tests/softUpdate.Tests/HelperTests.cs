/*
 * Tests softUpdate's helpers. These cover frmSay's buttons, pause and countdown, killProcess and
 * killExeProcess against real processes, and the command line, StartSoft and createCopybat run
 * through a copied softUpdate.exe, along with WriteErrLog's line format. The modal frmSay is
 * driven from a WinForms Timer whose Tick runs on the UI thread inside ShowDialog's message loop,
 * so each step acts on the open dialog one tick after the last. The tests that run softUpdate.exe
 * point it at a port where nothing listens, so no files are fetched before it starts programs and
 * ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace softUpdate.Tests
{
    public class HelperTests
    {
        /// <summary>Runs one step a tick (1.5 s) on the open frmSay while a dialog is shown.</summary>
        static Timer OnSay(params Action<Form>[] steps)
        {
            // n is the index of the next step, and idle counts every tick that runs no step. On
            // the sixth such tick (about 9 s of idle ticks) every open form is closed.
            int n = 0, idle = 0;
            Timer timer = new Timer();
            timer.Interval = 1500;
            timer.Tick += (s, e) =>
            {
                Form[] open = Application.OpenForms.Cast<Form>().ToArray();
                Form say = open.FirstOrDefault(f => f is frmSay);
                if (say != null && n < steps.Length)
                {
                    steps[n++](say);
                    return;
                }
                // Other windows, such as an error message, and a dialog still open long after the
                // last step are closed (Abort), so that a broken job fails the test instead of hanging it.
                bool late = ++idle > 5;
                foreach (Form f in open.Where(f => late || !(f is frmSay)))
                {
                    // Setting isExit before closing makes ShowSay return Abort, which differs from
                    // the OK or Cancel results the tests expect.
                    if (f is frmSay) ((frmSay)f).isExit = DialogResult.Abort;
                    f.Close();
                }
            };
            timer.Start();
            return timer;
        }

        static void Click(Form say, string button)
        {
            ((Button)say.Controls[button]).PerformClick();
        }

        static DialogResult ShowSay(params Action<Form>[] steps)
        {
            frmSay say = new frmSay("app");
            // Disposing the timer once ShowDialog returns stops it from acting on dialogs opened
            // by later tests.
            using (OnSay(steps))
            {
                say.ShowDialog();
            }
            // isExit is read after the dialog has closed; the button pressed or the countdown has
            // set it.
            return say.isExit;
        }

        [Fact]
        public void FrmSay_ButtonsPauseAndCountdown()
        {
            Assert.Equal(DialogResult.OK, ShowSay(f => Click(f, "butok")));
            Assert.Equal(DialogResult.Cancel, ShowSay(f => Click(f, "butend")));

            int paused = 0, pausedLater = 0, resumed = 0;
            string pauseText = "", resumeText = "";
            // The steps run 1.5 s apart. The first pauses, the second reads the bar a tick later
            // and resumes, and the third reads it again after a tick of running.
            ShowSay(f => { Click(f, "butpas"); paused = ((ProgressBar)f.Controls["pb1"]).Value; pauseText = f.Controls["butpas"].Text; },
                f => { pausedLater = ((ProgressBar)f.Controls["pb1"]).Value; Click(f, "butpas"); resumeText = f.Controls["butpas"].Text; },
                f => { resumed = ((ProgressBar)f.Controls["pb1"]).Value; Click(f, "butok"); });
            Assert.Equal(paused, pausedLater);
            Assert.True(resumed > pausedLater);
            Assert.Equal("继续", pauseText);
            Assert.Equal("暂停", resumeText);

            // Near the end of the minute the countdown closes the dialog by itself.
            Assert.Equal(DialogResult.OK, ShowSay(f => ((ProgressBar)f.Controls["pb1"]).Value = 57));
        }

        static Process[] StartCopies(string program, int count)
        {
            // Each copy is /bin/sleep running for 60 s under the process name "killme", so the
            // copies outlive the test unless ended.
            return Enumerable.Range(0, count).Select(i => Process.Start(program, "60")).ToArray();
        }

        [Fact]
        public void KillProcess_EndsEveryCopyUnlessCancelled()
        {
            string program = Path.Combine(Child.NewDir(), "killme.exe");
            File.Copy("/bin/sleep", program);
            Process[] copies = StartCopies(program, 3);

            // Cancelling with butend must leave all three copies running; confirming with butok
            // must end every one.
            using (OnSay(f => Click(f, "butend")))
            {
                Assert.Equal(1, appIoCtrl.killProcess(new[] { "killme" }));
            }
            Assert.DoesNotContain(copies, p => p.HasExited);

            using (OnSay(f => Click(f, "butok")))
            {
                Assert.Equal(0, appIoCtrl.killProcess(new[] { "killme" }));
            }
            Assert.All(copies, p => Assert.True(p.WaitForExit(5000)));

            Process byPath = StartCopies(program, 1)[0];
            // Unlike killProcess, killExeProcess is given the program's full path, not a process
            // name.
            appIoCtrl.killExeProcess(program);
            Assert.True(byPath.WaitForExit(5000));
        }

        [Fact]
        public void CommandLine_AutoModeAndAPathInPiecesStartOnlyThatProgram()
        {
            string app = Child.CopyOutput(Path.Combine("src", "softUpdate"));
            Child.Config(app, "tcp://127.0.0.1:" + Child.FreePort(), "appfile", "a.exe");
            Child.Program(Path.Combine(app, "a.exe"));
            // The folder name holds a space, and Run below passes the path unquoted.
            string program = Child.Program(Path.Combine(app, "My App", "app.exe"));

            // Unquoted, the path arrives as two arguments; with -a the run ends by itself.
            Child.Run(app, "softUpdate.exe -a " + program);

            // The two pieces are taken as one path, and that program is started instead of the
            // configured appfile a.exe.
            Assert.True(Child.Ran(program));
            Assert.False(File.Exists(Path.Combine(app, "a.exe.ran")));
        }

        [Fact]
        public void StartSoft_StartsTheConfiguredPrograms()
        {
            string app = Child.CopyOutput(Path.Combine("src", "softUpdate"));
            // appfile10 is started too, although appfile2 to appfile9 are absent.
            Child.Config(app, "tcp://127.0.0.1:" + Child.FreePort(), "appfile", "a.exe", "appfile1", "b.exe", "appfile10", "c.exe");
            string[] programs = { "a.exe", "b.exe", "c.exe" };
            foreach (string program in programs) Child.Program(Path.Combine(app, program));

            Child.Run(app, "softUpdate.exe -a");

            Assert.All(programs, program => Assert.True(Child.Ran(Path.Combine(app, program))));
        }

        [Fact]
        public void CreateCopybat_WritesTheCopyForANewUpdater()
        {
            string app = Child.CopyOutput(Path.Combine("src", "softUpdate"));
            Child.Config(app, "tcp://127.0.0.1:" + Child.FreePort());
            // A new updater waiting in temp_update is what makes the run write upsoftcopy.bat.
            Directory.CreateDirectory(Path.Combine(app, "temp_update"));
            File.WriteAllText(Path.Combine(app, "temp_update", "softUpdate.exe"), "new updater");

            // Mono cannot run the .bat it writes; the run ends there.
            Child.Run(app, "softUpdate.exe -a");

            // The copy line joins Windows-style '\' parts onto the folder path, for example
            // /tmp/…/x\temp_update\softUpdate.exe. EndsWith leaves room for lines before it in the
            // batch.
            Assert.EndsWith("copy /y \"" + app + "\\temp_update\\softUpdate.exe\" \"" + app + "\\softUpdate.exe\"",
                File.ReadAllText(Path.Combine(app, "upsoftcopy.bat")));
        }

        [Fact]
        public void WriteErrLog_AppendsTimeMessageAndMode()
        {
            string dir = Child.NewDir();

            appIoCtrl.WriteErrLog("first", "mode", dir);
            // An empty mode still leaves the empty brackets "()" at the end of the line.
            appIoCtrl.WriteErrLog("second", "", dir);

            string[] lines = File.ReadAllLines(Path.Combine(dir, "err.log"));
            Assert.Equal(2, lines.Length);
            Assert.Matches("^.+:first\\(mode\\)$", lines[0]);
            Assert.Matches("^.+:second\\(\\)$", lines[1]);
            // For example, a line like "<time>:first(mode)" must leave a text before
            // ":first(mode)" that parses as a date and time.
            Assert.True(DateTime.TryParse(lines[0].Substring(0, lines[0].Length - ":first(mode)".Length), out _));
        }
    }
}
