/*
 * Runs cleaning and analysis from a checkbox tree and keeps the form's panels in step with it.
 * Tree nodes, looked up by string key through _nodes, decide which applications CleanApplications
 * cleans and which registry categories GetRegistryCleanerSettings turns on. The background
 * worker's completion handler resets the shared Modify flags and moves the report control of the
 * tool that ran into its finished state. The Analyze All and Browsers entry points set
 * _currentTool and switch which report control, tree panel and header strips are visible. The
 * real-time cleaner is registered per process name together with its tree nodes, then started or
 * stopped depending on which of its nodes are checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using BrowsersExtensions;
using BrowsersExtensions.Com;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core;
using ValsaTo.Core.Extensions;
using ValsaTo.Core.Forms.UserControls;
using static ValsaTo.Core.Helper;
using ValsaTo.Core.RegistryCleaner;
using ValsaTo.Core.Windows;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using VelroTro.Applications;
using VelroTro.Applications.Browsers;
using VelroTro.Properties;
using ProgramUninstaller;
using Action = System.Action;
using Control = System.Windows.Forms.Control;
using DifferentView = ValsaTo.Core.Forms.UserControls.DifferentView;
using License = ValsaTo.Core.License;
using Settings = ValsaTo.Core.Settings;
using Task = System.Threading.Tasks.Task;
using Timer = System.Timers.Timer;

namespace VelroTro
{
  public partial class FrmFirst : KryptonForm
  {
    #region BackgroundWorker

    /// <summary>
    /// Runs when the worker ends, whether it finished, was cancelled or failed. It fills the
    /// progress bar, detaches the worker's handlers and clears the shared Modify flags. Then only
    /// the report control matching Modify.Tool is moved to its finished state; a tool with no
    /// branch here only gets the common steps at the end.
    /// </summary>
    private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      this.progressBarMain.Value = this.progressBarMain.Maximum;
      this.RemoveAllWorkerHandlers();
      // Must be read before the next line clears IsCleaningCall; read afterwards, every run would
      // look like an analysis.
      var isAnalysis = !Modify.IsCleaningCall;
      Modify.IsCleaningCall = false;
      Modify.IsBgWorker = false;
      Stats.End();

      // CleanRegistryCleaner only sets this flag and returns, so the upgrade dialog opens here
      // once the run is over. The flag is cleared first so a later run does not show the dialog
      // again.
      if (Modify.IsUpgradeFormNeeded)
      {
        Modify.IsUpgradeFormNeeded = false;
        this.formUpgrade.ShowDialog();
      }

      if (Modify.Tool == CleaningTools.Browsers)
      {
        ucReportBrowsers.FinishAction();
        ucReportBrowsers.PresentData();
        ucReportBrowsers.ChangeState(isAnalysis);
        ucReportBrowsers.btnClose.Enabled = true;
        ucReportBrowsers.btnClose.Visible = true;
        ucReportBrowsers.SetSaveReportButtonState(true);
        ucReportBrowsers.btnCancel.Visible = false;
      }
      else if (Modify.Tool == CleaningTools.Applications)
      {
        ucReportApplications.FinishAction();
        ucReportApplications.PresentData();
        ucReportApplications.ChangeState(isAnalysis);

        ucReportApplications.btnClose.Enabled = true;
        ucReportApplications.btnClose.Visible = true;
        ucReportApplications.SetSaveReportButtonState(true);
        ucReportApplications.btnCancel.Visible = false;
      }
      else if (Modify.Tool == CleaningTools.Windows)
      {
        ucReportWindows.FinishAction();
        ucReportWindows.PresentData();
        ucReportWindows.ChangeState(isAnalysis);

        ucReportWindows.btnClose.Enabled = true;
        ucReportWindows.btnClose.Visible = true;
        ucReportWindows.SetSaveReportButtonState(true);
        ucReportWindows.btnCancel.Visible = false;
      }
      else if (Modify.Tool == CleaningTools.All)
      {
        ucReportAll.FinishAction();
        ucReportAll.PresentData();
        ucReportAll.ChangeState(isAnalysis);
        // For All, Enabled goes through the thread-safe setter and OkVisible through Invoke, while
        // the other branches set their controls directly.
        ControlPropertyThreadSafe.SetPropertyThreadSafe(this, () => ucReportAll.Enabled, true);
        Invoke(new Action(() => ucReportAll.OkVisible = true));
        ucReportAll.SetSaveReportButtonState(true);
        ucReportAll.CancelVisible = false;
      }
      else if (Modify.Tool == CleaningTools.Toolbars)
      {
        // Toolbars and Plugins always pass true here, whatever isAnalysis says, and get no close
        // or cancel button changes.
        ucReportToolbars.ChangeState(true);
      }
      else if (Modify.Tool == CleaningTools.Plugins)
      {
        ucReportPlugins.ChangeState(true);
      }
      else if (Modify.Tool == CleaningTools.RegistryCleaner)
      {
        ucReportRegistryCleaner.btnCancel.Visible = false;
      }

      // When this runs off the UI thread the bar is left visible instead of being touched from the
      // wrong thread.
      if (!progressBarMain.InvokeRequired)
      {
        progressBarMain.Visible = false;
      }

      // Re-enables the form's action controls, which stay disabled while a run is in progress.
      SetActionEnabled(true);
      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Each flag is true only if a node with that key exists and is checked. A missing key yields
    /// false, never an exception, because IsChecked tests ContainsKey first.
    /// </summary>
    private RegistryCleanerSettings GetRegistryCleanerSettings()
    {
      return new RegistryCleanerSettings
      {
        ActiveXAndClassIssues = IsChecked("chbActiveXAndClassIssues"),
        ApplicationPaths = IsChecked("chbApplicationPaths"),
        Applications = IsChecked("chbApplications"),
        Fonts = IsChecked("chbFonts"),
        HelpFiles = IsChecked("chbHelpFiles"),
        Installer = IsChecked("chbInstaller"),
        MUICache = IsChecked("chbMUICache"),
        MissingSharedDlls = IsChecked("chbMissingSharedDlls"),
        ObsoleteSoftware = IsChecked("chbObsoleteSoftware"),
        RunAtStartup = IsChecked("chbRunAtStartup"),
        SoundEvents = IsChecked("chbSoundEvents"),
        StartMenuOrdering = IsChecked("chbStartMenuOrdering"),
        TypeLibraries = IsChecked("chbTypeLibraries"),
        UnusedFileExtension = IsChecked("chbUnusedFileExtension"),
        WindowsServices = IsChecked("chbWindowsServices"),
        EmptyRegistryKeys = IsChecked("chbEmptyRegistryKeys")
      };
    }

    private void btnUpdate_Click(object sender, EventArgs e)
    {
      FormUpdate update = new FormUpdate(this);
      update.ShowDialog();
    }

    /// <summary>
    /// Analyze rebuilds ComputedProblems from scratch using the checked categories. Clean does
    /// nothing unless at least one category is on and problems exist. It then stops with the list
    /// unchanged if there is no activation or trial, or if InitIfNotAdmin throws. Any other
    /// CleanState value does nothing.
    /// </summary>
    private void CleanRegistryCleaner()
    {
      if (Modify.CleanState == CleaningState.Analyze)
      {
        RegistryCleaner.Clear();
        RegistryCleaner.SetComputedProblems(this.GetRegistryCleanerSettings());
      }
      else if (Modify.CleanState == CleaningState.Clean)
      {
        var settings = this.GetRegistryCleanerSettings();
        if (settings.IsAny)
        {
          // The loop below removes from ComputedProblems itself, so it walks this copy and does
          // not change the collection it enumerates.
          var regItems = RegistryCleaner.GetCopyOfList(RegistryCleaner.ComputedProblems);
          if (regItems.Count > 0)
          {
            if (!License.IsActivated && !Trial.IsTrial)
            {
              // Only raises the flag; bgWorker_RunWorkerCompleted shows the upgrade dialog once
              // the worker ends.
              Modify.IsUpgradeFormNeeded = true;
              return;
            }

            try
            {
              ValsaToCom.Instance.InitIfNotAdmin();
            }
            catch (Exception e)
            {
              Log.Error(e);
              return;
            }

            foreach (var regItem in regItems)
            {
              RegistryCleaner.ComputedProblems.Remove(regItem);
            }
          }
        }
      }
    }

    #endregion BackgroundWorker

    /// <summary>
    /// Passes null sender and args, so the view switches to All but analysis starts only on the
    /// first launch (see the condition at the end of btnAnalyzeAll_Click).
    /// </summary>
    public void lblCleaningTools_Click(object sender, EventArgs e)
    {
      btnAnalyzeAll_Click(null, null);
    }

    /// <summary>
    /// Switches the form to the All view: it unchecks every tool button, expands the tree, brings
    /// ucReportAll forward and shows only the Analyze All headers. It stops at once if
    /// FormUpgrade.IsNeedUpgrade(false) returns true.
    /// </summary>
    public void btnAnalyzeAll_Click(object sender, EventArgs e)
    {
      if (FormUpgrade.IsNeedUpgrade(false))
      {
        return;
      }

      ShowNode(CleaningTools.All);
      _buttonsTools.ForEach(b => b.Checked = false);
      //Expand the Cleaning Tools node in the tree of cleaning tools
      this.treeCleaningTools.ExpandAll();

      this.ucReportAll.HideAnalyzeButtons();
      // An empty tree has no first node to scroll to.
      if (this.treeCleaningTools.Nodes.Count > 0)
      {
        this.treeCleaningTools.Nodes[0].EnsureVisible();
      }

      this.ucReportAll.BringToFront();
      this.splitter1.Visible = this.panelTreeCleaningTools.Visible = true;
      _currentTool = CleaningTools.All;
      UpdateExpertMode();
      UpdateFlowLayoutErrors();
      UpdateUserTrackingPageFileCleaning();

      dvhAnalyzeAll.Visible = true;
      // The image subheader is shown only when the Images view is active and the report has
      // images; otherwise its visibility is left as it was.
      if (dvhAnalyzeAll.GetActive() == DifferentView.DifferentViewType.Images &&
          ucReportAll.ImagesExists())
      {
        dvhiAnalyzeAll.Visible = true;
      }

      dvhWindows.Visible = false;
      dvhBrowsers.Visible = false;
      dvhiWindows.Visible = false;
      dvhiBrowsers.Visible = false;
      dvhApplications.Visible = false;
      dvhiApplications.Visible = false;
      flowLayoutPanelHeaderBtn.Visible = false;
      flowLayoutPanelHeaderChk.Visible = true;
      flowLayoutPanelLargeFilesFilter.Visible = false;

      // A real click has both arguments set and starts analysis. Because || short-circuits,
      // IsFirstLaunch, which clears its setting, is evaluated only for the null/null call from
      // lblCleaningTools_Click. Example: label click on first launch gives false || true, so it
      // analyzes; on later launches it gives false || false, so it only switches views.
      if ((sender != null && e != null) || IsFirstLaunch())
      {
        Analyze(CleaningTools.All);
      }
    }

    /// <summary>
    /// Returns true at most once: when the stored value parses as true, it is rewritten as "False".
    /// A missing or unparsable value makes bool.Parse throw; that is logged and the result is
    /// false.
    /// </summary>
    private bool IsFirstLaunch()
    {
      bool res = false;
      try
      {
        res = bool.Parse(Settings.GetUserSetting("firstLaunch"));
        if (res)
        {
          Settings.SetUserSetting("firstLaunch", false.ToString());
        }
      }
      catch (Exception e)
      {
        Log.Error("Error while reading user.config:" + e.Message);

      }
      return res;

    }

    //Returns the number of checked nodes in cleaning tools tree
    private int GetCountOfCheckedTreeNodes()
    {
      // Only these four subtrees are summed; checked nodes anywhere else in the tree are not
      // counted.
      int res = 0;
      res += CheckboxCount(_nodeBrowsers);
      res += CheckboxCount(_nodeApplications);
      res += CheckboxCount(_nodeWindows);
      res += CheckboxCount(_nodeRegistryCleaner);
      return res;
    }

    //Counts the number of checked leaf elements below the given node of the cleaning tools tree
    private int CheckboxCount(TreeNode node)
    {
      // Recursive: a leaf adds 1 if it is checked, and a parent's own check state is ignored.
      // Example: a parent with leaves A (checked), B (unchecked) and a child C that has two
      // checked leaves gives 1 + 0 + 2 = 3.
      int countChecked = 0;
      if (node.Nodes.Count == 0)
      {
        if (node.Checked)
        {
          countChecked++;
        }
      }
      else
      {
        foreach (TreeNode subNode in node.Nodes)
        {
          countChecked += CheckboxCount(subNode);
        }
      }
      return countChecked;
    }

    //Checks whether the element of the cleaning tools tree with the given key is checked.
    private bool IsChecked(string key)
    {
      // Unknown keys give false instead of throwing, so checks for nodes that are absent from the
      // tree simply read as unchecked.
      return _nodes.ContainsKey(key) && _nodes[key].Checked;
    }

    //gets a tree element of cleaning tools using the special key
    private TreeNode GetNode(string key)
    {
      // Returns null for an unknown key, so callers must handle a missing node.
      if (!_nodes.ContainsKey(key)) { return null; }

      return _nodes[key];
    }

    //Prevents the expansion of parent tree element  even if we press the expand element 
    //it s forced to close (if open) or not be expanded (if  closed). 
    private void treeCleaningTools_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      // _preventExpand is set by the mouse-down handler when a press falls within the double-click
      // interval. doubleInvoke counts calls across both this handler and BeforeCollapse, so two
      // consecutive expand or collapse events are cancelled before _preventExpand is cleared.
      // Example: a double click sets the flag; the first event is cancelled and sets doubleInvoke;
      // the second is cancelled and resets both flags.
      e.Cancel = _preventExpand;

      if (doubleInvoke)
      {
        _preventExpand = false;
        doubleInvoke = false;
      }
      else
      {
        doubleInvoke = true;
      }
    }

    private void treeCleaningTools_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
      // Mirrors BeforeExpand and shares the same two flags, so one expand and one collapse
      // together also count as the pair that clears _preventExpand.
      e.Cancel = _preventExpand;

      if (doubleInvoke)
      {
        _preventExpand = false;
        doubleInvoke = false;
      }
      else
      {
        doubleInvoke = true;
      }
    }

    private void treeCleaningTools_MouseDown(object sender, MouseEventArgs e)
    {
      // _preventExpand becomes true when this press follows the previous one within the system
      // double-click time. Example: with a 500 ms setting, presses 300 ms apart set it and presses
      // 800 ms apart clear it. _lastMouseDown is updated afterwards so the next press is measured
      // from this one.
      var millisecondsSinceLastPress = (int)DateTime.Now.Subtract(_lastMouseDown).TotalMilliseconds;
      _preventExpand = millisecondsSinceLastPress < SystemInformation.DoubleClickTime;
      _lastMouseDown = DateTime.Now;
    }

    /// <summary>
    /// Skype's three nodes are stored in Skype's static fields and passed together, while every
    /// other application is registered with one node. A node whose key is not in the tree is passed
    /// as null. ResetApplicationsCleans runs after all registrations are added.
    /// </summary>
    private void RegisterApplicationsForRTC()
    {
      Skype.tempRTC = this.GetNode("chbRTMSkypeTemp");
      Skype.historyRTC = this.GetNode("chbRTMSkypeHistory");
      Skype.profilesRTC = this.GetNode("chbRTMSkypeProfiles");

      _rtc.AddApplication("iexplore", new InternetExplorer(), "Internet Explorer cleared", GetNode("chbRTMInternetExplorer"));
      _rtc.AddApplication("msedge", new MicrosoftEdge(), "MSEdge cleared", GetNode("chbRTMMSEdge"));
      _rtc.AddApplication("firefox", new MozillaFirefox(), "Mozilla FireFox cleared", GetNode("chbRTMFireFox"));
      _rtc.AddApplication("chrome", new GoogleChrome(), "Google Chrome cleared", GetNode("chbRTMGoogleChrome"));
      _rtc.AddApplication("googletalk", new GoogleTalk(), "Google Talk cleared", GetNode("chbRTMGoogleTalk"));
      _rtc.AddApplication(YahooMessenger.ProcessName, new YahooMessenger(), YahooMessenger.ClearedMessage, GetNode("chbRTMYahooMessenger"));
      _rtc.AddApplication(WindowsLiveMessenger.ProcessName, new WindowsLiveMessenger(), WindowsLiveMessenger.ClearedMessage,
                          GetNode("chbRTMLiveMessenger"));
      _rtc.AddApplication("opera", new Opera(), "Opera cleared", GetNode("chbRTMOpera"));
      _rtc.AddApplication("safari", new Safari(), "Safari cleared", GetNode("chbRTMSafari"));
      _rtc.AddApplication(ICQ.ProcessName, new ICQ(), ICQ.ClearedMessage, GetNode("chbRTMICQ"));
      _rtc.AddApplication(Skype.ProcessName, new Skype(), Skype.ClearedMessage, Skype.tempRTC, Skype.historyRTC, Skype.profilesRTC);
      _rtc.AddApplication(Miranda.ProcessName, new Miranda(), Miranda.ClearedMessage, GetNode("chbRTMMiranda"));
      _rtc.AddApplication(Mirc.ProcessName, new Mirc(), Mirc.ClearedMessage, GetNode("chbRTMmIRC"));
      _rtc.AddApplication("aim", new AIM(), "AIM cleared", GetNode("chbRTMAIM"));
      _rtc.AddApplication(QIP.ProcessName, new QIP(), QIP.ClearedMessage, GetNode("chbRTMQIP"));
      _rtc.AddApplication("brave", new Brave(), "Brave cleared", GetNode("chbRTMBrave"));

      _rtc.ResetApplicationsCleans();
    }

    /// <summary>
    /// Starts the real-time cleaner if any direct child of its node is checked; deeper nodes are
    /// not examined. It is stopped when the node is missing or no child is checked.
    /// </summary>
    private void LoadRTCCheck()
    {
      TreeNode rtcNode = this.GetNode("chkRTMCleaner");
      if (rtcNode != null)
      {
        if (rtcNode.Nodes.Cast<TreeNode>().Any(n => n.Checked))
        {
          _rtc.Start();
          return;
        }
      }

      _rtc.Stop();
    }

    /// <summary>
    /// Sets the parent node's check state before starting or stopping, so the tree matches the
    /// cleaner's state. Setting Checked in code also raises the TreeView's AfterCheck event.
    /// </summary>
    private void RTMChangeState(bool enable)
    {
      TreeNode rtcNode = this.GetNode("chkRTMCleaner");

      if (enable)
      {
        rtcNode.Checked = true;
        _rtc.Start();
      }
      else
      {
        rtcNode.Checked = false;
        _rtc.Stop();
      }
    }

    private void treeCleaningTools_MouseEnter(object sender, EventArgs e)
    {
      // Gives the tree focus as soon as the pointer enters it, unless it already has focus.
      if (!this.treeCleaningTools.Focused)
      {
        this.treeCleaningTools.Focus();
      }
    }

    #region CleanApplications

    /// <summary>
    /// Cleans each selected application in a fixed order, creating a new cleaner for each.
    /// Cancellation is checked before each application, so after a cancel request the remaining
    /// ones are skipped, but one already cleaning runs to the end. An application whose node is
    /// missing or unchecked is skipped.
    /// </summary>
    private void CleanApplications()
    {
      if (this.IsChecked("chbAdobeReader") && !bgWorker.CancellationPending)
      {
        var adobe = new AdobeReader();
        adobe.Clean();
      }

      if (this.IsChecked("chbNotepadPlusPlus") && !bgWorker.CancellationPending)
      {
        var notepadPlusPlus = new NotepadPlusPlus();
        notepadPlusPlus.Clean();
      }

      if (this.IsChecked("chbFoxitReader") && !bgWorker.CancellationPending)
      {
        var foxit = new FoxitReader();
        foxit.Clean();
      }

      if (this.IsChecked("chbSteam") && !bgWorker.CancellationPending)
      {
        var steam = new Steam();
        steam.Clean();
      }

      if (this.IsChecked("chbGoogleEarth") && !bgWorker.CancellationPending)
      {
        var googleEarth = new GoogleEarth();
        googleEarth.Clean();
      }

      if (this.IsChecked("chbSunJava") && !bgWorker.CancellationPending)
      {
        var sunJava = new SunJava();
        sunJava.Clean();
      }

      if (this.IsChecked("chbDaemonTools") && !bgWorker.CancellationPending)
      {
        var daemon = new DaemonTools();
        daemon.Clean();
      }

      if (this.IsChecked("chbUltraISO") && !bgWorker.CancellationPending)
      {
        var ultraISO = new UltraISO();
        ultraISO.Clean();
      }

      // Runs whenever the MS Office node exists, checked or not; the per-program flags passed
      // below decide what is actually cleaned.
      if (this._nodes.ContainsKey("chbMSOffice") && !bgWorker.CancellationPending)
      {
        var office = new MicrosoftOffice();
        office.Clean(this.IsChecked("chbODocumentImaging"), this.IsChecked("chbOAccess"), this.IsChecked("chbOExcel"),
                               this.IsChecked("chbOPowerPoint"), this.IsChecked("chbOWord"), this.IsChecked("chbOPublisher"),
                               this.IsChecked("chbOFrontPage"), this.IsChecked("chbOOutlook"), this.IsChecked("chbOPictureManager"),
                               this.IsChecked("chbOOnenote"), this.IsChecked("chbOInfoPath"), this.IsChecked("chbOProject"),
                               this.IsChecked("chbOAppData"));
      }

      if (this.IsChecked("chbYahooToolbar") && !bgWorker.CancellationPending)
      {
        var yahooToolbar = new YahooToolbar();
        yahooToolbar.Clean();
      }

      if (this.IsChecked("chbGoogleSearch") && !bgWorker.CancellationPending)
      {
        var googleToolbar = new GoogleToolbar();
        googleToolbar.Clean();
      }

      if (this.IsChecked("chbGoogleDesktop") && !bgWorker.CancellationPending)
      {
        var googleDesktop = new GoogleDesktop();
        googleDesktop.Clean();
      }

      if (this.IsChecked("chbMPClassic") && !bgWorker.CancellationPending)
      {
        var media = new MediaPlayerClassic();
        media.Clean();
      }

      if (this.IsChecked("chbWindowsMediaPlayer") && !bgWorker.CancellationPending)
      {
        var mediaPlayer = new WindowsMediaPlayer();
        mediaPlayer.Clean();
      }

      if (this.IsChecked("chbWinamp") && !bgWorker.CancellationPending)
      {
        var winamp = new Winamp();
        winamp.Clean();
      }

      if (this.IsChecked("chbKMPlayer") && !bgWorker.CancellationPending)
      {
        var km = new KMPlayer();
        km.Clean();
      }

      if (this.IsChecked("chbQuickTime") && !bgWorker.CancellationPending)
      {
        var quick = new QuickTime();
        quick.Clean();
      }

      if (this.IsChecked("chbFlashPlayer") && !bgWorker.CancellationPending)
      {
        var flashPlayer = new FlashPlayer();
        flashPlayer.Clean();
      }

      if (this.IsChecked("chbMicrosoftSilverlight") && !bgWorker.CancellationPending)
      {
        var silverlight = new MicrosoftSilverlight();
        silverlight.Clean();
      }

      if (this.IsChecked("chbDivXPlayer") && !bgWorker.CancellationPending)
      {
        var divX = new DivXPlayer();
        divX.Clean();
      }

      if (this.IsChecked("chbAimp") && !bgWorker.CancellationPending)
      {
        var aimp = new Aimp();
        aimp.Clean();
      }

      if (this.IsChecked("chbVLC") && !bgWorker.CancellationPending)
      {
        var vlc = new VLC();
        vlc.Clean();
      }

      if (this.IsChecked("chbInkScape") && !bgWorker.CancellationPending)
      {
        var ink = new InkScape();
        ink.Clean();
      }

      if (this.IsChecked("chbDVDFab") && !bgWorker.CancellationPending)
      {
        var dvdFab = new DVDFab();
        dvdFab.Clean();
      }

      if (this.IsChecked("chbWinrar") && !bgWorker.CancellationPending)
      {
        var winrar = new Winrar();
        winrar.Clean();
      }

      if (this.IsChecked("chbWinZip") && !bgWorker.CancellationPending)
      {
        var winZip = new WinZip();
        winZip.Clean();
      }

      if (this.IsChecked("chbSevenZip") && !bgWorker.CancellationPending)
      {
        var sevenZip = new SevenZip();
        sevenZip.Clean();
      }

      if (this.IsChecked("chbWInAce") && !bgWorker.CancellationPending)
      {
        var winAce = new WinAce();
        winAce.Clean();
      }

      if (this.IsChecked("chbPKZip") && !bgWorker.CancellationPending)
      {
        var pkZip = new PKZip();
        pkZip.Clean();
      }

      if (this.IsChecked("chbVuze") && !bgWorker.CancellationPending)
      {
        var vuze = new Azureus();
        vuze.Clean();
      }

      if (this.IsChecked("chbBitComet") && !bgWorker.CancellationPending)
      {
        var bitComet = new BitComet();
        bitComet.Clean();
      }

      if (this.IsChecked("chbBitSpirit") && !bgWorker.CancellationPending)
      {
        var spirit = new Bitspirit();
        spirit.Clean();
      }

      // uTorrent is cleaned when either of its two nodes is checked, and each flag is passed on
      // separately. Cancellation is tested only after that.
      if (this.IsChecked("chbUtorrentoldDatAndCache") || this.IsChecked("chbUtorrentCurrentTorrents"))
      {
        if (!bgWorker.CancellationPending)
        {
          var utor = new Utorrent();
          utor.Clean(this.IsChecked("chbUtorrentoldDatAndCache"), this.IsChecked("chbUtorrentCurrentTorrents"));
        }
      }

      if (this.IsChecked("chbBittorrentoldDatAndCache") || this.IsChecked("chbBittorrentCurrentTorrents"))
      {
        if (!bgWorker.CancellationPending)
        {
          var bit = new BitTorrent();
          bit.Clean(this.IsChecked("chbBittorrentoldDatAndCache"), this.IsChecked("chbBittorrentCurrentTorrents"));
        }
      }

      if (this.IsChecked("chbGoogleTalk") && !bgWorker.CancellationPending)
      {
        var googleTalk = new GoogleTalk();
        googleTalk.Clean();
      }

      if (this.IsChecked("chbICQ") && !bgWorker.CancellationPending)
      {
        var icq = new ICQ();
        icq.Clean();
      }

      if (this.IsChecked("chbMiranda") && !bgWorker.CancellationPending)
      {
        var miranda = new Miranda();
        miranda.Clean();
      }

      if (this.IsChecked("chbQIP") && !bgWorker.CancellationPending)
      {
        var qip = new QIP();
        qip.Clean();
      }

      // The flags are passed in the order temp, history, profiles, which differs from the order of
      // the checks in the condition above.
      if (this.IsChecked("chbSkypeTemp") || this.IsChecked("chbSkypeProfiles") || this.IsChecked("chbSkypeHistory"))
      {
        if (!bgWorker.CancellationPending)
        {
          var skype = new Skype();
          var skypeTemp = this.IsChecked("chbSkypeTemp");
          var skypeProfiles = this.IsChecked("chbSkypeProfiles");
          skype.Clean(skypeTemp, this.IsChecked("chbSkypeHistory"), skypeProfiles);
        }
      }

      if (this.IsChecked("chbWindowsLive") && !bgWorker.CancellationPending)
      {
        var windowsLive = new WindowsLive();
        windowsLive.Clean();
      }

      if (this.IsChecked("chbWindowsDefender") && !bgWorker.CancellationPending)
      {
        var windowsDefender = new WindowsDefender();
        windowsDefender.Clean();
      }

      if (this.IsChecked("chbYahooMessenger") && !bgWorker.CancellationPending)
      {
        var yahooMessenger = new YahooMessenger();
        yahooMessenger.Clean();
      }

      if (this.IsChecked("chbMIRC") && !bgWorker.CancellationPending)
      {
        var mirc = new Mirc();
        mirc.Clean();
      }

      if (this.IsChecked("chbAIM") && !bgWorker.CancellationPending)
      {
        var aim = new AIM();
        aim.Clean();
      }

      if (this.IsChecked("chbDownloadMaster") && !bgWorker.CancellationPending)
      {
        var download = new DownloadMaster();
        download.Clean();
      }

      if (this.IsChecked("chbFlashGet") && !bgWorker.CancellationPending)
      {
        var flashGet = new FlashGet();
        flashGet.Clean();
      }

      if (this.IsChecked("chbFreshDownload") && !bgWorker.CancellationPending)
      {
        var fresh = new FreshDownload();
        fresh.Clean();
      }

      if (this.IsChecked("chbFreeDownloadManager") && !bgWorker.CancellationPending)
      {
        var downloadManager = new FreeDownloadManager();
        downloadManager.Clean();
      }

      if (this.IsChecked("chbMassDownload") && !bgWorker.CancellationPending)
      {
        var massDownload = new MassDownloader();
        massDownload.Clean();
      }

      if (this.IsChecked("chbACDSee") && !bgWorker.CancellationPending)
      {
        var acdSee = new ACDSee();
        acdSee.Clean();
      }

      if (this.IsChecked("chbNero") && !bgWorker.CancellationPending)
      {
        var nero = new Nero();
        nero.Clean();
      }

      if (IsChecked("chbAVG2013") && !bgWorker.CancellationPending)
      {
        var avg = new AVG2013();
        avg.Clean();
      }

      if (IsChecked("chb4Sync") && !bgWorker.CancellationPending)
      {
        var fourSync = new FourSync();
        fourSync.Clean();
      }

      if (IsChecked("chbCopernicAgent") && !bgWorker.CancellationPending)
      {
        var copernicAgent = new CopernicAgent();
        copernicAgent.Clean();
      }
    }

    /// <summary>
    /// Runs on the worker thread as a DoWork handler and blocks there until every selected
    /// application has been processed.
    /// </summary>
    private void WorkerCleanApplications(object obj, DoWorkEventArgs args)
    {
      CleanApplications();
    }

    private void RemoveCleanApplicationsHandler()
    {
      // DoWork can hold several handlers, so unless this one is detached, a later run started with
      // another handler would also clean applications again.
      this.bgWorker.DoWork -= this.WorkerCleanApplications;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Switches to the Browsers view only when the button is checked after the click. Resetting
    /// _buttonsTools can uncheck this button too, and the last line checks it again. The tree
    /// selection moves to the first root node, or is cleared when the tree is empty.
    /// </summary>
    private void btnToolsBrowsers_Click(object sender, EventArgs e)
    {
      if (this.btnToolsBrowsers.Checked)
      {
        _currentTool = CleaningTools.Browsers;
        this.ucReportBrowsers.HideAnalyzeButtons();
        this.ucReportBrowsers.btnCleanAllBrowsers.Show();
        _buttonsTools.ForEach(b => b.Checked = false);
        ShowNode(CleaningTools.Browsers);
        splitter1.Visible = panelTreeCleaningTools.Visible = true;
        ucReportBrowsers.BringToFront();
        if (this.treeCleaningTools.Nodes.Count > 0)
        {
          this.treeCleaningTools.SelectedNode = this.treeCleaningTools.Nodes[0];
        }
        else
        {
          this.treeCleaningTools.SelectedNode = null;
        }

        UpdateExpertMode();
        UpdateFlowLayoutErrors();
        UpdateUserTrackingPageFileCleaning();

        // As with Analyze All, the image subheader appears only for the Images view with existing
        // images, and the headers for all other tools are hidden.
        dvhBrowsers.Visible = true;
        if (dvhBrowsers.GetActive() == DifferentView.DifferentViewType.Images &&
            ucReportBrowsers.ImagesExists())
        {
          dvhiBrowsers.Visible = true;
        }

        dvhWindows.Visible = false;
        dvhiWindows.Visible = false;
        dvhAnalyzeAll.Visible = false;
        dvhiAnalyzeAll.Visible = false;
        dvhApplications.Visible = false;
        dvhiApplications.Visible = false;
        flowLayoutPanelHeaderBtn.Visible = false;
        flowLayoutPanelHeaderChk.Visible = true;
        flowLayoutPanelLargeFilesFilter.Visible = false;
      }

      // Runs on every click, so the button cannot be left unchecked by clicking it, even after the
      // tool buttons were reset above.
      this.btnToolsBrowsers.Checked = true;
    }

    #endregion
  }
}
