namespace VelroTro
{
    partial class FormUpdate
    {
        private System.ComponentModel.IContainer components = null;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lblCurrentVersion;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lblVersion;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel1;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lblServerVersion;
        private System.Windows.Forms.ProgressBar pbDownloadFile;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lblUpdateAvailable;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnUpdateNow;
        private ComponentFactory.Krypton.Toolkit.KryptonPalette kryptonPalette1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnUpdateNow = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.lblCurrentVersion = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonPalette1 = new ComponentFactory.Krypton.Toolkit.KryptonPalette(this.components);
            this.lblVersion = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lblServerVersion = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.pbDownloadFile = new System.Windows.Forms.ProgressBar();
            this.lblUpdateAvailable = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContent)).BeginInit();
            this.kryptonPanelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonPanelContent
            // 
            this.kryptonPanelContent.Controls.Add(this.pbDownloadFile);
            this.kryptonPanelContent.Controls.Add(this.lblServerVersion);
            this.kryptonPanelContent.Controls.Add(this.kryptonLabel1);
            this.kryptonPanelContent.Controls.Add(this.lblVersion);
            this.kryptonPanelContent.Controls.Add(this.lblCurrentVersion);
            this.kryptonPanelContent.Controls.Add(this.btnUpdateNow);
            this.kryptonPanelContent.Controls.Add(this.lblUpdateAvailable);
            this.kryptonPanelContent.Size = new System.Drawing.Size(598, 228);
            // 
            // kryptonLabelHeader
            // 
            this.kryptonLabelHeader.Location = new System.Drawing.Point(357, 0);
            this.kryptonLabelHeader.Size = new System.Drawing.Size(221, 70);
            this.kryptonLabelHeader.StateCommon.ShortText.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.kryptonLabelHeader.StateCommon.ShortText.Font = new System.Drawing.Font("Segoe UI", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.kryptonLabelHeader.Values.Text = "Software Update";
            // 
            // btnUpdateNow
            // 
            this.btnUpdateNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdateNow.Location = new System.Drawing.Point(237, 157);
            this.btnUpdateNow.Name = "btnUpdateNow";
            this.btnUpdateNow.Size = new System.Drawing.Size(130, 36);
            this.btnUpdateNow.TabIndex = 13;
            this.btnUpdateNow.Values.Text = "Update Now";
            this.btnUpdateNow.Visible = false;
            this.btnUpdateNow.Click += new System.EventHandler(this.btnUpdateNow_Click);
            // 
            // lblCurrentVersion
            // 
            this.lblCurrentVersion.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.BoldControl;
            this.lblCurrentVersion.Location = new System.Drawing.Point(34, 30);
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            this.lblCurrentVersion.Palette = this.kryptonPalette1;
            this.lblCurrentVersion.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.lblCurrentVersion.Size = new System.Drawing.Size(136, 26);
            this.lblCurrentVersion.TabIndex = 16;
            this.lblCurrentVersion.Values.Text = "Current version:";
            // 
            // kryptonPalette1
            // 
            this.kryptonPalette1.BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.kryptonPalette1.LabelStyles.LabelBoldControl.StateCommon.ShortText.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.kryptonPalette1.LabelStyles.LabelCommon.StateCommon.ShortText.Color1 = System.Drawing.Color.White;
            this.kryptonPalette1.LabelStyles.LabelCommon.StateCommon.ShortText.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.kryptonPalette1.LabelStyles.LabelTitleControl.StateCommon.ShortText.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // lblVersion
            // 
            this.lblVersion.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.BoldControl;
            this.lblVersion.Location = new System.Drawing.Point(177, 30);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Palette = this.kryptonPalette1;
            this.lblVersion.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.lblVersion.Size = new System.Drawing.Size(82, 26);
            this.lblVersion.TabIndex = 17;
            this.lblVersion.Values.Text = "4.7.0.134";
            // 
            // kryptonLabel1
            // 
            this.kryptonLabel1.Location = new System.Drawing.Point(34, 57);
            this.kryptonLabel1.Name = "kryptonLabel1";
            this.kryptonLabel1.Palette = this.kryptonPalette1;
            this.kryptonLabel1.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.kryptonLabel1.Size = new System.Drawing.Size(101, 26);
            this.kryptonLabel1.TabIndex = 18;
            this.kryptonLabel1.Values.Text = "Last version:";
            // 
            // lblServerVersion
            // 
            this.lblServerVersion.Location = new System.Drawing.Point(177, 57);
            this.lblServerVersion.Name = "lblServerVersion";
            this.lblServerVersion.Palette = this.kryptonPalette1;
            this.lblServerVersion.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.lblServerVersion.Size = new System.Drawing.Size(76, 26);
            this.lblServerVersion.TabIndex = 19;
            this.lblServerVersion.Values.Text = "4.6.0.102";
            // 
            // pbDownloadFile
            // 
            this.pbDownloadFile.Location = new System.Drawing.Point(34, 110);
            this.pbDownloadFile.Name = "pbDownloadFile";
            this.pbDownloadFile.Size = new System.Drawing.Size(520, 23);
            this.pbDownloadFile.TabIndex = 20;
            // 
            // lblUpdateAvailable
            // 
            this.lblUpdateAvailable.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitleControl;
            this.lblUpdateAvailable.Location = new System.Drawing.Point(190, 158);
            this.lblUpdateAvailable.Name = "lblUpdateAvailable";
            this.lblUpdateAvailable.Palette = this.kryptonPalette1;
            this.lblUpdateAvailable.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.lblUpdateAvailable.Size = new System.Drawing.Size(239, 37);
            this.lblUpdateAvailable.TabIndex = 21;
            this.lblUpdateAvailable.Values.Text = "No Update Available";
            this.lblUpdateAvailable.Visible = false;
            // 
            // FormUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(600, 300);
            this.Name = "FormUpdate";
            this.Text = "ValsaTo Upgrade";
            this.Shown += new System.EventHandler(this.FormUpdate_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContent)).EndInit();
            this.kryptonPanelContent.ResumeLayout(false);
            this.kryptonPanelContent.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
