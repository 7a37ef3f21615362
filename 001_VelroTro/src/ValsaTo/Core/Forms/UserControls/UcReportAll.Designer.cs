namespace ValsaTo.Core.Forms.UserControls
{
    partial class UcReportAll
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnClean = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnSaveReport = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnClose = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnCleanAll = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.chbSelectReportItems = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.rtbReport = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.chlbReport = new ComponentFactory.Krypton.Toolkit.KryptonCheckedListBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelContent = new System.Windows.Forms.Panel();
            this.tableLayoutPanelExpert = new System.Windows.Forms.TableLayoutPanel();
            this.viewImages = new ValsaTo.Core.Forms.UserControls.DifferentView.ViewImages();
            this.viewDocuments = new ValsaTo.Core.Forms.UserControls.DifferentView.ViewDocuments();
            this.flowLayoutPanelButtonsRight = new System.Windows.Forms.FlowLayoutPanel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.flowLayoutPanelButtonsLeft = new System.Windows.Forms.FlowLayoutPanel();
            this.panelContent.SuspendLayout();
            this.tableLayoutPanelExpert.SuspendLayout();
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
            // btnClean
            // 
            this.btnClean.Location = new System.Drawing.Point(139, 8);
            this.btnClean.Name = "btnClean";
            this.btnClean.Size = new System.Drawing.Size(130, 36);
            this.btnClean.TabIndex = 6;
            this.btnClean.Values.Text = "Clean";
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // btnSaveReport
            // 
            this.btnSaveReport.Location = new System.Drawing.Point(3, 8);
            this.btnSaveReport.Name = "btnSaveReport";
            this.btnSaveReport.Size = new System.Drawing.Size(130, 36);
            this.btnSaveReport.TabIndex = 5;
            this.btnSaveReport.Values.Text = "Save Report";
            this.btnSaveReport.Click += new System.EventHandler(this.btnSaveReport_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(275, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(130, 36);
            this.btnClose.TabIndex = 0;
            this.btnClose.Values.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCleanAll
            // 
            this.btnCleanAll.Location = new System.Drawing.Point(3, 8);
            this.btnCleanAll.Name = "btnCleanAll";
            this.btnCleanAll.Size = new System.Drawing.Size(130, 36);
            this.btnCleanAll.TabIndex = 149;
            this.toolTip.SetToolTip(this.btnCleanAll, "Analyze all");
            this.btnCleanAll.Values.Text = "Analyze";
            this.btnCleanAll.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            this.btnCleanAll.Click += new System.EventHandler(this.btnCleanAll_Click);
            // 
            // chbSelectReportItems
            // 
            this.chbSelectReportItems.Checked = true;
            this.chbSelectReportItems.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSelectReportItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chbSelectReportItems.Location = new System.Drawing.Point(3, 3);
            this.chbSelectReportItems.Name = "chbSelectReportItems";
            this.chbSelectReportItems.Size = new System.Drawing.Size(764, 20);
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
            this.rtbReport.Size = new System.Drawing.Size(770, 370);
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
            this.chlbReport.Size = new System.Drawing.Size(770, 344);
            this.chlbReport.TabIndex = 7;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.rtbReport);
            this.panelContent.Controls.Add(this.tableLayoutPanelExpert);
            this.panelContent.Controls.Add(this.viewImages);
            this.panelContent.Controls.Add(this.viewDocuments);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(770, 370);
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
            this.tableLayoutPanelExpert.Size = new System.Drawing.Size(770, 370);
            this.tableLayoutPanelExpert.TabIndex = 158;
            // 
            // viewImages
            // 
            this.viewImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewImages.Location = new System.Drawing.Point(0, 0);
            this.viewImages.Name = "viewImages";
            this.viewImages.Size = new System.Drawing.Size(770, 370);
            this.viewImages.TabIndex = 155;
            this.viewImages.Visible = false;
            // 
            // viewDocuments
            // 
            this.viewDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewDocuments.Location = new System.Drawing.Point(0, 0);
            this.viewDocuments.Name = "viewDocuments";
            this.viewDocuments.Size = new System.Drawing.Size(770, 370);
            this.viewDocuments.TabIndex = 156;
            this.viewDocuments.Visible = false;
            // 
            // flowLayoutPanelButtonsRight
            // 
            this.flowLayoutPanelButtonsRight.AutoSize = true;
            this.flowLayoutPanelButtonsRight.Controls.Add(this.btnCleanAll);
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
            // UcReportAll
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelButtons);
            this.Name = "UcReportAll";
            this.Size = new System.Drawing.Size(770, 370);
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            this.tableLayoutPanelExpert.ResumeLayout(false);
            this.tableLayoutPanelExpert.PerformLayout();
            this.flowLayoutPanelButtonsRight.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.flowLayoutPanelButtonsLeft.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private ComponentFactory.Krypton.Toolkit.KryptonTextBox rtbReport;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckedListBox chlbReport;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnClean;
        private System.Windows.Forms.ToolTip toolTip;
        private ValsaTo.Core.Forms.UserControls.DifferentView.ViewDocuments viewDocuments;
        private ValsaTo.Core.Forms.UserControls.DifferentView.ViewImages viewImages;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnSaveReport;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnClose;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnCleanAll;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnCancel;
        private System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtonsRight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelExpert;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox chbSelectReportItems;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtonsLeft;
    }
}
