using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValsaTo.Core.Models.LargeFiles;
using VelroTro;
using static ValsaTo.Core.Helper;

namespace ValsaTo.Core.Forms.UserControls
{
	/// <summary>
	/// Finds the largest files in a folder and its subfolders (the user's folder unless another is
	/// chosen), lists them by size, and deletes the checked ones or opens a file's folder.
	/// </summary>
	public partial class UcLargeFiles : UserControl, INotifyPropertyChanged
	{
		private const int MaxFiles = 100;

		private readonly LargeFilesList _files = new LargeFilesList();
		private LargeFilesFilter _filter;

		public UcLargeFiles()
		{
			InitializeComponent();
			tbFolder.Text = UserProfile;
			dgvLargeFiles.AutoGenerateColumns = false;
			dgvLargeFiles.DataSource = _files;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>The main window's worker, on which the search and the deletion run.</summary>
		internal IBackgroundWorker BackgroundWorker { get; set; }

		/// <summary>The kind of files shown; the main window's filter buttons follow it.</summary>
		public LargeFilesFilter Filter
		{
			get { return _filter; }
			set
			{
				if (_filter == value) return;
				_filter = value;
				_files.Filter = FilterName;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Filter"));
			}
		}

		/// <summary>The list's filter: null shows all, as LargeFilesList.RemoveFilter does.</summary>
		private string FilterName => _filter == LargeFilesFilter.All ? null : _filter.ToString();

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (var dialog = new FolderBrowserDialog { SelectedPath = tbFolder.Text })
			{
				if (dialog.ShowDialog() == DialogResult.OK)
					tbFolder.Text = dialog.SelectedPath;
			}
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			string folder = tbFolder.Text;
			List<LargeFilesListItem> found = null;
			RunTask(() => found = FindLargestFiles(folder), () =>
			{
				// A search that failed (its error is logged) found nothing.
				_files.Clear();
				found?.ForEach(_files.Add);
				_files.Filter = FilterName;
			});
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			dgvLargeFiles.EndEdit();
			int count = _files.Count(f => f.Checked);
			if (count > 0 && FormMessage.Show("Delete the " + count + " checked files?", "ValsaTo", MessageBoxButtons.YesNo, "Cancel") == DialogResult.Yes)
				DeleteCheckedFiles();
		}

		/// <summary>
		/// Deletes through ModifyFileSystem (shredding if the settings ask so), which deletes only
		/// in the Clean state. The list drops its filter on any change, so the view shows all too.
		/// </summary>
		private void DeleteCheckedFiles()
		{
			var chosen = _files.Where(f => f.Checked).ToList();
			RunTask(() =>
			{
				var cached = Modify.CleanState;
				Modify.CleanState = CleaningState.Clean;
				try
				{
					chosen.ForEach(f => ModifyFileSystem.DeleteFile(f.FilePath));
				}
				finally
				{
					Modify.CleanState = cached;
				}
			}, () =>
			{
				Filter = LargeFilesFilter.All;
				chosen.Where(f => !File.Exists(f.FilePath)).ToList().ForEach(f => _files.Remove(f));
			});
		}

		private void btnOpenFolder_Click(object sender, EventArgs e)
		{
			var item = dgvLargeFiles.CurrentRow?.DataBoundItem as LargeFilesListItem;
			if (item == null) return;
			try
			{
				Process.Start(Path.GetDirectoryName(item.FilePath));
			}
			catch (Exception ex)
			{
				Log.Error(LogMessages.UnknownException, ex);
			}
		}

		/// <summary>Runs work on the worker, then done on this control's thread.</summary>
		private void RunTask(Action work, Action done)
		{
			var worker = BackgroundWorker;
			if (worker == null || worker.IsBusy) return;
			// The main window's completion handler then updates no report view.
			Modify.Tool = CleaningTools.LargeFiles;
			panelButtons.Enabled = panelFolder.Enabled = false;
			worker.StartTask(() =>
			{
				try
				{
					worker.ReportProgress(1, 0);
					work();
				}
				catch (Exception ex)
				{
					Log.Error(LogMessages.UnknownException, ex);
				}
				worker.ParentSynchronizationContextPost(() =>
				{
					panelButtons.Enabled = panelFolder.Enabled = true;
					done();
				});
			});
		}

		/// <summary>
		/// The MaxFiles largest files under folder, largest first, each with its share of their
		/// total size. Folders that cannot be read and links to folders are skipped.
		/// </summary>
		private List<LargeFilesListItem> FindLargestFiles(string folder)
		{
			var found = new List<LargeFilesListItem>();
			var folders = new Stack<DirectoryInfo>();
			folders.Push(new DirectoryInfo(folder));
			while (folders.Count > 0 && !BackgroundWorker.CancellationPending)
			{
				var directory = folders.Pop();
				try
				{
					found.AddRange(directory.GetFiles().Where(f => f.Exists).Select(f =>
						new LargeFilesListItem { FilePath = f.FullName, FileSize = (ulong)f.Length, Attributes = f.Attributes }));
					foreach (var subdirectory in directory.GetDirectories())
						if ((subdirectory.Attributes & FileAttributes.ReparsePoint) == 0)
							folders.Push(subdirectory);
				}
				catch (UnauthorizedAccessException)
				{
				}
				catch (IOException)
				{
				}
				if (found.Count > 10 * MaxFiles)
					found = found.OrderByDescending(f => f.FileSize).Take(MaxFiles).ToList();
			}

			found = found.OrderByDescending(f => f.FileSize).Take(MaxFiles).ToList();
			double total = found.Sum(f => (double)f.FileSize);
			found.ForEach(f => f.Percentage = total > 0 ? Math.Round(f.FileSize / total * 100, 1) : 0);
			return found;
		}

		private void dgvLargeFiles_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex == colSize.Index && e.Value is ulong)
			{
				e.Value = new Stats.FilesWork.FileSize { Bytes = (long)(ulong)e.Value }.ProperFileSize;
				e.FormattingApplied = true;
			}
		}

		private void dgvLargeFiles_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// A check takes effect at once, not when the cell is left.
			if (dgvLargeFiles.IsCurrentCellDirty)
				dgvLargeFiles.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}
	}
}
