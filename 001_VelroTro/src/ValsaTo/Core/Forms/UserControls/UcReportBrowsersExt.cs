using System;
using System.Linq;
using System.Windows.Forms;
using BrowsersExtensions;
using VelroTro;

namespace ValsaTo.Core.Forms.UserControls
{
	/// <summary>
	/// The Toolbars and Plugins tools: lists the browser add-ons that Tool names, each with a check
	/// box, and removes the checked ones. Analyze and Remove run in the main form's background
	/// worker, which calls Init and RemoveExtensions.
	/// </summary>
	public partial class UcReportBrowsersExt : UserControl
	{
		public UcReportBrowsersExt()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Toolbars or Plugins.
		/// </summary>
		public CleaningTools Tool { get; set; } = CleaningTools.Toolbars;

		/// <summary>
		/// The hosting FrmFirst, late-bound.
		/// </summary>
		private dynamic FormMain => ParentForm;

		private void OnUiThread(Action action)
		{
			if (InvokeRequired) Invoke(action); else action();
		}

		/// <summary>
		/// Reads the add-ons anew and lists them, checked as the select-all box is.
		/// </summary>
		public void Init()
		{
			var items = Tool == CleaningTools.Plugins ? BrowserExtensions.GetPlugins() : BrowserExtensions.GetToolbars();
			OnUiThread(() =>
			{
				chlbExtensions.Items.Clear();
				items.ForEach(item => chlbExtensions.Items.Add(item, chbSelectExtensions.Checked));
			});
		}

		/// <summary>
		/// Removes the checked add-ons, then lists what is left.
		/// </summary>
		public void RemoveExtensions()
		{
			BrowserExtension[] items = null;
			OnUiThread(() => items = chlbExtensions.CheckedItems.Cast<BrowserExtension>().ToArray());
			foreach (var item in items)
			{
				item.Remove();
			}
			Init();
		}

		public void ChangeState(bool enabled)
		{
			OnUiThread(() => btnAnalyze.Enabled = btnRemove.Enabled = chbSelectExtensions.Enabled = chlbExtensions.Enabled = enabled);
		}

		private void btnAnalyze_Click(object sender, EventArgs e)
		{
			if (FormMain.IsNeedUpgradeWithoutUiActions()) return;

			FormMain.GetBrowsersExtensions(Tool);
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (FormMain.IsNeedUpgradeWithoutUiActions() || chlbExtensions.CheckedItems.Count == 0) return;

			Modify.CleanState = CleaningState.Clean;
			Modify.IsCleaningCall = true;
			FormMain.DeleteBrowsersExtensions(Tool);
		}

		private void chbSelectExtensions_CheckedChanged(object sender, EventArgs e)
		{
			for (var i = 0; i < chlbExtensions.Items.Count; i++)
			{
				chlbExtensions.SetItemChecked(i, chbSelectExtensions.Checked);
			}
		}
	}
}
