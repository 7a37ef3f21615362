/*
 * Hides cleaning-tree entries for software that is not found on this machine and adds version
 * tooltips to the ones that are, and it also runs the main form's tray menu, scheduler, exit flow
 * and background-worker setup. FilterInstalledSoftware reads the installed-software list once and
 * hands it to CheckApplication and TryFindApplicationInInstalled, which write tooltips through
 * GetToolTip. Nodes to hide are collected first and then removed in one batch. The tray exit,
 * ExitApplication and FormClosing all go through IsCancelExit, which may show licensing or
 * confirmation prompts and uses _inIsCancelExit to guard against re-entry. bgWorkerPrepare sets
 * the shared Modify state before a run, and WorkerCleanAllTools runs the cleaning steps in a fixed
 * order, checking for cancellation between steps.
 */
namespace VelroTro
{
    using BrowsersExtensions.Com;
    using ComponentFactory.Krypton.Toolkit;
    using ValsaTo.Core;
    using ValsaTo.Core.Enums;
    using ValsaTo.Core.Forms;
    using ValsaTo.Core.Forms.UserControls;
    using ValsaTo.Core.ProblemsMessaging;
    using ValsaTo.Core.Properties;
    using Microsoft.Win32;
    using VelroTro.Applications.Browsers;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using FCBrowsers = VelroTro.Applications.Browsers;
    using Settings = ValsaTo.Core.Settings;

    public partial class FrmFirst : KryptonForm
    {
        /// <summary>
        /// Scans top-level groups 0, 1 and 3 of the tree and leaves group 2 alone. Nodes to hide go
        /// into nodesToRemove instead of being removed on the spot, because removing from a
        /// TreeNodeCollection during its own foreach would break the enumeration.
        /// </summary>
        private void FilterInstalledSoftware()
        {
            // Read once and reused by every CheckApplication and TryFindApplicationInInstalled
            // call below, so the installed-software list is fetched only once per filter pass.
            var installedApplications = ModifyRegistry.GetListOfInstalledSoftware();
            System.Collections.Generic.List<TreeNode> nodesToRemove = new System.Collections.Generic.List<TreeNode>();
            // Group 0 has browser entries that are recognised by node Name and use their own
            // install checks. Any other entry falls through to the generic name match against the
            // installed list.
            foreach (TreeNode item in treeCleaningTools.Nodes[0].Nodes)
            {
                if (item == null)
                {
                    continue;
                }
                // Each browser block follows the same pattern. If the browser is missing, the node
                // is queued for removal; otherwise its version goes in front of the tooltip. The
                // continue then skips the generic CheckApplication fallback, which would match by
                // display name instead.
                if (item.Name == "Internet Explorer")
                {
                    if (!InternetExplorer.IsInstalled)
                    {
                        nodesToRemove.Add(item);
                    }
                    else
                    {
                        item.ToolTipText = GetToolTip(InternetExplorer.Version, item.ToolTipText);
                    }

                    continue;
                }

                if (item.Name == "Mozilla Firefox")
                {
                    if (!MozillaFirefox.IsInstalled)
                    {
                        nodesToRemove.Add(item);
                    }
                    else
                    {
                        item.ToolTipText = GetToolTip(MozillaFirefox.Version, item.ToolTipText);
                    }

                    continue;
                }
                if (item.Name == "Microsoft Edge")
                {
                    if (!MicrosoftEdge.IsInstalled)
                    {
                        nodesToRemove.Add(item);
                    }
                    else
                    {
                        item.ToolTipText = GetToolTip(MicrosoftEdge.Version, item.ToolTipText);
                    }

                    continue;
                }

                if (item.Name == "Google Chrome")
                {
                    if (!FCBrowsers.GoogleChrome.IsInstalled)
                    {
                        nodesToRemove.Add(item);
                    }
                    else
                    {
                        item.ToolTipText = GetToolTip(FCBrowsers.GoogleChrome.Version, item.ToolTipText);
                    }

                    continue;
                }

                if (item.Name == "Brave")
                {
                    if (!VelroTro.Applications.Browsers.Brave.IsInstalled)
                    {
                        nodesToRemove.Add(item);
                    }
                    else
                    {
                        item.ToolTipText = GetToolTip(VelroTro.Applications.Browsers.Brave.Version, item.ToolTipText);
                    }

                    continue;
                }

                if (item.Name == "Opera")
                {
                    if (!FCBrowsers.Opera.IsInstalled)
                    {
                        nodesToRemove.Add(item);
                    }
                    else
                    {
                        item.ToolTipText = GetToolTip(FCBrowsers.Opera.Version, item.ToolTipText);
                    }

                    continue;
                }

                // Fallback for entries without a dedicated check: the node's Name is matched
                // loosely against installed display names.
                if (!CheckApplication(item, installedApplications))
                {
                    nodesToRemove.Add(item);
                }
            }

            // The suite node is captured here because the group-1 loop skips it by tag. It is
            // handled on its own after that loop, based on whether the suite appears in the
            // installed list.
            TreeNode msOfficeNode = null;
            if (_nodes.ContainsKey("chbMSOffice"))
            {
                msOfficeNode = _nodes["chbMSOffice"];
            }

            // The cast of Tag to string requires every tag in this group and its children to be a
            // string or null.
            foreach (TreeNode item in treeCleaningTools.Nodes[1].Nodes)
            {
                if ("chbMSOffice" == (string)item.Tag)
                {
                    continue;
                }
                // The two counters decide whether the whole sub-group disappears. For example, a
                // group with 3 children that are all flagged gives 3 == 3, so the parent is queued
                // too. A group with no children gives 0 == 0 and is removed as well.
                var countNodes = item.Nodes.Count;
                var countRemovedNodes = 0;
                foreach (TreeNode node in item.Nodes)
                {
                    var remove = false;
                    // Children are checked by tag, each in its own way: a registry software-node
                    // lookup, an OS-version rule, a specific registry key, an existence flag, or
                    // the generic name match.
                    switch ((string)node.Tag)
                    {
                        case "chbAVG2013":
                        case "chbWinrar":
                        case "chbPKZip":
                            remove = !ModifyRegistry.CheckApplicationInSoftwareNode(node.Name);
                            break;

                        case "chbWindowsDefender":
                        case "chbWindowsGameExplorer":
                            // These two entries are hidden only on the old OS versions that
                            // Helper.IsXpOr2003 reports. They are never checked against the
                            // installed list.
                            remove = Helper.IsXpOr2003;
                            break;

                        case "chbGoogleEarth":
                            // This entry is kept only when the current-user registry key exists.
                            // When it does, the version is read separately, and the tooltip
                            // changes only if that version is non-empty.
                            remove = !ModifyRegistry.CheckNode(Registry.CurrentUser,
                                @"Software\Google\Google Earth Plus");

                            if (!remove)
                            {
                                string googleEarthVersion = Applications.GoogleEarth.GetVersion();

                                if (!string.IsNullOrEmpty(googleEarthVersion))
                                {
                                    node.ToolTipText = GetToolTip(googleEarthVersion, node.ToolTipText);
                                }
                            }
                            break;

                        case "chbSteam":
                            remove = !Applications.Steam.IsExist;
                            break;

                        default:
                            // One node name is exempt from the generic match, so that entry is
                            // never removed here.
                            if ("Windows Media Player" != node.Name && !CheckApplication(node, installedApplications))
                            {
                                remove = true;
                            }
                            break;
                    }

                    if (remove)
                    {
                        nodesToRemove.Add(node);
                        countRemovedNodes++;
                    }
                }

                if (countNodes == countRemovedNodes)
                {
                    nodesToRemove.Add(item);
                }
            }

            // The suite name is matched as a substring in either direction, so any installed
            // display name that contains it counts. Each component is then checked by its
            // registered class or file-extension name. The _nodes indexer requires every key used
            // below to exist whenever msOfficeNode is non-null.
            if (TryFindApplicationInInstalled(installedApplications, "Microsoft Office") != null)
            {
                if (msOfficeNode != null)
                {
                    if (!ModifyRegistry.CheckIfApplicationInstalled("Outlook.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOOutlook"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("Excel.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOExcel"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("PowerPoint.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOPowerPoint"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("Word.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOWord"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("Access.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOAccess"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("Publisher.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOPublisher"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("Onenote.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOOnenote"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("InfoPath.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOInfoPath"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled(".mdi"))
                    {
                        nodesToRemove.Add(_nodes["chbODocumentImaging"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled("FrontPage.Application"))
                    {
                        nodesToRemove.Add(_nodes["chbOFrontPage"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled(@"Applications\ois.exe"))
                    {
                        nodesToRemove.Add(_nodes["chbOPictureManager"]);
                    }

                    if (!ModifyRegistry.CheckIfApplicationInstalled(".mpp"))
                    {
                        nodesToRemove.Add(_nodes["chbOProject"]);
                    }
                }
            }
            else
            {
                // Removed at once rather than batched. This is safe because it runs outside any
                // enumeration of the tree.
                if (msOfficeNode != null)
                {
                    msOfficeNode.Remove();
                }
            }

            // In group 3 the first browser is only annotated and is never removed, and the second
            // is removed only when not installed. All other entries use the generic name match.
            foreach (TreeNode item in treeCleaningTools.Nodes[3].Nodes)
            {
                if ("Internet Explorer" == item.Name)
                {
                    item.ToolTipText = GetToolTip(InternetExplorer.Version, item.ToolTipText);
                    continue;
                }

                if (item.Name == "Microsoft Edge")
                {
                    if (!MicrosoftEdge.IsInstalled)
                    {
                        nodesToRemove.Add(item);
                    }

                    continue;
                }

                if (!CheckApplication(item, installedApplications))
                {
                    nodesToRemove.Add(item);
                }
            }

            // BeginUpdate/EndUpdate stop the tree from repainting after each removal. A node that
            // is already gone, for example a child whose parent was removed earlier in the list,
            // is simply detached again.
            treeCleaningTools.BeginUpdate();
            foreach (TreeNode node in nodesToRemove)
            {
                node.Remove();
            }

            treeCleaningTools.EndUpdate();

            var controlList = new System.Collections.Generic.Dictionary<Control, KryptonPanel>();

            foreach (var item in controlList)
            {
                item.Value.Controls.Remove(item.Key);
            }

            foreach (var item in controlList)
            {
                item.Value.Controls.Add(item.Key);
            }
        }

        /// <summary>
        /// Returns false for a null node. An empty applicationName is replaced by node.Name before
        /// matching. When a match is found, the tooltip uses the entry's Version. If Version is
        /// empty, it uses the display name, but only for the node tagged chbUltraISO; otherwise the
        /// tooltip stays as it is. The return value only reports whether a match was found.
        /// </summary>
        private bool CheckApplication(TreeNode node, InstalledApplication[] installedApplications, string applicationName = "")
        {
            bool applicationExists = false;
            if (node == null)
            {
                return false;
            }

            if ("".Equals(applicationName))
            {
                applicationName = node.Name;
            }

            InstalledApplication found = TryFindApplicationInInstalled(installedApplications, applicationName);

            if (found != null)
            {
                applicationExists = true;
                string version = "";
                bool setToolTip = false;
                if (!string.IsNullOrEmpty(found.Version))
                {
                    version = found.Version;
                    setToolTip = true;
                }
                else if (node.Tag != null && "chbUltraISO" == node.Tag.ToString())
                {
                    version = found.DisplayName;
                    setToolTip = true;
                }

                if (setToolTip)
                {
                    node.ToolTipText = GetToolTip(version, node.ToolTipText);
                }
            }
            return applicationExists;
        }

        /// <summary>
        /// Puts the version in front of any existing text. For example, ("1.2", "Cleans cache")
        /// gives "Current version: 1.2; \r\nCleans cache", and ("1.2", "") gives "Current version:
        /// 1.2". Calling it again on the same node stacks another prefix.
        /// </summary>
        private string GetToolTip(string currentVersion, string previousTooltip)
        {
            string toolTip = "Current version: " + currentVersion;
            if (!string.IsNullOrEmpty(previousTooltip))
            {
                toolTip = toolTip + "; \r\n" + previousTooltip;
            }
            return toolTip;
        }

        private InstalledApplication TryFindApplicationInInstalled(InstalledApplication[] installedApplications, string applicationName)
        {
            // Returns the first entry that equals the name ignoring case, or where either
            // lower-cased string contains the other. So "Foo" matches a display name of "Foo Bar
            // 2.0". An empty name matches the first entry, since every string contains "". Returns
            // null when nothing matches, and every DisplayName must be non-null.
            return installedApplications.FirstOrDefault(installed => installed.DisplayName.Equals(applicationName, StringComparison.InvariantCultureIgnoreCase) ||
                installed.DisplayName.ToLower().Contains(applicationName.ToLower()) ||
                applicationName.ToLower().Contains(installed.DisplayName.ToLower()));
        }

        #region Методы

        public void TimerStart()
        {
            // Paired with TimerStop; timer_Elapsed uses both so the scheduler pauses while a
            // scheduled clean runs.
            _timerScheduler.Start();
        }

        public void TimerStop()
        {
            _timerScheduler.Stop();
        }

        /// <summary>
        /// Событие истечения интервала времени
        /// </summary>
        private void timer_Elapsed(object sender, EventArgs e)
        {
            // Captured once so the schedule check uses a single instant.
            System.DateTime timeNow = System.DateTime.Now;
            try
            {
                if (ucSettings.ShredderSettings.IsShredTime(timeNow))
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // The timer is stopped so ticks cannot overlap the clean. IsCleaningCall makes
                    // bgWorkerPrepare choose Clean instead of Analyze. Invoke is synchronous, so
                    // the timer restarts only after CleanAllClick has returned on the UI thread.
                    TimerStop();
                    Modify.IsCleaningCall = true;
                    Invoke(new System.Action(CleanAllClick));
                    TimerStart();

                    Cursor.Current = Cursors.Default;

                    NotifyMessage("All selected applications cleaned by scheduler.");
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failing tick does not reach the
                // timer's caller.
                Helper.Log.Error("Scheduler timer tick exception", ex);
            }
        }

        /// <summary>
        /// Notify popup message.
        /// </summary>
        public void NotifyMessage(string strMessage)
        {
            // The real-time cleaner and the startup timer call this from timer threads; under Mono a
            // balloon made off the UI thread stalls the window's messages, so it is shown on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new Action<string>(NotifyMessage), strMessage);
                return;
            }

            // The balloon is titled with the product name and asked to stay for 2000 ms.
            notifyIconMain.BalloonTipIcon = ToolTipIcon.Info;

            notifyIconMain.BalloonTipText = strMessage;
            notifyIconMain.BalloonTipTitle = Application.ProductName;

            notifyIconMain.ShowBalloonTip(2000);
        }

        /// <summary>
        /// Восстановить состочния только TreeView
        /// </summary>
        public void SetDefaultCheckboxValues()
        {
            // Rebuilds the tree from NodesTools and then resets the default check states. The node
            // tagged chkRTMCleaner is skipped and keeps its current checks.
            treeCleaningTools.Nodes.Clear();
            treeCleaningTools.Nodes.AddRange(NodesTools);

            foreach (TreeNode node in treeCleaningTools.Nodes)
            {
                if (node.Tag == "chkRTMCleaner")
                {
                    continue;
                }
                Helper.SetCheckBoxesCheckedDefault(node);
            }

            ucSettings.SetDefaultCheckBoxValues();
        }

        /// <summary>
        /// Get count of selected checkboxes of a parentNode, take into account only visible chilren nodes.
        /// </summary>
        private int GetCountOfCheckedCheckboxes(TreeNode parentNode)
        {
            // Counts only checked leaves, going down into any node that has children. A parent's
            // own Checked value is ignored. For example, leaf A (checked) plus a sub-node with two
            // leaves, one checked, gives 2.
            int count = 0;

            foreach (TreeNode insideNode in parentNode.Nodes)
            {
                if (insideNode.Nodes.Count > 0)
                {
                    count += GetCountOfCheckedCheckboxes(insideNode);
                }
                else if (insideNode.Checked)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Get count of selected checkboxes of a parentNode, take into account only visible chilren nodes.
        /// </summary>
        /// <param name="tool">Программа</param>
        /// <returns>Колличество выбранных чекбоксов</returns>
        private int GetCountOfCheckedCheckboxes(CleaningTools tool)
        {
            // Returns 0 for a tool that has no registered root node.
            if (_nodesDictionary.ContainsKey(tool))
            {
                return GetCountOfCheckedCheckboxes(_nodesDictionary[tool]);
            }
            return 0;
        }

        private int GetCountOfCheckedCheckboxes(params TreeNode[] nodes)
        {
            // Unlike the TreeNode overload, this does not recurse. It counts the given nodes that
            // are checked and skips nulls.
            int count = 0;

            foreach (TreeNode node in nodes)
            {
                if (node != null)
                {
                    if (node.Checked)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        public void ReadSettingsXMLFile()
        {
            // Tree settings are read first, then control settings. Success applies the startup
            // option. A missing file resets to defaults and writes a new settings file. Any other
            // error resets to defaults but does not save.
            Settings.ReadSettingsTreeXMLFile(treeCleaningTools);

            ReadSettingsXMLFileResult result = Settings.ReadSettingsXMLFile(Controls);

            if (result == ReadSettingsXMLFileResult.Success)
            {
                Settings.SetStartupOptions(ucSettings.StartOnStartup);
            }
            else if (result == ReadSettingsXMLFileResult.FileNotFoundError)
            {
                ActionsOnReadSettingsException();
                Settings.SaveSettings(kryptonPanelContent, NodesTools);
            }
            else if (result == ReadSettingsXMLFileResult.OtherError)
            {
                ActionsOnReadSettingsException();
            }
        }

        private void ActionsOnReadSettingsException()
        {
            // Defaults are reset first, so the startup option is applied from the reset value of
            // StartOnStartup.
            SetDefaultCheckboxValues();
            Settings.SetStartupOptions(ucSettings.StartOnStartup);
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OpenMainWindow();
        }

        public void OpenMainWindow()
        {
            // Make it so mainForm can be shown from now on
            GlobalFormController.CanShowMainForm = true;

            Show();
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same steps as OpenMainWindow.
            GlobalFormController.CanShowMainForm = true;

            Show();
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // While the worker is busy, only a Yes on the stop-scan prompt exits. When idle,
            // IsCancelExit decides: a cancel reopens the window instead of exiting. Setting
            // _disableWaitForm makes the later IsCancelExit calls in the exit path skip their
            // prompts.
            if (bgWorker.IsBusy)
            {
                if (FormInfo.ShowAreYouSureToStopScan() == DialogResult.Yes)
                {
                    _disableWaitForm = true;
                    ExitApplication();
                }
            }
            else if (IsCancelExit())
            {
                GlobalFormController.CanShowMainForm = true;
                Show();
                WindowState = FormWindowState.Normal;
                BringToFront();
            }
            else
            {
                _disableWaitForm = true;
                ExitApplication();
            }
        }

        public void ExitApplication()
        {
            // Application.Exit with CancelEventArgs lets open forms veto the exit; this form's
            // FormClosing handler calls IsCancelExit again for ApplicationExitCall. Only after no
            // veto is the shutdown work below done.
            if (IsCancelExit())
            {
                return;
            }

            var e = new CancelEventArgs();
            Application.Exit(e);

            if (e.Cancel)
            {
                return;
            }

            // Shutdown order: cancel the worker, stop the scheduler, signal the shredder, mark
            // Modify as closing, then release the shared COM instance.
            bgWorker.CancelAsync();

            _timerScheduler.Stop();
            Shredder.CancelShred = true;

            Modify.Closing = true;
            ValsaToCom.Instance.Release();
            // Hide tray icon, otherwise it will remain shown until user mouses over it
            notifyIconMain.Dispose();
            Dispose();
        }

        private bool IsCancelExit()
        {
            // Guards against re-entry. A nested call made while prompts are open, such as one from
            // FormClosing during Application.Exit, returns true, which means cancel. The flag is
            // cleared in finally.
            if (_inIsCancelExit)
            {
                return true;
            }

            _inIsCancelExit = true;

            try
            {
                // Unactivated with prompts enabled: trial users see one dialog and non-trial users
                // with non-empty stats see another. Ignore cancels the exit; Retry opens the
                // registration form and also cancels. Any other result lets the exit go ahead.
                if (!ValsaTo.Core.License.IsActivated && !_disableWaitForm)
                {
                    if (Trial.IsTrial)
                    {
                        var waitTrial = FormInfo.ShowWaitTrial();

                        if (waitTrial == DialogResult.Ignore)
                        {
                            return true;
                        }

                        if (waitTrial == DialogResult.Retry)
                        {
                            var registration = new FormRegistration(this);
                            Helper.OpenUrl("http://vendor.example/upgrade.php");
                            registration.ShowDialogWithSmartTopMost();
                            return true;
                        }
                    }
                    else if (!Trial.IsTrial && !Stats.IsEmpty)
                    {
                        DialogResult result = FormInfo.ShowWaitNotTrial();

                        if (result == DialogResult.Ignore)
                        {
                            return true;
                        }

                        if (result == DialogResult.Retry)
                        {
                            var registration = new FormRegistration(this);
                            Helper.OpenUrl("http://vendor.example/upgrade.php");
                            registration.ShowDialogWithSmartTopMost();
                            return true;
                        }
                    }
                }

                // Activated users get an exit confirmation, and only Cancel stops the exit.
                if (ValsaTo.Core.License.IsActivated && !_disableWaitForm)
                {
                    if (FormInfo.ShowAreYouSureToExit().Equals(DialogResult.Cancel))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception while prompting is logged, and the method returns false, so the
                // exit goes ahead.
                Helper.Log.Error(ex);
            }
            finally
            {
                _inIsCancelExit = false;
            }

            return false;
        }

        private void enableRealTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The on/off state is kept only in the menu text, so the comparison depends on the
            // exact string written below.
            if (enableRealTimeToolStripMenuItem.Text == "Enable Real Time")
            {
                RTMChangeState(true);
                enableRealTimeToolStripMenuItem.Text = "Disable Real Time";
                enableRealTimeToolStripMenuItem.ToolTipText = "Real Time Protect is Enabled";
            }
            else
            {
                RTMChangeState(false);
                enableRealTimeToolStripMenuItem.Text = "Enable Real Time";
                enableRealTimeToolStripMenuItem.ToolTipText = "Real Time Protect is Disabled";
            }
        }

        private void frmFirst_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Skipped in the designer so no close-time work runs there.
            if (DesignMode)
            {
                return;
            }

            // When _systemShutdown is set, both the hide-to-tray and the exit prompt are skipped.
            // The flag is then cleared for the next close.
            if (!this._systemShutdown)
            {
                switch (e.CloseReason)
                {
                    case CloseReason.UserClosing:
                        // With minimize-to-tray on, a user close hides the form and cancels the
                        // close, so none of the shutdown steps below run.
                        if (ucSettings.MinimizeToSystemTray)
                        {
                            e.Cancel = true;
                            Hide();
                            return;
                        }
                        break;

                    case CloseReason.ApplicationExitCall:
                        if (IsCancelExit())
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                }
            }

            this._systemShutdown = false;

            // Reached only when the close is not cancelled: mark closing, release the COM instance
            // and save tree settings.
            Modify.Closing = true;
            ValsaToCom.Instance.Release();
            Settings.SaveTreeSettings(NodesTools);
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            // The about box is created lazily on the first click, and the branding is chosen by
            // the activation state at that moment. On later clicks the existing box is reused
            // unless MakeProVersion or MakeTrialVersion has been called again.
            if (formAbout == null)
            {
                if (ValsaTo.Core.License.IsActivated)
                {
                    MakeProVersion();
                }
                else
                {
                    MakeTrialVersion();
                }
            }

            formAbout.ShowDialog(this);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Helper.OpenUrl("http://vendor.example/faq.html");
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            var registration = new FormRegistration(this);
            Helper.OpenUrl("http://vendor.example/upgrade.php");
            registration.ShowDialogWithSmartTopMost();
        }

        /// <summary>
        /// Creates a new about box and applies the activated logo and name, then hides the register
        /// button.
        /// </summary>
        public void MakeProVersion()
        {
            formAbout = new FrmAboutBox(this);
            HeaderPicture.Image = Resources.ValsaToPro_logo;
            ApplyApplicationName("ValsaTo Pro");
            btnRegister.Hide();
        }

        /// <summary>
        /// Same as MakeProVersion but with trial branding. It passes null as the name and shows the
        /// register button.
        /// </summary>
        public void MakeTrialVersion()
        {
            formAbout = new FrmAboutBox(this);
            HeaderPicture.Image = Resources.Main_logo_Trial_version;
            ApplyApplicationName(null);
            btnRegister.Show();
        }

        /// <summary>
        /// Установка состояния кнопок
        /// </summary>
        private void CheckBoxes(Control panel, bool check)
        {
            // Goes down only into KryptonPanel children; checkboxes inside other container types
            // are not reached. Disabled checkboxes keep their state.
            foreach (Control control in panel.Controls)
            {
                if (control is CheckBox && control.Enabled)
                {
                    ((CheckBox)control).Checked = check;
                }
                else if (control is KryptonPanel)
                {
                    this.CheckBoxes(control, check);
                }
            }
        }

        /// <summary>
        /// Uses the same traversal as CheckBoxes. A panel with no enabled checkboxes returns true,
        /// and the first mismatch stops the search.
        /// </summary>
        private bool AreAllBoxesInState(Control panel, bool check)
        {
            foreach (Control control in panel.Controls)
            {
                if (control is CheckBox && control.Enabled)
                {
                    if (((CheckBox)control).Checked != check)
                    {
                        return false;
                    }
                }
                else if (control is KryptonPanel)
                {
                    if (!this.AreAllBoxesInState(control, check))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        private void realTimeCleanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;

            Show();

            // All tool buttons are cleared, and then this one is checked directly instead of
            // through PerformClick, so no click handler runs.
            _buttonsTools.ForEach(b => b.Checked = false);
            btnToolsRealTimeClean.Checked = true;
            btnToolsRealTimeClean.Focus();
            WindowState = FormWindowState.Normal;
        }

        private void fileShredderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;

            Show();

            _buttonsTools.ForEach(b => b.Checked = false);
            // PerformClick runs the button's own click handler to switch the view.
            btnToolsFileShredder.PerformClick();
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        private void registryBackupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the window and switches to the registry-backup view through the button's click
            // handler.
            Show();

            _buttonsTools.ForEach(b => b.Checked = false);
            btnToolsRegistryBackup.PerformClick();
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalFormController.CanShowMainForm = true;

            Show();

            _buttonsTools.ForEach(b => b.Checked = false);
            // Switches to the settings view through the button's own click handler.
            btnToolsSettings.PerformClick();
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // ProgressPercentage is treated as an amount to add, not an absolute value. An
                // increment that would go past Maximum is dropped whole. For example, Value 95,
                // Maximum 100 and +10 leave 95.
                if (progressBarMain.Value + e.ProgressPercentage <= progressBarMain.Maximum)
                {
                    progressBarMain.Value += e.ProgressPercentage;
                }
            }
            catch (System.Exception ex)
            {
                Helper.Log.Error("Progress bar unknown exception", ex);
            }
        }

        private void RemoveAllWorkerHandlers()
        {
            // Detaches every possible DoWork handler so the next run attaches exactly one.
            // Removing a handler that is not attached does nothing.
            bgWorker.DoWork -= WorkerCleanAllTools;
            RemoveWorkerCleanWindowsHandler();
            RemoveCleanApplicationsHandler();
            RemoveBrowsersCleaningHandler();
            RemoveWorkerAnalyzeRegistryHandler();
            bgWorker.DoWork -= WorkerDeleteBrowsersExtensions;
            bgWorker.DoWork -= WorkerGetBrowsersExtensions;
        }

        private void WorkerCleanAllTools(object obj, DoWorkEventArgs args)
        {
            // Steps run in this fixed order. Cancellation is checked only between steps, so a step
            // that has started runs to the end.
            if (!bgWorker.CancellationPending)
            {
                CleanApplications();
            }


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
                CleanInternetExplorer();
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


            if (!bgWorker.CancellationPending)
            {
                CleanWindowsEvents();
            }


            if (!bgWorker.CancellationPending)
            {
                CleanRegistryCleaner();
            }
        }

        private void bgWorkerPrepare(CleaningTools tool)
        {
            // Starts stats and disables the report view of the selected tool. In analyze mode,
            // Toolbars and Plugins reports are not cleared.
            Stats.Start();

            if (tool == CleaningTools.Browsers)
            {
                ucReportBrowsers.ChangeState(false);
            }
            else if (tool == CleaningTools.Applications)
            {
                ucReportApplications.ChangeState(false);
            }
            else if (tool == CleaningTools.Windows)
            {
                ucReportWindows.ChangeState(false);
            }
            else if (tool == CleaningTools.All)
            {
                ucReportAll.ChangeState(false);
            }
            else if (tool == CleaningTools.Toolbars)
            {
                ucReportToolbars.ChangeState(false);
            }
            else if (tool == CleaningTools.Plugins)
            {
                ucReportPlugins.ChangeState(false);
            }

            // IsCleaningCall, set by the scheduler and elsewhere, chooses Clean. Otherwise this is
            // an analyze run, and the previous report is cleared first.
            if ((Modify.IsCleaningCall))
            {
                Modify.CleanState = CleaningState.Clean;
            }
            else
            {
                Modify.CleanState = CleaningState.Analyze;

                if (tool == CleaningTools.Browsers)
                {
                    ucReportBrowsers.Clear();
                }
                else if (tool == CleaningTools.Applications)
                {
                    ucReportApplications.Clear();
                }
                else if (tool == CleaningTools.Windows)
                {
                    ucReportWindows.Clear();
                }
                else if (tool == CleaningTools.All)
                {
                    ucReportAll.Clear();
                }
            }

            SetActionEnabled(false);

            Cursor.Current = Cursors.WaitCursor;

            // The progress bar is reset to 0 because bgWorker_ProgressChanged adds to the current
            // value instead of setting it.
            progressBarMain.Visible = true;
            progressBarMain.Value = 0;

            // Shared flags that the cleaning code reads to know a worker run is active and which
            // tool it is for.
            Modify.IsBgWorker = true;
            Modify.Tool = tool;
        }

    }
}
