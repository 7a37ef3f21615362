using System;
using System.Linq;
using System.Windows.Forms;
using ValsaTo.Core.RegistryBackup;
using VelroTro;

namespace ValsaTo.Core.Forms.UserControls
{
	/// <summary>
	/// The Registry Backup tool: lists the .reg backups that the cleans write and restores or
	/// removes them.
	/// </summary>
	public partial class UcReportRegistryBackup : UserControl
	{
		public UcReportRegistryBackup()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Reloads the list; the main form calls it also off the UI thread.
		/// </summary>
		public void Init()
		{
			var items = RegistryBackupItem.GetAllItems().ToList();
			Action show = () => dgvBackups.DataSource = items;
			if (InvokeRequired) Invoke(show); else show();
		}

		private RegistryBackupItem[] SelectedItems =>
			dgvBackups.SelectedRows.Cast<DataGridViewRow>().Select(r => (RegistryBackupItem)r.DataBoundItem).ToArray();

		private void btnRestore_Click(object sender, EventArgs e)
		{
			var item = SelectedItems.FirstOrDefault();
			if (item == null ||
			    FormMessage.Show("Restore the registry from the backup of " + item.Date + "?", Application.ProductName, MessageBoxButtons.YesNo, "No") != DialogResult.Yes)
				return;

			FormMessage.Show(item.Restore() ? "The registry has been restored." : "The backup could not be restored.", Application.ProductName, MessageBoxButtons.OK, "Cancel");
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			foreach (var item in SelectedItems)
			{
				item.Remove();
			}
			Init();
		}

		private void btnRemoveAll_Click(object sender, EventArgs e)
		{
			if (dgvBackups.Rows.Count == 0 ||
			    FormMessage.Show("Remove all registry backups?", Application.ProductName, MessageBoxButtons.YesNo, "No") != DialogResult.Yes)
				return;

			RegistryBackupItem.RemoveAll();
			Init();
		}
	}
}
