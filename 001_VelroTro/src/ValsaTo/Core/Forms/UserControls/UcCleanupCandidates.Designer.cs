namespace ValsaTo.Core.Forms.UserControls
{
    partial class UcCleanupCandidates
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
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

        /// <summary>Required method for Designer support.</summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.chbSelectItems = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.dgvRegistryCleanupCandidates = new ComponentFactory.Krypton.Toolkit.KryptonDataGridView();
            this.Check = new ComponentFactory.Krypton.Toolkit.KryptonDataGridViewCheckBoxColumn();
            this.Registry = new ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.btnClean = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnOk = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.mainContainer = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();
            this.pnlCleanupResult = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.txtReport = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.flowLayoutPanelButtonsRight = new System.Windows.Forms.FlowLayoutPanel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.flowLayoutPanelButtonsLeft = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanelButtonsRight.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.flowLayoutPanelButtonsLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRegistryCleanupCandidates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainContainer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainContainer.Panel1)).BeginInit();
            this.mainContainer.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainContainer.Panel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlCleanupResult)).BeginInit();
            this.SuspendLayout();
            // 
            // chbSelectItems
            // 
            this.chbSelectItems.Checked = true;
            this.chbSelectItems.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSelectItems.Location = new System.Drawing.Point(12, 27);
            this.chbSelectItems.Name = "chbSelectItems";
            this.chbSelectItems.Size = new System.Drawing.Size(19, 13);
            this.chbSelectItems.StateCommon.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
            this.chbSelectItems.TabIndex = 49;
            this.chbSelectItems.Values.Text = "";
            this.chbSelectItems.CheckedChanged += new System.EventHandler(this.chbSelectItems_CheckedChanged);
            // 
            // dgvRegistryCleanupCandidates
            // 
            this.dgvRegistryCleanupCandidates.AllowUserToAddRows = false;
            this.dgvRegistryCleanupCandidates.AllowUserToDeleteRows = false;
            this.dgvRegistryCleanupCandidates.AllowUserToResizeRows = false;
            this.dgvRegistryCleanupCandidates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRegistryCleanupCandidates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Check,
            this.Registry});
            this.dgvRegistryCleanupCandidates.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvRegistryCleanupCandidates.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dgvRegistryCleanupCandidates.GridStyles.Style = ComponentFactory.Krypton.Toolkit.DataGridViewStyle.Mixed;
            this.dgvRegistryCleanupCandidates.GridStyles.StyleBackground = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.dgvRegistryCleanupCandidates.Location = new System.Drawing.Point(0, 0);
            this.dgvRegistryCleanupCandidates.Name = "dgvRegistryCleanupCandidates";
            this.dgvRegistryCleanupCandidates.RowHeadersVisible = false;
            this.dgvRegistryCleanupCandidates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRegistryCleanupCandidates.Size = new System.Drawing.Size(805, 197);
            this.dgvRegistryCleanupCandidates.TabIndex = 1;
            this.dgvRegistryCleanupCandidates.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvRegistryCleanupCandidates_DataBindingComplete);
            // 
            // Check
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = false;
            this.Check.DefaultCellStyle = dataGridViewCellStyle1;
            this.Check.FalseValue = null;
            this.Check.HeaderText = "";
            this.Check.IndeterminateValue = null;
            this.Check.Name = "Check";
            this.Check.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Check.TrueValue = null;
            this.Check.Width = 480;
            // 
            // Registry
            // 
            this.Registry.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Registry.DataPropertyName = "Name";
            this.Registry.HeaderText = "Registry Key";
            this.Registry.Name = "Registry";
            this.Registry.Width = 324;
            // 
            // btnClean
            // 
            this.btnClean.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClean.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Alternate;
            this.btnClean.Location = new System.Drawing.Point(672, 8);
            this.btnClean.Name = "btnClean";
            this.btnClean.Size = new System.Drawing.Size(130, 36);
            this.btnClean.TabIndex = 51;
            this.btnClean.Values.Text = "Clean Up";
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(536, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(130, 36);
            this.btnCancel.TabIndex = 50;
            this.btnCancel.Values.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(400, 8);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(130, 36);
            this.btnOk.TabIndex = 49;
            this.btnOk.Values.Text = "Ok";
            this.btnOk.Visible = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // mainContainer
            // 
            this.mainContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.mainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainContainer.Location = new System.Drawing.Point(0, 0);
            this.mainContainer.Name = "mainContainer";
            this.mainContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // mainContainer.Panel1
            // 
            this.mainContainer.Panel1.AccessibleDescription = "Registy";
            this.mainContainer.Panel1.Controls.Add(this.chbSelectItems);
            this.mainContainer.Panel1.Controls.Add(this.dgvRegistryCleanupCandidates);
            this.mainContainer.Panel1.Controls.Add(this.pnlCleanupResult);
            this.mainContainer.Panel1.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.mainContainer.Panel1.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.GridBackgroundList;
            // 
            // mainContainer.Panel2
            // 
            this.mainContainer.Panel2.AutoScroll = true;
            this.mainContainer.Panel2.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.mainContainer.Panel2.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.GridBackgroundList;
            this.mainContainer.Size = new System.Drawing.Size(805, 492);
            this.mainContainer.SplitterDistance = 162;
            this.mainContainer.TabIndex = 51;
            // 
            // pnlCleanupResult
            // 
            this.pnlCleanupResult.Location = new System.Drawing.Point(72, 0);
            this.pnlCleanupResult.Name = "pnlCleanupResult";
            this.pnlCleanupResult.Size = new System.Drawing.Size(892, 489);
            this.pnlCleanupResult.TabIndex = 0;
            this.pnlCleanupResult.Visible = false;
            // 
            // txtReport
            // 
            this.txtReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtReport.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Custom1;
            this.txtReport.Location = new System.Drawing.Point(0, 0);
            this.txtReport.Multiline = true;
            this.txtReport.Name = "txtReport";
            this.txtReport.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.txtReport.ReadOnly = true;
            this.txtReport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtReport.Size = new System.Drawing.Size(805, 492);
            this.txtReport.TabIndex = 52;
            this.txtReport.Visible = false;
            this.txtReport.WordWrap = false;
            // 
            // flowLayoutPanelButtonsRight
            // 
            this.flowLayoutPanelButtonsRight.AutoSize = true;
            this.flowLayoutPanelButtonsRight.Controls.Add(this.btnClean);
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
            this.flowLayoutPanelButtonsLeft.Controls.Add(this.btnOk);
            this.flowLayoutPanelButtonsLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.flowLayoutPanelButtonsLeft.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
            this.flowLayoutPanelButtonsLeft.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.flowLayoutPanelButtonsLeft.Size = new System.Drawing.Size(408, 50);
            this.flowLayoutPanelButtonsLeft.TabIndex = 0;
            this.flowLayoutPanelButtonsLeft.WrapContents = false;
            // 
            // UcCleanupCandidates
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.AllowFormChrome = false;
            this.AllowStatusStripMerge = false;
            this.AutoSize = true;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(805, 492);
            this.ControlBox = false;
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.mainContainer);
            this.Controls.Add(this.txtReport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UcCleanupCandidates";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.UcCleanupCandidates_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRegistryCleanupCandidates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainContainer.Panel1)).EndInit();
            this.mainContainer.Panel1.ResumeLayout(false);
            this.mainContainer.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainContainer.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainContainer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlCleanupResult)).EndInit();
            this.flowLayoutPanelButtonsRight.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.flowLayoutPanelButtonsLeft.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox chbSelectItems;
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridView dgvRegistryCleanupCandidates;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnClean;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnCancel;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnOk;
        private ComponentFactory.Krypton.Toolkit.KryptonSplitContainer mainContainer;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel pnlCleanupResult;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtReport;
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridViewCheckBoxColumn Check;
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn Registry;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtonsRight;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtonsLeft;
    }
}
