using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using ValsaTo.Core;
using VelroTro.Applications;
using VelroTro.Applications.Windows;
using Xunit;

namespace VelroTro.Tests
{
	// Modify.CleanState and Stats are process-wide.
	[Collection("Modify.CleanState")]
	public class WindowsCleanersTests
	{
		[Fact]
		public void FlashPlayerListsSharedObjectsInAnalyzeAndDeletesThemInClean()
		{
			var file = Helper.AppData + @"\Macromedia\Flash Player\#SharedObjects\VT" + Path.GetRandomFileName() + @"\example.com\a.sol";
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "a");
			Modify.SecureDelete = false;
			Stats.Start();

			Modify.CleanState = CleaningState.Analyze;
			new FlashPlayer().Clean();
			Assert.True(File.Exists(file));
			Assert.Contains(Stats.FilesWork.InfoDeletedFiles, f => Path.GetFileName(f.Path) == "a.sol");

			Modify.CleanState = CleaningState.Clean;
			new FlashPlayer().Clean();
			Assert.False(File.Exists(file));
		}

		[Fact]
		public void RunListListsTheRunHistoryInAnalyzeAndDeletesItInClean()
		{
			const string path = @"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU";
			using (var key = Registry.CurrentUser.CreateSubKey(path)) { key.SetValue("a", @"notepad\1"); key.SetValue("MRUList", "a"); }
			Stats.Start();

			Modify.CleanState = CleaningState.Analyze;
			new RunList().Clean();
			using (var key = Registry.CurrentUser.OpenSubKey(path)) Assert.Equal("a", key.GetValue("MRUList"));
			Assert.Contains(Stats.RegistryWork.Deleted, d => d.SubKeyPath == path && d.KeyName == "a");

			Modify.CleanState = CleaningState.Clean;
			new RunList().Clean();
			using (var key = Registry.CurrentUser.OpenSubKey(path)) Assert.Empty(key.GetValueNames());
		}

		[Fact]
		public void OfficePowerPointAloneListsAndDeletesItsOwnRecentFilesAndKeepsExcels()
		{
			const string powerPoint = @"Software\Microsoft\Office\11.0\PowerPoint\Recent File List", excel = @"Software\Microsoft\Office\11.0\Excel\Recent Files";
			using (var key = Registry.CurrentUser.CreateSubKey(powerPoint)) key.SetValue("File1", @"C:\Docs\talk.ppt");
			using (var key = Registry.CurrentUser.CreateSubKey(excel)) key.SetValue("File1", @"C:\Docs\budget.xls");
			Modify.BackgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
			Stats.Start();
			// The order of FrmFirst's call: document imaging, Access, Excel, PowerPoint, then the other groups.
			Action clean = () => new MicrosoftOffice().Clean(false, false, false, true, false, false, false, false, false, false, false, false, false);
			try
			{
				Modify.CleanState = CleaningState.Analyze;
				clean();
				Assert.Contains(Stats.RegistryWork.Deleted, d => d.SubKeyPath.TrimEnd('\\') == powerPoint);
				Assert.DoesNotContain(Stats.RegistryWork.Deleted, d => d.SubKeyPath.TrimEnd('\\') == excel);

				Modify.CleanState = CleaningState.Clean;
				clean();
				Assert.Null(Registry.CurrentUser.OpenSubKey(powerPoint));
				using (var key = Registry.CurrentUser.OpenSubKey(excel)) Assert.Equal(@"C:\Docs\budget.xls", key.GetValue("File1"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(powerPoint, false);
				Registry.CurrentUser.DeleteSubKeyTree(excel, false);
			}
		}
	}
}
