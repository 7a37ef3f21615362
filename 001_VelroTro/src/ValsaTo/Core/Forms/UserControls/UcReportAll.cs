/*
 * Shows the result of an analysis run and lets the user choose what gets cleaned. LoadData fills a
 * read-only text report and, for expert mode, a checked list built from the Stats collections in a
 * fixed order: files, registry entries, RegistryCleaner problems, database queries, custom works.
 * ParseUserChoice reads the checks back by those same positions into the save lists, after which
 * the Clean button calls the owner-supplied DelegateButton and FinishAction restores the buttons.
 * Initialize must run once the control sits on a VelroTro.FrmFirst, because ViewState,
 * IsInProcess, LoadData, Clear and the analyze and cancel handlers all reach the form through
 * _formMain. ViewChanged switches the shared content area between the report, images and documents
 * views.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using ValsaTo.Core.Extensions;

using ValsaTo.Core.Forms.UserControls.DifferentView;
using ComponentFactory.Krypton.Toolkit;

namespace ValsaTo.Core.Forms.UserControls
{
    public partial class UcReportAll : UserControl, IDifferentView
    {
        public delegate void DelegateButtonClick(object sender, EventArgs e);

        /// <summary>
        /// Invoked with a null sender and null arguments by btnClean_Click; the owner assigns it,
        /// and FinishAction sets it back to null when the clean state is Clean.
        /// </summary>
        public DelegateButtonClick DelegateButton;

        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        private VelroTro.FrmFirst _formMain;
        /// <summary>
        /// Set only by ViewChanged; SetSaveReportButtonState shows Save Report only while it is
        /// Report.
        /// </summary>
        private DifferentViewType _viewType;
        private DifferentViewState _viewState;

        private delegate void SetPropertyThreadSafeDelegate<TResult>(Control @this, Expression<Func<TResult>> property, TResult value);

        /// <summary>
        /// The getter reads only Visible, while the setter sets Enabled and Visible together.
        /// </summary>
        public bool OkVisible
        {
            get { return btnClose.Visible; }
            set { btnClose.Enabled = btnClose.Visible = value; }
        }

        public bool CancelVisible
        {
            get { return btnCancel.Visible; }
            set { btnCancel.Visible = value; }
        }

        /// <summary>
        /// All of panelContent's children dock Fill into the same area, so BringToFront decides
        /// which one is drawn on top; the setter puts either the text report or the table holding
        /// the checked list and its select-all box there. The getter uses Visible, which WinForms
        /// reports as false while any parent is hidden.
        /// </summary>
        public bool ExpertMode
        {
            get
            {
                return tableLayoutPanelExpert.Visible;
            }
            set
            {
                if (value)
                {
                    rtbReport.Hide();
                    tableLayoutPanelExpert.Show();
                    tableLayoutPanelExpert.BringToFront();
                }
                else
                {
                    tableLayoutPanelExpert.Hide();
                    rtbReport.Show();
                    rtbReport.BringToFront();
                }
            }
        }

        /// <summary>
        /// Every assignment, even of the same value, makes the main form run UpdateExpertMode, so
        /// _formMain must already be set.
        /// </summary>
        private DifferentViewState ViewState
        {
            get
            {
                return _viewState;
            }
            set
            {
                _viewState = value;
                _formMain.UpdateExpertMode();
            }
        }

        public UcReportAll()
        {
            InitializeComponent();
            HideAnalyzeButtons();
        }

        /// <summary>
        /// True while Close is visible or the main form's background worker is still running.
        /// </summary>
        public bool IsInProcess
        {
            get
            {
                return btnClose.Visible || _formMain.bgWorker.IsBusy;
            }
        }

        /// <summary>
        /// ParentForm is null until the control is placed on a form, and the cast requires that
        /// form to be a VelroTro.FrmFirst.
        /// </summary>
        public void Initialize()
        {
            _formMain = (VelroTro.FrmFirst)ParentForm;
        }

        /// <summary>
        /// Makes the control visible through ControlPropertyThreadSafe, then fills the views from
        /// the current Stats.
        /// </summary>
        public void PresentData()
        {
            ControlPropertyThreadSafe.SetPropertyThreadSafe(this, () => Visible, true);
            LoadData();
        }

        /// <summary>
        /// Fills the text report with the given text instead of Stats, enables Clean and Save
        /// Report, and marks the view as analyzed.
        /// </summary>
        public void ShowStatistics(string text)
        {
            rtbReport.Text = text;
            btnClean.Show();
            btnClean.Enabled = true;
            btnSaveReport.Show();
            btnSaveReport.Enabled = true;
            // The designer handler saves rtbReport.Text, which now holds the text passed in here.

            ViewState = DifferentViewState.AfterAnalyze;
        }

        /// <summary>
        /// In the analyze state this builds the checked list; in any other state it drops earlier
        /// user choices. Both paths then refresh images, documents and the report text and set the
        /// clean state to Clean, so a second call with no new analyze takes the else path.
        /// </summary>
        void LoadData()
        {
            try
            {
                if (CleaningState.Analyze == VelroTro.Modify.CleanState)
                {
                    chlbReport.Items.Clear();
                    // Under Mono each item added outside an update lays the whole list out again.
                    chlbReport.BeginUpdate();
                    // i always equals the index of the item just added, so each new item starts
                    // checked; the block order below is the one ParseUserChoice depends on.
                    int i = 0;
                    foreach (var item in Stats.FilesWork.InfoDeletedFiles)
                    {
                        chlbReport.Items.Add(item.PathAndSize + " to be deleted");
                        chlbReport.SetItemChecked(i, true);
                        ++i;
                    }

                    foreach (var item in Stats.RegistryWork.Deleted)
                    {
                        chlbReport.Items.Add(item.FullRegistryPath + " to be deleted");
                        chlbReport.SetItemChecked(i, true);
                        ++i;
                    }

                    foreach (var item in VelroTro.RegistryCleaner.ComputedProblems)
                    {
                        chlbReport.Items.Add(item.RegistryPath + " to be deleted using RegistryCleaner");
                        chlbReport.SetItemChecked(i, true);
                        ++i;
                    }

                    foreach (var item in Stats.DatabaseWork.PathsForQueries)
                    {
                        chlbReport.Items.Add("Query to be сompleted to: " + item);
                        chlbReport.SetItemChecked(i, true);
                        ++i;
                    }

                    foreach (string stat in Stats.CustomWork.Works)
                    {
                        chlbReport.Items.Add(stat);
                        chlbReport.SetItemChecked(i, true);
                        ++i;
                    }

                    chlbReport.EndUpdate();
                    btnClean.Show();
                    ViewState = DifferentViewState.AfterAnalyze;
                }
                else
                {
                    // Outside analyze, the four save lists and RegistryCleaner's problems are
                    // emptied, so no choice from an earlier run remains.
                    Stats.FilesWork.FilesUserChoosesToSave.Clear();
                    Stats.RegistryWork.RegistryUserChoosesToSave.Clear();
                    Stats.DatabaseWork.DbItemsUserChoosesToSave.Clear();
                    Stats.CustomWork.WorksUserChoosesToSave.Clear();
                    VelroTro.RegistryCleaner.Clear();
                    // Hide runs on the control's UI thread through Invoke, unlike the direct Show
                    // in the analyze branch.
                    Invoke(new Action(btnClean.Hide));
                    ViewState = DifferentViewState.BeforeAnalyze;
                }

                // Images go to the main form's header control, documents to this control's own
                // documents view.
                _formMain.dvhiAnalyzeAll.SetImages(Stats.Images);
                viewDocuments.SetData(Stats.DocumentsAndSiteUrls);

                rtbReport.Text = Stats.GetStatisticMessage(true);
                // Reached on both paths, so the state is Clean whenever LoadData finishes without
                // an exception.
                VelroTro.Modify.CleanState = CleaningState.Clean;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failure part-way leaves the list and
                // views as far as they got.
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        private void btnClean_Click(object sender, EventArgs e)
        {
            // When IsNeedUpgrade returns true the click ends before any state changes.
            if (VelroTro.FormUpgrade.IsNeedUpgrade(false)) return;

            try
            {
                // The state is set before ParseUserChoice and before the delegate runs, so a
                // LoadData that follows will not rebuild the list.
                VelroTro.Modify.CleanState = CleaningState.Clean;
                ParseUserChoice();
                ExpertMode = false;

                // FinishAction later restores the Clean text and enables both buttons again.
                btnClean.Text = "Cleaning...";
                btnClean.Enabled = false;
                btnClose.Enabled = false;

                VelroTro.Modify.IsCleaningCall = true;
                // DelegateButton is set by the owner and is cleared by FinishAction after a
                // clean. If it is null here, the call throws, and the catch below logs it.
                DelegateButton(null, null);
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Maps check states back to the data by position, so the result matches only while the
        /// Stats collections keep the counts and order they had when LoadData built the list.
        /// Example: 2 files, 3 registry entries, 1 RegistryCleaner problem, 2 queries and 1 custom
        /// work give files at 0–1, registry at 2–4, RegistryCleaner at 5, queries at 6–7 and the
        /// custom work at 8.
        /// </summary>
        void ParseUserChoice()
        {
            try
            {
                for (int i = 0; i < Stats.FilesWork.InfoDeletedFiles.Count; i++)
                {
                    // An unchecked item is one the user keeps, so its path joins the save list.
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.FilesWork.FilesUserChoosesToSave.Add(Stats.FilesWork.InfoDeletedFiles[i].Path);
                }

                int registryBegin = Stats.FilesWork.InfoDeletedFiles.Count;
                int registryEnd = registryBegin + Stats.RegistryWork.Deleted.Count;
                // i walks list indices while j walks positions in Deleted; in the example i runs 2
                // to 4 and j 0 to 2.
                for (int i = registryBegin, j = 0; i < registryEnd; i++, j++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.RegistryWork.RegistryUserChoosesToSave.Add(Stats.RegistryWork.Deleted[j]);
                }

                // The database block starts after the RegistryCleaner problems: in the example
                // 2+3+1 = 6, ending before 8.
                int dbBegin = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count + VelroTro.RegistryCleaner.ComputedProblems.Count;
                int dbEnd = dbBegin + Stats.DatabaseWork.PathsForQueries.Count;
                // The array copy lets the j-th path be taken by position.
                string[] paths = Stats.DatabaseWork.PathsForQueries.ToArray();
                for (int i = dbBegin, j = 0; i < dbEnd; i++, j++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.DatabaseWork.DbItemsUserChoosesToSave.Add(paths[j]);
                }

                // The same sum with the query count added: 2+3+2+1 = 8, so the custom work sits at
                // index 8 and customEnd is 9.
                int customBegin = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count + Stats.DatabaseWork.PathsForQueries.Count + VelroTro.RegistryCleaner.ComputedProblems.Count;
                int customEnd = customBegin + Stats.CustomWork.Works.Count;
                string[] worksMessages = Stats.CustomWork.Works.ToArray();
                for (int i = customBegin, j = 0; i < customEnd; i++, j++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.CustomWork.WorksUserChoosesToSave.Add(worksMessages[j]);
                }

                // The RegistryCleaner block follows the registry entries: from 2+3 = 5 up to
                // registryEnd 5 plus 1 problem, so 6.
                int registryCleanerBegin = registryBegin + Stats.RegistryWork.Deleted.Count;
                int registryCleanerEnd = registryEnd + VelroTro.RegistryCleaner.ComputedProblems.Count;
                VelroTro.RegistryCleaner.RegistryItemBindingList registryProblemsAfterParsing = new VelroTro.RegistryCleaner.RegistryItemBindingList();
                // Unlike the other blocks, checked items are collected here and then replace
                // ComputedProblems, so afterwards it holds only the problems the user left
                // checked.
                for (int i = registryCleanerBegin, j = 0; i < registryCleanerEnd; i++, j++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Checked)
                        registryProblemsAfterParsing.Add(VelroTro.RegistryCleaner.ComputedProblems[j]);
                }

                VelroTro.RegistryCleaner.ComputedProblems = registryProblemsAfterParsing;
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Returns the control to its state before an analysis: buttons hidden, views and report
        /// emptied, user choices and RegistryCleaner cleared, view state BeforeAnalyze.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                btnClose.Visible = btnClose.Enabled = false;
                btnSaveReport.Enabled = false;
                btnSaveReport.Visible = false;
                Clear();
                // ChangeState(false) hides and disables Clean, Close and Save Report;
                // FinishAction, called next, sets Clean and Close enabled again but leaves them
                // hidden, and drops DelegateButton when the state is Clean.
                ChangeState(false);
                FinishAction();
                chlbReport.Items.Clear();
                Stats.ClearUserChoice();
                VelroTro.RegistryCleaner.Clear();

                rtbReport.Clear();
                chlbReport.Items.Clear();

                ViewState = DifferentViewState.BeforeAnalyze;
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }
 
        /// <summary>
        /// Empties the text report and passes null to the main form's image header and to the
        /// documents view; _formMain must be set.
        /// </summary>
        public void Clear()
        {
            rtbReport.Clear();
            _formMain.dvhiAnalyzeAll.SetImages(null);
            viewDocuments.SetData(null);
            
        }

        /// <summary>
        /// Writes the given text to the file picked in the dialog; a cancelled dialog writes
        /// nothing, and File.WriteAllText replaces an existing file.
        /// </summary>
        private void SaveReport(string text)
        {
            try
            {
                using var dlg = new SaveFileDialog { Filter = "txt file (*.txt)|*.txt|All files (*.*)|*.*", RestoreDirectory = true, FileName = "report.txt" };

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(dlg.FileName, text);
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Saves whatever rtbReport holds; LoadData fills it on both paths, so it has text even in
        /// expert mode while the text box is hidden.
        /// </summary>
        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            try
            {
                using var dlg = new SaveFileDialog { Filter = "txt file (*.txt)|*.txt|All files (*.*)|*.*", RestoreDirectory = true, FileName = "report.txt" };

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(dlg.FileName, rtbReport.Text);
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Undoes the busy look set by btnClean_Click.
        /// </summary>
        public void FinishAction()
        {
            try
            {
                btnClean.Enabled = true;
                btnClose.Enabled = true;
                btnClean.Text = "Clean";

                // After a clean, Clean is hidden and the delegate dropped, so a later click
                // cannot start cleaning again without a new DelegateButton.
                if (CleaningState.Clean == VelroTro.Modify.CleanState)
                {
                    btnClean.Hide();
                    DelegateButton = null;
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Sets every list item to the box's state, overwriting any single choice; the box starts
        /// checked to match the all-checked list LoadData builds.
        /// </summary>
        private void chbSelectReportItems_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                bool chbIsChecked = chbSelectReportItems.Checked;
                for (int i = 0; i < chlbReport.Items.Count; i++)
                {
                    chlbReport.SetItemChecked(i, chbIsChecked);
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Save Report is enabled only when Close is enabled, the view is Report and the argument
        /// is true, and visible by the same rule using Close's visibility. For example, ViewChanged
        /// to Images passes false, which hides it.
        /// </summary>
        public void SetSaveReportButtonState(bool enabled)
        {
            btnSaveReport.Enabled = btnClose.Enabled && _viewType == DifferentViewType.Report && enabled;
            btnSaveReport.Visible = btnClose.Visible && _viewType == DifferentViewType.Report && enabled;
        }

        /// <summary>
        /// Close is updated before SetSaveReportButtonState runs because that method reads Close's
        /// Enabled and Visible.
        /// </summary>
        public void ChangeState(bool enabledAndVisible)
        {
            ControlPropertyThreadSafe.SetPropertyThreadSafe(btnClean, () => btnClean.Enabled, enabledAndVisible);
            ControlPropertyThreadSafe.SetPropertyThreadSafe(btnClean, () => btnClean.Visible, enabledAndVisible);
            ControlPropertyThreadSafe.SetPropertyThreadSafe(btnClose, () => btnClose.Enabled, enabledAndVisible);
            ControlPropertyThreadSafe.SetPropertyThreadSafe(btnClose, () => btnClose.Visible, enabledAndVisible);
            SetSaveReportButtonState(enabledAndVisible);
        }

        /// <summary>
        /// Starts an analysis with all tools, passing the enum's default value as the browser type.
        /// </summary>
        private void btnCleanAll_Click(object sender, EventArgs e)
        {
            if (VelroTro.FormUpgrade.IsNeedUpgrade(false)) return;

            _formMain.Analyze(CleaningTools.All, default(BrowsersExtensions.BrowserType));
        }

        public void HideAnalyzeButtons()
        {
        }

        /// <summary>
        /// CancelAsync only requests a stop; the work ends where the worker's code checks for
        /// cancellation.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_formMain.bgWorker.IsBusy)
            {
                _formMain.bgWorker.CancelAsync();
            }
        }
    

        /// <summary>
        /// Passes the view type from the header's event to the private overload.
        /// </summary>
        public void ViewChanged(object sender, DifferentViewHeader.ViewEventArgs e)
        {
            ViewChanged(e.ViewType);
        }

        /// <summary>
        /// The chosen view is brought in front of its Fill-docked siblings. The Report case hides
        /// both other views, uncovering whichever of rtbReport or the expert table ExpertMode last
        /// put on top.
        /// </summary>
        private void ViewChanged(DifferentViewType viewType)
        {
            _viewType = viewType;
            switch (_viewType)
            {
                case DifferentViewType.DocumentsAndSites:
                    viewDocuments.BringToFront();
                    viewDocuments.Show();
                    viewImages.Hide();
                    SetSaveReportButtonState(false);
                    break;
                case DifferentViewType.Images:
                    viewImages.BringToFront();
                    viewImages.Show();
                    viewDocuments.Hide();
                    SetSaveReportButtonState(false);
                    break;
                case DifferentViewType.Report:
                    viewImages.Hide();
                    viewDocuments.Hide();
                    SetSaveReportButtonState(true);
                    break;
            }
        }

        public DifferentViewType GetViewType()
        {
            return _viewType;
        }

        public DifferentViewState GetViewState()
        {
            return ViewState;
        }

        public bool ImagesExists()
        {
            return viewImages.ImagesExists;
        }

        /// <summary>
        /// Passes the images from the header event to the images view.
        /// </summary>
        public void ViewImageChanged(object sender, DifferentViewHeaderImages.ViewImagesEventArgs e)
        {
            viewImages.SetImages(e.Images);
        }
    }
}
