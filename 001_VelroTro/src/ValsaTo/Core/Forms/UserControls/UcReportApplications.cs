/*
 * Shows the result of an application analysis or cleaning inside the main form, either as a
 * checked list of pending actions (expert mode) or as a read-only text report, with images and
 * documents on separate panels. LoadData fills the list from four Stats collections in a fixed
 * order, with every item checked. ParseUserChoice later walks the same order by index and copies
 * each unchecked entry into the matching "save" list, and btnClean_Click then hands control to
 * DelegateButton. Initialize must run once the control sits on its form, because the ViewState
 * setter, LoadData and Clear all call into _formMain. FinishAction and ChangeState restore the
 * buttons when the outside work ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrowsersExtensions;
using ValsaTo.Core.Forms.UserControls.DifferentView;

namespace ValsaTo.Core.Forms.UserControls
{
    public partial class UcReportApplications : UserControl, IDifferentView
    {
        #region Delegate for clean button

        /// <summary>
        /// Signature of the action the owner plugs in for Clean; btnClean_Click invokes it with a
        /// null sender and null arguments.
        /// </summary>
        public delegate void DelegateButtonClick(object sender, EventArgs e);
        /// <summary>
        /// Must be assigned by the owner before Clean is pressed; FinishAction resets it to null
        /// once the clean state is reached, so it has to be assigned again for the next run.
        /// </summary>
        public DelegateButtonClick DelegateButton;

        #endregion

        /// <summary>
        /// Set only by Initialize and null until then, so the ViewState setter, LoadData and Clear
        /// need Initialize to have run first.
        /// </summary>
        private VelroTro.FrmFirst _formMain;

        /// <summary>
        /// Stays at the enum's default value until ViewChanged first runs; SetSaveReportButtonState
        /// reads it to decide whether Save Report can appear.
        /// </summary>
        private DifferentViewType _viewType;
        private DifferentViewState _viewState;

        /// <summary>
        /// Every assignment also asks the main form to refresh its expert-mode display, so state
        /// changes go through this property rather than the field.
        /// </summary>
        private DifferentViewState ViewState
        {
            get { return _viewState; }
            set
            {
                _viewState = value;
                _formMain.UpdateExpertMode();
            }
        }

        #region Initialization form and data

        /// <summary>
        /// The Analyze button starts hidden, so btnCleanApplication_Click is reachable only if
        /// other code shows it again.
        /// </summary>
        public UcReportApplications()
        {
            InitializeComponent();
            HideAnalyzeButtons();
        }

        /// <summary>
        /// True while Close is on screen, meaning results are waiting, or while the main form's
        /// background worker is still running.
        /// </summary>
        public bool IsInProcess => btnClose.Visible || _formMain.bgWorker.IsBusy;

        /// <summary>
        /// The getter reads the table's own Visible flag; the setter swaps the checked list and the
        /// plain text report so that exactly one of the two panels is shown.
        /// </summary>
        public bool ExpertMode
        {
            get { return tableLayoutPanelExpert.Visible; }
            set
            {
                if (value)
                {
                    tableLayoutPanelExpert.Show();
                    panelRtbReport.Hide();
                }
                else
                {
                    tableLayoutPanelExpert.Hide();
                    panelRtbReport.Show();
                }
            }
        }

        /// <summary>
        /// ParentForm is null until the control is placed on a form, and the cast throws if the
        /// parent is a different form type.
        /// </summary>
        public void Initialize()
        {
            _formMain = (VelroTro.FrmFirst)ParentForm;
        }

        /// <summary>
        /// Always opens in plain report mode before the data is loaded.
        /// </summary>
        public void PresentData()
        {
            ExpertMode = false;
            Visible = true;
            LoadData();
        }

        /// <summary>
        /// Which branch runs depends on the global clean state. After an analysis the checked list
        /// is rebuilt; otherwise the user's earlier choices are dropped and Clean is hidden. In
        /// both cases images, documents and report text are refreshed, and the state is set to
        /// Clean at the end, so a second call without a new analysis takes the second branch. Any
        /// exception is logged, and the remaining refresh steps are skipped.
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Заполняем форму здесь
                Helper.GetCorrectTime(Stats.TimeCleaning);
                // Действия в зависимости от состояния формы (анализ или очистка)
                if (CleaningState.Analyze == VelroTro.Modify.CleanState)
                {
                    // Если форма открыта после анализа
                    chlbReport.Items.Clear();
                    // Under Mono each item added outside an update lays the whole list out again.
                    chlbReport.BeginUpdate();
                    // Удаления файлов
                    var count = 0;
                    // count holds the index of the item just added, because SetItemChecked needs a
                    // position. The order files, registry, queries, custom works must stay in step
                    // with ParseUserChoice.
                    foreach (var file in Stats.FilesWork.InfoDeletedFiles)
                    {
                        chlbReport.Items.Add(file.PathAndSize + " to be deleted");
                        chlbReport.SetItemChecked(count, true);
                        count++;
                    }
                    // удаления из реестра
                    foreach (var reg in Stats.RegistryWork.Deleted)
                    {
                        chlbReport.Items.Add(reg.FullRegistryPath + " to be deleted");
                        chlbReport.SetItemChecked(count, true);
                        count++;
                    }
                    // заполнения журнала сообщениями об пунктах конкретного браузера
                    foreach (var path in Stats.DatabaseWork.PathsForQueries)
                    {
                        chlbReport.Items.Add(@"Query to be сompleted to: " + path);
                        chlbReport.SetItemChecked(count, true);
                        count++;
                    }
                    // заполнения журнала сообщениями об пользовательских работах
                    foreach (var work in Stats.CustomWork.Works)
                    {
                        chlbReport.Items.Add(work);
                        chlbReport.SetItemChecked(count, true);
                        count++;
                    }

                    chlbReport.EndUpdate();

                    // Without activation Clean is only disabled; its visibility is left as it was.
                    if (License.IsActivated)
                        btnClean.Show();
                    else
                        btnClean.Enabled = false;

                    ViewState = DifferentViewState.AfterAnalyze;
                }
                else
                {
                    // Empties all four save lists so that choices from a previous run do not carry
                    // over.
                    Stats.FilesWork.FilesUserChoosesToSave.Clear();
                    Stats.RegistryWork.RegistryUserChoosesToSave.Clear();
                    Stats.DatabaseWork.DbItemsUserChoosesToSave.Clear();
                    Stats.CustomWork.WorksUserChoosesToSave.Clear();
                    btnClean.Hide();

                    ViewState = DifferentViewState.BeforeAnalyze;
                }
                // Images go to the main form's header control, while documents and site addresses
                // go to the local view.
                _formMain.dvhiApplications.SetImages(Stats.Images);
                viewDocuments.SetData(Stats.DocumentsAndSiteUrls);
                rtbReport.Text = Stats.GetStatisticMessage(false);
                VelroTro.Modify.CleanState = CleaningState.Clean;
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }

        #endregion

        #region Buttons events

        /// <summary>
        /// Returns at once if the upgrade check reports true. Otherwise it records the unchecked
        /// items, switches to the plain report, disables Clean and Close until FinishAction
        /// re-enables them, and runs the owner's action. Any exception after the check is logged.
        /// </summary>
        private void btnClean_Click(object sender, EventArgs e)
        {
            if (VelroTro.FormUpgrade.IsNeedUpgrade(false)) return;
            try
            {
                VelroTro.Modify.CleanState = CleaningState.Clean;
                // Must run before the delegate so the save lists are already filled when cleaning
                // starts.
                ParseUserChoice();
                ExpertMode = false;
                btnClean.Text = @"Cleaning...";
                btnClean.Enabled =btnClose.Enabled = false;
                VelroTro.Modify.IsCleaningCall = true;
                DelegateButton.Invoke(null, null);
            }
            catch (Exception ev)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ev);
            }
        }

        /// <summary>
        /// Relies on the list still having the layout LoadData built. For example, with 3 files, 2
        /// registry keys, 1 query and 2 custom works, indices 0–2 are files, 3–4 registry keys, 5
        /// the query and 6–7 custom works, so an unchecked item 4 adds Deleted[4-3], that is
        /// Deleted[1], to the registry save list. Only the Unchecked state counts, and entries are
        /// appended to the save lists.
        /// </summary>
        private void ParseUserChoice()
        {
            try
            {
                // заполняем списки выбранных пользователем файлов, ключей, параметров, запросов
                for (var i = 0; i < Stats.FilesWork.InfoDeletedFiles.Count; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.FilesWork.FilesUserChoosesToSave.Add(Stats.FilesWork.InfoDeletedFiles[i].Path);
                }
                // ключи реестра
                var registryBegin = Stats.FilesWork.InfoDeletedFiles.Count;
                // Each block starts at the sum of the sizes of all earlier blocks.
                var registryEnd = registryBegin + Stats.RegistryWork.Deleted.Count;
                for (var i = registryBegin; i < registryEnd; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.RegistryWork.RegistryUserChoosesToSave.Add(
                            Stats.RegistryWork.Deleted[i - registryBegin]);
                }
                // запросы к бд
                var dbBegin =
                    Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count;
                var dbEnd = dbBegin + Stats.DatabaseWork.PathsForQueries.Count;
                // Query paths and custom works are copied to arrays so they can be read by offset;
                // their enumeration order must match the foreach loops in LoadData.
                var queries = Stats.DatabaseWork.PathsForQueries.ToArray();
                for (var i = dbBegin; i < dbEnd; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.DatabaseWork.DbItemsUserChoosesToSave.Add(queries[i - dbBegin]);
                }

                // пользовательские работы
                var customBegin = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count +
                                  Stats.DatabaseWork.PathsForQueries.Count;
                var customEnd = customBegin + Stats.CustomWork.Works.Count;
                var works = Stats.CustomWork.Works.ToArray();
                for (var i = customBegin; i < customEnd; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.CustomWork.WorksUserChoosesToSave.Add(works[i - customBegin]);
                }
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }

        /// <summary>
        /// Returns the control to its empty state. It hides Close and Save Report, clears the views
        /// and report text, drops the user's choices and sets the state back to before analysis.
        /// Because FinishAction runs after ChangeState(false), Clean and Close end up enabled but
        /// still hidden, and the delegate is dropped if the state is Clean.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                btnClose.Enabled = false;
                btnClose.Visible = false;

                btnSaveReport.Enabled = false;
                btnSaveReport.Visible = false;

                Clear();
                ChangeState(false);
                FinishAction();
                chlbReport.Items.Clear();
                Stats.ClearUserChoice();
                rtbReport.Clear();
                chlbReport.Items.Clear();
                ViewState = DifferentViewState.BeforeAnalyze;
            }
            catch (Exception ev)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ev);
            }
        }

        /// <summary>
        /// Shows the report panel and passes null to both the image and document views to empty
        /// them.
        /// </summary>
        public void Clear()
        {
            panelReport.Show();
            panelImages.Hide();
            panelDocuments.Hide();
            rtbReport.Clear();
            _formMain.dvhiApplications.SetImages(null);
            viewDocuments.SetData(null);
        }

        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            try
            {
                using SaveFileDialog sfd = new SaveFileDialog
                {
                    Filter = @"txt file (*.txt)|*.txt|All files (*.*)|*.*",
                    RestoreDirectory = true,
                    FileName = @"report.txt"
                };
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // The saved file holds the report as shown, not the checkbox choices.
                    File.WriteAllText(sfd.FileName, rtbReport.Text);
                }
            }
            catch (Exception ev)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ev);
            }
        }

        #endregion

        /// <summary>
        /// Called when the outside cleaning or analysis ends. It resets the label btnClean_Click
        /// changed and re-enables both buttons, but once the global state is Clean it hides Clean
        /// and forgets the delegate.
        /// </summary>
        public void FinishAction()
        {
            try
            {
                btnClean.Enabled = true;
                btnClose.Enabled = true;
                btnClean.Text = @"Clean";
                if (VelroTro.Modify.CleanState == CleaningState.Clean)
                {
                    btnClean.Hide();
                    DelegateButton = null;
                }
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }

        /// <summary>
        /// Applies the master checkbox to every item, overwriting any individual choices the user
        /// made.
        /// </summary>
        private void chbSelectReportItems_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var isChecked = chbSelectReportItems.Checked;
                for (var i = 0; i < chlbReport.Items.Count; i++)
                    chlbReport.SetItemChecked(i, isChecked);
            }
            catch (Exception ev)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ev);
            }
        }

        /// <summary>
        /// Save Report is shown and enabled only when Close is visible, the current view is Report
        /// and the caller passes true; for example, in the Images view it stays hidden even when
        /// called with true.
        /// </summary>
        public void SetSaveReportButtonState(bool enabled)
        {
            btnSaveReport.Enabled = btnClose.Visible && (_viewType == DifferentViewType.Report) && enabled;
            btnSaveReport.Visible = btnClose.Visible && (_viewType == DifferentViewType.Report) && enabled;
        }

        /// <summary>
        /// Close's visibility is set before SetSaveReportButtonState reads it, so calling with true
        /// can show Save Report while the Report view is active.
        /// </summary>
        public void ChangeState(bool enabledAndVisible)
        {
            btnClean.Enabled = enabledAndVisible;
            btnClean.Visible = enabledAndVisible;
            btnClose.Enabled = enabledAndVisible;
            btnClose.Visible = enabledAndVisible;
            SetSaveReportButtonState(enabledAndVisible);
        }

        /// <summary>
        /// Applications are not a browser, so the default browser type is passed.
        /// </summary>
        private void btnCleanApplication_Click(object sender, EventArgs e)
        {
            if (VelroTro.FormUpgrade.IsNeedUpgrade(false)) return;
            _formMain.Analyze(CleaningTools.Applications, default(BrowserType));
        }

        public void HideAnalyzeButtons()
        {
            btnCleanApplication.Hide();
        }

        /// <summary>
        /// Cancellation is cooperative: CancelAsync only sets the worker's pending flag, which the
        /// work code must check itself.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_formMain.bgWorker.IsBusy)
                _formMain.bgWorker.CancelAsync();
        }

        #region IDifferentView

        /// <summary>
        /// Records the chosen view and shows exactly one of the three panels. A view type outside
        /// these three cases changes the stored type but leaves the panels and Save Report as they
        /// were.
        /// </summary>
        public void ViewChanged(object sender, DifferentViewHeader.ViewEventArgs e)
        {
            _viewType = e.ViewType;
            switch (_viewType)
            {
                case DifferentViewType.Report:
                    panelReport.Show();
                    panelImages.Hide();
                    panelDocuments.Hide();
                    // Only the Report view shows Save Report, and only while Close is shown.
                    SetSaveReportButtonState(true);
                    break;
                case DifferentViewType.Images:
                    panelReport.Hide();
                    panelImages.Show();
                    panelDocuments.Hide();
                    SetSaveReportButtonState(false);
                    break;
                case DifferentViewType.DocumentsAndSites:
                    panelReport.Hide();
                    panelImages.Hide();
                    panelDocuments.Show();
                    SetSaveReportButtonState(false);
                    break;
            }
        }

        public DifferentViewType GetViewType() => _viewType;

        /// <summary>
        /// Returns the state last set through the property, whose setter also drives the main
        /// form's expert-mode refresh.
        /// </summary>
        public DifferentViewState GetViewState() => ViewState;

        /// <summary>
        /// Asks the image view, whose images come from ViewImageChanged.
        /// </summary>
        public bool ImagesExists() => viewImages.ImagesExists;

        /// <summary>
        /// Forwards the images carried by the header event to the image view.
        /// </summary>
        public void ViewImageChanged(object sender, DifferentViewHeaderImages.ViewImagesEventArgs e)
        {
            viewImages.SetImages(e.Images);
        }

        #endregion
    }
}
