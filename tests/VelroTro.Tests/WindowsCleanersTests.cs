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
	}
}
