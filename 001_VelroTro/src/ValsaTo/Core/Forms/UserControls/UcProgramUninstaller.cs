namespace ValsaTo.Core.Forms.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using ValsaTo.Core.Extensions;

    using static ValsaTo.Core.Helper;

    using VelroTro;

    using ProgramUninstaller;
    using ProgramUninstaller.Core;

    /// <summary>
    /// The installed programs uninstaller control.
    /// </summary>
    public class UcProgramUninstaller : UserControl
    {
        /// <summary>
        /// The loading progress bar.
        /// </summary>
        public ProgressBar ProgressBar;

        /// <summary>
        /// The parent form.
        /// </summary>
        public FrmFirst _formMain;

        /// <summary>
        /// The parent background worker.
        /// </summary>
        public BackgroundWorker parentBackgroundWorker;

        /// <summary>
        /// The worker that loads the installed programs.
        /// </summary>
        public BackgroundWorker currentWorker;

        /// <summary>
        /// The no program is selected message.
        /// </summary>
        private const string NoSelectedProgramMessage = "Please select a program from the list.";

        /// <summary>
        /// The installed program list.
        /// </summary>
        private InstalledProgramList ProgramList;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The panel uninstall.
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonPanel pnlUninstall;

        /// <summary>
        /// The panel manual cleanup.
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonPanel pnlManualCleanup;

        /// <summary>
        /// The grid for data of the installed programs.
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridView dgvPrograms;

        /// <summary>
        /// Gets or sets a value indicating whether it is need refresh.
        /// </summary>
        public static bool IsNeedRefresh { get; set; }

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="UcProgramUninstaller"/> class.
        /// </summary>
        public UcProgramUninstaller()
        {
            InitializeComponent();

            if (DesignMode)
                return;

            IsInitialized = false;

            // click on row changes selected and less then needed
            this.dgvPrograms.CellClick += this.dgvPrograms_CellClick;

            // click on column changes column indexes, but not headers
            this.dgvPrograms.Sorted += this.dgvPrograms_Sorted;
        }

        #endregion Ctor

        /// <summary>
        /// Gets or sets a value indicating whether is initialized.
        /// </summary>
        private bool IsInitialized { get; set; }

        /// <summary>
        /// Gets a value indicating whether a program is selected.
        /// </summary>
        private bool IsProgramSelected
        {
            get
            {
                return this.dgvPrograms.SelectedRows.Count != 0;
            }
        }

        /// <summary>
        /// Initializations the or force the specified force.
        /// </summary>
        /// <param name="force">
        /// The force.
        /// </param>
        /// <remarks>
        /// update the programs list
        /// второй раз не апдейтим
        /// </remarks>
        public void Initialize(bool force = false)
        {
            // Skipped while the parent worker is busy. A forced refresh requested meanwhile is
            // not queued, so the grid, hidden by a caller for the reload, is shown again as it was
            // until the next call.
            if (this.parentBackgroundWorker.IsBusy)
            {
                this.dgvPrograms.SetPropertyThreadSafe(() => this.dgvPrograms.Visible, true);
                return;
            }

            // The body runs on the UI thread through Invoke, so callers may call this from any
            // thread. It needs the control's handle to exist, because Invoke throws before the
            // handle is created.
            this.Invoke(
                new Action(
                    () =>
                        {
                            this.pnlUninstall.Visible = true;

                            this.pnlManualCleanup.Visible = false;

                            // A fresh worker is created on every call, even when the early return
                            // below skips loading. The worker is then never started.
                            this.currentWorker = new BackgroundWorker();

                            // второй раз не апдейтим
                            if (this.IsInitialized && !force)
                            {
                                // Once a list has been loaded, a plain call only switches back to
                                // the uninstall panel. Only force = true reloads the programs.
                                return;
                            }

                            // The progress bar is reset before the worker starts, so
                            // UpdateLoadingProgress always adds to a bar that starts at 0.
                            this.ProgressBar.Value = 0;
                            this.ProgressBar.Maximum = 100;
                            this.ProgressBar.Visible = true;

                            this.currentWorker.DoWork += (sender, args) =>
                                {
                                    // The program list is built on the worker thread.
                                    // UpdateLoadingProgress is therefore called off the UI thread,
                                    // which is why it sets the bar through SetPropertyThreadSafe.
                                    var result = new InstalledProgramList(
                                        new List<Win32_Product>(), 
                                        this.UpdateLoadingProgress);

                                    // The list is handed back through Result, so the grid is only
                                    // touched in currentWorker_RunWorkerCompleted, on the UI thread.
                                    args.Result = result;
                                };

                            this.currentWorker.RunWorkerCompleted += this.currentWorker_RunWorkerCompleted;
                            this.currentWorker.RunWorkerAsync();
                        }));
        }

        /// <summary>
        /// Updates the loading progress.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public void UpdateLoadingProgress(int value)
        {
            // An increment that would push the bar past 100 is dropped, not clamped. For example,
            // at 95 an increment of 10 is ignored and the bar stays at 95.
            if (this.ProgressBar.Value + value > 100)
                return;
            this.ProgressBar.SetPropertyThreadSafe(() => this.ProgressBar.Value, this.ProgressBar.Value + value);

            // Only an exact hit on 100 hides the bar and resets it to 0 for the next load. A load
            // that ends below 100 leaves the bar visible.
            if (this.ProgressBar.Value == 100)
            {
                this.ProgressBar.SetPropertyThreadSafe(() => this.ProgressBar.Visible, false);
                this.ProgressBar.SetPropertyThreadSafe(() => this.ProgressBar.Value, 0);
            }
        }

        /// <summary>
        /// Handles the Load event of the UcProgramUninstaller control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The instance containing the event data.
        /// </param>
        private void UcProgramUninstaller_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the currentWorker control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void currentWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A list that failed to build is logged and nothing is bound: the bar is hidden, the
            // grid is shown with what it held, and the next Initialize loads again, since
            // IsInitialized is not set.
            if (e.Error != null)
            {
                Log.Error("Unable to load programs list", e.Error);
                this.ProgressBar.Visible = false;
                this.dgvPrograms.Visible = true;
                return;
            }

            // привязка данных
            this.dgvPrograms.DataSource = e.Result;

            this.dgvPrograms.AllowUserToResizeRows = true;
            this.dgvPrograms.AllowUserToResizeColumns = true;

            // The list is kept so that btnSaveList_Click can save it. It stays null until the
            // first load completes.
            this.ProgramList = (InstalledProgramList)e.Result;

            // Sorting here raises Sorted, which numbers the row headers. The loop below numbers
            // them again after the columns are set up.
            this.dgvPrograms.Sort(this.dgvPrograms.Columns[1], ListSortDirection.Ascending);

            // первый столбец узкий, без заголовка и закреплён
            this.dgvPrograms.Columns[0].HeaderText = string.Empty;
            // Column 0 is fixed at 30 pixels and frozen, so it stays in view when the grid
            // scrolls. Column 1 is the column sorted by name above.
            this.dgvPrograms.Columns[0].Width = 30;
            this.dgvPrograms.Columns[0].Frozen = true;
            this.dgvPrograms.Columns[0].Resizable = DataGridViewTriState.False;
            this.dgvPrograms.Columns[1].Width = 480;

            // kostilb to indentify rows
            foreach (DataGridViewRow row in this.dgvPrograms.Rows)
            {
                // Row headers show a 1-based position taken from the row's current index. Row
                // index 0 shows "1", and index 41 shows "42". Invariant culture keeps the digits
                // the same on every locale.
                row.HeaderCell.Value = (row.Index + 1).ToString(CultureInfo.InvariantCulture);
            }

            // The grid is shown again here after btnRefresh_Click or a removal hid it for the
            // reload.
            this.dgvPrograms.Visible = true;
            // This is set only after binding succeeds. Until then, even an unforced Initialize
            // loads the list again.
            this.IsInitialized = true;
        }

        /// <summary>
        /// Handles the Click event of the btnManualUninstall control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The instance containing the event data.
        /// </param>
        public void btnManualUninstall_Click(object sender, EventArgs e)
        {
            // The licence check comes before the selection check, so an unlicensed user gets the
            // upgrade prompt rather than the selection message.
            if (!this.CheckLicence())
            {
                return;
            }

            // охран
            if (!this.IsProgramSelected)
            {
                FormMessage.Show(NoSelectedProgramMessage, "ValsaTo", MessageBoxButtons.OK, "Cancel");
                return;
            }

            // выбранная программа
            var program = this.dgvPrograms.SelectedRows[0].DataBoundItem as InstalledProgram;
            // A selected row that is not bound to an InstalledProgram ends the action without any
            // message.
            if (program == null)
            {
                return;
            }

            // поиск папок и файлов, связанных с программой
            var programObjects = new Dictionary<string, CleanupResult.CleanupObject>();
            // The helper fills programObjects through ref and also returns a list of directories.
            // Both are merged into the candidate list below.
            var dirs = ProgramUninstaller.GetAllDirectoriesRelatedToProgram(program, ref programObjects);

            dirs.ForEach(
                x =>
                    {
                        var item = 
                            new KeyValuePair<string, CleanupResult.CleanupObject>(
                                x, 
                                new CleanupResult.CleanupObject
                                    {
                                        CleanupObjectType = CleanupResult.CleanupObjectType.Directory, 
                                        IsCleanupSuccessful = false
                                    });
                        // When a directory is already a key, the entry the helper created for it
                        // is kept. The new placeholder is dropped, so there are no
                        // duplicate keys.
                        if (!programObjects.ContainsKey(item.Key))
                        {
                            programObjects.Add(item.Key, item.Value);
                        }
                    });
        
            var cleanupCandidates = new UcCleanupCandidates(programObjects);
            
            // нужно обновить грид с программами после удаления папок и файлов
            cleanupCandidates.NeedRefresh += (o, args) => this.Initialize(true);

            // нужно перепроверить лист программ устанновленных (после удаления из них некоторых)
            cleanupCandidates.NeedShowMainForm += (o, args) => this.Initialize();

            this.pnlManualCleanup.Visible = true;
            // Any earlier cleanup control is removed and disposed first, so only the control for
            // the current program sits in the panel.
            var earlier = this.pnlManualCleanup.Controls.Cast<Control>().ToList();
            this.pnlManualCleanup.Controls.Clear();
            earlier.ForEach(x => x.Dispose());
            this.pnlManualCleanup.Controls.Add(cleanupCandidates);
            cleanupCandidates.Show();

            // The two panels fill the same area. Exactly one of them is shown at a time.
            this.pnlUninstall.Visible = false;
            this.pnlManualCleanup.Visible = true;
        }

        /// <summary>
        /// Handles the Click event of the btnRefresh control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The instance containing the event data.
        /// </param>
        public void btnRefresh_Click(object sender, EventArgs e)
        {
            // The grid stays hidden while it reloads and is shown again when loading completes.
            this.dgvPrograms.Visible = false;
            this.Initialize(true);
        }

        /// <summary>
        /// Handles the Click event of the btnRemoveFromList control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The instance containing the event data.
        /// </param>
        public void btnRemoveFromList_Click(object sender, EventArgs e)
        {
            if (!this.CheckLicence())
            {
                return;
            }

            // охран
            if (!this.IsProgramSelected)
            {
                FormMessage.Show(NoSelectedProgramMessage, "ValsaTo", MessageBoxButtons.OK, "Cancel");
                return;
            }

            // выбранная программа
            var program = this.dgvPrograms.SelectedRows[0].DataBoundItem as InstalledProgram;
            if (program != null)
            {
                // Any result other than True shows the message and leaves the grid as it is.
                // Only a successful removal reloads the list.
                if (!ProgramUninstaller.RemoveProgramFromList(program).Equals(Enums.RegistryResult.True))
                {
                    FormMessage.Show("There was an error while removing program from list", "ValsaTo", MessageBoxButtons.OK, "Cancel");
                    return;
                }

                this.dgvPrograms.Visible = false;
                this.Initialize(true);
            }
        }

        /// <summary>
        /// Handles the Click event of the SaveList control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The instance containing the event data.
        /// </param>
        public void btnSaveList_Click(object sender, EventArgs e)
        {
            try
            {
                var dialog = new FolderBrowserDialog();

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // SaveListToFile returns the name that the message reports. Any failure,
                    // including a list that has not loaded yet, falls to the catch below.
                    FormMessage.Show(this.ProgramList.SaveListToFile(dialog.SelectedPath) + " was saved.", "ValsaTo", MessageBoxButtons.OK, "Cancel");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its details, while the user sees only a short
                // message.
                Log.Error("Unable to save programs list", ex);
                FormMessage.Show("Unable to save programs list", "ValsaTo", MessageBoxButtons.OK, "Cancel");
            }
        }

        /// <summary>
        /// Handles the Click event of the btnUninstall control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The instance containing the event data.
        /// </param>
        public void btnUninstall_Click(object sender, EventArgs e)
        {
            if (!this.CheckLicence())
            {
                return;
            }

            // охран
            if (!this.IsProgramSelected)
            {
                FormMessage.Show(NoSelectedProgramMessage, "ValsaTo", MessageBoxButtons.OK, "Cancel");
                return;
            }

            // выбранная программа
            var program = this.dgvPrograms.SelectedRows[0].DataBoundItem as InstalledProgram;
            if (program != null)
            {
                try
                {
                    // The callback reloads the grid after the program's own uninstaller has run,
                    // so the removed entry disappears.
                    ProgramUninstaller.RunDefaultUninstall(program, () => this.Initialize(true));
                }
                catch (Exception)
                {
                    // Every exception from the uninstall call is reported as "Program was not
                    // found". The grid is then reloaded so that it matches what is actually
                    // installed.
                    FormMessage.Show("Program was not found", "ValsaTo", MessageBoxButtons.OK, "Cancel");
                    this.Initialize(true);
                }
            }
        }

        /// <summary>
        /// Handles the CellClick event of the dgvPrograms control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="DataGridViewCellEventArgs"/> instance containing the event data.
        /// </param>
        private void dgvPrograms_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // клик не по заголовку столбца
            if (e.RowIndex >= 0)
            {
                // MultiSelect is off, so selecting this row replaces the previous selection.
                // SelectedRows[0] in the button handlers always refers to the clicked row.
                this.dgvPrograms.Rows[e.RowIndex].Selected = true;
            }
        }

        /// <summary>
        /// Handles the Sorted event of the dgvPrograms control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void dgvPrograms_Sorted(object sender, EventArgs e)
        {
            // kostilb to indentify rows
            foreach (DataGridViewRow row in this.dgvPrograms.Rows)
            {
                // Header values stay with their rows when the grid sorts, so the numbers are
                // rebuilt to match the new order.
                row.HeaderCell.Value = (row.Index + 1).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Checks the licence.
        /// </summary>
        /// <returns>
        /// The check licence.
        /// </returns>
        private bool CheckLicence()
        {
            // The actions run only when IsNeedUpgrade(true) returns false.
            if (FormUpgrade.IsNeedUpgrade(true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles the MouseEnter event of the pictureBox1 control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            this.InvokeMouseEvent(sender, true);
        }

        /// <summary>
        /// Handles the MouseLeave event of the pictureBox1 control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            this.InvokeMouseEvent(sender, false);
        }

        /// <summary>
        /// Invokes the mouse event.
        /// </summary>
        /// <param name="eventSender">
        /// The event sender.
        /// </param>
        /// <param name="isHover">
        /// The is hover.
        /// </param>
        private void InvokeMouseEvent(object eventSender, bool isHover)
        {
            var picture = eventSender as PictureBox;

            if (picture == null)
                return;

            var pictureName = picture.Name;

            // The pictures are matched by control name. A picture with any other name keeps its
            // current image on hover and on leave.
            switch (pictureName)
            {
                case "btnRefresh":
                    {
                        picture.BackgroundImage = isHover ? ValsaTo.Core.Properties.Resources.btn_refresh_hover : ValsaTo.Core.Properties.Resources.btn_refresh;
                        break;
                    }

                case "btnUninstall":
                    {
                        picture.BackgroundImage = isHover ? ValsaTo.Core.Properties.Resources.btn_uninstall_hover : ValsaTo.Core.Properties.Resources.btn_uninstall;
                        break;
                    }

                case "btnRemoveFromList":
                    {
                        picture.BackgroundImage = isHover ? ValsaTo.Core.Properties.Resources.btn_remove_from_list_hover : ValsaTo.Core.Properties.Resources.btn_remove_from_list;
                        break;
                    }

                case "btnManualUninstall":
                    {
                        picture.BackgroundImage = isHover ? ValsaTo.Core.Properties.Resources.btn_uninsall_manually_hover : ValsaTo.Core.Properties.Resources.btn_uninsall_manually;
                        break;
                    }

                case "btnSaveList":
                    {
                        picture.BackgroundImage = isHover ? ValsaTo.Core.Properties.Resources.btn_save_list_hover : ValsaTo.Core.Properties.Resources.btn_save_list;
                        break;
                    }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlUninstall = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.dgvPrograms = new ComponentFactory.Krypton.Toolkit.KryptonDataGridView();
            this.pnlManualCleanup = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pnlUninstall)).BeginInit();
            this.pnlUninstall.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrograms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlManualCleanup)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlUninstall
            // 
            this.pnlUninstall.Controls.Add(this.dgvPrograms);
            this.pnlUninstall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlUninstall.Location = new System.Drawing.Point(0, 0);
            this.pnlUninstall.Margin = new System.Windows.Forms.Padding(0);
            this.pnlUninstall.Name = "pnlUninstall";
            this.pnlUninstall.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.pnlUninstall.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelAlternate;
            this.pnlUninstall.Size = new System.Drawing.Size(892, 524);
            this.pnlUninstall.TabIndex = 5;
            // 
            // dgvPrograms
            // 
            this.dgvPrograms.AllowUserToAddRows = false;
            this.dgvPrograms.AllowUserToDeleteRows = false;
            this.dgvPrograms.AllowUserToOrderColumns = true;
            this.dgvPrograms.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvPrograms.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllHeaders;
            this.dgvPrograms.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvPrograms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPrograms.GridStyles.Style = ComponentFactory.Krypton.Toolkit.DataGridViewStyle.Sheet;
            this.dgvPrograms.GridStyles.StyleBackground = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.GridHeaderSheet;
            this.dgvPrograms.Location = new System.Drawing.Point(0, 45);
            this.dgvPrograms.Margin = new System.Windows.Forms.Padding(0);
            this.dgvPrograms.MultiSelect = false;
            this.dgvPrograms.Name = "dgvPrograms";
            this.dgvPrograms.ReadOnly = true;
            this.dgvPrograms.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvPrograms.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // A click selects its row (Mono's grid takes back the row that CellClick selects in the
            // default mode, and the buttons then find no program selected).
            this.dgvPrograms.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvPrograms.Size = new System.Drawing.Size(892, 479);
            this.dgvPrograms.TabIndex = 5;
            // 
            // pnlManualCleanup
            // 
            this.pnlManualCleanup.AutoSize = true;
            this.pnlManualCleanup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlManualCleanup.Location = new System.Drawing.Point(0, 0);
            this.pnlManualCleanup.Name = "pnlManualCleanup";
            this.pnlManualCleanup.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.pnlManualCleanup.Size = new System.Drawing.Size(892, 524);
            this.pnlManualCleanup.TabIndex = 7;
            this.pnlManualCleanup.Visible = false;
            // 
            // UcProgramUninstaller
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlUninstall);
            this.Controls.Add(this.pnlManualCleanup);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UcProgramUninstaller";
            this.Size = new System.Drawing.Size(892, 524);
            this.Load += new System.EventHandler(this.UcProgramUninstaller_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlUninstall)).EndInit();
            this.pnlUninstall.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrograms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlManualCleanup)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
