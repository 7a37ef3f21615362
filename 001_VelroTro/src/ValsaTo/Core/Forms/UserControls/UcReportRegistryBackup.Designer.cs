using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ValsaTo.Core.Forms.UserControls
{
	partial class UcReportRegistryBackup
	{
		private IContainer components;
		private KryptonDataGridView dgvBackups;
		public KryptonButton btnRestore;
		public KryptonButton btnRemove;
		public KryptonButton btnRemoveAll;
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
			this.dgvBackups = new KryptonDataGridView();
			this.btnRestore = new KryptonButton();
			this.btnRemove = new KryptonButton();
			this.btnRemoveAll = new KryptonButton();
			this.flowLayoutPanelButtonsRight = new FlowLayoutPanel();
			this.panelButtons = new Panel();
			this.flowLayoutPanelButtonsLeft = new FlowLayoutPanel();
			((ISupportInitialize)this.dgvBackups).BeginInit();
			this.flowLayoutPanelButtonsRight.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.flowLayoutPanelButtonsLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgvBackups
			// 
			this.dgvBackups.AllowUserToAddRows = false;
			this.dgvBackups.AllowUserToDeleteRows = false;
			this.dgvBackups.AllowUserToResizeRows = false;
			this.dgvBackups.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvBackups.BackgroundColor = SystemColors.Window;
			this.dgvBackups.Dock = DockStyle.Fill;
			this.dgvBackups.Location = new Point(0, 0);
			this.dgvBackups.Name = "dgvBackups";
			this.dgvBackups.ReadOnly = true;
			this.dgvBackups.RowHeadersVisible = false;
			this.dgvBackups.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvBackups.Size = new Size(770, 320);
			this.dgvBackups.StateCommon.BackStyle = PaletteBackStyle.ControlClient;
			this.dgvBackups.TabIndex = 1;
			// 
			// btnRestore
			// 
			this.btnRestore.Location = new Point(3, 8);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new Size(130, 36);
			this.btnRestore.TabIndex = 2;
			this.btnRestore.Values.Text = "Restore";
			this.btnRestore.ButtonStyle = ButtonStyle.Standalone;
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new Point(3, 8);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new Size(130, 36);
			this.btnRemove.TabIndex = 3;
			this.btnRemove.Values.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnRemoveAll
			// 
			this.btnRemoveAll.Location = new Point(139, 8);
			this.btnRemoveAll.Name = "btnRemoveAll";
			this.btnRemoveAll.Size = new Size(130, 36);
			this.btnRemoveAll.TabIndex = 4;
			this.btnRemoveAll.Values.Text = "Remove All";
			this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
			// 
			// flowLayoutPanelButtonsRight
			// 
			this.flowLayoutPanelButtonsRight.AutoSize = true;
			this.flowLayoutPanelButtonsRight.Controls.Add(this.btnRestore);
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
			this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnRemoveAll);
			this.flowLayoutPanelButtonsLeft.Dock = DockStyle.Left;
			this.flowLayoutPanelButtonsLeft.Location = new Point(0, 0);
			this.flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
			this.flowLayoutPanelButtonsLeft.Padding = new Padding(0, 5, 0, 0);
			this.flowLayoutPanelButtonsLeft.Size = new Size(408, 50);
			this.flowLayoutPanelButtonsLeft.TabIndex = 0;
			this.flowLayoutPanelButtonsLeft.WrapContents = false;
			// 
			// UcReportRegistryBackup
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.dgvBackups);
			this.Controls.Add(this.panelButtons);
			this.Name = "UcReportRegistryBackup";
			this.Size = new Size(770, 370);
			((ISupportInitialize)this.dgvBackups).EndInit();
			this.flowLayoutPanelButtonsRight.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.flowLayoutPanelButtonsLeft.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
