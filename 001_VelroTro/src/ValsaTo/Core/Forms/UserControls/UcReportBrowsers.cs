/*
 * Shows the result of a browser analysis and lets the user choose which found items to clean.
 * LoadData fills a checked list from Stats in a fixed order: files, registry keys, database
 * queries, then custom works. ParseUserChoice later walks that same order by index, copying
 * unchecked items into the "user chooses to save" collections, before DelegateButton starts the
 * cleaning. Every ViewState change calls back into the parent form, so Initialize must run before
 * any state change. ViewChanged switches between the report, images and documents panels, and
 * ChangeState and FinishAction manage the Clean, Close and Save Report buttons around a run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BrowsersExtensions;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.Forms.UserControls.DifferentView;
using VelroTro;

namespace ValsaTo.Core.Forms.UserControls
{
  public partial class UcReportBrowsers : UserControl, IDifferentView
  {
    #region Fields & Properties

    public delegate void DelegateButtonClick(object sender, EventArgs e);

    /// <summary>
    /// Invoked with null sender and args by btnClean_Click to start cleaning, and set to null by
    /// FinishAction once CleanState is Clean. If nothing has assigned it, the invocation throws
    /// inside btnClean_Click's try and is only logged.
    /// </summary>
    public DelegateButtonClick DelegateButton;

    private FrmFirst _formMain;
    private DifferentViewType _viewType;
    private DifferentViewState _viewState;

    /// <summary>
    /// The setter always calls _formMain.UpdateExpertMode, so assigning it while _formMain is still
    /// null (before Initialize) throws.
    /// </summary>
    DifferentViewState ViewState
    {
      get => _viewState;

      set
      {
        _viewState = value;

        _formMain.UpdateExpertMode();
      }
    }

    #endregion

    #region Constructors

    public UcReportBrowsers()
    {
      InitializeComponent();

      HideAnalyzeButtons();
    }

    #endregion

    #region Properties

    /// <summary>
    /// True while the Close button is visible or the parent form's background worker is busy.
    /// </summary>
    private bool IsInProcess => btnClose.Visible || _formMain.bgWorker.IsBusy;

    /// <summary>
    /// Exactly one of the two views is shown: the checked list with its check-all box, or the
    /// read-only text report. The getter returns the table's Visible, which WinForms also reports
    /// as false while any ancestor is hidden.
    /// </summary>
    public bool ExpertMode
    {
      get
      {
        return tableLayoutPanelExpert.Visible;
      }
      set
      {
        if (value == true)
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

    #endregion

    #region Usual Methods

    /// <summary>
    /// Must be called once the control sits on its form. ParentForm is null before that, leaving
    /// _formMain null, and a parent form that is not FrmFirst makes the cast throw.
    /// </summary>
    public void Initialize()
    {
      _formMain = (FrmFirst)ParentForm;
    }

    public void PresentData()
    {
      Visible = true;

      LoadData();
    }

    /// <summary>
    /// In Analyze state, rebuilds the list so that every item starts checked, with i tracking the
    /// index of the item just added. Otherwise it empties the four save-choice collections. Either
    /// way CleanState ends as Clean, so a second call without a new analysis takes the else branch.
    /// </summary>
    void LoadData()
    {
      try
      {
        Helper.GetCorrectTime(Stats.TimeCleaning);
      
        if (VelroTro.Modify.CleanState == CleaningState.Analyze)
        {
          chlbReport.Items.Clear();
          // Under Mono each item added outside an update lays the whole list out again.
          chlbReport.BeginUpdate();

          // The four loops below fix the index layout ParseUserChoice depends on. For example,
          // with 3 files and 2 registry keys, the registry items land at indices 3 and 4.
          int i = 0;

          foreach (var file in Stats.FilesWork.InfoDeletedFiles)
          {
            chlbReport.Items.Add(file.PathAndSize + " to be deleted");
            chlbReport.SetItemChecked(i, true);
            i++;
          }

          foreach (var reg in Stats.RegistryWork.Deleted)
          {
            chlbReport.Items.Add(reg.FullRegistryPath + " to be deleted");
            chlbReport.SetItemChecked(i, true);
            i++;
          }

          foreach (var db in Stats.DatabaseWork.PathsForQueries)
          {
            chlbReport.Items.Add("Query to be сompleted to: " + db);
            chlbReport.SetItemChecked(i, true);
            i++;
          }
          
          foreach (var work in Stats.CustomWork.Works)
          {
            chlbReport.Items.Add(work);
            chlbReport.SetItemChecked(i, true);
            i++;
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

        _formMain.dvhiBrowsers.SetImages(Stats.Images);
        viewDocuments.SetData(Stats.DocumentsAndSiteUrls);

        rtbReport.Text = Stats.GetStatisticMessage(false);

        VelroTro.Modify.CleanState = CleaningState.Clean;
      }
      catch (Exception ex)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
      }
    }

    /// <summary>
    /// Does nothing when an upgrade is needed. ParseUserChoice must run before the delegate is
    /// invoked, so the save lists are filled before cleaning reads them.
    /// </summary>
    private void btnClean_Click(object sender, EventArgs e)
    {
      if (FormUpgrade.IsNeedUpgrade(false))
        return;

      try
      {
        ViewState = DifferentViewState.Processing;

        VelroTro.Modify.CleanState = CleaningState.Clean;

        ParseUserChoice();

        ExpertMode = false;
        btnClean.Text = @"Cleaning...";
        btnClean.Enabled = false;
        btnClose.Enabled = false;

        VelroTro.Modify.IsCleaningCall = true;

        // Go to cleaning
        DelegateButton.Invoke(null, null);
      }
      catch (Exception ex)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
      }
    }

    /// <summary>
    /// Maps list indices back to their sources using running offsets. An unchecked item means keep
    /// it. With 3 files, 2 registry keys, 1 query and 2 works, files are 0–2, registry keys 3–4,
    /// the query is 5 and works are 6–7. This assumes Stats has the same counts as when LoadData
    /// built the list; an index past the list's end throws and is logged, leaving the save lists
    /// only partly filled.
    /// </summary>
    void ParseUserChoice()
    {
      try
      {
        int filesMax = Stats.FilesWork.InfoDeletedFiles.Count;
        int registryMax = Stats.RegistryWork.Deleted.Count;

        for (int i = 0; i < filesMax; i++)
        {
          if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
          {
            Stats.FilesWork.FilesUserChoosesToSave.Add(Stats.FilesWork.InfoDeletedFiles[i].Path);
          }
        }

        int registryEnd = filesMax + registryMax;
        var registryPaths = Stats.RegistryWork.Deleted;

        for (int i = filesMax, j = 0; i < registryEnd; i++, j++)
        {
          if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
          {
            Stats.RegistryWork.RegistryUserChoosesToSave.Add(registryPaths[j]);
          }
        } 
        
        int dbsMax = Stats.DatabaseWork.PathsForQueries.Count;

        int dbEnd = filesMax + registryMax + dbsMax;
        // Copied to an array so the j-th entry can be read by position, matching the list index i.
        var dbs = Stats.DatabaseWork.PathsForQueries.ToArray();

        for (int i = registryEnd, j = 0; i < dbEnd; i++, j++)
        {
          if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
          {
            Stats.DatabaseWork.DbItemsUserChoosesToSave.Add(dbs[j]);
          }
        }
          
        int worksMax = Stats.CustomWork.Works.Count;

        int customEnd = filesMax + registryMax + dbsMax + worksMax;

        var works = Stats.CustomWork.Works.ToArray();

        for (int i = dbEnd, j = 0; i < customEnd; i++, j++) 
        {
          if (chlbReport.GetItemCheckState(i) == CheckState.Unchecked)
          {
            Stats.CustomWork.WorksUserChoosesToSave.Add(works[j]);
          }
        }
      }
      catch (Exception ex)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
      }
    }

    /// <summary>
    /// Returns the control to its pre-analysis state. ChangeState(false) hides Clean, Close and
    /// Save Report. FinishAction then re-enables Clean and Close without showing them, and drops
    /// the delegate when CleanState is Clean. Finally the user's choices in Stats are cleared.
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
      catch (Exception ex)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
      }
    }

    /// <summary>
    /// Clears the text report and empties both the form's image viewer and the documents view.
    /// </summary>
    public void Clear()
    {
      rtbReport.BringToFront();
      rtbReport.Clear();

      _formMain.dvhiBrowsers.SetImages(null);
      viewDocuments.SetData(null);
    }

    private void btnSaveReport_Click(object sender, EventArgs e)
    {
      try
      {
        using var dlg = new SaveFileDialog { Filter = @"txt file (*.txt)|*.txt|All files (*.*)|*.*", RestoreDirectory = true, FileName = "report.txt" };
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          System.IO.File.WriteAllText(dlg.FileName, rtbReport.Text);
        } 
      }
      catch (Exception ex)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
      }
    }

    /// <summary>
    /// Undoes the "Cleaning..." text and the disabled buttons set by btnClean_Click.
    /// </summary>
    public void FinishAction()
    {
      try
      {
        btnClean.Enabled = true;
        btnClose.Enabled = true;

        btnClean.Text = @"Clean";

        // After a clean there is nothing left to clean, so the Clean button is hidden and
        // the cleaning delegate is dropped.
        if (VelroTro.Modify.CleanState == CleaningState.Clean)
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

    #endregion

    #region Event Handling

    /// <summary>
    /// Applies the check-all box to every item; with an empty list nothing changes.
    /// </summary>
    private void chbSelectReportItems_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        bool isChecked = chbSelectReportItems.Checked;

        for (int i = 0; i < chlbReport.Items.Count; i++)
        {
          chlbReport.SetItemChecked(i, isChecked);
        }
      }
      catch (Exception ex)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
      }
    }

    #endregion

    #region User Control Visibility

    /// <summary>
    /// Save Report is enabled and shown only when Close is visible, the Report view is active and
    /// the caller passes true. ChangeState sets Close's visibility first, so ChangeState(true) in
    /// the Report view shows it.
    /// </summary>
    public void SetSaveReportButtonState(bool enabled)
    {
      btnSaveReport.Enabled = btnClose.Visible && _viewType == DifferentViewType.Report && enabled;
      btnSaveReport.Visible = btnClose.Visible && _viewType == DifferentViewType.Report && enabled;
    }

    /// <summary>
    /// Sets Clean and Close together to the given state, then derives Save Report from the result.
    /// </summary>
    public void ChangeState(bool enabledAndVisible)
    {
      btnClean.Enabled = enabledAndVisible;
      btnClean.Visible = enabledAndVisible;
      btnClose.Enabled = enabledAndVisible;
      btnClose.Visible = enabledAndVisible;

      SetSaveReportButtonState(enabledAndVisible);
    }

    #endregion

    #region buttons cleaning methods

    /// <summary>
    /// Hidden by the constructor via HideAnalyzeButtons. When shown and no upgrade is needed, it
    /// marks the view Processing and asks the form to analyze every browser.
    /// </summary>
    private void btnCleanAllBrowsers_Click(object sender, EventArgs e)
    {
      if (FormUpgrade.IsNeedUpgrade(false))
        return;

      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.All);
    }

    /// <summary>
    /// Each per-browser handler follows the same pattern: mark the view Processing, then ask the
    /// form to analyze one BrowserType. Unlike the all-browsers button, these skip the upgrade
    /// check.
    /// </summary>
    private void btnCleanSafari_Click(object sender, EventArgs e)
    {
      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.Safari);
    }

    private void btnCleanMSEdge_Click(object sender, EventArgs e)
    {
      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.MsEdge);
    }

    private void btnCleanOpera_Click(object sender, EventArgs e)
    {
      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.Opera);
    }

    private void btnCleanGoogleChrome_Click(object sender, EventArgs e)
    {
      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.Chrome);
    }

    private void btnCleanBrave_Click(object sender, EventArgs e)
    {
      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.Brave);
    }

    private void btnCleanFireFox_Click(object sender, EventArgs e)
    {
      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.Firefox);
    }

    private void btnCleanIE_Click(object sender, EventArgs e)
    {
      ViewState = DifferentViewState.Processing;

      _formMain.Analyze(CleaningTools.Browsers, BrowserType.IE);
    }

    public void HideAnalyzeButtons()
    {
      btnCleanAllBrowsers.Hide();
    }
    #endregion

    #region

    /// <summary>
    /// Cancellation is only requested while the form's background worker is busy; otherwise the
    /// click does nothing.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      if (_formMain.bgWorker.IsBusy)
      {
        _formMain.bgWorker.CancelAsync();
      }
    }

    #endregion

    #region IDifferentView

    /// <summary>
    /// _viewType is stored even for view types the switch does not handle; in that case the panels
    /// and the Save Report button keep their current state.
    /// </summary>
    public void ViewChanged(object sender, DifferentViewHeader.ViewEventArgs e)
    {
      _viewType = e.ViewType;

      // Only the Report case passes true, so Save Report shows there alone, while Close is shown.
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
    }

    public DifferentViewType GetViewType()
    {
      return _viewType;
    }

    /// <summary>
    /// Reading this through the property does not notify the form; only setting it does.
    /// </summary>
    public DifferentViewState GetViewState()
    {
      return ViewState;
    }

    public bool ImagesExists()
    {
      return viewImages.ImagesExists;
    }

    /// <summary>
    /// Passes the header's images straight to the images view.
    /// </summary>
    public void ViewImageChanged(object sender, DifferentViewHeaderImages.ViewImagesEventArgs e)
    {
      viewImages.SetImages(e.Images);
    }
    #endregion
  }
}
