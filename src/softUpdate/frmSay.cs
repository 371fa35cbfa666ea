/*
 * A countdown dialog that killProcess shows before ending programs. A one-second timer advances a
 * 60-step progress bar; when it finishes, or when 立即关闭 is pressed, isExit becomes OK and the form
 * closes. 取消 sets Cancel, and 暂停/继续 stops and restarts the timer. WndProc lets the window be
 * dragged by its client area.
 */
using System;
using System.Windows.Forms;

namespace softUpdate
{
    public partial class frmSay : Form
    {
        private string appName;
        /// <summary>
        /// Stays at its default None unless a button or the countdown sets it, and killProcess
        /// treats anything but OK as a refusal.
        /// </summary>
        internal DialogResult isExit;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;
        private const int HTCAPTION = 0x0002;
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 0x0001;
        private const int SC_MAXIMIZE = 0xF030;
        private const int SC_MINIMIZE = 0xF020;
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ReleaseCapture();
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam,
            int lParam);
        /// <summary>
        /// appName is placed in the message at load time; when it is empty, the designer text
        /// remains.
        /// </summary>
        public frmSay(string appName1)
        {
            appName = appName1;
            InitializeComponent();
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Reporting client-area hits as caption hits lets the user drag the window from
                // any point inside it.
                case WM_NCHITTEST:
                    base.WndProc(ref m);
                    if (m.Result == (IntPtr)HTCLIENT)
                        m.Result = (IntPtr)HTCAPTION;
                    return;
                // A maximize request is rewritten as minimize before the default handling runs.
                case WM_SYSCOMMAND:
                    if (m.WParam == (IntPtr)SC_MAXIMIZE)
                        m.WParam = (IntPtr)SC_MINIMIZE;
                    break;
            }
            base.WndProc(ref m);
        }

        private void frmsay_Load(object sender, EventArgs e)
        {
            pb1.Maximum = 60;
            timer1.Enabled = true;
            timer1.Interval = 1000;
            lbltime.Text = "60";
            if (!string.IsNullOrEmpty(appName))
            {
                label1.Text = "应用程序需要更新,正在关闭[" + appName + "],请及时保存数据";

            }
        }

        private void butok_Click(object sender, EventArgs e)
        {
            isExit = DialogResult.OK;

            this.Close();
        }

        private void butend_Click(object sender, EventArgs e)
        {
            isExit = DialogResult.Cancel;
            this.Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Example with Maximum 60, counting from Value 0: the tick on which Value is 59 is the
            // 60th, about one minute in. It closes the form, then still sets Value to 60 and shows
            // 0.
            if (pb1.Value == pb1.Maximum - 1)
            {
                timer1.Enabled = false;
                isExit = DialogResult.OK;
                this.Close();
            }

            pb1.Value += 1;
            lbltime.Text = (pb1.Maximum - pb1.Value).ToString();

        }

        private void butpas_Click(object sender, EventArgs e)
        {
            if (timer1.Enabled)
            {
                timer1.Enabled = false;

                butpas.Text = "继续";
            }
            else
            {
                timer1.Enabled = true;

                butpas.Text = "暂停";
            }
        }
    }
}
