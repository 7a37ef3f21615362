/*
 * Starts the form's cleaning, analysis and extension jobs on one shared BackgroundWorker and keeps
 * the form's controls in step with them. A start method returns early if the worker is busy, calls
 * bgWorkerPrepare for the tool, and gives the tool's report control a handler that starts the same
 * run again. It then sizes progressBarMain from the checked items, attaches a DoWork handler with
 * +=, and calls RunWorkerAsync. The DoWork handlers pass the work to the cleaning or report
 * routines, and the Remove methods detach them again. The file also covers the tray menu items
 * that restore the form on a chosen tool, UI updates from other threads, large-file filter buttons
 * kept in step with ucLargeFiles.Filter, and detection of session end.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

using log4net;

using ValsaTo.Core;
using ValsaTo.Core.Extensions;

using ValsaTo.Core.RegistryCleaner;
using ValsaTo.Core.ProblemsMessaging;
using ValsaTo.Core.Forms.UserControls;

using System.Management;

using Microsoft.Win32;

using ComponentFactory.Krypton.Toolkit;



namespace VelroTro
{
    public partial class FrmFirst : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        #region ProgramAnalysisAndCleaningLogic

        /// <summary>
        /// Detaches every browser DoWork handler. The start methods attach with += and never
        /// detach, so a handler stays on bgWorker until it is removed here. Removing a delegate
        /// that is not attached does nothing, so all eight can be removed whichever one was used.
        /// </summary>
        private void RemoveBrowsersCleaningHandler()
        {
            bgWorker.DoWork -= WorkerCleanIE;
            bgWorker.DoWork -= WorkerCleanFirefox;
            bgWorker.DoWork -= WorkerCleanChrome;
            bgWorker.DoWork -= WorkerCleanBrave;
            bgWorker.DoWork -= WorkerCleanOpera;
            bgWorker.DoWork -= WorkerCleanSafari;
            bgWorker.DoWork -= WorkerCleanMSEdge;
            bgWorker.DoWork -= WorkerCleanAllBrowsers;
        }

        /// <summary>
        /// Internet Explorer Cleaning - start event WorkerCleanIE
        /// </summary>
        private void WorkerCleanIE(object obj, DoWorkEventArgs args)
        {
            CleanInternetExplorer();
        }

        /// <summary>
        /// Mozilla Firefox Cleaning - start event WorkerCleanFirefox
        /// </summary>
        private void WorkerCleanFirefox(object obj, DoWorkEventArgs args)
        {
            CleanFireFox();       
        }

        /// <summary>
        /// Google Chrome Cleaning - start event WorkerCleanChrome
        /// </summary>
        private void WorkerCleanChrome(object obj, DoWorkEventArgs args)
        {
            CleanGoogleChrome();         
        }
        
        /// <summary>
        /// DoWork handler for Brave. Like the other DoWork handlers it runs on the worker's thread,
        /// not the UI thread.
        /// </summary>
        private void WorkerCleanBrave(object obj, DoWorkEventArgs args)
        {
            CleanBrave();
        }

        /// <summary>
        /// Opera Cleaning - start event WorkerCleanOpera
        /// </summary>
        private void WorkerCleanOpera(object obj, DoWorkEventArgs args)
        {
            CleanOpera();
        }

        /// <summary>
        /// Safari Cleaning - start event WorkerCleanSafari
        /// </summary>
        private void WorkerCleanSafari(object obj, DoWorkEventArgs args)
        {
            CleanSafari();
        }

        /// <summary>
        /// Microsoft Edge Cleaning - start event WorkerCleanMSEdge
        /// </summary>

        private void WorkerCleanMSEdge(object obj, DoWorkEventArgs args)
        {
            CleanMSEdge();
        }

        /// <summary>
        /// All Browsers Cleaning - start event WorkerCleanAllBrowsers
        /// </summary>
        private void WorkerCleanAllBrowsers(object obj, DoWorkEventArgs args)
        {
            // Internet Explorer is always cleaned. Cancellation is checked here only between
            // browsers, so a cancel that arrives during one browser lets that browser finish, and
            // then every later browser is skipped.
            CleanInternetExplorer();

            if (!bgWorker.CancellationPending)
            {
                CleanFireFox();
            }

            if (!bgWorker.CancellationPending)
            {
                CleanGoogleChrome();
            }

            if (!bgWorker.CancellationPending)
            {
                CleanBrave();
            }

            if (!bgWorker.CancellationPending)
            {
                CleanOpera();
            }

            if (!bgWorker.CancellationPending)
            {
                CleanSafari();
            }

            if (!bgWorker.CancellationPending)
            {
                CleanMSEdge();
            }
        }
        #endregion



        #region Registry Cleaner
        /// <summary>
        /// Counterpart of the += in CleanRegistryCleanerClick. Without it, the next RunWorkerAsync
        /// on the shared worker would run the registry analysis again.
        /// </summary>
        private void RemoveWorkerAnalyzeRegistryHandler()
        {
            bgWorker.DoWork -= WorkerAnalyzeRegistry;
        }

        private void WorkerAnalyzeRegistry(object obj, DoWorkEventArgs args)
        {
            // The settings are read before the cancellation check. If a cancel arrives after the
            // worker starts, the settings are read but the analysis does not run.
            var registryCleanerSettings = GetRegistryCleanerSettings();
            if (!bgWorker.CancellationPending)
            {
                ucReportRegistryCleaner.AnalyzeRegistry(registryCleanerSettings);
            }
        }

        #endregion


        #region Browsers

        /// <summary>
        /// Starts Internet Explorer cleaning. The worker is left alone if it is busy.
        /// DelegateButton gets btnCleanIE_Click, so the report control holds a handler that starts
        /// this same run.
        /// </summary>
        public void CleanIEClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanIE_Click;
            // The progress range is the number of checked items under the Internet Explorer node.
            // For example, three checked items give a Maximum of 3.
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(Applications.Browsers.InternetExplorer.Nodes);
            // The handler must be attached before RunWorkerAsync, because DoWork is raised when
            // the run starts.
            bgWorker.DoWork += WorkerCleanIE;
            bgWorker.RunWorkerAsync();
        }

        private void btnCleanIE_Click(object sender, EventArgs e)
        {
            CleanIEClick();
        }

        public void CleanFirefoxClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanFireFox_Click;
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(Applications.Browsers.MozillaFirefox.Nodes);
            bgWorker.DoWork += WorkerCleanFirefox;
            bgWorker.RunWorkerAsync();
        }

        private void btnCleanFireFox_Click(object sender, EventArgs e)
        {
            CleanFirefoxClick();
        }

        /// <summary>
        /// Same sequence as CleanIEClick, using the Google Chrome node and handler.
        /// </summary>
        public void CleanChromeClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanGoogleChrome_Click;
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(Applications.Browsers.GoogleChrome.Nodes);
            bgWorker.DoWork += WorkerCleanChrome;
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Same sequence as CleanIEClick, using the Brave node and handler.
        /// </summary>
        public void CleanBraveClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanBrave_Click;
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(Applications.Browsers.Brave.Nodes);
            bgWorker.DoWork += WorkerCleanBrave;
            bgWorker.RunWorkerAsync();
        }

        private void btnCleanGoogleChrome_Click(object sender, EventArgs e)
        {
            CleanChromeClick();
        }

        private void btnCleanBrave_Click(object sender, EventArgs e)
        {
            CleanBraveClick();
        }

        public void CleanOperaClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanOpera_Click;
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(Applications.Browsers.Opera.Nodes);
            bgWorker.DoWork += WorkerCleanOpera;
            bgWorker.RunWorkerAsync();
        }

        private void btnCleanOpera_Click(object sender, EventArgs e)
        {
            CleanOperaClick();
        }

        public void CleanSafariClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanSafari_Click;
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(Applications.Browsers.Safari.Nodes);
            bgWorker.DoWork += WorkerCleanSafari;
            bgWorker.RunWorkerAsync();
        }

        private void btnCleanSafari_Click(object sender, EventArgs e)
        {
            CleanSafariClick();
        }

        public void CleanMSEdgeClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanMSEdge_Click;
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(Applications.Browsers.MicrosoftEdge.Nodes);
            bgWorker.DoWork += WorkerCleanMSEdge;
            bgWorker.RunWorkerAsync();
        }

        private void btnCleanMSEdge_Click(object sender, EventArgs e)
        {
            CleanMSEdgeClick();
        }
        public void CleanAllBrowsersClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Browsers);
            ucReportBrowsers.DelegateButton = btnCleanAllBrowsers_Click;
            // Unlike the single-browser starts, this counts the checked items of the whole
            // Browsers tool, which matches WorkerCleanAllBrowsers running every browser in turn.
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(CleaningTools.Browsers);
            bgWorker.DoWork += WorkerCleanAllBrowsers;
            bgWorker.RunWorkerAsync();
        }

        private void btnCleanAllBrowsers_Click(object sender, EventArgs e)
        {
            CleanAllBrowsersClick();
        }
       
        #endregion

        #region Registry Cleaner

        /// <summary>
        /// Starts a registry analysis, not a removal: the handler attached is
        /// WorkerAnalyzeRegistry. Unlike the other starts, it gives no DelegateButton to a report
        /// control.
        /// </summary>
        private void CleanRegistryCleanerClick()
        {
            // The init call runs before the busy check, so it happens even when no run is started
            // afterwards.
            try
            {
                if (_nodes["chbEmptyRegistryKeys"].Checked)
                {
                    BrowsersExtensions.Com.ValsaToCom.Instance.InitIfNotAdmin();
                }
            }
            catch
            {
                // Any exception from the node lookup or the init call ends the method silently,
                // without starting the analysis.
                return;
            }

            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.RegistryCleaner);
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(CleaningTools.RegistryCleaner);
            bgWorker.DoWork += WorkerAnalyzeRegistry;
            bgWorker.RunWorkerAsync();
        }

        #endregion

        #region Windows Logic

        /// <summary>
        /// Same start sequence, for the Windows tool, with the WorkerCleanWindows handler.
        /// </summary>
        private void CleanWindowsClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Windows);
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(CleaningTools.Windows);
            ucReportWindows.DelegateButton = btnCleanWindows_Click;
            bgWorker.DoWork += WorkerCleanWindows;
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Loads the toolbar or plugin list on the worker. The progress bar gets a fixed Maximum
        /// here instead of a count of checked items.
        /// </summary>
        public void GetBrowsersExtensions(CleaningTools tool)
        {
            if (!bgWorker.IsBusy)
            { bgWorkerPrepare(tool);
                        progressBarMain.Maximum = 6;
                        bgWorker.DoWork += WorkerGetBrowsersExtensions;
                        bgWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Branches on Modify.Tool, not on the tool passed to GetBrowsersExtensions. For any value
        /// other than Toolbars or Plugins the worker does nothing.
        /// </summary>
        private void WorkerGetBrowsersExtensions(object obj, DoWorkEventArgs args)
        {
            if (Modify.Tool == CleaningTools.Toolbars)
            {
                ucReportToolbars.Init();
                }
                else if (Modify.Tool == CleaningTools.Plugins)
                {
                    ucReportPlugins.Init();
                }           
        }
        /// <summary>
        /// Removes the selected toolbars or plugins on the worker. It follows the same busy check
        /// and prepare step but sets no progress maximum of its own.
        /// </summary>
        public void DeleteBrowsersExtensions(CleaningTools tool)
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(tool);
            bgWorker.DoWork += WorkerDeleteBrowsersExtensions;
            bgWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Uses the same Modify.Tool branching as WorkerGetBrowsersExtensions. Any other tool value
        /// makes the run a no-op.
        /// </summary>
        private void WorkerDeleteBrowsersExtensions(object obj, DoWorkEventArgs args)
        {
            if (Modify.Tool == CleaningTools.Toolbars)
            {
                ucReportToolbars.RemoveExtensions();
            }
            else if(Modify.Tool == CleaningTools.Plugins)
            {
                ucReportPlugins.RemoveExtensions();
            }
        }
                

        private void btnCleanWindows_Click(object sender, EventArgs e)
        {
            CleanWindowsClick();
        }

        #endregion

        #region Application Logic

        /// <summary>
        /// Same start sequence, for the Applications tool, with the WorkerCleanApplications
        /// handler.
        /// </summary>
        private void CleanApplicationsClick()
        {
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.Applications);
            ucReportApplications.DelegateButton = btnApplicationClean_Click;
            progressBarMain.Maximum = GetCountOfCheckedCheckboxes(CleaningTools.Applications);
            bgWorker.DoWork += WorkerCleanApplications;
            bgWorker.RunWorkerAsync();
        }
        
        private void btnApplicationClean_Click(object sender, EventArgs e)
        {
            CleanApplicationsClick();
        }

        #endregion

        #region CleanAllLogic

        /// <summary>
        /// Starts a run over every tool. The progress range is GetCountOfCheckedTreeNodes across
        /// the whole tree, not a count for one tool's checkboxes.
        /// </summary>
        public void CleanAllClick()
        {
            if (bgWorker.IsBusy)
                return;

            // Unlike CleanRegistryCleanerClick, a failure in the lookup or init call is ignored
            // here, and the run still starts.
            try
            {
                if (_nodes["chbEmptyRegistryKeys"].Checked)
                {
                    BrowsersExtensions.Com.ValsaToCom.Instance.InitIfNotAdmin();
                }
            }
            catch (Exception) { }

            // Busy is tested again after the init call, before the worker is prepared.
            if (bgWorker.IsBusy)
                return;

            bgWorkerPrepare(CleaningTools.All);
            ucReportAll.DelegateButton = btnAllClean_Click;
            progressBarMain.Maximum = GetCountOfCheckedTreeNodes();
            bgWorker.DoWork += WorkerCleanAllTools;
            bgWorker.RunWorkerAsync();
        }

        public void btnAllClean_Click(object sender, EventArgs e)
        {
            CleanAllClick();
        }

        #endregion

        /// <summary>
        /// In the All view, selecting the Browsers node hides the report's per-browser analyze
        /// buttons and leaves only the clean-all-browsers button. A child of Browsers, or a child
        /// of a child, does the same. Nodes further down, or outside Browsers, change nothing.
        /// </summary>
        private void treeCleaningTools_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (_currentTool == CleaningTools.All)
            {
                var node = e.Node;
                // The Parent null checks stop a top-level node from causing a null dereference.
                // For example, a top-level node other than _nodeBrowsers fails all three tests and
                // is skipped.
                if (node == _nodeBrowsers ||
                    (node.Parent != null && node.Parent == _nodeBrowsers) ||
                    (node.Parent != null && node.Parent.Parent != null && node.Parent.Parent == _nodeBrowsers))
                {
                    ucReportBrowsers.HideAnalyzeButtons();

                    ucReportBrowsers.btnCleanAllBrowsers.Show();
                }

            }
        }

        #region Tray

        /// <summary>
        /// Tray entry that shows the form on the Browsers tool. It allows the main form to show,
        /// then clears every tool button before clicking the chosen one.
        /// </summary>
        private void browsersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;
            Show();

            // Clearing the tool buttons first means the click below turns the target button on,
            // rather than toggling off a button that was already checked.
            _buttonsTools.ForEach(b =>
            {
                b.Checked = false;
            });
            btnToolsBrowsers.PerformClick();

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        private void toolbarsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;
            Show();

            _buttonsTools.ForEach(b =>
            {
                b.Checked = false;
            });
            btnToolsToolbars.PerformClick();

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        private void pluginsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;
            Show();

            _buttonsTools.ForEach(b =>
            {
                b.Checked = false;
            });
            btnToolsPlugins.PerformClick();

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        private void applicationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;
            Show();

            _buttonsTools.ForEach(b =>
            {
                b.Checked = false;
            });
            btnToolsApplications.PerformClick();

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        private void windowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;
            Show();

            _buttonsTools.ForEach(b =>
            {
                b.Checked = false;
            });
            btnToolsWindows.PerformClick();

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        private void realTimeCleanToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;
            Show();

            _buttonsTools.ForEach(b =>
            {
                b.Checked = false;
            });
            btnToolsRealTimeClean.PerformClick();

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        /// <summary>
        /// Matches AddTextToRtc, so the method can pass itself to Invoke.
        /// </summary>
        private delegate void SetTextCallback(string text);

        public void AddTextToRtc(string text)
        {
            // InvokeRequired required compares the thread ID of the 
            // calling thread to the thread ID of the creating thread. 
            // If these threads are different, it returns true. 
            if (ucReportRtc.InvokeRequired)
            {
                SetTextCallback d = AddTextToRtc;
                // Invoke is synchronous. The worker thread waits while this same method runs again
                // on the UI thread, where InvokeRequired is false and the text is added.
                Invoke(d, new object[] { text });
            }
            else
            {
                ucReportRtc.AddText(text);
            }
        }

        /// <summary>
        /// Enables or disables the action buttons and the tool tree from any thread. It also
        /// brackets a run with the registry backup: disabling starts a backup, and enabling
        /// finishes it and reloads the backup report.
        /// </summary>
        public void SetActionEnabled(bool enabled)
        {
            foreach (Control btn in _buttonsActions)
            {
                // Each button is updated through SetPropertyThreadSafe, because this method may be
                // called from the worker thread.
                btn.SetPropertyThreadSafe(() => btn.Enabled, enabled);
            }

            treeCleaningTools.SetPropertyThreadSafe(() => treeCleaningTools.Enabled, enabled);

            // A disable call must come before the work and an enable call after it, so that Start
            // and Finish pair up around the run.
            if (!enabled)
            {
                ValsaTo.Core.RegistryBackup.RegistryBackup.Instance.Start();
            }
            else
            {
                ValsaTo.Core.RegistryBackup.RegistryBackup.Instance.Finish();
                ucReportRegistryBackup.Init();
            }
        }

        public bool IsNeedUpgradeWithoutUiActions(bool isRegistryCleaner = false)
        {
            // Returns true when an unactivated, expired trial is running, or when an unactivated
            // non-trial copy asks for the registry cleaner. For example, with IsActivated false
            // and IsTrial false, the result is false for isRegistryCleaner false and true for
            // isRegistryCleaner true. With IsActivated true the result is always false.
            return (ValsaTo.Core.License.IsActivated == false && Trial.IsTrial && Trial.IsExpired) ||((ValsaTo.Core.License.IsActivated == false && Trial.IsTrial == false) && isRegistryCleaner);
        }
        #endregion
        /// <summary>
        /// Shows the program uninstaller in place of the tool tree. It hands the control this form
        /// and the shared worker, then hides the report headers and filter bars of the other tools.
        /// </summary>
        private void btnUninstallPrograms_Click(object sender, EventArgs e)
        {
            if (btnUninstallPrograms.Checked)
            {
                _currentTool = CleaningTools.ProgramUninstaller;
                _buttonsTools.ForEach(b =>
                {
                    b.Checked = false;
                });
                // Both the splitter and the tree panel are hidden, so the uninstaller panel can
                // take their space.
                splitter1.Visible = panelTreeCleaningTools.Visible = false;
                ucProgramUninstaller._formMain = this;
                ucProgramUninstaller.parentBackgroundWorker = bgWorker;
                panelProgramUninstaller.BringToFront();
                // IsNeedRefresh is a static flag, so it is shared across all uninstaller controls.
                // The first open after it is set does a full refresh and clears the flag, and
                // later opens call Initialize(false).
                if(ValsaTo.Core.Forms.UserControls.UcProgramUninstaller.IsNeedRefresh)
                {
                    ucProgramUninstaller.Initialize(true);
                    ValsaTo.Core.Forms.UserControls.UcProgramUninstaller.IsNeedRefresh = false;
                }
                else
                {
                    ucProgramUninstaller.Initialize(false);
                }
                UpdateExpertMode();
                UpdateUserTrackingPageFileCleaning();
                dvhWindows.Visible = false;
                dvhiWindows.Visible = false;
                dvhBrowsers.Visible = false;
                dvhiBrowsers.Visible = false;
                dvhAnalyzeAll.Visible = false;
                dvhiAnalyzeAll.Visible = false;
                dvhApplications.Visible = false;
                dvhiApplications.Visible = false;
                flowLayoutErrors.Visible = false;
                flowLayoutPanelHeaderBtn.Visible = true;
                flowLayoutPanelHeaderChk.Visible = false;
                flowLayoutPanelLargeFilesFilter.Visible = false;
            }
            // Runs on every click. Clicking the button while it is already checked toggles it off
            // and skips the branch above; this line checks it again, so the button cannot be left
            // off.
            btnUninstallPrograms.Checked = true;
        }

        /// <summary>
        /// Tray entry for the uninstaller. Clearing the tool buttons before PerformClick makes
        /// btnUninstallPrograms_Click see Checked as true and show the panel.
        /// </summary>
        private void tsmUninstall_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;
            Show();

            _buttonsTools.ForEach(b =>
            {
                b.Checked = false;
            });
            btnUninstallPrograms.PerformClick();

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        private void kryptonPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Passes the checkbox state straight to the Windows report control; nothing else reads the
        /// checkbox here.
        /// </summary>
        private void kcbUserTracking_CheckedChanged(object sender, EventArgs e)
        {
            ucReportWindows.EnableUserTracking = kcbUserTracking.Checked;
        }

        private void kcbPageFileCleaning_CheckedChanged(object sender, EventArgs e)
        {
            ucReportWindows.EnablePageFileCleaning = kcbPageFileCleaning.Checked;
        }

        /// <summary>
        /// Marks that a WM_QUERYENDSESSION message has arrived, which Windows sends when the
        /// session is ending.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WmQueryEndSession = 17;
            if (m.Msg == WmQueryEndSession)
            {
                _systemShutdown = true;
            }

            // The message is still passed to the base class, so the default handling of the
            // session-end query is kept.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Reacts only to the Filter property; any other property name is ignored. Each filter
        /// button's Checked becomes the result of comparing ucLargeFiles.Filter with that button's
        /// filter value.
        /// </summary>
        private void OnUcLargeFilesPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "Filter")
            {
                btnLargeFilesFilterAll.Checked =
                    ucLargeFiles.Filter == ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.All;
                btnLargeFilesFilterMusic.Checked =
                    ucLargeFiles.Filter == ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Music;
                btnLargeFilesFilterVideos.Checked =
                    ucLargeFiles.Filter == ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Videos;
                btnLargeFilesFilterImages.Checked =
                    ucLargeFiles.Filter == ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Images;
                btnLargeFilesFilterCompressed.Checked =
                    ucLargeFiles.Filter == ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Compressed;
            }
        }

        /// <summary>
        /// CheckedChanging handler shared by the five large-file filter buttons. If the clicked
        /// button is already checked, a click on the current filter's button is cancelled, and the
        /// uncheck that comes after Filter has moved on is left alone. Otherwise it
        /// cancels the button's own toggle and sets ucLargeFiles.Filter. The Filter change then
        /// comes back through OnUcLargeFilesPropertyChanged, which checks exactly one button. That
        /// way the buttons always mirror the control's Filter and never drift from it.
        /// </summary>
        private void btnLargeFilesFilter_CheckedChanging(object sender, CancelEventArgs e)
        {
            // This branch handles a button that is being unchecked. Cancel is true only when the
            // button belongs to the current filter, so the user cannot clear the active filter by
            // clicking it.
            if (((KryptonCheckButton)sender).Checked)
            {
                // The buttons in the order of the LargeFilesFilter values.
                e.Cancel = sender == new[] { btnLargeFilesFilterAll, btnLargeFilesFilterImages, btnLargeFilesFilterMusic, btnLargeFilesFilterVideos, btnLargeFilesFilterCompressed }[(int)ucLargeFiles.Filter];
                return;
            }
            // The != test lets the later check from OnUcLargeFilesPropertyChanged go through. By
            // then Filter already equals this button's value, so no branch matches and nothing is
            // cancelled.
            if (sender == btnLargeFilesFilterAll && ucLargeFiles.Filter != ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.All)
            {
                // Cancelling stops the button's own toggle. The button becomes checked only
                // through the Filter change below.
                e.Cancel = true;
                ucLargeFiles.Filter = ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.All;
            }
            else if (sender == btnLargeFilesFilterImages && ucLargeFiles.Filter != ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Images)
            {
                e.Cancel = true;
                ucLargeFiles.Filter = ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Images;
            }
            else if (sender == btnLargeFilesFilterMusic && ucLargeFiles.Filter != ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Music)
            {
                e.Cancel = true;
                ucLargeFiles.Filter = ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Music;
            }
            else if (sender == btnLargeFilesFilterCompressed && ucLargeFiles.Filter != ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Compressed)
            {
                e.Cancel = true;
                ucLargeFiles.Filter = ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Compressed;
            }
            else if (sender == btnLargeFilesFilterVideos && ucLargeFiles.Filter != ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Videos)
            {
                e.Cancel = true;
                ucLargeFiles.Filter = ValsaTo.Core.Models.LargeFiles.LargeFilesFilter.Videos;
            }
        }

        /// <summary>
        /// The usual disposal pattern: designer-created components are disposed only on an explicit
        /// Dispose, not from finalization, and the base form is disposed in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
