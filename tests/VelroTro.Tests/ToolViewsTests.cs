using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.Forms.UserControls;
using Xunit;

namespace VelroTro.Tests
{
	[Collection("Modify.CleanState")]
	public class ToolViewsTests
	{
		private static object Call(object target, string name, params object[] args) =>
			target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

		[Fact]
		public void ShredderListTakesDroppedFilesAndFoldersAndForgetsTheRowsItRemoves()
		{
			var root = Path.Combine(Path.GetTempPath(), "vt-shredlist-" + Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(root, "dir"));
			File.WriteAllText(Path.Combine(root, "a.bin"), "a");
			File.WriteAllText(Path.Combine(root, "b.bin"), "b");
			using (var form = new Form())
			try
			{
				var shredder = new UcShredder();
				form.Controls.Add(shredder);
				form.Show();
				var grid = (DataGridView)shredder.Controls.Find("dgvShredderList", true)[0];
				DragEventArgs Drop(params string[] names) => new DragEventArgs(new DataObject(DataFormats.FileDrop, Array.ConvertAll(names, n => Path.Combine(root, n))), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);

				Call(shredder, "dgvShredderList_DragDrop", grid, Drop("a.bin", "dir", "missing.bin"));
				Assert.Equal(new[] { "a.bin", "dir" }, new[] { grid.Rows[0].Cells[1].Value, grid.Rows[1].Cells[1].Value });
				Assert.Equal(2, grid.RowCount);

				grid.Rows[0].Selected = true;
				((Button)shredder.Controls.Find("btnShredderDeleteItem", true)[0]).PerformClick();
				Call(shredder, "dgvShredderList_DragDrop", grid, Drop("b.bin"));
				Assert.Equal(new object[] { "dir", "b.bin" }, new[] { grid.Rows[0].Cells[1].Value, grid.Rows[1].Cells[1].Value });

				((Button)shredder.Controls.Find("btnShredderClearList", true)[0]).PerformClick();
				Call(shredder, "dgvShredderList_DragDrop", grid, Drop("a.bin"));
				Assert.Equal(1, grid.RowCount);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void StartWithWindowsWritesAndRemovesTheRunEntryAfterAnAnalysis()
		{
			const string run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
			var state = Modify.CleanState;
			Modify.CleanState = CleaningState.Analyze;
			try
			{
				Settings.SetStartupOptions(true);
				using (var key = Registry.CurrentUser.OpenSubKey(run))
					Assert.Equal(Application.ExecutablePath, key.GetValue("ValsaTo"));
				Assert.Equal(CleaningState.Analyze, Modify.CleanState);

				Settings.SetStartupOptions(false);
				using (var key = Registry.CurrentUser.OpenSubKey(run))
					Assert.Null(key.GetValue("ValsaTo"));
			}
			finally
			{
				Modify.CleanState = state;
			}
		}
	}
}
