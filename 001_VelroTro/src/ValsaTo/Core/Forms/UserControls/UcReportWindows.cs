/*
 * Shows the result of a Windows analysis: a checklist of items queued for deletion (files,
 * registry entries, database queries, custom works), a read-only statistics text, and image and
 * document views switched by a header. PresentData calls LoadData, which reads the shared Stats
 * data and Modify.CleanState, and either fills the checklist or empties the four keep-lists. The
 * Clean button runs ParseUserChoice to turn unchecked items into keep-list entries, then calls
 * DelegateButton. FinishAction and the Close handler restore the buttons afterwards. Initialize
 * must run before any member that reaches the main form.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using VelroTro.Applications.Windows;
using static ValsaTo.Core.Helper;
using BrowsersExtensions;
using log4net;
using Microsoft.Win32;
using VelroTro;
using ValsaTo.Core.Forms.UserControls.DifferentView;

namespace ValsaTo.Core.Forms.UserControls
{
    public partial class UcReportWindows : UserControl, IDifferentView
    {
        /// <summary>
        /// Assigned from outside this class. btnClean_Click invokes it with null arguments to start
        /// the clean.
        /// </summary>
        public DelegateButtonClick DelegateButton;
        /// <summary>
        /// Set only by Initialize, from ParentForm. ViewState's setter, IsInProcess, LoadData,
        /// Clear, ViewChanged and several handlers dereference it, so they need Initialize to have
        /// run first.
        /// </summary>
        private FrmFirst _formMain;

        /// <summary>
        /// Stored by ViewChanged and read by SetSaveReportButtonState. Until the first view change
        /// it holds the enum's default value.
        /// </summary>
        private DifferentViewType _viewType;
        private DifferentViewState _viewState;
        /// <summary>
        /// Each assignment makes the main form call UpdateExpertMode, which can read the new value
        /// back through GetViewState.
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

        /// <summary>
        /// The getter reads UserTracking.On. The setter passes the negated value to
        /// UserTracking.Clean, while EnablePageFileCleaning passes its value unchanged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableUserTracking
        {
            get { return UserTracking.On; }
            set
            {
                // Comparing with the getter skips the call when nothing changes; for example,
                // setting true while UserTracking.On is already true does nothing.
                if (value != EnableUserTracking)
                {
                    var windowsUserTracking = new UserTracking();
                    windowsUserTracking.Clean(!value);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnablePageFileCleaning
        {
            get { return PageFileCleaning.On; }
            set
            {
                if (value != EnablePageFileCleaning)
                {
                    var pageFileClean = new PageFileCleaning();
                    pageFileClean.Clean(value);
                }
            }
        }

        public UcReportWindows()
        {
            InitializeComponent();
            // Nothing in this class shows the Analyze button again.
            HideAnalyzeButtons();
        }

        public bool IsInProcess
        {
            // Counts as busy while Close is visible, which ChangeState(true) causes, or while the
            // main form's background worker is running.
            get { return btnClose.Visible || _formMain.bgWorker.IsBusy; }
        }

        public bool ExpertMode
        {
            get
            {
                // Control.Visible reports false whenever a parent is hidden, so this reads false
                // while the control itself is hidden.
                return tableLayoutPanelExpert.Visible;
            }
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

        public void Initialize()
        {
            // If the control has no parent form, ParentForm is null and the cast leaves _formMain
            // null. A parent form of another type throws InvalidCastException.
            _formMain = (FrmFirst)ParentForm;
        }

        public void PresentData()
        {
            Visible = true;
            LoadData();
        }

        /// <summary>
        /// Fills the checklist in a fixed order: files, registry entries, database queries, then
        /// custom works. ParseUserChoice maps checklist indexes back to these collections by that
        /// same order, so the two methods must change together.
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Only the analyze state fills the list. Any other state empties the four
                // keep-lists and hides Clean.
                if (CleaningState.Analyze == Modify.CleanState)
                {
                    // Clearing first makes indexes start at 0, so number always equals the index
                    // of the item just added.
                    chlbReport.Items.Clear();
                    // Under Mono each item added outside an update lays the whole list out again.
                    chlbReport.BeginUpdate();

                    // For example, 3 files and 2 registry entries take indexes 0–2 and 3–4, and
                    // the next query gets index 5.
                    int number = 0;
                    foreach (Stats.FilesWork.FilePathSize info in Stats.FilesWork.InfoDeletedFiles)
                    {
                        chlbReport.Items.Add(info.PathAndSize+" to be deleted");
                        chlbReport.SetItemChecked(number, true);
                        number++;
                    }

                    foreach (Stats.RegistryWork.RegistryItem item in Stats.RegistryWork.Deleted)
                    {
                        chlbReport.Items.Add(item.FullRegistryPath + " to be deleted");
                        chlbReport.SetItemChecked(number, true);
                        number++;
                    }

                    foreach (string item in Stats.DatabaseWork.PathsForQueries)
                    {
                        chlbReport.Items.Add("Query to be сompleted to: " + item);
                        chlbReport.SetItemChecked(number, true);
                        number++;
                    }

                    foreach (string item in Stats.CustomWork.Works)
                    {
                        chlbReport.Items.Add(item);
                        chlbReport.SetItemChecked(number, true);
                        number++;
                    }

                    chlbReport.EndUpdate();
                    btnClean.Show();
                    ViewState = DifferentViewState.AfterAnalyze;
                }
                else
                {
                    Stats.FilesWork.FilesUserChoosesToSave.Clear();
                    Stats.RegistryWork.RegistryUserChoosesToSave.Clear();
                    Stats.DatabaseWork.DbItemsUserChoosesToSave.Clear();
                    Stats.CustomWork.WorksUserChoosesToSave.Clear();

                    btnClean.Hide();
                    ViewState = DifferentViewState.BeforeAnalyze;
                }

                // Images, documents and the statistics text are refreshed in both branches.
                _formMain.dvhiWindows.SetImages(Stats.Images);
                viewDocuments.SetData(Stats.DocumentsAndSiteUrls);
                rtbReport.Text = Stats.GetStatisticMessage(false);
                // Because the state is reset here in both branches, a second PresentData without a
                // new analysis takes the else branch and clears the keep-lists.
                Modify.CleanState = CleaningState.Clean;
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// ParseUserChoice must run before DelegateButton starts the clean, because the clean reads
        /// the "keep" lists it fills. Clean and Close stay disabled until FinishAction turns them
        /// back on.
        /// </summary>
        private void btnClean_Click(object sender, EventArgs e)
        {
            // Returns before any state is changed when an upgrade is required.
            if (FormUpgrade.IsNeedUpgrade(false)) return;
            try
            {
                // Setting Clean here makes FinishAction, after the run, hide the Clean button and
                // clear the delegate.
                Modify.CleanState = CleaningState.Clean;
                ParseUserChoice();
                // Switches the display back to the text report.
                ExpertMode = false;
                btnClean.Text = "Cleaning...";
                btnClean.Enabled = false;
                btnClose.Enabled = false;
                Modify.IsCleaningCall = true;
                // DelegateButton is set to null by FinishAction after a clean. If it has not
                // been set again, this call throws, and the catch below logs the error.
                DelegateButton(null, null);
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Only unchecked items are added, so a checked item stays queued for deletion. The Stats
        /// counts must match those LoadData used. An index past the checklist's end throws, the
        /// catch logs it, and the keep-lists are left partly filled. The lists are appended to here
        /// and are emptied only by LoadData's non-analyze branch.
        /// </summary>
        private void ParseUserChoice()
        {
            try
            {
                for (int i = 0; i < Stats.FilesWork.InfoDeletedFiles.Count; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.FilesWork.FilesUserChoosesToSave.Add(Stats.FilesWork.InfoDeletedFiles[i].Path);
                }

                // i is the checklist index and k is the matching position inside Deleted. With 3
                // files and 2 registry entries, i runs 3–4 while k runs 0–1.
                int registryEnd = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count;
                int k = 0;
                for (int i = Stats.FilesWork.InfoDeletedFiles.Count; i < registryEnd; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.RegistryWork.RegistryUserChoosesToSave.Add(Stats.RegistryWork.Deleted[k]);

                    k++;
                }

                int dbEnd = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count +
                             Stats.DatabaseWork.PathsForQueries.Count;
                // ToArray keeps the same order that LoadData's foreach used and allows access by
                // position.
                string[] databaseItems = Stats.DatabaseWork.PathsForQueries.ToArray();
                k = 0;
                for (int i = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count; i < dbEnd; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.DatabaseWork.DbItemsUserChoosesToSave.Add(databaseItems[k]);

                    k++;
                }

                int customEnd = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count + Stats.DatabaseWork.PathsForQueries.Count + Stats.CustomWork.Works.Count;
                // Custom works follow the queries. With 3 files, 2 registry entries and 1 query,
                // the first custom work is item 6.
                string[] customWorks = Stats.CustomWork.Works.ToArray();
                k = 0;
                for (int i = Stats.FilesWork.InfoDeletedFiles.Count + Stats.RegistryWork.Deleted.Count + Stats.DatabaseWork.PathsForQueries.Count; i < customEnd; i++)
                {
                    if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
                        Stats.CustomWork.WorksUserChoosesToSave.Add(customWorks[k]);

                    k++;
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // Save Report and Close are hidden first, so the ChangeState(false) call below
                // also hides Save Report.
                btnClose.Enabled = false;
                btnClose.Visible = false;
                btnSaveReport.Enabled = false;
                btnSaveReport.Visible = false;

                Clear();
                // Hides Clean, Close and Save Report.
                ChangeState(false);
                // Re-enables Clean and Close while they stay hidden. It clears DelegateButton when
                // CleanState is Clean.
                FinishAction();

                chlbReport.Items.Clear();
                Stats.ClearUserChoice();
                rtbReport.Clear();
                chlbReport.Items.Clear();

                // Notifies the main form through the ViewState setter.
                ViewState = DifferentViewState.BeforeAnalyze;
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        public void Clear()
        {
            // Raises the text box to the top of its panel's z-order.
            rtbReport.BringToFront();
            rtbReport.Clear();
            _formMain.dvhiWindows.SetImages(null);
            viewDocuments.SetData(null);
        }

        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            try
            {
                // The using declaration disposes the dialog when the try block ends.
                using var saveFileDialog = new SaveFileDialog
                    {
                        Filter = "txt file (*.txt)|*.txt|All files (*.*)|*.*",
                        RestoreDirectory = true,
                        FileName = "report.txt"
                    };

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Writes the statistics text, not the checklist, and replaces any existing
                    // file at that path.
                    File.WriteAllText(saveFileDialog.FileName, rtbReport.Text);
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Re-enables the buttons after a run. After a clean the Clean button is hidden and
        /// DelegateButton is cleared, so a new delegate must be assigned before the next clean.
        /// </summary>
        public void FinishAction()
        {
            try
            {
                btnClean.Enabled = true;
                btnClose.Enabled = true;
                btnClean.Text = "Clean";
                // After an analyze run the Clean button stays shown and the delegate is kept.
                if (Modify.CleanState == CleaningState.Clean)
                {
                    btnClean.Hide();
                    DelegateButton = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        private void chbSelectReportItems_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The master box starts checked, which matches LoadData checking every item.
                // Unchecking it puts every item into the keep-lists at the next ParseUserChoice.
                bool isChecked = chbSelectReportItems.Checked;

                for (int i = 0; i < chlbReport.Items.Count; i++)
                {
                    chlbReport.SetItemChecked(i, isChecked);
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        public void SetSaveReportButtonState(bool enabled)
        {
            // All three conditions must hold. For example, ViewChanged to Images passes false,
            // which hides Save Report even while Close is visible.
            btnSaveReport.Enabled = btnClose.Visible && _viewType == DifferentViewType.Report && enabled;
            btnSaveReport.Visible = btnClose.Visible && _viewType == DifferentViewType.Report && enabled;
        }

        public void ChangeState(bool enabledAndVisible)
        {
            // Close's visibility is set before SetSaveReportButtonState reads it. So
            // ChangeState(false) always hides Save Report, and ChangeState(true) shows it only in
            // the Report view.
            btnClean.Enabled = enabledAndVisible;
            btnClean.Visible = enabledAndVisible;
            btnClose.Enabled = enabledAndVisible;
            btnClose.Visible = enabledAndVisible;
            SetSaveReportButtonState(enabledAndVisible);
        }

        private void btnCleanWindows_Click(object sender, EventArgs e)
        {
            if (FormUpgrade.IsNeedUpgrade(false)) return;
            // Starts a Windows analysis with no browser through the main form.
            _formMain.Analyze(CleaningTools.Windows, BrowserType.None);
        }

        /// <summary>
        /// Just for invoking on the start of program
        /// </summary>
        public void HideAnalyzeButtons()
        {
            btnCleanWindows.Hide();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // CancelAsync only requests cancellation; the worker's own code must check
            // CancellationPending. The IsBusy check skips the request when no work is running.
            if (_formMain.bgWorker.IsBusy)
            _formMain.bgWorker.CancelAsync();
        }

        /// <summary>
        /// Save Report shows again only on a switch to the Report view, while Close is shown.
        /// </summary>
        public void ViewChanged(object sender, DifferentViewHeader.ViewEventArgs e)
        {
            // The type is stored even when it matches no case. In that case the panels stay as
            // they were, and the main form is still notified below.
            _viewType = e.ViewType;
            switch (_viewType)
            {
                case DifferentViewType.DocumentsAndSites:
                    panelReport.Hide();
                    panelImages.Hide();
                    panelDocuments.Show();
                    SetSaveReportButtonState(false);
                    break;

                case DifferentViewType.Images:
                    panelReport.Hide();
                    panelImages.Show();
                    panelDocuments.Hide();
                    SetSaveReportButtonState(false);
                    break;

                case DifferentViewType.Report:
                    panelReport.Show();
                    panelImages.Hide();
                    panelDocuments.Hide();
                    SetSaveReportButtonState(true);
                    break;
            }

            // Runs after every view change, whichever type was chosen.
            _formMain.UpdateUserTrackingPageFileCleaning();
        }

        public DifferentViewType GetViewType()
        {
            return _viewType;
        }

        public DifferentViewState GetViewState()
        {
            // Reads through the property, so the getter returns the value most recently set by
            // LoadData or Close.
            return ViewState;
        }

        public bool ImagesExists()
        {
            // Asks the images view whether it currently holds any images.
            return viewImages.ImagesExists;
        }

        public void ViewImageChanged(object sender, DifferentViewHeaderImages.ViewImagesEventArgs e)
        {
            // Passes the images from the header event straight to the images view.
            viewImages.SetImages(e.Images);
        }

        /// <summary>
        /// Has the same shape as EventHandler, so a click handler can be assigned directly.
        /// </summary>
        public delegate void DelegateButtonClick(object sender, EventArgs e);
    }
}
