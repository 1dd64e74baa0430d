namespace Servis
{
    partial class frmServis
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmServis));
            this.backWorkerYazdirmaServisi = new System.ComponentModel.BackgroundWorker();
            this.tmrYazdirmaServisi = new System.Windows.Forms.Timer();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip();
            this.AcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CikisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnGizle = new DevExpress.XtraEditors.SimpleButton();
            this.lblBilgi = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // backWorkerYazdirmaServisi
            // 
            this.backWorkerYazdirmaServisi.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backWorkerYazdirmaServisi_DoWork);
            // 
            // tmrYazdirmaServisi
            // 
            this.tmrYazdirmaServisi.Interval = 5000;
            this.tmrYazdirmaServisi.Tick += new System.EventHandler(this.tmrYazdirmaServisi_Tick);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "VelroZo Servis";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AcToolStripMenuItem,
            this.CikisToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(126, 68);
            // 
            // AcToolStripMenuItem
            // 
            this.AcToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.AcToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("AcToolStripMenuItem.Image")));
            this.AcToolStripMenuItem.Name = "AcToolStripMenuItem";
            this.AcToolStripMenuItem.Size = new System.Drawing.Size(125, 32);
            this.AcToolStripMenuItem.Text = "Aç";
            this.AcToolStripMenuItem.Click += new System.EventHandler(this.AcToolStripMenuItem_Click);
            // 
            // CikisToolStripMenuItem
            // 
            this.CikisToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.CikisToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("CikisToolStripMenuItem.Image")));
            this.CikisToolStripMenuItem.Name = "CikisToolStripMenuItem";
            this.CikisToolStripMenuItem.Size = new System.Drawing.Size(125, 32);
            this.CikisToolStripMenuItem.Text = "Çıkış";
            this.CikisToolStripMenuItem.Click += new System.EventHandler(this.CikisToolStripMenuItem_Click);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.lblBilgi);
            this.panelControl1.Controls.Add(this.btnGizle);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(545, 212);
            this.panelControl1.TabIndex = 1;
            // 
            // btnGizle
            // 
            this.btnGizle.Appearance.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.btnGizle.Appearance.Options.UseFont = true;
            this.btnGizle.Image = ((System.Drawing.Image)(resources.GetObject("btnGizle.Image")));
            this.btnGizle.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleRight;
            this.btnGizle.Location = new System.Drawing.Point(5, 136);
            this.btnGizle.Name = "btnGizle";
            this.btnGizle.Size = new System.Drawing.Size(136, 71);
            this.btnGizle.TabIndex = 0;
            this.btnGizle.Text = "Gizle";
            this.btnGizle.Click += new System.EventHandler(this.btnGizle_Click);
            // 
            // lblBilgi
            // 
            this.lblBilgi.AutoSize = true;
            this.lblBilgi.Font = new System.Drawing.Font("Segoe UI", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.lblBilgi.Location = new System.Drawing.Point(5, 23);
            this.lblBilgi.Name = "lblBilgi";
            this.lblBilgi.Size = new System.Drawing.Size(152, 32);
            this.lblBilgi.TabIndex = 1;
            this.lblBilgi.Text = "Son Kontrol :";
            // 
            // frmServis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 212);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmServis";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "VelroZo Servis";
            this.Load += new System.EventHandler(this.frmServis_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.BackgroundWorker backWorkerYazdirmaServisi;
        private System.Windows.Forms.Timer tmrYazdirmaServisi;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem AcToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CikisToolStripMenuItem;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnGizle;
        private System.Windows.Forms.Label lblBilgi;
    }
}
