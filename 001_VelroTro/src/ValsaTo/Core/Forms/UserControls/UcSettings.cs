using System;
using System.Linq;
using System.Windows.Forms;
using VelroTro;

namespace ValsaTo.Core.Forms.UserControls
{
	/// <summary>
	/// The settings view. Its check boxes, combo boxes and date picker are saved to settings.xml and
	/// restored by their Name (Settings.SaveSettings / ReadSettingsXMLFile), so the names must stay.
	/// </summary>
	public partial class UcSettings : UserControl
	{
		/// <summary>Days between scheduled cleanings for each item of cmbSchedulerPeriod; 0 runs once.</summary>
		private static readonly int[] SchedulerPeriodDays = { 0, 1, 7 };

		private readonly ShredderSettings _shredderSettings = new ShredderSettings();

		// Kept apart from the combo box, since the shredder reads it from a worker thread.
		private ShredderMode _shredderMode;

		public UcSettings()
		{
			InitializeComponent();
		}

		public bool AnalyzeOnStartup => chbAnalyzeOnStartup.Checked;
		public bool CleanOnStartup => chbCleanOnStartup.Checked;
		public bool StartOnStartup => chbStartOnStartup.Checked;
		public bool MinimizeToSystemTray => chbMinimizeToSystemTray.Checked;
		public bool ShowPopupTrayNotification => chbShowPopupTrayNotification.Checked;
		public ShredderMode ShredderMode => _shredderMode;

		/// <summary>The scheduled cleaning as the view shows it now.</summary>
		public ShredderSettings ShredderSettings
		{
			get
			{
				_shredderSettings.Enabled = chbScheduler.Checked;
				_shredderSettings.Start = dtpScheduler.Value;
				_shredderSettings.PeriodDays = SchedulerPeriodDays[Math.Max(0, cmbSchedulerPeriod.SelectedIndex)];
				return _shredderSettings;
			}
		}

		/// <summary>
		/// Runs before the settings are read. The shredder mode stays unselected, so that
		/// SetShredderModeDefaultIfEmpty can tell whether settings.xml held one.
		/// </summary>
		public void Initialize()
		{
			dtpScheduler.Value = DateTime.Today.AddHours(12);
		}

		public void SetDefaultCheckBoxValues()
		{
			chbStartOnStartup.Checked = true;
			chbAnalyzeOnStartup.Checked = false;
			chbCleanOnStartup.Checked = false;
			chbMinimizeToSystemTray.Checked = true;
			chbShowPopupTrayNotification.Checked = true;
			chbSecureDelete.Checked = false;
			chbScheduler.Checked = false;
			cmbSchedulerPeriod.SelectedIndex = 1;
			cmbShredderMode.SelectedIndex = (int)ShredderMode.ZeroFill;
		}

		/// <summary>Picks the default shredder mode when the settings named none.</summary>
		public void SetShredderModeDefaultIfEmpty()
		{
			if (cmbShredderMode.SelectedIndex < 0)
				cmbShredderMode.SelectedIndex = (int)ShredderMode.ZeroFill;
		}

		public void SetButtonEnable(bool enabled)
		{
			btnSave.Enabled = enabled;
		}

		public void SetShredderModeEnable(bool enabled)
		{
			cmbShredderMode.Enabled = enabled;
		}

		/// <summary>
		/// Starts or stops the main window's scheduler timer, whose ticks ask
		/// ShredderSettings.IsShredTime. Late-bound, as ShredderAlgorithm reaches the main window.
		/// </summary>
		public void CheckSchedulerEnabled()
		{
			dynamic form = ParentForm;
			if (form == null) return;
			if (chbScheduler.Checked)
				form.TimerStart();
			else
				form.TimerStop();
		}

		private void chbScheduler_CheckedChanged(object sender, EventArgs e)
		{
			CheckSchedulerEnabled();
		}

		private void chbSecureDelete_CheckedChanged(object sender, EventArgs e)
		{
			Modify.SecureDelete = chbSecureDelete.Checked;
		}

		private void cmbShredderMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			_shredderMode = (ShredderMode)Math.Max(0, cmbShredderMode.SelectedIndex);
		}

		/// <summary>
		/// Writes settings.xml as the main window does when it has none: from its content panel and
		/// its tree (FrmFirst.ReadSettingsXMLFile), then applies the startup choice.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			dynamic form = ParentForm;
			Control content = ParentForm.Controls.Find("kryptonPanelContent", true).FirstOrDefault() ?? ParentForm;
			Settings.SaveSettings(content, form.NodesTools);
			Settings.SetStartupOptions(StartOnStartup);
		}
	}

	/// <summary>The scheduled cleaning: from Start on, once or every PeriodDays days.</summary>
	public class ShredderSettings
	{
		private DateTime _lastShred;

		public bool Enabled { get; set; }
		public DateTime Start { get; set; }
		public int PeriodDays { get; set; }

		/// <summary>
		/// True once for each scheduled time, when asked within the minute it falls in; the main
		/// window's timer asks every ten seconds.
		/// </summary>
		public bool IsShredTime(DateTime now)
		{
			var due = Start.Date.AddHours(Start.Hour).AddMinutes(Start.Minute);
			if (!Enabled || now < due) return false;
			if (PeriodDays > 0)
				due = due.AddDays(Math.Floor((now - due).TotalDays / PeriodDays) * PeriodDays);
			if (now >= due.AddMinutes(1) || due == _lastShred) return false;
			_lastShred = due;
			return true;
		}
	}
}
