namespace ValsaTo.Core.Forms.UserControls
{
    partial class UcReportBrowsers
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
            this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnCleanAllBrowsers = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.chbSelectReportItems = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.rtbReport = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.chlbReport = new ComponentFactory.Krypton.Toolkit.KryptonCheckedListBox();
            this.btnClean = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnSaveReport = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnClose = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelContent = new System.Windows.Forms.Panel();
            this.tableLayoutPanelExpert = new System.Windows.Forms.TableLayoutPanel();
            this.panelImages = new System.Windows.Forms.Panel();
            this.viewImages = new ValsaTo.Core.Forms.UserControls.DifferentView.ViewImages();
            this.panelDocuments = new System.Windows.Forms.Panel();
            this.viewDocuments = new ValsaTo.Core.Forms.UserControls.DifferentView.ViewDocuments();
            this.panelReport = new System.Windows.Forms.Panel();
            this.panelRtbReport = new System.Windows.Forms.Panel();
            this.flowLayoutPanelButtonsRight = new System.Windows.Forms.FlowLayoutPanel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.flowLayoutPanelButtonsLeft = new System.Windows.Forms.FlowLayoutPanel();
            this.panelContent.SuspendLayout();
            this.tableLayoutPanelExpert.SuspendLayout();
            this.panelImages.SuspendLayout();
            this.panelDocuments.SuspendLayout();
            this.panelReport.SuspendLayout();
            this.panelRtbReport.SuspendLayout();
            this.flowLayoutPanelButtonsRight.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.flowLayoutPanelButtonsLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(501, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(130, 36);
            this.btnCancel.TabIndex = 154;
            this.btnCancel.Values.Text = "Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnCleanAllBrowsers
            // 
            this.btnCleanAllBrowsers.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Alternate;
            this.btnCleanAllBrowsers.Location = new System.Drawing.Point(18, 319);
            this.btnCleanAllBrowsers.Name = "btnCleanAllBrowsers";
            this.btnCleanAllBrowsers.Size = new System.Drawing.Size(130, 36);
            this.btnCleanAllBrowsers.TabIndex = 149;
            this.toolTip.SetToolTip(this.btnCleanAllBrowsers, "Analyze all browsers");
            this.btnCleanAllBrowsers.Values.Text = "Analyze";
            this.btnCleanAllBrowsers.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            this.btnCleanAllBrowsers.Click += new System.EventHandler(this.btnCleanAllBrowsers_Click);
            // 
            // chbSelectReportItems
            // 
            this.chbSelectReportItems.Checked = true;
            this.chbSelectReportItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chbSelectReportItems.Location = new System.Drawing.Point(3, 3);
            this.chbSelectReportItems.Name = "chbSelectReportItems";
            this.chbSelectReportItems.TabIndex = 8;
            this.chbSelectReportItems.Values.Text = "Check/uncheck all items";
            this.chbSelectReportItems.CheckedChanged += new System.EventHandler(this.chbSelectReportItems_CheckedChanged);
            // 
            // rtbReport
            // 
            this.rtbReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbReport.Location = new System.Drawing.Point(0, 0);
            this.rtbReport.Multiline = true;
            this.rtbReport.Name = "rtbReport";
            this.rtbReport.ReadOnly = true;
            this.rtbReport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.rtbReport.Size = new System.Drawing.Size(770, 320);
            this.rtbReport.TabIndex = 1;
            this.rtbReport.WordWrap = false;
            // 
            // chlbReport
            // 
            this.chlbReport.CheckOnClick = true;
            this.chlbReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chlbReport.Location = new System.Drawing.Point(0, 26);
            this.chlbReport.Margin = new System.Windows.Forms.Padding(0);
            this.chlbReport.Name = "chlbReport";
            this.chlbReport.Size = new System.Drawing.Size(770, 303);
            this.chlbReport.TabIndex = 7;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.panelImages);
            this.panelContent.Controls.Add(this.panelDocuments);
            this.panelContent.Controls.Add(this.panelReport);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(770, 320);
            this.panelContent.TabIndex = 101;
            // 
            // tableLayoutPanelExpert
            // 
            this.tableLayoutPanelExpert.ColumnCount = 1;
            this.tableLayoutPanelExpert.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelExpert.Controls.Add(this.chlbReport, 0, 1);
            this.tableLayoutPanelExpert.Controls.Add(this.chbSelectReportItems, 0, 0);
            this.tableLayoutPanelExpert.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelExpert.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelExpert.Name = "tableLayoutPanelExpert";
            this.tableLayoutPanelExpert.RowCount = 2;
            this.tableLayoutPanelExpert.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelExpert.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelExpert.Size = new System.Drawing.Size(770, 320);
            this.tableLayoutPanelExpert.TabIndex = 158;
            // 
            // panelImages
            // 
            this.panelImages.Controls.Add(this.viewImages);
            this.panelImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelImages.Location = new System.Drawing.Point(0, 0);
            this.panelImages.Name = "panelImages";
            this.panelImages.Size = new System.Drawing.Size(770, 320);
            this.panelImages.TabIndex = 158;
            // 
            // viewImages
            // 
            this.viewImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewImages.Location = new System.Drawing.Point(0, 0);
            this.viewImages.Name = "viewImages";
            this.viewImages.Size = new System.Drawing.Size(770, 320);
            this.viewImages.TabIndex = 155;
            // 
            // panelDocuments
            // 
            this.panelDocuments.Controls.Add(this.viewDocuments);
            this.panelDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDocuments.Location = new System.Drawing.Point(0, 0);
            this.panelDocuments.Name = "panelDocuments";
            this.panelDocuments.Size = new System.Drawing.Size(770, 320);
            this.panelDocuments.TabIndex = 159;
            // 
            // btnClean
            // 
            this.btnClean.Location = new System.Drawing.Point(484, 319);
            this.btnClean.Name = "btnClean";
            this.btnClean.Size = new System.Drawing.Size(130, 36);
            this.btnClean.TabIndex = 6;
            this.btnClean.Values.Text = "Clean";
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // btnSaveReport
            // 
            this.btnSaveReport.Location = new System.Drawing.Point(580, 319);
            this.btnSaveReport.Name = "btnSaveReport";
            this.btnSaveReport.Size = new System.Drawing.Size(130, 36);
            this.btnSaveReport.TabIndex = 5;
            this.btnSaveReport.Values.Text = "Save Report";
            this.btnSaveReport.Visible = false;
            this.btnSaveReport.Click += new System.EventHandler(this.btnSaveReport_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(676, 319);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(130, 36);
            this.btnClose.TabIndex = 0;
            this.btnClose.Values.Text = "Close";
            this.btnClose.Visible = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // viewDocuments
            // 
            this.viewDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewDocuments.Location = new System.Drawing.Point(0, 0);
            this.viewDocuments.Name = "viewDocuments";
            this.viewDocuments.Size = new System.Drawing.Size(770, 320);
            this.viewDocuments.TabIndex = 156;
            // 
            // panelReport
            // 
            this.panelReport.Controls.Add(this.panelRtbReport);
            this.panelReport.Controls.Add(this.tableLayoutPanelExpert);
            this.panelReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelReport.Location = new System.Drawing.Point(0, 0);
            this.panelReport.Name = "panelReport";
            this.panelReport.Size = new System.Drawing.Size(770, 320);
            this.panelReport.TabIndex = 157;
            // 
            // panelRtbReport
            // 
            this.panelRtbReport.Controls.Add(this.rtbReport);
            this.panelRtbReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRtbReport.Location = new System.Drawing.Point(0, 0);
            this.panelRtbReport.Name = "panelRtbReport";
            this.panelRtbReport.Size = new System.Drawing.Size(770, 320);
            this.panelRtbReport.TabIndex = 0;
            // 
            // flowLayoutPanelButtonsRight
            // 
            this.flowLayoutPanelButtonsRight.AutoSize = true;
            this.flowLayoutPanelButtonsRight.Controls.Add(this.btnCleanAllBrowsers);
            this.flowLayoutPanelButtonsRight.Controls.Add(this.btnCancel);
            this.flowLayoutPanelButtonsRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanelButtonsRight.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanelButtonsRight.Location = new System.Drawing.Point(634, 0);
            this.flowLayoutPanelButtonsRight.Name = "flowLayoutPanelButtonsRight";
            this.flowLayoutPanelButtonsRight.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.flowLayoutPanelButtonsRight.Size = new System.Drawing.Size(136, 50);
            this.flowLayoutPanelButtonsRight.TabIndex = 103;
            this.flowLayoutPanelButtonsRight.WrapContents = false;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.flowLayoutPanelButtonsLeft);
            this.panelButtons.Controls.Add(this.flowLayoutPanelButtonsRight);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 320);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(770, 50);
            this.panelButtons.TabIndex = 155;
            // 
            // flowLayoutPanelButtonsLeft
            // 
            this.flowLayoutPanelButtonsLeft.AutoSize = true;
            this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnSaveReport);
            this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnClean);
            this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnClose);
            this.flowLayoutPanelButtonsLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.flowLayoutPanelButtonsLeft.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
            this.flowLayoutPanelButtonsLeft.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.flowLayoutPanelButtonsLeft.Size = new System.Drawing.Size(408, 50);
            this.flowLayoutPanelButtonsLeft.TabIndex = 0;
            this.flowLayoutPanelButtonsLeft.WrapContents = false;
            // 
            // UcReportBrowsers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelButtons);
            this.Name = "UcReportBrowsers";
            this.Size = new System.Drawing.Size(770, 370);
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            this.tableLayoutPanelExpert.ResumeLayout(false);
            this.tableLayoutPanelExpert.PerformLayout();
            this.panelImages.ResumeLayout(false);
            this.panelDocuments.ResumeLayout(false);
            this.panelReport.ResumeLayout(false);
            this.panelRtbReport.ResumeLayout(false);
            this.panelRtbReport.PerformLayout();
            this.flowLayoutPanelButtonsRight.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.flowLayoutPanelButtonsLeft.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonButton btnClean;
        public ComponentFactory.Krypton.Toolkit.KryptonButton btnClose;
        public ComponentFactory.Krypton.Toolkit.KryptonButton btnCancel;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox chbSelectReportItems;
        public ComponentFactory.Krypton.Toolkit.KryptonButton btnSaveReport;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox rtbReport;
        public ComponentFactory.Krypton.Toolkit.KryptonButton btnCleanAllBrowsers;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckedListBox chlbReport;
        private System.Windows.Forms.ToolTip toolTip;
        private Forms.UserControls.DifferentView.ViewImages viewImages;
        private Forms.UserControls.DifferentView.ViewDocuments viewDocuments;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtonsRight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelExpert;
        private System.Windows.Forms.Panel panelReport;
        private System.Windows.Forms.Panel panelImages;
        private System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.Panel panelDocuments;
        private System.Windows.Forms.Panel panelRtbReport;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtonsLeft;
  }
}
