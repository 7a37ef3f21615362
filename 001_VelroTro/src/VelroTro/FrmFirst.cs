/*
 * Hosts the main window of the cleaning application. The constructor builds the designer layout,
 * publishes the instance through the static MainForm, routes the uninstaller toolbar buttons to
 * the uninstaller control and starts the problem-message scheduler. Check changes in the
 * cleaning-tools tree are handled in BeforeCheck, where they can still be cancelled. Nodes in
 * _alarmNodes ask for confirmation, and nodes in _alarmNodesPassword share one answer when their
 * parent "Browsers" node starts a batch. Real-time cleaner nodes start or stop the
 * RealTimeCleaner. Tray-menu and panel helpers restore the window and switch the visible tool
 * panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core;
using ValsaTo.Core.Forms.UserControls;
using ValsaTo.Core.Forms.UserControls.DifferentView;
using static ValsaTo.Core.Helper;
using ValsaTo.Core.ProblemsMessaging;
using System.Windows.Forms.DataVisualization.Charting;

namespace VelroTro
{
    [System.Security.Permissions.StrongNameIdentityPermissionAttribute(
        System.Security.Permissions.SecurityAction.Demand,
        PublicKey = "0x0024000004800000940000000602000000240000525341310004000001000100C3ABAA7C4BD59CC81FCC5815A87D7C18840700A0ED7E264AB2D9CF375BDB8D489A2E742F13B1B3B22E19C2C310A8DC52C963197D82EA2B4F7E44E7DCACA493C7894054E719CDBECEAF0B427FD990157F8CEFBC51BF5D5317EB190354729E0F2BEC2A4D3B4A7553C15EA319AF1A9E730D814F65F0BF077388960EFDBD130DD0C3"
    )]
    public partial class FrmFirst : KryptonForm
    {
        #region Private Fields

        /// <summary>
        /// Set when the untagged "Browsers" node is toggled; while set, checks on nodes in
        /// _alarmNodesPassword are handled as one batch, so at most one prompt is shown per batch.
        /// </summary>
        private bool _alarmPassword;
        /// <summary>
        /// Last answer from TreeNodeCheckedChanged; later nodes in a batch reuse it, so false
        /// cancels their checks and true lets them through.
        /// </summary>
        private bool _alarmPasswordResult;

        /// <summary>
        /// Number of child nodes under "Browsers" when the batch started; set equal to
        /// _countUncheckNodes, so the two being equal marks the first node of the batch.
        /// </summary>
        private byte _countNodes;
        /// <summary>
        /// Nodes still to be processed in the current batch; it is decremented only for nodes in
        /// _alarmNodesPassword that are being checked, and reaching 0 ends the batch.
        /// </summary>
        private byte _countUncheckNodes;
        private readonly Dictionary<string, TreeNode> _nodes = new Dictionary<string, TreeNode>();
        /// <summary>
        /// Set to the instance in the constructor so other code can reach the running main form
        /// without a reference being passed in.
        /// </summary>
        public static FrmFirst MainForm;
        private Timer _timerScheduler;
        private bool _inIsCancelExit;
        private DateTime _lastMouseDown = DateTime.Now;
        private Configuration _config;
        private readonly List<Control> _buttonsActions = new List<Control>();
        private readonly List<KryptonCheckButton> _buttonsTools = new List<KryptonCheckButton>();
        private FrmAboutBox formAbout;
        public FormUpgrade formUpgrade;
        private readonly Dictionary<CleaningTools, TreeNode> _nodesDictionary = new Dictionary<CleaningTools, TreeNode>();

        /// <summary>
        /// Matched by Tag string in BeforeCheck, not by node reference, so any node whose Tag
        /// equals one of these tags triggers the alert.
        /// </summary>
        private TreeNode[] _alarmNodes;
        /// <summary>
        /// Also matched by Tag string; these nodes take part in the batch logic driven by the
        /// "Browsers" node.
        /// </summary>
        private TreeNode[] _alarmNodesPassword;
        /// <summary>
        /// Started and stopped from NodeRTMCleanerCheckedChanged as the real-time cleaner nodes are
        /// checked or unchecked.
        /// </summary>
        private RealTimeCleaner _rtc;

        private TreeNode _nodeBrowsers;
        private TreeNode _nodeApplications;
        private TreeNode _nodeWindows;
        private TreeNode _nodeRealTimeCleaner;
        private TreeNode _nodeRegistryCleaner;
        private BackgroundWorker _backgroundWorker;


        public TreeNode[] NodesTools;

        private bool _systemShutdown;

        private CleaningTools _currentTool;

        private bool _disableWaitForm;
        private bool _preventExpand;
        private bool doubleInvoke;
        #endregion

        #region Designer Fields

        private IContainer components;
        private KryptonManager kryptonManager;
        private KryptonContextMenuItems kryptonContextMenuItems1;
        private KryptonContextMenuItem kryptonContextMenuItem1;
        private KryptonContextMenuItems kryptonContextMenuItems3;
        private KryptonContextMenuItems kryptonContextMenuItems4;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem enableRealTimeToolStripMenuItem;
        public NotifyIcon notifyIconMain;
        private KryptonRichTextBox kryptonRichTextBox1;
        public OpenFileDialog addFileDialog;
        public FolderBrowserDialog addFolderDialog;
        public ToolTip ttDescription;
        private ToolStripMenuItem applicationsToolStripMenuItem;
        private ToolStripMenuItem fileShredderToolStripMenuItem;
        private ToolStripMenuItem browsersToolStripMenuItem;
        private ToolStripMenuItem windowsToolStripMenuItem;
        public System.ComponentModel.BackgroundWorker bgWorker;
        private ToolStripMenuItem realTimeCleanToolStripMenuItem;
        private KryptonButton btnHelp;
        private KryptonPanel kryptonPanelContent;
        private KryptonButton btnAbout;
        private KryptonRadioButton kryptonRadioButton1;
        private ToolStripMenuItem registryCleanerToolStripMenuItem;
        private KryptonButton btnUpdate;
        private UcShredder ucShredder;
        private UcLargeFiles ucLargeFiles;
        private PictureBox HeaderPicture;
        public ProgressBar progressBarMain;
        private ProgressBar progressBarRTC;
        private UcReportRegistryCleaner ucReportRegistryCleaner;
        private UcReportRtc ucReportRtc;
        public UcReportAll ucReportAll;
        private TreeViewThreeState treeCleaningTools;
        public UcSettings ucSettings;
        private UcReportWindows ucReportWindows;
        private UcReportApplications ucReportApplications;
        private UcReportBrowsers ucReportBrowsers;
        private UcReportRegistryBackup ucReportRegistryBackup;
        private ToolStripMenuItem registryBackupToolStripMenuItem;
        private UcReportBrowsersExt ucReportToolbars;
        private ToolStripMenuItem toolbarsToolStripMenuItem;
        private DifferentViewHeader dvhApplications;
        public DifferentViewHeaderImages dvhiApplications;
        private DifferentViewHeader dvhAnalyzeAll;
        private DifferentViewHeader dvhWindows;
        private DifferentViewHeader dvhBrowsers;
        public DifferentViewHeaderImages dvhiAnalyzeAll;
        public DifferentViewHeaderImages dvhiWindows;
        public DifferentViewHeaderImages dvhiBrowsers;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem pluginsToolStripMenuItem;
        private UcReportBrowsersExt ucReportPlugins;
        protected UcProgramUninstaller ucProgramUninstaller;
        private ToolStripMenuItem tsmUninstall;
        private KryptonCheckButton btnUninstallPrograms;
        private KryptonPalette kryptonPaletteFC1965;
        private KryptonPalette kryptonPaletteFC2081;
        private KryptonPanel panelButtons;
        private KryptonCheckButton btnToolsRealTimeClean;
        private KryptonCheckButton btnToolsWindows;
        private KryptonCheckButton btnToolsFileShredder;
        private KryptonLabel lblCleaningTools;
        private KryptonCheckButton btnToolsApplications;
        private KryptonCheckButton btnToolsBrowsers;
        private KryptonCheckButton btnToolsSettings;
        private KryptonCheckButton btnToolsDefrag;
        private KryptonCheckButton btnToolsRegistryCleaner;
        private KryptonButton btnAnalyzeAll;
        private KryptonPanel kryptonPanelContentHeader;
        private KryptonCheckButton btnToolsRegistryBackup;
        private KryptonCheckButton btnToolsToolbars;
        private KryptonCheckButton btnToolsPlugins;
        private KryptonButton btnRegister;
        private Panel HeaderPanel;
        private FlowLayoutPanel flowLayoutPanelTools;
        private KryptonPanel panelSubContent;
        private Panel dvhPanel;
        private KryptonCheckBox kcbExportMode;
        private KryptonCheckBox kcbUserTracking;
        private KryptonCheckBox kcbPageFileCleaning;
        private KryptonBorderEdge kryptonBorderEdge1;
        private FlowLayoutPanel flowLayoutPanelHeaderChk;
        private FlowLayoutPanel flowLayoutPanelHeaderBtn;
        private FlowLayoutPanel flowLayoutPanelLargeFilesFilter;
        private KryptonButton btnPURefresh;
        private KryptonButton btnPUSaveList;
        private KryptonButton btnPUUninstall;
        private KryptonButton btnPURemoveFromList;
        private KryptonButton btnPUManualUninstall;
        private KryptonLabel labelErrors;
        private FlowLayoutPanel flowLayoutErrors;
        private KryptonPanel panelErrorsLeft;
        private KryptonPanel panelErrorsRight;
        private KryptonHeaderGroup panelTreeCleaningTools;
        private KryptonHeaderGroup panelSettings;
        private KryptonHeaderGroup panelProgramUninstaller;
        private KryptonHeaderGroup panelReportToolbars;
        private KryptonHeaderGroup panelReportPlugins;
        private KryptonHeaderGroup panelReportRegistryBackup;
        private KryptonHeaderGroup panelShredder;
        private KryptonHeaderGroup panelLargeFiles;
        private Splitter splitter1;
        private KryptonCheckButton btnToolsLargeFiles;
        private KryptonCheckButton btnLargeFilesFilterAll;
        private KryptonCheckButton btnLargeFilesFilterImages;
        private KryptonCheckButton btnLargeFilesFilterMusic;
        private KryptonCheckButton btnLargeFilesFilterCompressed;
        private KryptonCheckButton btnLargeFilesFilterVideos;
        #endregion

        #region Constructor
        /// <summary>
        /// Конструктор 
        /// </summary>
        public FrmFirst()
        {
            if (DesignMode)
            {
                InitializeComponent();
                return;
            }

            // Both flags start out false. IsLoadEvent is then set to true before
            // InitializeComponent, so node checks applied while the layout is built skip the
            // real-time cleaner prompt and do not start cleaning.
            IsLoadEvent = false;
            DoNotAlert = false;

            // Opens the configuration file that belongs to the executable, not a per-user file.
            _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            try
            {
                IsLoadEvent = true;
                InitializeComponent();
                // Assigned only after InitializeComponent returns, so MainForm stays null if
                // layout building throws.
                MainForm = this;

                ucLargeFiles.PropertyChanged += OnUcLargeFilesPropertyChanged;
                // These handlers are attached after InitializeComponent because the buttons and
                // the uninstaller control exist only from then on; each header button just runs
                // the matching uninstaller handler.
                btnPURefresh.Click += ucProgramUninstaller.btnRefresh_Click;
                btnPUSaveList.Click += ucProgramUninstaller.btnSaveList_Click;
                btnPUUninstall.Click += ucProgramUninstaller.btnUninstall_Click;
                btnPURemoveFromList.Click += ucProgramUninstaller.btnRemoveFromList_Click;
                btnPUManualUninstall.Click += ucProgramUninstaller.btnManualUninstall_Click;
            }
            catch (Exception e)
            {
                // The failure is logged and construction continues, so the scheduler below still
                // starts even when the form was only partly built.
                Log.Error("Form first constructor ex", e);
            }

            ProblemMessageScheduler.Start();
        }
        #endregion

        /// <summary>
        /// When true, TreeNodeCheckedChanged shows no alert and records the answer as accepted, so
        /// risky checks go through silently.
        /// </summary>
        public bool DoNotAlert { get; set; }

        /// <summary>
        /// While true, checking a real-time cleaner node neither shows the warning nor starts _rtc.
        /// </summary>
        public bool IsLoadEvent { get; set; }

        public Control MainPanel { get { return kryptonPanelContent; } }

        #region Implementing

        /// <summary>
        /// Built again on each access from the tree's current root nodes through EnumerateNodes, so
        /// it reflects nodes added or removed since the last call.
        /// </summary>
        private IEnumerable<TreeNode> AllNodes { get { return EnumerateNodes(treeCleaningTools.Nodes.Cast<TreeNode>()); } }

        private void treeCleaningTools_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                // While Modify.Closing is set, checks pass with no prompts and no start or stop of
                // the real-time cleaner.
                if (Modify.Closing)
                {
                    return;
                }

                if (null != e.Node.Tag)
                {
                    // Tags are cast straight to string, so every tagged node in this tree is
                    // expected to carry a string Tag.
                    var nodeTag = (string) e.Node.Tag;
                    string text = "You can lose significant data by enabling '" + e.Node.Text +
                                                    "' checkbox! Do you wish to proceed?";
                    // e.Node.Checked is still the old state here. For alarm nodes,
                    // TreeNodeCheckedChanged prompts only when the node is about to become
                    // checked.
                    if (_alarmNodes.Any(n => null != n.Tag && nodeTag == (string) n.Tag))
                    {
                        TreeNodeCheckedChanged(e, text);

                    }
                    else if (_alarmNodesPassword.Any(n => null != n.Tag && nodeTag == (string) n.Tag))
                    {
                        // Only checks are gated; unchecking a password-batch node passes without
                        // any prompt or change to the counters.
                        if (!e.Node.Checked)
                        {
                            if (_alarmPassword)
                            {
                                // Example: "Browsers" with 3 children sets both counts to 3. The
                                // first child prompts and the count drops to 2. The next two reuse
                                // the answer, dropping the count to 1 and then 0. The batch flag
                                // then clears.
                                if (_countNodes == _countUncheckNodes)
                                {
                                    TreeNodeCheckedChanged(e, text);
                                    if (_countUncheckNodes > 0)
                                        _countUncheckNodes--;

                                }
                                else
                                {
                                    // Later nodes in the batch copy the first answer without
                                    // prompting: a "No" cancels them and a "Yes" lets them
                                    // through.
                                    e.Cancel = !_alarmPasswordResult;
                                    if (_countUncheckNodes > 0)
                                        _countUncheckNodes--;

                                }

                                // When the batch is used up, the state resets, so the next
                                // individual check on these nodes prompts again.
                                if (_countUncheckNodes == 0)
                                {
                                    _countNodes = 0;
                                    _alarmPassword = false;
                                }
                            }
                            else
                            {
                                // Outside a batch, each node prompts on its own.
                                TreeNodeCheckedChanged(e, text);
                            }
                        }

                    }
                    else if (nodeTag == "chkRTMCleaner")
                    {
                        NodeRTMCleanerCheckedChanged(e);
                    }

                    // Children of the real-time cleaner node also go through the start/stop logic,
                    // but only if no earlier step cancelled the change.
                    if (!e.Cancel && null != e.Node.Parent && null != e.Node.Parent.Tag &&
                        e.Node.Parent.Tag.ToString() == "chkRTMCleaner")
                    {
                        NodeRTMCleanerCheckedChanged(e);
                    }
                }
                else if (e.Node.Text == "Browsers")
                {
                    // The batch starts before the tree propagates the change to the children. The
                    // byte cast keeps the low 8 bits of the child count.
                    _alarmPassword = true;
                    _countUncheckNodes = (byte)e.Node.Nodes.Count;
                    _countNodes = _countUncheckNodes;
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Left empty; all check handling happens in BeforeCheck, where a change can still be
        /// cancelled.
        /// </summary>
        private void treeCleaningTools_AfterCheck(object sender, TreeViewEventArgs e)
        {
        }

        /// <summary>
        /// Prompts only when the node is going from unchecked to checked and alerts are not
        /// suppressed. With alerts suppressed the answer counts as "Yes"; otherwise e.Cancel and
        /// _alarmPasswordResult keep their current values. "No" cancels the check and is remembered
        /// for the rest of a password batch.
        /// </summary>
        private void TreeNodeCheckedChanged(TreeViewCancelEventArgs e, string text)
        {
            if (!DoNotAlert && !e.Node.Checked)
            {
                if (FormMessage.Show(text, "Alert!",
                            MessageBoxButtons.YesNo, "Cancel") == DialogResult.No)
                {
                    e.Cancel = true;
                    _alarmPasswordResult = false;
                }
                else
                {
                    _alarmPasswordResult = true;
                }
            }
            else if (DoNotAlert)
            {
                _alarmPasswordResult = true;
            }
        }

        private void NodeRTMCleanerCheckedChanged(TreeViewCancelEventArgs e)
        {
            // Checked is the state before the change, so true here means the node is being
            // unchecked.
            if (e.Node.Checked)
            {
                // Unchecking the RealTime Cleaner node stops real-time cleaning; unchecking one of
                // its options stops it only when no other option under that node is still checked.
                if (e.Node.Tag?.ToString() == "chkRTMCleaner" || !e.Node.Parent.Nodes.Cast<TreeNode>().Any(node => node != e.Node && node.Checked))
                {
                    _rtc.Stop();
                }
            }
            else
            {
                // If the parent is already checked, checking one of its options needs no new start
                // or warning.
                if (null != e.Node.Parent && e.Node.Parent.Checked)
                    return;

                if (!IsLoadEvent)
                {
                    // Cleaning starts only when FormUpgrade.IsNeedUpgrade(false) returns false and
                    // the user confirms with OK; in every other case the check is cancelled.
                    if (!FormUpgrade.IsNeedUpgrade(false) &&
                         FormMessage.Show(
                             "This setting is applied immediately and will now start cleaning your system according to selected options!",
                             "Warning!",
                             MessageBoxButtons.OKCancel, "Cancel") == DialogResult.OK)
                    {
                        _rtc.Start();
                    }
                    else
                    {
                        e.Cancel = true;
                        // BeforeCheck is detached while the children are cleared, so clearing them
                        // does not run this logic again or show more prompts; it is attached again
                        // right after.
                        treeCleaningTools.BeforeCheck -= new TreeViewCancelEventHandler(treeCleaningTools_BeforeCheck);
                        foreach (TreeNode node in e.Node.Nodes)
                        {
                            node.Checked = false;
                        }
                        treeCleaningTools.BeforeCheck += new TreeViewCancelEventHandler(treeCleaningTools_BeforeCheck);
                    }
                }
            }
        }

        #endregion

        #region GUI

        #region Menu
        /// <summary>
        /// A null or empty name falls back to Application.ProductName. formAbout must already
        /// exist, since its label and caption are set here too.
        /// </summary>
        private void ApplyApplicationName(string productName = null)
        {
            var appName = productName;
            if (String.IsNullOrEmpty(appName))
            {
                appName = Application.ProductName;
            }
            notifyIconMain.Text = appName;
            Text = appName;
            openToolStripMenuItem.ToolTipText = "Opens " + appName;
            formAbout.lblMessage.Text = appName;
            formAbout.Text = appName + " - About";
        }

        #endregion

        #region Show Methods

        private void registryCleanerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Show runs first so a form hidden to the tray becomes visible before the tool button
            // is clicked; WindowState then restores it from a minimized state.
            Show();
            btnToolsRegistryCleaner.PerformClick();
            WindowState = FormWindowState.Normal;
        }

        #endregion

        #region Registry Cleaner Panel
        private void ShowRegistryCleanerPanel()
        {
            // Every tool button is cleared before the registry cleaner button is checked, so it
            // stays the only checked tool button.
            _buttonsTools.ForEach(b => b.Checked = false);
            btnToolsRegistryCleaner.Checked = true;

            ucReportRegistryCleaner.Visible = true;
            // BringToFront puts the report on top of the other panels that share its container,
            // which makes it the visible panel.
            ucReportRegistryCleaner.BringToFront();
        }
        #endregion
        #endregion
    }
}
