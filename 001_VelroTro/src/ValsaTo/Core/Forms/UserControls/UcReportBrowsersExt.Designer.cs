using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ValsaTo.Core.Forms.UserControls
{
	partial class UcReportBrowsersExt
	{
		private IContainer components;
		private KryptonCheckBox chbSelectExtensions;
		private KryptonCheckedListBox chlbExtensions;
		private TableLayoutPanel tableLayoutPanelList;
		public KryptonButton btnAnalyze;
		public KryptonButton btnRemove;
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
			this.chbSelectExtensions = new KryptonCheckBox();
			this.chlbExtensions = new KryptonCheckedListBox();
			this.tableLayoutPanelList = new TableLayoutPanel();
			this.btnAnalyze = new KryptonButton();
			this.btnRemove = new KryptonButton();
			this.flowLayoutPanelButtonsRight = new FlowLayoutPanel();
			this.panelButtons = new Panel();
			this.flowLayoutPanelButtonsLeft = new FlowLayoutPanel();
			this.tableLayoutPanelList.SuspendLayout();
			this.flowLayoutPanelButtonsRight.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.flowLayoutPanelButtonsLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// chbSelectExtensions
			// 
			this.chbSelectExtensions.Checked = true;
			this.chbSelectExtensions.CheckState = CheckState.Checked;
			this.chbSelectExtensions.Dock = DockStyle.Fill;
			this.chbSelectExtensions.Location = new Point(3, 3);
			this.chbSelectExtensions.Name = "chbSelectExtensions";
			this.chbSelectExtensions.Size = new Size(764, 20);
			this.chbSelectExtensions.TabIndex = 1;
			this.chbSelectExtensions.Values.Text = "Check/uncheck all items";
			this.chbSelectExtensions.CheckedChanged += new System.EventHandler(this.chbSelectExtensions_CheckedChanged);
			// 
			// chlbExtensions
			// 
			this.chlbExtensions.CheckOnClick = true;
			this.chlbExtensions.Dock = DockStyle.Fill;
			this.chlbExtensions.Location = new Point(0, 26);
			this.chlbExtensions.Margin = new Padding(0);
			this.chlbExtensions.Name = "chlbExtensions";
			this.chlbExtensions.Size = new Size(770, 294);
			this.chlbExtensions.TabIndex = 2;
			// 
			// tableLayoutPanelList
			// 
			this.tableLayoutPanelList.ColumnCount = 1;
			this.tableLayoutPanelList.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanelList.Controls.Add(this.chbSelectExtensions, 0, 0);
			this.tableLayoutPanelList.Controls.Add(this.chlbExtensions, 0, 1);
			this.tableLayoutPanelList.Dock = DockStyle.Fill;
			this.tableLayoutPanelList.Location = new Point(0, 0);
			this.tableLayoutPanelList.Name = "tableLayoutPanelList";
			this.tableLayoutPanelList.RowCount = 2;
			this.tableLayoutPanelList.RowStyles.Add(new RowStyle());
			this.tableLayoutPanelList.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanelList.Size = new Size(770, 320);
			this.tableLayoutPanelList.TabIndex = 0;
			// 
			// btnAnalyze
			// 
			this.btnAnalyze.Location = new Point(3, 8);
			this.btnAnalyze.Name = "btnAnalyze";
			this.btnAnalyze.Size = new Size(130, 36);
			this.btnAnalyze.TabIndex = 3;
			this.btnAnalyze.Values.Text = "Analyze";
			this.btnAnalyze.ButtonStyle = ButtonStyle.Standalone;
			this.btnAnalyze.Click += new System.EventHandler(this.btnAnalyze_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new Point(3, 8);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new Size(130, 36);
			this.btnRemove.TabIndex = 4;
			this.btnRemove.Values.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// flowLayoutPanelButtonsRight
			// 
			this.flowLayoutPanelButtonsRight.AutoSize = true;
			this.flowLayoutPanelButtonsRight.Controls.Add(this.btnAnalyze);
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
			this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnRemove);
			this.flowLayoutPanelButtonsLeft.Dock = DockStyle.Left;
			this.flowLayoutPanelButtonsLeft.Location = new Point(0, 0);
			this.flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
			this.flowLayoutPanelButtonsLeft.Padding = new Padding(0, 5, 0, 0);
			this.flowLayoutPanelButtonsLeft.Size = new Size(408, 50);
			this.flowLayoutPanelButtonsLeft.TabIndex = 0;
			this.flowLayoutPanelButtonsLeft.WrapContents = false;
			// 
			// UcReportBrowsersExt
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanelList);
			this.Controls.Add(this.panelButtons);
			this.Name = "UcReportBrowsersExt";
			this.Size = new Size(770, 370);
			this.tableLayoutPanelList.ResumeLayout(false);
			this.tableLayoutPanelList.PerformLayout();
			this.flowLayoutPanelButtonsRight.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.flowLayoutPanelButtonsLeft.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
