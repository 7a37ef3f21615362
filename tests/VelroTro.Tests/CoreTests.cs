using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.Enums;
using ValsaTo.Core.RegistryBackup;
using Xunit;

namespace VelroTro.Tests
{
	// Modify.CleanState and Stats are process-wide.
	[Collection("Modify.CleanState")]
	public class CoreTests
	{
		private static string NewTempDir()
		{
			var dir = Path.Combine(Path.GetTempPath(), "vt-core-" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void ModifyRegistryRecordsInAnalyzeAndDeletesOnlyInClean()
		{
			var path = @"Software\VelroTroTest" + Guid.NewGuid().ToString("N");
			using (var key = Registry.CurrentUser.CreateSubKey(path)) key.SetValue("v", "x");
			try
			{
				Modify.CleanState = CleaningState.Analyze;
				Assert.Equal(RegistryResult.True, ModifyRegistry.DeleteValue(Registry.CurrentUser, path, "v"));
				using (var key = Registry.CurrentUser.OpenSubKey(path)) Assert.NotNull(key.GetValue("v"));
				Assert.Contains(Stats.RegistryWork.Deleted, d => d.SubKeyPath == path && d.KeyName == "v");

				Modify.CleanState = CleaningState.Clean;
				Assert.Equal(RegistryResult.True, ModifyRegistry.DeleteValue(Registry.CurrentUser, path, "v"));
				using (var key = Registry.CurrentUser.OpenSubKey(path)) Assert.Null(key.GetValue("v"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(path, false);
			}
		}

		[Fact]
		public void DeletingAKeysValuesKeepsItsDefaultValue()
		{
			var path = @"Software\VelroTroTest" + Guid.NewGuid().ToString("N");
			using (var key = Registry.CurrentUser.CreateSubKey(path)) { key.SetValue("", "d"); key.SetValue("v", "x"); }
			try
			{
				// As the Run list cleaner does it.
				Modify.CleanState = CleaningState.Clean;
				Assert.Equal(RegistryResult.True, new ModifyRegistry { BaseRegistryKey = Registry.CurrentUser, SubKeyPath = path }.DeleteSubKeyValues());
				using (var key = Registry.CurrentUser.OpenSubKey(path)) Assert.Equal(new[] { "" }, key.GetValueNames());
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(path, false);
			}
		}

		[Fact]
		public void ClearDirectoryListsInAnalyzeAndDeletesInClean()
		{
			var dir = NewTempDir();
			var file = Path.Combine(dir, "sub", "b.tmp");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "b");
			Modify.SecureDelete = false;

			Modify.CleanState = CleaningState.Analyze;
			Assert.True(ModifyFileSystem.ClearDirectory(dir));
			Assert.True(File.Exists(file));
			Assert.Contains(Stats.FilesWork.InfoDeletedFiles, f => f.Path == file);

			Modify.CleanState = CleaningState.Clean;
			Assert.True(ModifyFileSystem.ClearDirectory(dir));
			Assert.False(Directory.Exists(dir));
		}

		[Fact]
		public void SavedActivationInformationLoadsBack()
		{
			var file = Path.Combine(NewTempDir(), "license.txt");
			Serializer.SerializeObject(file, new ValsaTo.Core.License.ActivationInformation { LicenseKey = "[ABC-DEF-GHI]", ExperationDate = "2000-01-01" });

			Assert.Equal("[ABC-DEF-GHI]", Serializer.DeSerializeObject(file).LicenseKey);
		}

		[Fact]
		public void ShredOverwritesTheContentsThenDeletesTheFile()
		{
			var dir = NewTempDir();
			var file = Path.Combine(dir, "secret.txt");
			var link = Path.Combine(dir, "link");
			File.WriteAllText(file, "secret data");
			Process.Start(new ProcessStartInfo("ln", $"\"{file}\" \"{link}\"") { UseShellExecute = false }).WaitForExit();

			Assert.Equal(ShredderResult.Success, new ShredderAlgorithm(file).Shred(file));
			Assert.False(File.Exists(file));
			Assert.Equal(new byte[11], File.ReadAllBytes(link));
		}

		[Fact]
		public void RegistryProblemsSortByAColumn()
		{
			var list = new RegistryCleaner.RegistryItemBindingList();
			foreach (var problem in new[] { "b", "c", "a" })
				list.Add(new RegistryCleaner.RegistryItem(RegistryCleaner.Action.DeleteValue, RegistryKeySource.Fonts) { Problem = problem });

			((IBindingList)list).ApplySort(TypeDescriptor.GetProperties(typeof(RegistryCleaner.RegistryItem))["Problem"], ListSortDirection.Descending);

			Assert.Equal(new[] { "c", "b", "a" }, list.Select(item => item.Problem));
		}
	}
}
