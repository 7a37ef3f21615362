using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.Windows.Forms;

namespace ValsaTo.Core.Forms.UserControls
{
	partial class UcLargeFiles
	{
		private IContainer components;
		private Panel panelFolder;
		private KryptonLabel lblFolder;
		private KryptonTextBox tbFolder;
		private KryptonButton btnBrowse;
		private KryptonDataGridView dgvLargeFiles;
		private KryptonDataGridViewCheckBoxColumn colChecked;
		private KryptonDataGridViewTextBoxColumn colSize;
		private KryptonDataGridViewTextBoxColumn colPath;
		private DataGridViewColumn colPercentage;
		private Panel panelButtons;
		private FlowLayoutPanel flowLayoutPanelButtonsLeft;
		private KryptonButton btnDelete;
		private KryptonButton btnOpenFolder;
		private KryptonButton btnSearch;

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
			this.panelFolder = new Panel();
			this.lblFolder = new KryptonLabel();
			this.tbFolder = new KryptonTextBox();
			this.btnBrowse = new KryptonButton();
			this.dgvLargeFiles = new KryptonDataGridView();
			this.colChecked = new KryptonDataGridViewCheckBoxColumn();
			this.colSize = new KryptonDataGridViewTextBoxColumn();
			this.colPath = new KryptonDataGridViewTextBoxColumn();
			this.colPercentage = new DataGridViewColumn(new DataGridViewPercentageCell());
			this.panelButtons = new Panel();
			this.flowLayoutPanelButtonsLeft = new FlowLayoutPanel();
			this.btnDelete = new KryptonButton();
			this.btnOpenFolder = new KryptonButton();
			this.btnSearch = new KryptonButton();
			((ISupportInitialize)this.dgvLargeFiles).BeginInit();
			this.panelFolder.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.flowLayoutPanelButtonsLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblFolder
			// 
			this.lblFolder.Location = new Point(3, 12);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.TabIndex = 0;
			this.lblFolder.Values.Text = "Folder:";
			// 
			// tbFolder
			// 
			this.tbFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbFolder.Location = new Point(60, 9);
			this.tbFolder.Name = "tbFolder";
			this.tbFolder.Size = new Size(610, 21);
			this.tbFolder.TabIndex = 1;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnBrowse.Location = new Point(677, 5);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new Size(90, 28);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Values.Text = "Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// panelFolder
			// 
			this.panelFolder.Controls.Add(this.lblFolder);
			this.panelFolder.Controls.Add(this.tbFolder);
			this.panelFolder.Controls.Add(this.btnBrowse);
			this.panelFolder.Dock = DockStyle.Top;
			this.panelFolder.Name = "panelFolder";
			this.panelFolder.Size = new Size(770, 38);
			this.panelFolder.TabIndex = 0;
			// 
			// colChecked
			// 
			this.colChecked.DataPropertyName = "Checked";
			this.colChecked.HeaderText = "";
			this.colChecked.Name = "colChecked";
			this.colChecked.Width = 30;
			// 
			// colSize
			// 
			this.colSize.DataPropertyName = "FileSize";
			this.colSize.HeaderText = "Size";
			this.colSize.Name = "colSize";
			this.colSize.ReadOnly = true;
			this.colSize.Width = 80;
			// 
			// colPath
			// 
			this.colPath.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colPath.DataPropertyName = "FilePath";
			this.colPath.HeaderText = "File";
			this.colPath.Name = "colPath";
			this.colPath.ReadOnly = true;
			// 
			// colPercentage: a bar drawn by DataGridViewPercentageCell.
			// 
			this.colPercentage.DataPropertyName = "Percentage";
			this.colPercentage.HeaderText = "Share";
			this.colPercentage.Name = "colPercentage";
			this.colPercentage.ReadOnly = true;
			this.colPercentage.SortMode = DataGridViewColumnSortMode.Automatic;
			this.colPercentage.Width = 120;
			// 
			// dgvLargeFiles
			// 
			this.dgvLargeFiles.AllowUserToAddRows = false;
			this.dgvLargeFiles.AllowUserToDeleteRows = false;
			this.dgvLargeFiles.AllowUserToResizeRows = false;
			this.dgvLargeFiles.BackgroundColor = SystemColors.ControlLightLight;
			this.dgvLargeFiles.Columns.AddRange(new DataGridViewColumn[] { this.colChecked, this.colSize, this.colPath, this.colPercentage });
			this.dgvLargeFiles.Dock = DockStyle.Fill;
			this.dgvLargeFiles.Name = "dgvLargeFiles";
			this.dgvLargeFiles.RowHeadersVisible = false;
			this.dgvLargeFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvLargeFiles.TabIndex = 1;
			this.dgvLargeFiles.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvLargeFiles_CellFormatting);
			this.dgvLargeFiles.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvLargeFiles_CurrentCellDirtyStateChanged);
			// 
			// btnDelete
			// 
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new Size(130, 36);
			this.btnDelete.TabIndex = 0;
			this.btnDelete.Values.Text = "Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnOpenFolder
			// 
			this.btnOpenFolder.Name = "btnOpenFolder";
			this.btnOpenFolder.Size = new Size(130, 36);
			this.btnOpenFolder.TabIndex = 1;
			this.btnOpenFolder.Values.Text = "Open Folder";
			this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
			// 
			// flowLayoutPanelButtonsLeft
			// 
			this.flowLayoutPanelButtonsLeft.AutoSize = true;
			this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnDelete);
			this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnOpenFolder);
			this.flowLayoutPanelButtonsLeft.Dock = DockStyle.Left;
			this.flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
			this.flowLayoutPanelButtonsLeft.Padding = new Padding(0, 5, 0, 0);
			this.flowLayoutPanelButtonsLeft.TabIndex = 0;
			this.flowLayoutPanelButtonsLeft.WrapContents = false;
			// 
			// btnSearch
			// 
			this.btnSearch.Dock = DockStyle.Right;
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new Size(130, 36);
			this.btnSearch.TabIndex = 1;
			this.btnSearch.Values.Text = "Search";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.flowLayoutPanelButtonsLeft);
			this.panelButtons.Controls.Add(this.btnSearch);
			this.panelButtons.Dock = DockStyle.Bottom;
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Padding = new Padding(0, 8, 3, 6);
			this.panelButtons.Size = new Size(770, 50);
			this.panelButtons.TabIndex = 2;
			// 
			// UcLargeFiles
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.dgvLargeFiles);
			this.Controls.Add(this.panelFolder);
			this.Controls.Add(this.panelButtons);
			this.Name = "UcLargeFiles";
			this.Size = new Size(770, 370);
			((ISupportInitialize)this.dgvLargeFiles).EndInit();
			this.panelFolder.ResumeLayout(false);
			this.flowLayoutPanelButtonsLeft.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
