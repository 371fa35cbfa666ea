namespace softUpdate
{
    partial class frmSay
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.ProgressBar pb1;
        private System.Windows.Forms.Button butok;
        private System.Windows.Forms.Button butend;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbltime;
        private System.Windows.Forms.Button butpas;
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pb1 = new System.Windows.Forms.ProgressBar();
            this.butok = new System.Windows.Forms.Button();
            this.butend = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.lbltime = new System.Windows.Forms.Label();
            this.butpas = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pb1
            // 
            this.pb1.Location = new System.Drawing.Point(13, 4);
            this.pb1.Name = "pb1";
            this.pb1.Size = new System.Drawing.Size(361, 21);
            this.pb1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pb1.TabIndex = 0;
            // 
            // butok
            // 
            this.butok.Location = new System.Drawing.Point(180, 49);
            this.butok.Name = "butok";
            this.butok.Size = new System.Drawing.Size(64, 24);
            this.butok.TabIndex = 1;
            this.butok.Text = "立即关闭";
            this.butok.UseVisualStyleBackColor = true;
            this.butok.Click += new System.EventHandler(this.butok_Click);
            // 
            // butend
            // 
            this.butend.Location = new System.Drawing.Point(324, 49);
            this.butend.Name = "butend";
            this.butend.Size = new System.Drawing.Size(64, 24);
            this.butend.TabIndex = 1;
            this.butend.Text = "取消";
            this.butend.UseVisualStyleBackColor = true;
            this.butend.Click += new System.EventHandler(this.butend_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(233, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "应用程序需要更新，请退出已经运行的程序";
            // 
            // lbltime
            // 
            this.lbltime.AutoSize = true;
            this.lbltime.Location = new System.Drawing.Point(132, 55);
            this.lbltime.Name = "lbltime";
            this.lbltime.Size = new System.Drawing.Size(17, 12);
            this.lbltime.TabIndex = 3;
            this.lbltime.Text = "60";
            // 
            // butpas
            // 
            this.butpas.Location = new System.Drawing.Point(252, 49);
            this.butpas.Name = "butpas";
            this.butpas.Size = new System.Drawing.Size(64, 24);
            this.butpas.TabIndex = 1;
            this.butpas.Text = "暂停";
            this.butpas.UseVisualStyleBackColor = true;
            this.butpas.Click += new System.EventHandler(this.butpas_Click);
            // 
            // frmSay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(401, 79);
            this.ControlBox = false;
            this.Controls.Add(this.lbltime);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.butend);
            this.Controls.Add(this.butpas);
            this.Controls.Add(this.butok);
            this.Controls.Add(this.pb1);
            this.Name = "frmSay";
            this.Opacity = 0.98D;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmsay_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
