namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    partial class DifferentViewHeader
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bDocsAndSites = new ComponentFactory.Krypton.Toolkit.KryptonCheckButton();
            this.kryptonPalette1 = new ComponentFactory.Krypton.Toolkit.KryptonPalette(this.components);
            this.bReport = new ComponentFactory.Krypton.Toolkit.KryptonCheckButton();
            this.bImages = new ComponentFactory.Krypton.Toolkit.KryptonCheckButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            this.bDocsAndSites.AutoSize = true;
            this.bDocsAndSites.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.NavigatorStack;
            this.bDocsAndSites.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bDocsAndSites.Location = new System.Drawing.Point(151, 3);
            this.bDocsAndSites.Name = "bDocsAndSites";
            this.bDocsAndSites.Palette = this.kryptonPalette1;
            this.bDocsAndSites.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.bDocsAndSites.Size = new System.Drawing.Size(163, 32);
            this.bDocsAndSites.TabIndex = 49;
            this.bDocsAndSites.Values.Text = "Sites && Documents";
            this.bDocsAndSites.Click += new System.EventHandler(this.ButtonHeaderEnter);
            // 
            // kryptonPalette1
            // 
            this.kryptonPalette1.BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Back.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Border.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(174)))), ((int)(((byte)(0)))));
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Border.ColorStyle = ComponentFactory.Krypton.Toolkit.PaletteColorStyle.Dashed;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Border.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.True;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Border.DrawBorders = ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.None;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Border.Width = 3;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedNormal.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedTracking.Border.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(85)))));
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedTracking.Border.ColorStyle = ComponentFactory.Krypton.Toolkit.PaletteColorStyle.Dashed;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedTracking.Border.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.True;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedTracking.Border.DrawBorders = ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedTracking.Border.Width = 3;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCheckedTracking.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCommon.Back.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCommon.Content.ShortText.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.kryptonPalette1.ButtonStyles.ButtonNavigatorStack.StateCommon.Content.ShortText.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // bReport
            // 
            this.bReport.AutoSize = true;
            this.bReport.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.NavigatorStack;
            this.bReport.Checked = true;
            this.bReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bReport.Location = new System.Drawing.Point(3, 3);
            this.bReport.Name = "bReport";
            this.bReport.Palette = this.kryptonPalette1;
            this.bReport.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.bReport.Size = new System.Drawing.Size(65, 31);
            this.bReport.TabIndex = 50;
            this.bReport.Values.Text = "Report";
            this.bReport.Click += new System.EventHandler(this.ButtonHeaderEnter);
            // 
            // bImages
            // 
            this.bImages.AutoSize = true;
            this.bImages.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.NavigatorStack;
            this.bImages.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bImages.Location = new System.Drawing.Point(74, 3);
            this.bImages.Name = "bImages";
            this.bImages.Palette = this.kryptonPalette1;
            this.bImages.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.bImages.Size = new System.Drawing.Size(71, 32);
            this.bImages.TabIndex = 51;
            this.bImages.Values.Text = "Images";
            this.bImages.Click += new System.EventHandler(this.ButtonHeaderEnter);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.bReport);
            this.flowLayoutPanel1.Controls.Add(this.bImages);
            this.flowLayoutPanel1.Controls.Add(this.bDocsAndSites);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(350, 38);
            this.flowLayoutPanel1.TabIndex = 55;
            // 
            // DifferentViewHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DifferentViewHeader";
            this.Size = new System.Drawing.Size(350, 38);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private ComponentFactory.Krypton.Toolkit.KryptonCheckButton bDocsAndSites;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckButton bReport;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckButton bImages;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private ComponentFactory.Krypton.Toolkit.KryptonPalette kryptonPalette1;
    }
}
