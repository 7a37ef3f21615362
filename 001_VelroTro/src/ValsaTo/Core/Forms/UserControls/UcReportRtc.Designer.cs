using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ValsaTo.Core.Forms.UserControls
{
	partial class UcReportRtc
	{
		private IContainer components;
		private KryptonTextBox rtbReport;
		private ToolTip toolTip;
		private KryptonButton btnSaveReport;
		private FlowLayoutPanel flowLayoutPanelButtonsRight;
		private Panel panelButtons;
		private FlowLayoutPanel flowLayoutPanelButtonsLeft;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.rtbReport = new KryptonTextBox();
			this.btnSaveReport = new KryptonButton();
			this.toolTip = new ToolTip(this.components);
			this.flowLayoutPanelButtonsRight = new FlowLayoutPanel();
			this.panelButtons = new Panel();
			this.flowLayoutPanelButtonsLeft = new FlowLayoutPanel();
			this.flowLayoutPanelButtonsRight.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.flowLayoutPanelButtonsLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtbReport
			// 
			this.rtbReport.Dock = DockStyle.Fill;
			this.rtbReport.Location = new Point(0, 0);
			this.rtbReport.Multiline = true;
			this.rtbReport.Name = "rtbReport";
			this.rtbReport.ReadOnly = true;
			this.rtbReport.ScrollBars = ScrollBars.Both;
			this.rtbReport.Size = new Size(770, 320);
			this.rtbReport.TabIndex = 1;
			this.rtbReport.WordWrap = false;
			this.rtbReport.TextChanged += new System.EventHandler(this.rtbReport_TextChanged);
			// 
			// btnSaveReport
			// 
			this.btnSaveReport.Location = new Point(637, 8);
			this.btnSaveReport.Name = "btnSaveReport";
			this.btnSaveReport.Size = new Size(130, 36);
			this.btnSaveReport.TabIndex = 2;
			this.btnSaveReport.Values.Text = "Save Report";
			this.btnSaveReport.Visible = false;
			this.btnSaveReport.Click += new System.EventHandler(this.btnSaveReport_Click);
			// 
			// flowLayoutPanelButtonsRight
			// 
			this.flowLayoutPanelButtonsRight.AutoSize = true;
			this.flowLayoutPanelButtonsRight.Dock = DockStyle.Right;
			this.flowLayoutPanelButtonsRight.FlowDirection = FlowDirection.RightToLeft;
			this.flowLayoutPanelButtonsRight.Location = new Point(634, 0);
			this.flowLayoutPanelButtonsRight.Name = "flowLayoutPanelButtonsRight";
			this.flowLayoutPanelButtonsRight.Padding = new Padding(0, 5, 0, 0);
			this.flowLayoutPanelButtonsRight.Size = new Size(136, 50);
			this.flowLayoutPanelButtonsRight.TabIndex = 103;
			this.flowLayoutPanelButtonsRight.WrapContents = false;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.flowLayoutPanelButtonsLeft);
			this.panelButtons.Controls.Add(this.flowLayoutPanelButtonsRight);
			this.panelButtons.Dock = DockStyle.Bottom;
			this.panelButtons.Location = new Point(0, 320);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new Size(770, 50);
			this.panelButtons.TabIndex = 155;
			// 
			// flowLayoutPanelButtonsLeft
			// 
			this.flowLayoutPanelButtonsLeft.AutoSize = true;
			this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnSaveReport);
			this.flowLayoutPanelButtonsLeft.Dock = DockStyle.Left;
			this.flowLayoutPanelButtonsLeft.Location = new Point(0, 0);
			this.flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
			this.flowLayoutPanelButtonsLeft.Padding = new Padding(0, 5, 0, 0);
			this.flowLayoutPanelButtonsLeft.Size = new Size(408, 50);
			this.flowLayoutPanelButtonsLeft.TabIndex = 0;
			this.flowLayoutPanelButtonsLeft.WrapContents = false;
			// 
			// UcReportRtc
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.rtbReport);
			this.Controls.Add(this.panelButtons);
			this.Name = "UcReportRtc";
			this.Size = new Size(770, 370);
			this.flowLayoutPanelButtonsRight.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.flowLayoutPanelButtonsLeft.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
