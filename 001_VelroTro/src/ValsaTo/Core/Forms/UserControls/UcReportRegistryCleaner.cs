/*
 * Lists registry problems in a grid with a checkbox column and a select-all checkbox in its
 * header, and runs a fix pass over them on a BackgroundWorker. AnalyzeRegistry builds the list
 * with GetComputedProblemsOnly and binds it through Invoke, so the grid changes run on the UI
 * thread. The Fix button hands a copy of the bound list to the worker, and the list the worker
 * returns replaces the grid's contents when it completes. The host form supplies the progress bar
 * and the action switches, so Initialize must run after the control has a parent form and before
 * any analysis or fix. The Cancel button and the worker loop share the _fixing and
 * _cancelRegistryFix flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.RegistryCleaner;
using Microsoft.Win32;
using static VelroTro.RegistryCleaner;

namespace ValsaTo.Core.Forms.UserControls
{
    public class UcReportRegistryCleaner : UserControl
    {
        /// <summary>
        /// Null until Initialize runs; every progress, completion and cancel handler dereferences
        /// it.
        /// </summary>
        private VelroTro.FrmFirst _formMain;
        private readonly DelegateSetDataSource _delegateSetDataSource;
        private readonly DelegateNoParams _delegateClearDataSource;
        /// <summary>
        /// Set on the UI thread by the Cancel button and read by the worker at the top of each
        /// iteration; the Fix click resets it before each run.
        /// </summary>
        private bool _cancelRegistryFix;
        /// <summary>
        /// True from the Fix click until the worker completes; it decides whether Cancel stops the
        /// fix or clears the list.
        /// </summary>
        private bool _fixing;
        /// <summary>
        /// -1 means no column has been sorted yet, so the first header click on any column sorts
        /// ascending.
        /// </summary>
        private int _indexLastSortedColumn = -1;
        private ListSortDirection _direction;

        private IContainer components;
        private KryptonDataGridView dgvRegistryCleaner;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem saveToTextFileMenuItem;
        private ToolTip ttReport;
        private KryptonCheckBox chbSelectItems;
        private KryptonDataGridViewCheckBoxColumn ColumnCheckboxes;
        private KryptonDataGridViewTextBoxColumn Problem;
        private KryptonDataGridViewTextBoxColumn Data;
        private KryptonDataGridViewTextBoxColumn RegistryPath;
        private KryptonDataGridViewTextBoxColumn Item;
        private FlowLayoutPanel flowLayoutPanelButtonsRight;
        private Panel panelButtons;
        private FlowLayoutPanel flowLayoutPanelButtonsLeft;
        internal BackgroundWorker bgWorker;
        internal KryptonButton btnCancel;
        internal KryptonButton btnCancelFix;
        internal KryptonButton btnRegistryCleanerFix;
        internal KryptonButton btnRegistryCleanerAnalyze;

        public UcReportRegistryCleaner()
        {
            InitializeComponent();

            // Set before CheckedChanged is subscribed below, so no rows are touched yet;
            // DataBindingComplete later copies this state to every bound row, which makes each
            // found problem start selected.
            chbSelectItems.Checked = true;

            // Scales a 13-pixel base size by the screen DPI; if the helper returns 19.5,
            // Convert.ToInt32 rounds half to even and gives 20.
            int size = Convert.ToInt32(Helper.GetValueDependsOnDpi(13));
            chbSelectItems.Size = new Size(size, size);

            RelocateCheckboxSelectItems();

            chbSelectItems.CheckedChanged += chbSelectItems_CheckedChanged;
            // Moves the checkbox from the user control into the grid, so its Location is in grid
            // coordinates over the header of the checkbox column.
            dgvRegistryCleaner.Controls.Add(chbSelectItems);

            // Kept as fields so that AnalyzeRegistry can pass them to Invoke.
            _delegateSetDataSource = SetDataSource;
            _delegateClearDataSource = ClearDataSource;

            Data.ReadOnly = true;
            Problem.ReadOnly = true;
            RegistryPath.ReadOnly = true;

            dgvRegistryCleaner.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// AllowUserToAddRows is false, so the new-row placeholder is not counted.
        /// </summary>
        public int CountItemsFound => dgvRegistryCleaner.RowCount;

        /// <summary>
        /// Each call subscribes the handlers again, so it has to run exactly once, or every handler
        /// fires several times.
        /// </summary>
        public void Initialize()
        {
            _formMain = (VelroTro.FrmFirst) ParentForm;

            bgWorker.DoWork += bgWorker_DoWork;
            bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
            bgWorker.ProgressChanged += bgWorker_ProgressChanged;
        }

        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Setting Value above Maximum throws, so Maximum is raised first; e.g. Maximum 5,
            // Value 5, +1 gives Maximum 6 and Value 6.
            if (_formMain.progressBarMain.Value + e.ProgressPercentage > _formMain.progressBarMain.Maximum)
            {
                _formMain.progressBarMain.Maximum = _formMain.progressBarMain.Value + e.ProgressPercentage;
            }

            _formMain.progressBarMain.Value += e.ProgressPercentage;
        }

        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Empties the list that was bound before the fix, then binds the remainder from the
            // worker; false suppresses the "no issues" message when nothing is left.
            if (dgvRegistryCleaner.DataSource != null)
            {
                ClearDataSource();
            }

            SetDataSource((RegistryItemBindingList) e.Result, false);
            _formMain.SetActionEnabled(true);
            _fixing = false;
            RegistryItemBindingList list = (RegistryItemBindingList) dgvRegistryCleaner.DataSource;

            UpdateCountOfItemsInList(false);

            if (list != null)
            {
                VelroTro.FormMessage.Show(
                    "Total number of corrected registry issues: " + list.CountOfFixedErrors,
                    "Information", MessageBoxButtons.OK, "Cancel");
            }

            _formMain.progressBarMain.Hide();
        }

        /// <summary>
        /// Runs on the worker thread; the argument is the copy built in the Fix click, never the
        /// list bound to the grid.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            RegistryItemBindingList list = (RegistryItemBindingList) e.Argument;
            // The loop walks the checked rows and removes from a copy of all rows, so the
            // enumerated collection is never changed during the loop and unchecked rows stay.
            var listCopy = new RegistryItemBindingList();
            listCopy.AddRange(list);
            // The count starts at zero for this run.
            listCopy.CountOfFixedErrors = 0;

            try
            {
                foreach (RegistryItem item in GetCopyOfList(list))
                {
                    // The cancel flag is checked before each item, so after Cancel is pressed at
                    // most the current item finishes.
                    if (_cancelRegistryFix)
                    {
                        break;
                    }

                    // Whatever is still in the copy afterwards was not processed, whether because
                    // it was unchecked, or because of a cancel or an exception. That remainder
                    // becomes the result and is shown again in the grid.
                    listCopy.Remove(item);

                    // Adds 1 to the progress bar per item; the Fix click set Maximum to the number
                    // of checked rows.
                    bgWorker.ReportProgress(1);
                }
            }
            catch (Exception ex)
            {
                // The exception ends the loop, but the remainder is still returned as the result
                // below.
                Helper.Log.Error("Registry cleaner fix", ex);
            }

            e.Result = listCopy;
            // A checked item still in the remainder was not processed, which triggers the warning.
            if (listCopy.Any(item => item.Checked))
            {
                VelroTro.FormMessage.Show("We were unable to fix some of the problems.", "ValsaTo",
                    MessageBoxButtons.OK, "Cancel");
            }
        }

        private void chbSelectItems_CheckedChanged(object sender, EventArgs e)
        {
            CheckAllItemsAsMainCheckbox();
        }

        private void CheckAllItemsAsMainCheckbox()
        {
            for (int i = 0; i < dgvRegistryCleaner.RowCount; i++)
            {
                // Column 0 is ColumnCheckboxes, bound to the items' Checked property; EndEdit
                // commits a pending edit in the current cell.
                dgvRegistryCleaner[0, i].Value = chbSelectItems.Checked;
            }

            dgvRegistryCleaner.EndEdit();
        }

        private void dgvRegistryCleaner_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Fires after every binding, so rows from a new analysis or from a completed fix take
            // the header checkbox's current state.
            CheckAllItemsAsMainCheckbox();
        }

        private void UpdateCountOfItemsInList(bool showMessageIfEmpty)
        {
            // Both operands are bool, so the non-short-circuit & gives the same result as &&.
            if ((CountItemsFound == 0) & showMessageIfEmpty)
            {
                VelroTro.FormMessage.Show("Scan successfully completed. No issues were found.", "ValsaTo",
                    MessageBoxButtons.OK, "Cancel");
            }
           
            _formMain.UpdateFlowLayoutErrors();
        }

        /// <summary>
        /// The grid is cleared and bound through Invoke, so those steps run on the UI thread;
        /// GetComputedProblemsOnly runs on the caller's thread. Passing true makes an empty result
        /// show the "no issues" message.
        /// </summary>
        public void AnalyzeRegistry(RegistryCleanerSettings settings)
        {
            if (dgvRegistryCleaner.DataSource != null)
            {
               Invoke(_delegateClearDataSource);
            }

            var list = GetComputedProblemsOnly(settings);
            Invoke(_delegateSetDataSource, list, true);
        }

        private delegate void DelegateSetDataSource(RegistryItemBindingList source, bool showMessageIfEmpty);

        private void SetDataSource(RegistryItemBindingList source, bool showMessageIfEmpty)
        {
            dgvRegistryCleaner.DataSource = source;
            UpdateCountOfItemsInList(showMessageIfEmpty);

            btnCancelFix.Visible = true;
            btnCancelFix.Enabled = true;

            btnRegistryCleanerFix.Enabled = true;
            btnRegistryCleanerFix.Visible = true;

            btnRegistryCleanerAnalyze.Enabled = true;
            btnRegistryCleanerAnalyze.Visible = true;

            // Binding can change the header height, so the select-all checkbox is centred again.
            RelocateCheckboxSelectItems();
        }

        private void ClearDataSource()
        {
            ((RegistryItemBindingList) dgvRegistryCleaner.DataSource).Clear();

            btnCancelFix.Visible = false;
            btnRegistryCleanerFix.Visible = false;

            btnCancelFix.Enabled = false;
            btnRegistryCleanerFix.Enabled = false;

            _formMain.UpdateFlowLayoutErrors();
        }

       private void btnRegistryCleanerFix_Click(object sender, EventArgs e)
        {
            // Returns without fixing anything when the upgrade check says an upgrade is needed.
            if (VelroTro.FormUpgrade.IsNeedUpgrade(true))
            {
               return;
            }

            try
            {
                BrowsersExtensions.Com.ValsaToCom.Instance.InitIfNotAdmin();
            }
            catch (Exception exception)
            {
                Helper.Log.Error(exception);
                // If this setup step fails, the fix is not started.
                return;
            }

            if (dgvRegistryCleaner.DataSource != null)
            {
                _fixing = true;
                VelroTro.Modify.CleanState = CleaningState.Clean;

                _formMain.progressBarMain.Show();
                _formMain.progressBarMain.Value = 0;
                // With no rows checked, Maximum is 0; the progress handler raises it if the worker
                // reports progress.
                _formMain.progressBarMain.Maximum =
                    GetCountOfCheckedRows();

                _cancelRegistryFix = false;

                // Form actions stay disabled until the completion handler turns them back on.
                _formMain.SetActionEnabled(false);
                // The worker gets a copy of all rows, so the list bound to the grid is not touched
                // while the worker runs.
                var rows = new RegistryItemBindingList();
                rows.AddRange((RegistryItemBindingList) dgvRegistryCleaner.DataSource);
                bgWorker.RunWorkerAsync(rows);
            }
        }

        private int GetCountOfCheckedRows()
        {
            int result = 0;

            foreach (DataGridViewRow row in dgvRegistryCleaner.Rows)
            {
                // The cast assumes every cell in the column holds a bool taken from the bound
                // Checked property.
                if ((bool) row.Cells[ColumnCheckboxes.Name].Value)
                {
                    result++;
                }
            }

            return result;
        }

        private void RelocateCheckboxSelectItems()
        {
            if (chbSelectItems != null)
            {
                // Centres the checkbox in the checkbox column, plus 3 pixels, and in the header
                // height; for width 23, a box of 13 and header height 23 it gives X = 11 - 6 + 3 =
                // 8 and Y = 11 - 6 = 5, using integer division.
                chbSelectItems.Location = new Point(ColumnCheckboxes.Width / 2 - chbSelectItems.Width / 2 + 3,
                    dgvRegistryCleaner.ColumnHeadersHeight / 2 - chbSelectItems.Height / 2);

                chbSelectItems.Refresh();
            }
        }

        private void dgvRegistryCleaner_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (_indexLastSortedColumn == e.ColumnIndex)
            {
                // Clicking the same column again flips the direction; a different column starts at
                // ascending.
                _direction = _direction == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            }
            else
            {
                _indexLastSortedColumn = e.ColumnIndex;
                _direction = ListSortDirection.Ascending;
            }

            dgvRegistryCleaner.Sort(dgvRegistryCleaner.Columns[e.ColumnIndex], _direction);
        }

        private void dgvRegistryCleaner_RowHeadersWidthChanged(object sender, EventArgs e)
        {
            // Clearing the header checkbox raises CheckedChanged, which unchecks every row, but
            // only if the box was checked.
            chbSelectItems.Checked = false;
        }

        private void saveToTextFileMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog {Filter = "txt files (*.txt)|*.txt", RestoreDirectory = true};

            if ((dialog.ShowDialog() == DialogResult.OK) &&
                (dgvRegistryCleaner.DataSource != null) &&
                (dgvRegistryCleaner.RowCount > 0))
            {
                ((RegistryItemBindingList) dgvRegistryCleaner.DataSource).SaveToFile(dialog.FileName);
            }
        }

        private void btnCancelFix_Click(object sender, EventArgs e)
        {
            if (_fixing)
            {
                _cancelRegistryFix = true;
            }
            else
            {
                _formMain.progressBarMain.Hide();
                ClearDataSource();
            }
        }

        private void btnRegistryCleanerAnalyze_Click(object sender, EventArgs e)
        {
            if (VelroTro.FormUpgrade.IsNeedUpgrade(false))
            {
                return;
            }

            _formMain.Analyze(CleaningTools.RegistryCleaner, BrowsersExtensions.BrowserType.IE);
        }

        private void dgvRegistryCleaner_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                if (e.NewValue < e.OldValue)
                {
                    // The checkbox moves against the scroll so it stays over its column; scrolling
                    // right from 0 to 40 moves it 40 pixels left. Vertical scrolling is ignored
                    // because the header does not move.
                    chbSelectItems.Location = new Point(chbSelectItems.Location.X + (e.OldValue - e.NewValue),
                        chbSelectItems.Location.Y);
                    return;
                }

                if (e.NewValue > e.OldValue)
                {
                    chbSelectItems.Location = new Point(chbSelectItems.Location.X - (e.NewValue - e.OldValue),
                        chbSelectItems.Location.Y);
                }
            }
        }

        private void dgvRegistryCleaner_Resize(object sender, EventArgs e)
        {
            // The checkbox is re-centred only when all columns fit in the grid; otherwise it keeps
            // the offset the Scroll handler gave it.
            if (GetDataGridColumnsWidth() <= dgvRegistryCleaner.Width)
            {
                RelocateCheckboxSelectItems();
            }
        }

        private int GetDataGridColumnsWidth()
        {
            return dgvRegistryCleaner.Columns.Cast<DataGridViewColumn>().Sum(column => column.Width);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Stops the host form's worker, not this control's; CancelAsync only sets a request
            // flag that the form's DoWork has to poll.
            if (_formMain.bgWorker.IsBusy)
            {
                _formMain.bgWorker.CancelAsync();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with columns bound to Checked, Problem, Data, RegistryPath and Item,
        /// plus the bottom button panel, and wires the grid events. Fix and both Cancel buttons
        /// start hidden, and SetDataSource shows Fix and one Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            chbSelectItems = new KryptonCheckBox();
            dgvRegistryCleaner = new KryptonDataGridView();
            ColumnCheckboxes = new KryptonDataGridViewCheckBoxColumn();
            Problem = new KryptonDataGridViewTextBoxColumn();
            Data = new KryptonDataGridViewTextBoxColumn();
            RegistryPath = new KryptonDataGridViewTextBoxColumn();
            Item = new KryptonDataGridViewTextBoxColumn();
            contextMenu = new ContextMenuStrip(components);
            saveToTextFileMenuItem = new ToolStripMenuItem();
            btnCancel = new KryptonButton();
            btnRegistryCleanerAnalyze = new KryptonButton();
            btnCancelFix = new KryptonButton();
            btnRegistryCleanerFix = new KryptonButton();
            ttReport = new ToolTip(components);
            bgWorker = new BackgroundWorker();
            flowLayoutPanelButtonsRight = new FlowLayoutPanel();
            panelButtons = new Panel();
            flowLayoutPanelButtonsLeft = new FlowLayoutPanel();
            ((ISupportInitialize) dgvRegistryCleaner).BeginInit();
            contextMenu.SuspendLayout();
            flowLayoutPanelButtonsRight.SuspendLayout();
            panelButtons.SuspendLayout();
            flowLayoutPanelButtonsLeft.SuspendLayout();
            SuspendLayout();
            // 
            // chbSelectItems
            // 
            chbSelectItems.Location = new Point(9, 4);
            chbSelectItems.Name = "chbSelectItems";
            chbSelectItems.Size = new Size(19, 13);
            chbSelectItems.TabIndex = 19;
            chbSelectItems.Values.Text = "";
            // 
            // dgvRegistryCleaner
            // 
            dgvRegistryCleaner.AllowUserToAddRows = false;
            dgvRegistryCleaner.AllowUserToDeleteRows = false;
            dgvRegistryCleaner.AllowUserToResizeRows = false;
            dgvRegistryCleaner.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvRegistryCleaner.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvRegistryCleaner.Columns.AddRange(new DataGridViewColumn[]
            {
                ColumnCheckboxes,
                Problem,
                Data,
                RegistryPath,
                Item
            });
            dgvRegistryCleaner.ContextMenuStrip = contextMenu;
            dgvRegistryCleaner.Dock = DockStyle.Fill;
            dgvRegistryCleaner.Location = new Point(0, 0);
            dgvRegistryCleaner.Name = "dgvRegistryCleaner";
            dgvRegistryCleaner.RowHeadersVisible = false;
            dgvRegistryCleaner.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvRegistryCleaner.Size = new Size(770, 320);
            dgvRegistryCleaner.StateCommon.BackStyle = PaletteBackStyle.ControlClient;
            dgvRegistryCleaner.StateCommon.DataCell.Border.Color1 = Color.Gray;
            dgvRegistryCleaner.StateCommon.DataCell.Border.DrawBorders = PaletteDrawBorders.All;
            dgvRegistryCleaner.StateCommon.HeaderColumn.Border.Color1 = Color.Gray;
            dgvRegistryCleaner.StateCommon.HeaderColumn.Border.DrawBorders = PaletteDrawBorders.All;
            dgvRegistryCleaner.StateSelected.DataCell.Border.Color1 = Color.Gray;
            dgvRegistryCleaner.StateSelected.DataCell.Border.DrawBorders = PaletteDrawBorders.All;
            dgvRegistryCleaner.TabIndex = 10;
            dgvRegistryCleaner.RowHeadersWidthChanged += dgvRegistryCleaner_RowHeadersWidthChanged;
            dgvRegistryCleaner.ColumnHeaderMouseClick += dgvRegistryCleaner_ColumnHeaderMouseClick;
            dgvRegistryCleaner.DataBindingComplete += dgvRegistryCleaner_DataBindingComplete;
            dgvRegistryCleaner.Scroll += dgvRegistryCleaner_Scroll;
            dgvRegistryCleaner.Resize += dgvRegistryCleaner_Resize;
            // 
            // ColumnCheckboxes
            // 
            ColumnCheckboxes.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ColumnCheckboxes.DataPropertyName = "Checked";
            ColumnCheckboxes.FillWeight = 30F;
            ColumnCheckboxes.HeaderText = "";
            ColumnCheckboxes.Name = "ColumnCheckboxes";
            ColumnCheckboxes.Resizable = DataGridViewTriState.False;
            ColumnCheckboxes.SortMode = DataGridViewColumnSortMode.Automatic;
            ColumnCheckboxes.Width = 23;
            // 
            // Problem
            // 
            Problem.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Problem.DataPropertyName = "Problem";
            Problem.HeaderText = "Problem";
            Problem.MinimumWidth = 100;
            Problem.Name = "Problem";
            Problem.ReadOnly = true;
            // 
            // Data
            // 
            Data.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Data.DataPropertyName = "Data";
            Data.HeaderText = "Data";
            Data.MinimumWidth = 179;
            Data.Name = "Data";
            Data.Width = 179;
            // 
            // RegistryPath
            // 
            RegistryPath.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            RegistryPath.DataPropertyName = "RegistryPath";
            RegistryPath.HeaderText = "Registry key";
            RegistryPath.MinimumWidth = 179;
            RegistryPath.Name = "RegistryPath";
            RegistryPath.ReadOnly = true;
            RegistryPath.Width = 179;
            // 
            // Item
            // 
            Item.DataPropertyName = "Item";
            Item.HeaderText = "Item";
            Item.MinimumWidth = 120;
            Item.Name = "Item";
            Item.ReadOnly = true;
            // 
            // contextMenu
            // 
            contextMenu.Items.AddRange(new ToolStripItem[]
            {
                saveToTextFileMenuItem
            });
            contextMenu.Name = "contextMenu";
            contextMenu.Size = new Size(154, 26);
            // 
            // saveToTextFileMenuItem
            // 
            saveToTextFileMenuItem.Name = "saveToTextFileMenuItem";
            saveToTextFileMenuItem.Size = new Size(153, 22);
            saveToTextFileMenuItem.Text = "Save to text file";
            saveToTextFileMenuItem.Click += saveToTextFileMenuItem_Click;
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(501, 8);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(130, 36);
            btnCancel.TabIndex = 151;
            btnCancel.Values.Text = "Cancel";
            btnCancel.Visible = false;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnRegistryCleanerAnalyze
            // 
            btnRegistryCleanerAnalyze.ButtonStyle = ButtonStyle.Alternate;
            btnRegistryCleanerAnalyze.Location = new Point(637, 8);
            btnRegistryCleanerAnalyze.Name = "btnRegistryCleanerAnalyze";
            btnRegistryCleanerAnalyze.Size = new Size(130, 36);
            btnRegistryCleanerAnalyze.TabIndex = 145;
            btnRegistryCleanerAnalyze.Values.Text = "Analyze";
            btnRegistryCleanerAnalyze.ButtonStyle = ButtonStyle.Standalone;
            btnRegistryCleanerAnalyze.Click += btnRegistryCleanerAnalyze_Click;
            // 
            // btnCancelFix
            // 
            btnCancelFix.Location = new Point(365, 8);
            btnCancelFix.Name = "btnCancelFix";
            btnCancelFix.Size = new Size(130, 36);
            btnCancelFix.TabIndex = 17;
            btnCancelFix.Values.Text = "Cancel";
            btnCancelFix.Visible = false;
            btnCancelFix.Click += btnCancelFix_Click;
            // 
            // btnRegistryCleanerFix
            // 
            btnRegistryCleanerFix.Location = new Point(229, 8);
            btnRegistryCleanerFix.Name = "btnRegistryCleanerFix";
            btnRegistryCleanerFix.Size = new Size(130, 36);
            btnRegistryCleanerFix.TabIndex = 12;
            btnRegistryCleanerFix.Values.Text = "Fix";
            btnRegistryCleanerFix.Visible = false;
            btnRegistryCleanerFix.Click += btnRegistryCleanerFix_Click;
            // 
            // bgWorker
            // 
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;
            // 
            // flowLayoutPanelButtonsRight
            // 
            flowLayoutPanelButtonsRight.AutoSize = true;
            flowLayoutPanelButtonsRight.Controls.Add(btnRegistryCleanerAnalyze);
            flowLayoutPanelButtonsRight.Controls.Add(btnCancel);
            flowLayoutPanelButtonsRight.Dock = DockStyle.Right;
            flowLayoutPanelButtonsRight.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanelButtonsRight.Location = new Point(634, 0);
            flowLayoutPanelButtonsRight.Name = "flowLayoutPanelButtonsRight";
            flowLayoutPanelButtonsRight.Padding = new Padding(0, 5, 0, 0);
            flowLayoutPanelButtonsRight.Size = new Size(136, 50);
            flowLayoutPanelButtonsRight.TabIndex = 103;
            flowLayoutPanelButtonsRight.WrapContents = false;
            // 
            // panelButtons
            // 
            panelButtons.Controls.Add(flowLayoutPanelButtonsLeft);
            panelButtons.Controls.Add(flowLayoutPanelButtonsRight);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Location = new Point(0, 320);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new Size(770, 50);
            panelButtons.TabIndex = 155;
            // 
            // flowLayoutPanelButtonsLeft
            // 
            flowLayoutPanelButtonsLeft.AutoSize = true;
            flowLayoutPanelButtonsLeft.Controls.Add(btnRegistryCleanerFix);
            flowLayoutPanelButtonsLeft.Controls.Add(btnCancelFix);
            flowLayoutPanelButtonsLeft.Dock = DockStyle.Left;
            flowLayoutPanelButtonsLeft.Location = new Point(0, 0);
            flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
            flowLayoutPanelButtonsLeft.Padding = new Padding(0, 5, 0, 0);
            flowLayoutPanelButtonsLeft.Size = new Size(408, 50);
            flowLayoutPanelButtonsLeft.TabIndex = 0;
            flowLayoutPanelButtonsLeft.WrapContents = false;
            // 
            // UcReportRegistryCleaner
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(chbSelectItems);
            Controls.Add(dgvRegistryCleaner);
            Controls.Add(panelButtons);
            Name = "UcReportRegistryCleaner";
            Size = new Size(770, 370);
            ((ISupportInitialize) dgvRegistryCleaner).EndInit();
            contextMenu.ResumeLayout(false);
            flowLayoutPanelButtonsRight.ResumeLayout(false);
            panelButtons.ResumeLayout(false);
            panelButtons.PerformLayout();
            flowLayoutPanelButtonsLeft.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
