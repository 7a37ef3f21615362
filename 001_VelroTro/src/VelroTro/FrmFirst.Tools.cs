/*
 * Switches the main form between its cleaning tools and starts analysis runs. Each tool button
 * handler records _currentTool, clears the buttons in _buttonsTools, brings that tool's panel
 * forward, calls the shared Update* refresh methods and sets which view headers and header panels
 * are visible. ShowNode fills treeCleaningTools from the prebuilt roots in _nodesDictionary.
 * Analyze checks that same dictionary for a checked item before it calls a Clean*Click method. The
 * browser Clean* methods and CleanWindowsEvents turn checked items into calls on cleaner objects;
 * CleanWindowsEvents runs through WorkerCleanWindows as a bgWorker DoWork handler and polls
 * CancellationPending between steps.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using BrowsersExtensions;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo;
using ValsaTo.Core;
using VelroTro.Applications;
using VelroTro.Applications.Browsers;
using VelroTro.Applications.Windows;
using VelroTro.Properties;
using Timer = System.Threading.Timer;
using DifferentView = ValsaTo.Core.Forms.UserControls.DifferentView;
using ValsaTo.Core.Forms.UserControls;

namespace VelroTro {
	public partial class FrmFirst : KryptonForm {
		#region tools
		/// <summary>
		/// The body runs only when the button reports Checked as the handler fires. It clears every
		/// button in _buttonsTools and re-checks this one at the end, which leaves this tool as the
		/// selected one.
		/// </summary>
		private void btnToolsToolbars_Click(object sender, EventArgs e) {
			if (btnToolsToolbars.Checked) {
				_currentTool = CleaningTools.Toolbars;
				_buttonsTools.ForEach(b => b.Checked = false);
				// The toolbars report has no tree, so the chained assignment hides the splitter
				// and the tree panel together.
				splitter1.Visible = panelTreeCleaningTools.Visible = false;
				panelReportToolbars.BringToFront();
				UpdateExpertMode();
				UpdateFlowLayoutErrors();
				UpdateUserTrackingPageFileCleaning();
				// Every view header and its image bar (the dvhi controls) is hidden, because none
				// of them belongs to this tool.
				dvhWindows.Visible = false;
				dvhBrowsers.Visible = false;
				dvhiWindows.Visible = false;
				dvhiBrowsers.Visible = false;
				dvhAnalyzeAll.Visible = false;
				dvhiAnalyzeAll.Visible = false;
				dvhApplications.Visible = false;
				dvhiApplications.Visible = false;
				// The checkbox header panel is shown and the large-files filter is hidden, which
				// is the header layout most handlers here use.
				flowLayoutPanelHeaderBtn.Visible = false;
				flowLayoutPanelHeaderChk.Visible = true;
				flowLayoutPanelLargeFilesFilter.Visible = false;
			}
			// This runs even when the guarded block is skipped, so the button always ends checked
			// after a click.
			btnToolsToolbars.Checked = true;
			}

    	/// <summary>
    	/// This handler is public and also runs its body when sender is null. Other code can switch
    	/// to plugins by calling it with a null sender even if the button is not checked.
    	/// </summary>
    	public void btnToolsPlugins_Click(object sender, EventArgs e) {
			if (btnToolsPlugins.Checked || sender == null) {
				_currentTool = CleaningTools.Plugins;
				_buttonsTools.ForEach(b => b.Checked = false);
				splitter1.Visible = panelTreeCleaningTools.Visible = false;
				panelReportPlugins.BringToFront();
				UpdateExpertMode();
				UpdateFlowLayoutErrors();
				UpdateUserTrackingPageFileCleaning();
				dvhWindows.Visible = false;
				dvhiWindows.Visible = false;
				dvhBrowsers.Visible = false;
				dvhiBrowsers.Visible = false;
				dvhAnalyzeAll.Visible = false;
				dvhiAnalyzeAll.Visible = false;
				dvhApplications.Visible = false;
				dvhiApplications.Visible = false;
				flowLayoutPanelHeaderBtn.Visible = false;
				flowLayoutPanelHeaderChk.Visible = true;
				flowLayoutPanelLargeFilesFilter.Visible = false;
			}
			btnToolsPlugins.Checked = true;
		}

        private void btnToolsApplications_Click(object sender, EventArgs e) {
            if (btnToolsApplications.Checked) {
                _currentTool = CleaningTools.Applications;
                // The applications report is set up for cleaning before it is shown: the analyze
                // buttons are hidden and the clean button is shown.
                ucReportApplications.HideAnalyzeButtons();
                ucReportApplications.btnCleanApplication.Show();
                _buttonsTools.ForEach(b => b.Checked = false);
                // ShowNode rebuilds the tree with only the applications root. The tree panel is
                // then made visible, because this tool is driven by the tree's check boxes.
                ShowNode(CleaningTools.Applications);
                splitter1.Visible = panelTreeCleaningTools.Visible = true;
                ucReportApplications.BringToFront();
                UpdateExpertMode();
                UpdateFlowLayoutErrors();
                UpdateUserTrackingPageFileCleaning();
                dvhApplications.Visible = true;
                // The image bar appears only when the header's active view is Images and the
                // report has images. Otherwise its visibility is left as it was.
                if (dvhApplications.GetActive() == DifferentView.DifferentViewType.Images && ucReportApplications.ImagesExists()) {
                    dvhiApplications.Visible = true;
                }
                dvhWindows.Visible = false;
                dvhiWindows.Visible = false;
                dvhBrowsers.Visible = false;
                dvhiBrowsers.Visible = false;                
                dvhAnalyzeAll.Visible = false;
                dvhiAnalyzeAll.Visible = false;
                flowLayoutPanelHeaderBtn.Visible = false;
                flowLayoutPanelHeaderChk.Visible = true;
                flowLayoutPanelLargeFilesFilter.Visible = false;
            }
            btnToolsApplications.Checked = true;
        }

        private void btnToolsWindows_Click(object sender, EventArgs e) {
			if (btnToolsWindows.Checked) {
				_currentTool = CleaningTools.Windows;
				ucReportWindows.HideAnalyzeButtons();
				ucReportWindows.btnCleanWindows.Show();
				// Both check boxes are loaded from the Windows report's flags before
				// UpdateUserTrackingPageFileCleaning is called later in this block.
				kcbUserTracking.Checked = ucReportWindows.EnableUserTracking;
				kcbPageFileCleaning.Checked = ucReportWindows.EnablePageFileCleaning;
				_buttonsTools.ForEach(b => b.Checked = false);
				ShowNode(CleaningTools.Windows);
				splitter1.Visible = panelTreeCleaningTools.Visible = true;
				ucReportWindows.BringToFront();
				UpdateExpertMode();
				UpdateFlowLayoutErrors();
				UpdateUserTrackingPageFileCleaning();
				dvhWindows.Visible = true;
				if (dvhWindows.GetActive() == DifferentView.DifferentViewType.Images && ucReportWindows.ImagesExists()) {
					dvhiWindows.Visible = true;
				}
				dvhBrowsers.Visible = false;
				dvhiBrowsers.Visible = false;
				dvhAnalyzeAll.Visible = false;
				dvhiAnalyzeAll.Visible = false;
				dvhApplications.Visible = false;
				dvhiApplications.Visible = false;
				flowLayoutPanelHeaderBtn.Visible = false;
				flowLayoutPanelHeaderChk.Visible = true;
				flowLayoutPanelLargeFilesFilter.Visible = false;
			}
			btnToolsWindows.Checked = true;
		}

        private void btnToolsRealTimeClean_Click(object sender, EventArgs e) {
			if (btnToolsRealTimeClean.Checked) {
				_currentTool = CleaningTools.RealTimeCleaner;
				// The real-time cleaner shows its own tree root. Its report is brought forward
				// before the tool buttons are cleared, and every view header is hidden.
				splitter1.Visible = panelTreeCleaningTools.Visible = true;
				ucReportRtc.BringToFront();
				_buttonsTools.ForEach(b => b.Checked = false);
				ShowNode(CleaningTools.RealTimeCleaner);
				UpdateExpertMode();
				UpdateFlowLayoutErrors();
				UpdateUserTrackingPageFileCleaning();
				dvhWindows.Visible = false;
				dvhiWindows.Visible = false;
				dvhBrowsers.Visible = false;
				dvhiBrowsers.Visible = false;
				dvhAnalyzeAll.Visible = false;
				dvhiAnalyzeAll.Visible = false;
				dvhApplications.Visible = false;
				dvhiApplications.Visible = false;
				flowLayoutPanelHeaderBtn.Visible = false;
				flowLayoutPanelHeaderChk.Visible = true;
				flowLayoutPanelLargeFilesFilter.Visible = false;
			}
			btnToolsRealTimeClean.Checked = true;
		}

		private void btnFileShredder_Click(object sender, EventArgs e) {
			if (btnToolsFileShredder.Checked) {
				_currentTool = CleaningTools.Shredder;
				_buttonsTools.ForEach(b => b.Checked = false);
				// The shredder panel takes the place of the tree view and uses the same header
				// layout as toolbars.
				splitter1.Visible = panelTreeCleaningTools.Visible = false;
				panelShredder.BringToFront();
				UpdateExpertMode();
				UpdateFlowLayoutErrors();
				UpdateUserTrackingPageFileCleaning();
				dvhWindows.Visible = false;
				dvhiWindows.Visible = false;
				dvhBrowsers.Visible = false;
				dvhiBrowsers.Visible = false;
				dvhAnalyzeAll.Visible = false;
				dvhiAnalyzeAll.Visible = false;
				dvhApplications.Visible = false;
				dvhiApplications.Visible = false;
				flowLayoutPanelHeaderBtn.Visible = false;
				flowLayoutPanelHeaderChk.Visible = true;
				flowLayoutPanelLargeFilesFilter.Visible = false;
			}
			btnToolsFileShredder.Checked = true;
		}

		private void btnToolsLargeFiles_Click(object sender, EventArgs e) {
			if (btnToolsLargeFiles.Checked) {
				_currentTool = CleaningTools.LargeFiles;
				_buttonsTools.ForEach(b => b.Checked = false);
				splitter1.Visible = panelTreeCleaningTools.Visible = false;
				panelLargeFiles.BringToFront();
				UpdateExpertMode();
				UpdateFlowLayoutErrors();
				UpdateUserTrackingPageFileCleaning();
				dvhWindows.Visible = false;
				dvhiWindows.Visible = false;
				dvhBrowsers.Visible = false;
				dvhiBrowsers.Visible = false;
				dvhAnalyzeAll.Visible = false;
				dvhiAnalyzeAll.Visible = false;
				dvhApplications.Visible = false;
				dvhiApplications.Visible = false;
				// This is the only handler in this file that makes the large-files filter visible.
				// It takes the place of the checkbox header.
				flowLayoutPanelHeaderBtn.Visible = false;
				flowLayoutPanelHeaderChk.Visible = false;
				flowLayoutPanelLargeFilesFilter.Visible = true;
			}
			btnToolsLargeFiles.Checked = true;
		}

		private void btnToolsRegistryCleaner_Click(object sender, EventArgs e) {
            // There is no Checked guard here, so every click switches to the registry cleaner.
            // This handler leaves _buttonsTools, the header button panel and the header checkbox
            // panel as they are; ShowRegistryCleanerPanel is called before the tree is rebuilt.
            _currentTool = CleaningTools.RegistryCleaner;
            ShowRegistryCleanerPanel();
            ShowNode(CleaningTools.RegistryCleaner);           
            splitter1.Visible = panelTreeCleaningTools.Visible = true;
            UpdateExpertMode();
            UpdateFlowLayoutErrors();
            UpdateUserTrackingPageFileCleaning();
            dvhBrowsers.Visible = false;
            dvhiBrowsers.Visible = false;
            dvhAnalyzeAll.Visible = false;
            dvhiAnalyzeAll.Visible = false;
            dvhWindows.Visible = false;
            dvhiWindows.Visible = false;
            dvhApplications.Visible = false;
            dvhiApplications.Visible = false;
            flowLayoutPanelLargeFilesFilter.Visible = false;
		}

		private void btnToolsRegistryBackup_Click(object sender, EventArgs e) {
			if (btnToolsRegistryBackup.Checked) {
				_currentTool = CleaningTools.RegistryBackup;
				_buttonsTools.ForEach(b => b.Checked = false);
				splitter1.Visible = panelTreeCleaningTools.Visible = false;
				panelReportRegistryBackup.BringToFront();
				// Registry backup does not call UpdateFlowLayoutErrors; it hides flowLayoutErrors
				// directly further down.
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
                flowLayoutPanelHeaderBtn.Visible = false;
                flowLayoutPanelHeaderChk.Visible = true;
                flowLayoutPanelLargeFilesFilter.Visible = false;
			}
			btnToolsRegistryBackup.Checked = true;
		}

		private void btnSettings_Click(object sender, EventArgs e) {
			if (btnToolsSettings.Checked) {
				_currentTool = CleaningTools.Settings;
				_buttonsTools.ForEach(b => b.Checked = false);
				splitter1.Visible = panelTreeCleaningTools.Visible = false;
				panelSettings.BringToFront();
				// Settings, like registry backup, skips UpdateFlowLayoutErrors and hides the error
				// layout outright.
				UpdateExpertMode();
				UpdateUserTrackingPageFileCleaning();
				dvhWindows.Visible = false;
				dvhBrowsers.Visible = false;
				dvhiWindows.Visible = false;
				dvhiBrowsers.Visible = false;
				dvhAnalyzeAll.Visible = false;
				dvhiAnalyzeAll.Visible = false;
				dvhApplications.Visible = false;
				dvhiApplications.Visible = false;
				flowLayoutErrors.Visible = false;
                flowLayoutPanelHeaderBtn.Visible = false;
                flowLayoutPanelHeaderChk.Visible = true;
                flowLayoutPanelLargeFilesFilter.Visible = false;
			}
			btnToolsSettings.Checked = true;
		}

		private void btnDefrag_Click(object sender, EventArgs e) {
			// Defrag has no panel of its own. The tool buttons are cleared only when this button
			// is checked, _currentTool is left unchanged, and the system defragmenter is launched
			// on every click.
			if (btnToolsDefrag.Checked) {
				_buttonsTools.ForEach(b => b.Checked = false);
				UpdateExpertMode();
				UpdateUserTrackingPageFileCleaning();
			}
			// The path is built from the System special folder, so it follows the Windows install
			// location. UseShellExecute starts the program through the shell.
			var defragPath = Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\dfrgui.exe";
			Process.Start(new ProcessStartInfo { FileName = defragPath, UseShellExecute = true });
			btnToolsDefrag.Checked = true;
		}
		#endregion

		/// <summary>
		/// Adds the tool's prebuilt root to the tree when _nodesDictionary holds one. A tool with
		/// no entry is skipped without any message.
		/// </summary>
		private void CheckAndAddNode(CleaningTools tool) {
			if (_nodesDictionary.ContainsKey(tool)) {
				treeCleaningTools.Nodes.Add(_nodesDictionary[tool]);
			}
		}

		private void ShowNode(CleaningTools tool) {
			// Clearing first detaches the prebuilt roots. WinForms throws if a node that is still
			// in a tree is added again, so this step must come before the roots are re-added.
			treeCleaningTools.Nodes.Clear();
			// The combined view lists browsers, applications, Windows and the registry cleaner.
			// The real-time cleaner is not among them, although Analyze still counts its checked
			// items for All.
			if (tool == CleaningTools.All) {
				// Roots are added in a fixed order. For example, if RegistryCleaner has no entry,
				// the tree shows only Browsers, Applications and Windows, in that order.
				CheckAndAddNode(CleaningTools.Browsers);
				CheckAndAddNode(CleaningTools.Applications);
				CheckAndAddNode(CleaningTools.Windows);
                CheckAndAddNode(CleaningTools.RegistryCleaner);
			} else {
				CheckAndAddNode(tool);
			}
			// ExpandAll opens every level, so each checkable item is visible.
			treeCleaningTools.ExpandAll();
		}

		/// <summary>
		/// Depth-first and short-circuiting, it returns true at the first checked node. Example: a
		/// root and child that are unchecked with a checked grandchild give true; a single
		/// unchecked leaf gives false.
		/// </summary>
		private bool IsNodeOrDescendantChecked(TreeNode node) {
			return node.Checked || node.Nodes.Cast<TreeNode>().Any(IsNodeOrDescendantChecked);
		}

		/// <summary>
		/// A tool with no root in _nodesDictionary counts as having nothing checked.
		/// </summary>
		private bool IsAnyNodeChecked(CleaningTools tool) {
			return _nodesDictionary.ContainsKey(tool) && IsNodeOrDescendantChecked(_nodesDictionary[tool]);
		}

		/// <summary>
		/// Analyzes every tool at once; all checks and the dispatch happen in Analyze.
		/// </summary>
		protected void AnalyzeAll() {
			Analyze(CleaningTools.All);
        }

        /// <summary>
        /// Checks that the chosen tool has a checked item, shows that report's Cancel control and
        /// calls the matching Clean*Click method. If nothing is checked, a message is shown and
        /// nothing starts. browserType is read only in the Browsers case, and a value that matches
        /// none of its cases does nothing.
        /// </summary>
        public void Analyze(CleaningTools tool, BrowserType browserType = default(BrowserType)) {
            // Nothing starts while the program uninstaller's worker is busy, and the call returns
            // without any message.
            if (ucProgramUninstaller.currentWorker != null && ucProgramUninstaller.currentWorker.IsBusy) return;

            switch (tool) {
                case CleaningTools.All:
                    // All passes when any one of the five roots has a checked item. For example, a
                    // single checked Windows item is enough for CleanAllClick to run.
                    if (!IsAnyNodeChecked(CleaningTools.Browsers) && !IsAnyNodeChecked(CleaningTools.Applications) && !IsAnyNodeChecked(CleaningTools.Windows) &&
                        !IsAnyNodeChecked(CleaningTools.RealTimeCleaner) && !IsAnyNodeChecked(CleaningTools.RegistryCleaner)) {
                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                        break;
                    }

                    ucReportAll.CancelVisible = true;
                    CleanAllClick();
                    break;

                case CleaningTools.Applications:
                    if (!IsAnyNodeChecked(CleaningTools.Applications)) {
                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                        break;
                    }

                    ucReportApplications.btnCancel.Visible = true;
                    CleanApplicationsClick();
                    break;

                case CleaningTools.Browsers:

                    // The browser type chooses between the whole browsers root and one browser
                    // child.
                    switch (browserType) {
                        case BrowserType.All:
                            if (!IsAnyNodeChecked(CleaningTools.Browsers)) {
                                FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                // This break leaves only the inner switch; control then reaches
                                // the outer break that ends the Browsers case.
                                break;
                            }

                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanAllBrowsersClick();
                            break;
                        case BrowserType.Chrome:
                            // The Chrome child is found by its Name. If it has nothing checked,
                            // the method returns at once and the Cancel button stays hidden. If
                            // the browsers root is absent or has no child of that name, no check
                            // is made and cleaning starts anyway. The same pattern repeats for
                            // each browser below.
                            if (_nodesDictionary.ContainsKey(CleaningTools.Browsers)) {
                                foreach (TreeNode child in _nodesDictionary[CleaningTools.Browsers].Nodes) {
                                    if (child.Name != @"Google Chrome") continue;
                                    if (!IsNodeOrDescendantChecked(child)) {
                                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                        return;
                                    }

                                    // The matching child was found and has a checked item, so the
                                    // search stops here.
                                    break;
                                }
                            }
                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanChromeClick();
                            break;
                        case BrowserType.Brave:
                            if (_nodesDictionary.ContainsKey(CleaningTools.Browsers)) {
                                foreach (TreeNode child in _nodesDictionary[CleaningTools.Browsers].Nodes) {
                                    if (child.Name != @"Brave") continue;
                                    if (!IsNodeOrDescendantChecked(child)) {
                                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                        return;
                                    }

                                    break;
                                }
                            }
                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanBraveClick();
                            break;
                        case BrowserType.Firefox:
                            if (_nodesDictionary.ContainsKey(CleaningTools.Browsers)) {
                                foreach (TreeNode child in _nodesDictionary[CleaningTools.Browsers].Nodes) {
                                    if (child.Name != @"Mozilla Firefox") continue;
                                    if (!IsNodeOrDescendantChecked(child)) {
                                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                        return;
                                    }

                                    break;
                                }
                            }
                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanFirefoxClick();
                            break;
                        case BrowserType.IE:
                            if (_nodesDictionary.ContainsKey(CleaningTools.Browsers)) {
                                foreach (TreeNode child in _nodesDictionary[CleaningTools.Browsers].Nodes) {
                                    if (child.Name != @"Internet Explorer") continue;
                                    if (!IsNodeOrDescendantChecked(child)) {
                                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                        return;
                                    }

                                    break;
                                }
                            }
                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanIEClick();
                            break;
                        case BrowserType.Opera:
                            if (_nodesDictionary.ContainsKey(CleaningTools.Browsers)) {
                                foreach (TreeNode child in _nodesDictionary[CleaningTools.Browsers].Nodes) {
                                    if (child.Name != @"Opera") continue;
                                    if (!IsNodeOrDescendantChecked(child)) {
                                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                        return;
                                    }

                                    break;
                                }
                            }
                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanOperaClick();
                            break;
                        case BrowserType.Safari:
                            if (_nodesDictionary.ContainsKey(CleaningTools.Browsers)) {
                                foreach (TreeNode child in _nodesDictionary[CleaningTools.Browsers].Nodes) {
                                    if (child.Name != @"Safari") continue;
                                    if (!IsNodeOrDescendantChecked(child)) {
                                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                        return;
                                    }

                                    break;
                                }
                            }
                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanSafariClick();
                            break;
                        case BrowserType.MsEdge:
                            if (_nodesDictionary.ContainsKey(CleaningTools.Browsers)) {
                                foreach (TreeNode child in _nodesDictionary[CleaningTools.Browsers].Nodes) {
                                    if (child.Name != @"Microsoft Edge") continue;
                                    if (!IsNodeOrDescendantChecked(child)) {
                                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                                        return;
                                    }

                                    break;
                                }
                            }
                            ucReportBrowsers.btnCancel.Visible = true;
                            CleanMSEdgeClick();
                            break;
                    }
                    break;
                case CleaningTools.RegistryCleaner:
                    // The registry cleaner and Windows cases follow the same check-then-start
                    // pattern as Applications, each with its own report's Cancel button.
                    if (!IsAnyNodeChecked(CleaningTools.RegistryCleaner)) {
                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                        break;
                    }

                    ucReportRegistryCleaner.btnCancel.Visible = true;
                    CleanRegistryCleanerClick();
                    break;
                case CleaningTools.Windows:
                    if (!IsAnyNodeChecked(CleaningTools.Windows)) {
                        FormMessage.Show("Please check any item in the list to analyze", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                        break;
                    }

                    ucReportWindows.btnCancel.Visible = true;
                    CleanWindowsClick();
                    break;
            }
        }

        /// <summary>
        /// Builds a new Safari cleaner and passes one flag per item, each read through IsChecked
        /// with that item's key. The arguments are positional, so their order must match the order
        /// of Clean's parameters.
        /// </summary>
        private void CleanSafari() {
			var safari = new Safari();
			safari.Clean(IsChecked("SBhistory"),
					IsChecked("SBcache"),
					IsChecked("SBcookies"),
					IsChecked("SBformInfo"),
					IsChecked("SBpasswords"),
					IsChecked("SBsessions")
			);
		}

		/// <summary>
		/// Chrome's order begins with cache, not history as in Safari; its keys use the GC prefix.
		/// </summary>
		private void CleanGoogleChrome() {
			var gc = new GoogleChrome();
			gc.Clean(IsChecked("GCcache"),
					IsChecked("GCcookies"),
					IsChecked("GCdatabases"),
					IsChecked("GCformInfo"),
					IsChecked("GChistory"),
					IsChecked("GCpasswords"),
					IsChecked("GCsessions")
			);
		}

		/// <summary>
		/// Brave takes the same seven flags in the same order as Chrome, read with the BB keys.
		/// </summary>
		private void CleanBrave() {
			var bs = new Brave();
			bs.Clean(IsChecked("BBcache"),
					IsChecked("BBcookies"),
					IsChecked("BBdatabases"),
					IsChecked("BBformInfo"),
					IsChecked("BBhistory"),
					IsChecked("BBpasswords"),
					IsChecked("BBsessions")
			);
		}

		private void CleanInternetExplorer() {
			var ie = new InternetExplorer();
			// Internet Explorer takes nine flags, including IndexDatFiles, TypedURLs,
			// MenuExtensions and Journal items that the other browsers lack; its keys use the
			// chbIE prefix.
			ie.Clean(IsChecked("chbIETempFiles"),
					IsChecked("chbIECookies"),
					IsChecked("chbIEHistory"),
					IsChecked("chbIEFormInformation"),
					IsChecked("chbIEIndexDatFiles"),
					IsChecked("chbIETypedURLs"),
					IsChecked("chbIEMenuExtensions"),
					IsChecked("chbIEJournal"),
					IsChecked("chbIEPasswords")
			);
		}

		private void CleanFireFox() {
			var ffox = new MozillaFirefox();
			// Firefox has its own order: history, form info, cookies, cache, passwords, sessions,
			// databases, then site preferences.
			ffox.Clean(IsChecked("FFhistory"),
					IsChecked("FFformInfo"),
					IsChecked("FFcookies"),
					IsChecked("FFcache"),
					IsChecked("FFpasswords"),
					IsChecked("FFsessions"),
					IsChecked("FFdatabases"),
					IsChecked("FFsitePrefs"));
		}

		private void CleanOpera() {
			var op = new Opera();
			// Opera uses Chrome's seven-flag order with the OB keys.
			op.Clean(IsChecked("OBcache"),
					IsChecked("OBcookies"),
					IsChecked("OBdatabases"),
					IsChecked("OBformInfo"),
					IsChecked("OBhistory"),
					IsChecked("OBpasswords"),
					IsChecked("OBsessions")
			);
		}

		private void CleanMSEdge() {
			var edge = new MicrosoftEdge();
			// Edge uses Chrome's seven-flag order with the MS keys.
			edge.Clean(IsChecked("MScache"),
					IsChecked("MScookies"),
					IsChecked("MSdatabases"),
					IsChecked("MSformInfo"),
					IsChecked("MShistory"),
					IsChecked("MSpasswords"),
					IsChecked("MSsessions")
			);
		}
        
        #region Windows
		/// <summary>
		/// Runs each selected Windows cleaner in a fixed order. Before each step it checks both the
		/// item's box and bgWorker.CancellationPending. A cancel request therefore stops the run at
		/// the next step but cannot interrupt a Clean call already in progress. Example: a cancel
		/// requested during TempFiles lets that step finish, then Clipboard and every later step
		/// are skipped.
		/// </summary>
		private void CleanWindowsEvents() {

			if (IsChecked("chbRecentDocuments") && !bgWorker.CancellationPending) {
				// Each cleaner is created new for its own step and is not kept after Clean
				// returns.
				var rd = new RecentDocuments();
				rd.Clean();
			}

			if (IsChecked("chbRunList") && !bgWorker.CancellationPending) {
				var rl = new RunList();
				rl.Clean();
			}

			if (IsChecked("chbTemporaryFiles") && !bgWorker.CancellationPending) {
				var tp = new TempFiles();
				tp.Clean();
			}

			if (IsChecked("chbClipboard") && !bgWorker.CancellationPending) {
				// The name is fully qualified because System.Windows.Forms, imported above, also
				// defines a Clipboard class.
				var cb = new VelroTro.Applications.Windows.Clipboard();
				cb.Clean();
			}

            if (IsChecked("chbWindowsHistory") && !bgWorker.CancellationPending) {
                var hs = new History();
                hs.Clean();
            }

            if (IsChecked("chbSearchHistory") && !bgWorker.CancellationPending) {
                var shs = new SearchHistory();
                shs.Clean();
            }

            if (IsChecked("chbEmptyRecycleBin") && !bgWorker.CancellationPending) {
                var rb = new RecycleBin();
                rb.Clean();
            }

            if (IsChecked("chbWindowsDump") && !bgWorker.CancellationPending) {
                var wd = new Dumps();
                wd.Clean();
            }

            if (IsChecked("chbWindowsLogs") && !bgWorker.CancellationPending) {
                var wl = new Logs();
                wl.Clean();
            }

            if (IsChecked("chbMSManagmentConsole") && !bgWorker.CancellationPending) {
                var managementConsole = new MSManagmentConsole();
                managementConsole.Clean();
            }
            if (IsChecked("chbRegedit") && !bgWorker.CancellationPending) {
                var regedit = new Regedit();
                regedit.Clean();
            }
            if (IsChecked("chbWindowsGameExplorer") && !bgWorker.CancellationPending) {
                var gameExplorer = new GameExplorer();
                gameExplorer.Clean();
            }
        }
        /// <summary>
        /// DoWork handler for bgWorker. BackgroundWorker raises DoWork on a thread-pool thread, so
        /// the whole Windows sequence runs off the UI thread.
        /// </summary>
        private void WorkerCleanWindows(object obj, DoWorkEventArgs args) {
            CleanWindowsEvents();
        }
        /// <summary>
        /// Removing a new delegate instance works because delegates compare equal by target and
        /// method, and removing one that is not attached does nothing. While this handler stays
        /// attached, every DoWork raised on bgWorker also runs the Windows cleaning.
        /// </summary>
        private void RemoveWorkerCleanWindowsHandler() {
            bgWorker.DoWork -= new DoWorkEventHandler(WorkerCleanWindows);
        }
        #endregion
    }
}
