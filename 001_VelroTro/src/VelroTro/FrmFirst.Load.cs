/*
 * Builds the main cleaning window when it loads. It gives the report controls, shredder,
 * large-files view and uninstaller one shared background worker and the main progress bar, and
 * chooses the pro or trial layout. It also registers tool and action buttons and maps
 * cleaning-tree nodes by position, by tag and per browser. Settings are read while the tree's
 * check events are detached, then view-switch headers are wired and an initial analysis runs
 * unless the trial has expired. After the splash closes, an update dialog may show and a
 * five-minute timer may start a startup analyze or clean. The remaining methods keep the
 * expert-mode checkbox, issue counter and Windows-only checkboxes in step with the current tool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using VelroTro.Applications;
using VelroTro.Applications.Browsers;
using System.Security.Permissions;
using BrowsersExtensions;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core;
using ValsaTo.Core.Forms.UserControls;
using ValsaTo.Core.Forms.UserControls.DifferentView;
using ValsaTo.Core.ProblemsMessaging;
using ProgramUninstaller;
using Log = ValsaTo.Core.Helper.Log;

namespace VelroTro
{
    public partial class FrmFirst : KryptonForm
    {
        private void frmFirst_Load(object sender, EventArgs e)
        {
            // At design time the handler returns at once, so none of the runtime wiring below runs
            // on designer instances.
            if (DesignMode) return;
            // Everything below sits in one try block, so an exception at any step skips all the
            // steps after it, including closing the splash screen, and is only logged.
            try
            {
                using (var graphics = CreateGraphics())
                {
                    // Only the horizontal DPI is stored; the Graphics object exists just to read
                    // it and is disposed by the using block.
                    Helper.Dpi = graphics.DpiX;
                }

                ucSettings.Initialize();
                ucShredder.Initialize();
                ucReportAll.Initialize();
                ucReportApplications.Initialize();
                ucReportBrowsers.Initialize();
                ucReportWindows.Initialize();
                ucReportRegistryCleaner.Initialize();


                ucReportBrowsers.ChangeState(false);
                ucReportApplications.ChangeState(false);
                ucReportWindows.ChangeState(false);
                ucReportAll.ChangeState(false);

                formUpgrade = new FormUpgrade(this);

                // Modify, the BackgroundWorker wrapper and ucLargeFiles all share the same
                // bgWorker, and ShredderAlgorithm's static fields are pointed at this form's
                // progress bar, at the shredder grid's DgvAddProgress and at the form itself.
                Modify.BackgroundWorker = bgWorker;
                _backgroundWorker = new BackgroundWorker(bgWorker, progressBarMain);
                ucLargeFiles.BackgroundWorker = _backgroundWorker;
                ValsaTo.Core.ShredderAlgorithm.ProgressBar = progressBarMain;
                ValsaTo.Core.ShredderAlgorithm.delegateProgressBar = new ValsaTo.Core.DelegateProgressBar(ucShredder.DgvAddProgress);
                ValsaTo.Core.ShredderAlgorithm.FrmFirst = this;
                ucProgramUninstaller.ProgressBar = progressBarMain;


                // The licensed or trial layout is applied before any buttons are collected below.
                if (ValsaTo.Core.License.IsActivated)
                    MakeProVersion();
                else
                    MakeTrialVersion();

                // Navigation buttons for each tool; all of them are unchecked again near the end
                // of loading.
                _buttonsTools.Add(btnToolsBrowsers);
                _buttonsTools.Add(btnToolsApplications);
                _buttonsTools.Add(btnToolsWindows);
                _buttonsTools.Add(btnToolsFileShredder);
                _buttonsTools.Add(btnToolsLargeFiles);
                _buttonsTools.Add(btnToolsSettings);
                _buttonsTools.Add(btnToolsDefrag);
                _buttonsTools.Add(btnToolsRealTimeClean);
                _buttonsTools.Add(btnToolsRegistryCleaner);
                _buttonsTools.Add(btnToolsRegistryBackup);
                _buttonsTools.Add(btnToolsToolbars);
                _buttonsTools.Add(btnToolsPlugins);
                _buttonsTools.Add(btnUninstallPrograms);

                // Action buttons gathered from this form and from the report controls; the list
                // also holds the whole ucSettings control next to the buttons.
                _buttonsActions.Add(btnAnalyzeAll);
                _buttonsActions.Add(ucShredder.btnShredNow);
                _buttonsActions.Add(ucShredder.btnShredderClearList);
                _buttonsActions.Add(ucShredder.btnShredderDeleteItem);
                _buttonsActions.Add(ucReportBrowsers.btnCleanAllBrowsers);
                _buttonsActions.Add(ucReportWindows.btnCleanWindows);
                _buttonsActions.Add(ucReportApplications.btnCleanApplication);
                _buttonsActions.Add(ucReportRegistryCleaner.btnRegistryCleanerAnalyze);
                _buttonsActions.Add(ucReportRegistryCleaner.btnRegistryCleanerFix);
                _buttonsActions.Add(ucReportRegistryCleaner.btnCancelFix);
                _buttonsActions.Add(ucReportToolbars.btnRemove);
                _buttonsActions.Add(ucReportToolbars.btnAnalyze);
                _buttonsActions.Add(ucReportPlugins.btnRemove);
                _buttonsActions.Add(ucReportPlugins.btnAnalyze);
                _buttonsActions.Add(ucReportRegistryBackup.btnRestore);
                _buttonsActions.Add(ucReportRegistryBackup.btnRemove);
                _buttonsActions.Add(ucReportRegistryBackup.btnRemoveAll);
                _buttonsActions.Add(ucSettings);

                // A Windows Forms timer ticks on the UI thread every 10000 ms (10 s); it is only
                // created and subscribed here, not started.
                _timerScheduler = new System.Windows.Forms.Timer { Interval = 10000 };
                _timerScheduler.Tick += timer_Elapsed;

                _rtc = new RealTimeCleaner(this) { ProgressBar = progressBarRTC };

                // DoNotAlert stays true from here until after the initial analysis near the end of
                // loading.
                DoNotAlert = true;
                ucSettings.CheckSchedulerEnabled();

                // Root nodes are taken by position, so the designer order must stay Browsers,
                // Applications, Windows, RealTime Cleaner, Registry Cleaner; with fewer than five
                // roots the indexer throws and the outer catch ends the load.
                _nodeBrowsers = treeCleaningTools.Nodes[0];
                _nodeApplications = treeCleaningTools.Nodes[1];
                _nodeWindows = treeCleaningTools.Nodes[2];
                _nodeRealTimeCleaner = treeCleaningTools.Nodes[3];
                _nodeRegistryCleaner = treeCleaningTools.Nodes[4];

                // Dictionary.Add throws on a duplicate key, so these entries can be added only
                // once per dictionary instance.
                _nodesDictionary.Add(CleaningTools.Browsers, _nodeBrowsers);
                _nodesDictionary.Add(CleaningTools.Applications, _nodeApplications);
                _nodesDictionary.Add(CleaningTools.Windows, _nodeWindows);
                _nodesDictionary.Add(CleaningTools.RealTimeCleaner, _nodeRealTimeCleaner);
                _nodesDictionary.Add(CleaningTools.RegistryCleaner, _nodeRegistryCleaner);

                NodesTools = new[] { _nodeBrowsers, _nodeApplications, _nodeWindows, _nodeRealTimeCleaner, _nodeRegistryCleaner };
                // Indexes every node below the five roots by its Tag text, recursing through all
                // levels.
                FillTagDictionaryNodes(NodesTools);

                FilterInstalledSoftware();

                treeCleaningTools.Focus();
                treeCleaningTools.ExpandAll();


                // These handlers are subscribed after ExpandAll, so the expansion above is not
                // seen by this subscription.
                treeCleaningTools.BeforeCollapse += treeCleaningTools_BeforeCollapse;
                treeCleaningTools.BeforeExpand += treeCleaningTools_BeforeExpand;
                treeCleaningTools.MouseDown += treeCleaningTools_MouseDown;

                if (treeCleaningTools.Nodes.Count > 0)
                    treeCleaningTools.Nodes[0].EnsureVisible();
                
                // Each browser gets its option nodes looked up by name; unlike the alarm arrays
                // below, these arrays are stored as returned, without removing null entries.
                InternetExplorer.Nodes = new[]
                {
                    GetNode("chbIECookies"),
                    GetNode("chbIEFormInformation"),
                    GetNode("chbIEHistory"),
                    GetNode("chbIEIndexDatFiles"),
                    GetNode("chbIEJournal"),
                    GetNode("chbIEMenuExtensions"),
                    GetNode("chbIEPasswords"),
                    GetNode("chbIETempFiles"),
                    GetNode("chbIETypedURLs")
                };

                MozillaFirefox.Nodes = new[]
                {
                    GetNode("FFhistory"),
                    GetNode("FFcache"),
                    GetNode("FFcookies"),
                    GetNode("FFpasswords"),
                    GetNode("FFformInfo"),
                    GetNode("FFsessions"),
                    GetNode("FFsitePrefs"),
                    GetNode("FFdatabases")
                };

                GoogleChrome.Nodes = new[]
                {
                    GetNode("GCcache"),
                    GetNode("GCcookies"),
                    GetNode("GCformInfo"),
                    GetNode("GChistory"),
                    GetNode("GCpasswords"),
                    GetNode("GCsessions"),
                    GetNode("GCdatabases")
                };

                Brave.Nodes = new[]
                {
                    GetNode("BBcache"),
                    GetNode("BBcookies"),
                    GetNode("BBformInfo"),
                    GetNode("BBhistory"),
                    GetNode("BBpasswords"),
                    GetNode("BBsessions"),
                    GetNode("BBdatabases")
                };

                Opera.Nodes = new[]
                {
                    GetNode("OBcookies"),
                    GetNode("OBcache"),
                    GetNode("OBhistory"),
                    GetNode("OBpasswords"),
                    GetNode("OBsessions"),
                    GetNode("OBformInfo"),
                    GetNode("OBdatabases")
                };

                Safari.Nodes = new[]
                {
                    GetNode("SBcache"),
                    GetNode("SBcookies"),
                    GetNode("SBformInfo"),
                    GetNode("SBhistory"),
                    GetNode("SBpasswords"),
                    GetNode("SBsessions")
                };

                MicrosoftEdge.Nodes = new[]
                {
                    GetNode("MSpasswords"),
                    GetNode("MSformInfo"),
                    GetNode("MScache"),
                    GetNode("MScookies"),
                    GetNode("MShistory")
                };

                // Messenger and mail-client option nodes; any name for which GetNode returns null
                // is dropped at the next step.
                _alarmNodes = new[]
                {
                    GetNode("chbRTMAIM"),
                    GetNode("chbRTMGoogleTalk"),
                    GetNode("chbRTMICQ"),
                    GetNode("chbRTMLiveMessenger"),
                    GetNode("chbRTMMiranda"),
                    GetNode("chbRTMSkypeProfiles"),
                    GetNode("chbRTMmIRC"),
                    GetNode("chbRTMQIP"),
                    GetNode("chbSkypeProfiles"),
                    GetNode("chbICQ"),
                    GetNode("chbQIP"),
                    GetNode("chbMiranda"),
                    GetNode("chbMIRC"),
                    GetNode("chbAIM"),
                    GetNode("chbOOutlook")
                };

                _alarmNodes = _alarmNodes.Where(n => n != null).ToArray();

                // The password option of each browser, filtered for null in the same way as the
                // alarm nodes.
                _alarmNodesPassword = new[]
                {
                    GetNode("chbIEPasswords"),
                    GetNode("FFpasswords"),
                    GetNode("GCpasswords"),
                    GetNode("MSpasswords"),
                    GetNode("OBpasswords"),
                    GetNode("SBpasswords"),
                    GetNode("BBpasswords")
                };

                _alarmNodesPassword = _alarmNodesPassword.Where(n => n != null).ToArray();

                // Check events are detached while saved settings restore checked states, so
                // restoring does not run the check handlers; removing a handler that was never
                // attached does nothing.
                treeCleaningTools.BeforeCheck -= treeCleaningTools_BeforeCheck;
                treeCleaningTools.AfterCheck -= treeCleaningTools_AfterCheck;

                // The settings file is read before Settings.CreateUserSettings runs.
                ReadSettingsXMLFile();
                Settings.CreateUserSettings();

                // For an unlicensed, expired trial the RealTime Cleaner node is unchecked while
                // the check handlers are still detached; Nodes[key] yields null when no node has
                // that key, which would throw here.
                if (!ValsaTo.Core.License.IsActivated && Trial.IsTrial)
                    if (Trial.IsExpired)
                        treeCleaningTools.Nodes["RealTime Cleaner"].Checked = false;


                // Check handling is reattached only after all programmatic check changes of the
                // load are done.
                treeCleaningTools.BeforeCheck += treeCleaningTools_BeforeCheck;
                treeCleaningTools.AfterCheck += treeCleaningTools_AfterCheck;

                RegisterApplicationsForRTC();
                _buttonsTools.ForEach(b=>b.Checked=false);

                StartPosition = FormStartPosition.CenterScreen;

                WindowState = FormWindowState.Normal;
                LoadRTCCheck();

                ucReportRegistryBackup.Init();

                // All view headers and the export-mode checkbox start hidden; later view events
                // decide their visibility.
                dvhWindows.Visible = false;
                dvhBrowsers.Visible = false;
                dvhAnalyzeAll.Visible = false;
                dvhApplications.Visible = false;
                dvhiWindows.Visible = false;
                dvhiBrowsers.Visible = false;
                dvhiAnalyzeAll.Visible = false;
                dvhiApplications.Visible = false;
                kcbExportMode.Visible = false;


                // Multicast handlers run in subscription order, so the report control switches
                // view first and the lambda then shows the image header only in Images view when
                // that report has images, before UpdateExpertMode refreshes the checkbox.
                dvhApplications.ViewChanged += ucReportApplications.ViewChanged;
                dvhApplications.ViewChanged += (o, view) =>
                {
                    dvhiApplications.Visible = view.ViewType == DifferentViewType.Images && ucReportApplications.ImagesExists();
                    UpdateExpertMode();
                };

                dvhiApplications.ViewImagesChanged += ucReportApplications.ViewImageChanged;
                // The image header is hidden again when the image set is empty: Images view with
                // Images.Count 0 gives false.
                dvhiApplications.ViewImagesChanged += (o, images) => dvhiApplications.Visible = dvhApplications.GetActive() == DifferentViewType.Images && images.Images.Count > 0;

                kcbExportMode.CheckedChanged += KcbExportModeOnCheckedChanged;

                // Same wiring as the applications pair, for the analyze-all report.
                dvhAnalyzeAll.ViewChanged += ucReportAll.ViewChanged;
                dvhAnalyzeAll.ViewChanged += (o, view) =>
                {
                    dvhiAnalyzeAll.Visible = view.ViewType == DifferentViewType.Images && ucReportAll.ImagesExists();
                    UpdateExpertMode();
                };

                dvhiAnalyzeAll.ViewImagesChanged += ucReportAll.ViewImageChanged;
                dvhiAnalyzeAll.ViewImagesChanged += (o, images) => dvhiAnalyzeAll.Visible = dvhAnalyzeAll.GetActive() == DifferentViewType.Images && images.Images.Count > 0;

                dvhBrowsers.ViewChanged += ucReportBrowsers.ViewChanged;
                dvhBrowsers.ViewChanged += (o, view) =>
                {
                    dvhiBrowsers.Visible = view.ViewType == DifferentViewType.Images && ucReportBrowsers.ImagesExists();
                    UpdateExpertMode();
                };

                dvhiBrowsers.ViewImagesChanged += ucReportBrowsers.ViewImageChanged;
                dvhiBrowsers.ViewImagesChanged += (o, images) => dvhiBrowsers.Visible = dvhBrowsers.GetActive() == DifferentViewType.Images && images.Images.Count > 0;

                dvhWindows.ViewChanged += ucReportWindows.ViewChanged;
                dvhWindows.ViewChanged += (o, view) =>
                {
                    dvhiWindows.Visible = view.ViewType == DifferentViewType.Images && ucReportWindows.ImagesExists();
                    UpdateExpertMode();
                };

                dvhiWindows.ViewImagesChanged += ucReportWindows.ViewImageChanged;
                dvhiWindows.ViewImagesChanged += (o, images) => dvhiWindows.Visible = dvhWindows.GetActive() == DifferentViewType.Images && images.Images.Count > 0;

                // init
                dvhAnalyzeAll.Init();
                // Init runs only after every header handler is attached, so if it raises
                // ViewChanged the report controls and visibility lambdas receive it.
                dvhBrowsers.Init();
                dvhApplications.Init();
                dvhWindows.Init();

                ucSettings.SetShredderModeDefaultIfEmpty();

                // Runs the analyze-all action except for an expired trial: IsTrial true with
                // IsExpired true skips it, while any non-trial run or unexpired trial analyzes.
                // License activation is not part of this check.
                if (!Trial.IsTrial || !Trial.IsExpired)
                    btnAnalyzeAll_Click(null, null);

                // Both flags are cleared only after the initial analysis has been started.
                IsLoadEvent = false;
                DoNotAlert = false;
                AutoScaleMode = AutoScaleMode.Dpi;

                SplashScreen.Close();

                Activate();
                Refresh();
                BringToFront();

                // Setting TopMost on and straight off lifts the window above others once without
                // keeping it on top; DoEvents then handles pending messages before the update
                // check.
                TopMost = true;
                TopMost = false;
                Application.DoEvents();

                // create new object
                FormUpdate frmUpdates = new FormUpdate(this);

                // ShowDialog is modal, so the rest of the load waits until the update dialog
                // closes.
                if (frmUpdates.CheckVersions())
                {
                    frmUpdates.ShowDialog();
                }

                if (!Trial.IsTrial || !Trial.IsExpired)
                {
                    if (ucSettings.AnalyzeOnStartup || ucSettings.CleanOnStartup)
                    {
                        // A System.Timers.Timer of 5 * 60 * 1000 = 300000 ms (five minutes); its
                        // Elapsed runs on a thread-pool thread, which is why the handler marshals
                        // to the UI thread.
                        var scanTimer = new System.Timers.Timer(5 * 60 * 1000);
                        scanTimer.Elapsed += scanTimer_Elapsed;
                        scanTimer.Enabled = true;
                    }
                }
                else
                {
                    // For an expired trial the Applications tool is opened instead of scheduling a
                    // startup scan.
                    btnToolsApplications.Checked = true;
                    btnToolsApplications_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure during loading is logged and not rethrown, so the form stays open in
                // whatever state it reached.
                Log.Error("Form first load ex", ex);
            }
        }

        private void KcbExportModeOnCheckedChanged(object sender, EventArgs eventArgs)
        {
            // Passes the checkbox state to the report of the current tool; any other tool,
            // RegistryCleaner included, throws. UpdateExpertMode sets Checked only for these four
            // tools and just hides the box otherwise, so that path does not reach the throw.
            switch (_currentTool)
            {
                case CleaningTools.Browsers:
                    ucReportBrowsers.ExpertMode = kcbExportMode.Checked;
                    break;
                case CleaningTools.Applications:
                    ucReportApplications.ExpertMode = kcbExportMode.Checked;
                    break;
                case CleaningTools.Windows:
                    ucReportWindows.ExpertMode = kcbExportMode.Checked;
                    break;
                case CleaningTools.All:
                    ucReportAll.ExpertMode = kcbExportMode.Checked;
                    break;
                case CleaningTools.RealTimeCleaner:
                case CleaningTools.Shredder:
                case CleaningTools.LargeFiles:
                case CleaningTools.Settings:
                case CleaningTools.RegistryBackup:
                case CleaningTools.Plugins:
                case CleaningTools.ProgramUninstaller:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        internal void UpdateExpertMode()
        {
            // The checkbox shows only when the current report is in Report view and in the
            // AfterAnalyze state, and it mirrors that report's ExpertMode. The Windows report
            // places the check on the left, the others on the right.
            switch (_currentTool)
            {
                case CleaningTools.Browsers:
                    kcbExportMode.Visible = ucReportBrowsers.GetViewType() == DifferentViewType.Report && ucReportBrowsers.GetViewState() == DifferentViewState.AfterAnalyze;
                    kcbExportMode.Checked = ucReportBrowsers.ExpertMode;
                    kcbExportMode.CheckPosition = VisualOrientation.Right;
                    break;
                case CleaningTools.Applications:
                    kcbExportMode.Visible = ucReportApplications.GetViewType() == DifferentViewType.Report && ucReportApplications.GetViewState() == DifferentViewState.AfterAnalyze;
                    kcbExportMode.Checked = ucReportApplications.ExpertMode;
                    kcbExportMode.CheckPosition = VisualOrientation.Right;
                    break;
                case CleaningTools.Windows:
                    kcbExportMode.Visible = ucReportWindows.GetViewType() == DifferentViewType.Report && ucReportWindows.GetViewState() == DifferentViewState.AfterAnalyze;
                    kcbExportMode.Checked = ucReportWindows.ExpertMode;
                    kcbExportMode.CheckPosition = VisualOrientation.Left;
                    break;
                case CleaningTools.All:
                    kcbExportMode.Visible = ucReportAll.GetViewType() == DifferentViewType.Report && ucReportAll.GetViewState() == DifferentViewState.AfterAnalyze;
                    kcbExportMode.Checked = ucReportAll.ExpertMode;
                    kcbExportMode.CheckPosition = VisualOrientation.Right;
                    break;
                default:
                    kcbExportMode.Visible = false;
                    break;
            }
        }

        internal void UpdateFlowLayoutErrors()
        {
            // The issue counter exists only for the registry cleaner: 1 gives "1 Issue Found", 3
            // gives "3 Issues Found", and 0 gives "0 Issue Found" with the panel hidden.
            if (_currentTool == CleaningTools.RegistryCleaner)
            {
                int count = ucReportRegistryCleaner.CountItemsFound;
                labelErrors.Text = count + (count > 1 ? " Issues Found" : " Issue Found");
                flowLayoutErrors.Visible = count > 0;
            }
            else
            {
                flowLayoutErrors.Visible = false;
            }
        }

        public void UpdateUserTrackingPageFileCleaning()
        {
            // One chained assignment shows both checkboxes only for the Windows tool in Report
            // view and hides them in every other case.
            kcbUserTracking.Visible = kcbPageFileCleaning.Visible = _currentTool == CleaningTools.Windows && ucReportWindows.GetViewType() == DifferentViewType.Report;
        }

        public void DisableButtonsInControlsForNotTrialVersionUseOnly()
        {
            // Disables a fixed set of actions across the report controls, the uninstaller buttons
            // and the shredder; ucReportAll is disabled as a whole control rather than button by
            // button, and nothing here enables them again.
            ucReportWindows.btnClose.Enabled = false;
            ucReportWindows.btnSaveReport.Enabled = false;
            ucReportWindows.btnCancel.Enabled = false;
            btnPUUninstall.Enabled = false;
            btnPURemoveFromList.Enabled = false;
            btnPUManualUninstall.Enabled = false;
            ucReportToolbars.btnRemove.Enabled = false;
            ucShredder.btnShredNow.Enabled = false;
            ucShredder.btnShredderClearList.Enabled = false;
            ucShredder.btnShredderDeleteItem.Enabled = false;
            ucReportAll.Enabled = false;
            ucReportApplications.btnSaveReport.Enabled = false;
            ucReportApplications.btnClose.Enabled = false;
            ucReportApplications.btnCancel.Enabled = false;
            ucReportPlugins.btnRemove.Enabled = false;
            ucReportBrowsers.btnClose.Enabled = false;
            ucReportBrowsers.btnSaveReport.Enabled = false;
            ucReportBrowsers.btnCancel.Enabled = false;
            ucReportRegistryCleaner.btnRegistryCleanerFix.Enabled = false;
            ucReportRegistryCleaner.btnCancelFix.Enabled = false;
            ucReportRegistryCleaner.btnCancel.Enabled = false;
            ucReportRegistryBackup.btnRestore.Enabled = false;
            ucReportRegistryBackup.btnRemove.Enabled = false;
            ucReportRegistryBackup.btnRemoveAll.Enabled = false;
        }


        /// <summary>
        /// Stopping the sender first makes this timer fire only once; the completion handler is
        /// subscribed before the work starts so the result of this run is reported.
        /// </summary>
        private void scanTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ((System.Timers.Timer)sender).Stop();
            bgWorker.RunWorkerCompleted += ShowProblemsCount;
            if (ucSettings.CleanOnStartup)
            {
                // Only a startup clean marks the call as cleaning and shows the notification; a
                // startup analysis goes straight to the shared action.
                Modify.IsCleaningCall = true;
                NotifyMessage(@"All selected browsers, applications and windows features are cleaned on startup.");
            }
            // Invoke runs CleanAllClick on the UI thread and blocks this timer thread until it
            // returns.
            Invoke(new Action(CleanAllClick));
        }

        /// <summary>
        /// One-shot completion handler for the startup scan or clean. Only the first current
        /// problem is shown, and nothing is shown when it is NoProblems.
        /// </summary>
        private void ShowProblemsCount(object obj, RunWorkerCompletedEventArgs args)
        {
            // Unsubscribing first keeps later runs of the shared bgWorker from showing a tray
            // message again.
            bgWorker.RunWorkerCompleted -= ShowProblemsCount;
            // With no current problems FirstOrDefault yields the enum's default value, which is
            // shown unless it equals NoProblems.
            var problem = ProblemsMessagingRepository.Default.GetCurrentProblems().FirstOrDefault();
            if (problem != TrayMessageTypeEnum.NoProblems)
            {
                TrayMessageManager.ShowMessage(new TrayMessage(problem, ""));
            }
        }

        /// <summary>
        /// Walks the tree depth-first; nodes without a Tag are not added but their children are
        /// still visited, and a repeated Tag string makes Add throw.
        /// </summary>
        private void FillTagDictionaryNodes(System.Collections.IList treeNodeCollection)
        {
            foreach (TreeNode node in treeNodeCollection)
            {
                if (node.Tag != null)
                    _nodes.Add(node.Tag.ToString(), node);

                if (node.Nodes.Count > 0)
                    FillTagDictionaryNodes(node.Nodes);
            }
        }
    }
}
