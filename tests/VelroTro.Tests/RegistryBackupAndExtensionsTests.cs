using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using BrowsersExtensions;
using BrowsersExtensions.Browsers;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Xunit;

namespace VelroTro.Tests
{
	[Collection("Modify.CleanState")]
	public class RegistryBackupAndExtensionsTests
	{
		[Fact]
		public void ABackupWrittenByARegistryDeleteIsListedAndRestored()
		{
			var path = @"Software\VelroTroTest" + Guid.NewGuid().ToString("N");
			using (var key = Registry.CurrentUser.CreateSubKey(path)) key.SetValue("v", "x");
			// A subkey with no values of its own is recorded for itself and comes back too.
			Registry.CurrentUser.CreateSubKey(path + @"\Empty").Close();
			// Other runs may write backups into the same folder meanwhile: this one is the new one from this source.
			var before = RegistryBackupItem.GetAllItems().Select(i => i.DateObject).ToList();
			Func<RegistryBackupItem, bool> mine = i => !before.Contains(i.DateObject) && i.Source == "Applications: WindowsRegedit";
			try
			{
				Modify.CleanState = CleaningState.Clean;
				RegistryBackup.Instance.Start();
				ModifyRegistry.DeleteKey(Registry.CurrentUser, path, "v", RegistryKeySource.WindowsRegedit);
				RegistryBackup.Instance.Finish();
				Assert.Null(Registry.CurrentUser.OpenSubKey(path));

				var backup = Assert.Single(RegistryBackupItem.GetAllItems().Where(mine));

				Assert.True(backup.Restore());
				using (var key = Registry.CurrentUser.OpenSubKey(path)) Assert.Equal("x", key?.GetValue("v"));
				using (var key = Registry.CurrentUser.OpenSubKey(path + @"\Empty")) Assert.NotNull(key);

				backup.Remove();
				Assert.Empty(RegistryBackupItem.GetAllItems().Where(mine));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(path, false);
			}
		}

		[Fact]
		public void OneExtensionOfEachKindIsListedAndRemoved()
		{
			var id = "vt" + Guid.NewGuid().ToString("N");
			var roots = new[] { Path.Combine(Helper.LocalAppData, "Google"), Path.Combine(Helper.AppData, "Mozilla") }.Where(d => !Directory.Exists(d)).ToList();
			var chromeProfile = Path.Combine(GoogleChrome.Chrome.UserData, id);
			var firefoxProfile = Path.Combine(Helper.AppData, @"Mozilla\Firefox\Profiles", id);
			const string toolbarKey = @"Software\Microsoft\Internet Explorer\Toolbar";
			var clsid = "{" + Guid.NewGuid() + "}";
			try
			{
				var chrome = Path.Combine(chromeProfile, "Extensions", "abcdefghijklmnop");
				Directory.CreateDirectory(Path.Combine(chrome, "1.0_0", "_locales", "en"));
				File.WriteAllText(Path.Combine(chrome, "1.0_0", "manifest.json"), "{\"name\": \"__MSG_appName__\", \"default_locale\": \"en\", \"version\": \"1.0\"}");
				File.WriteAllText(Path.Combine(chrome, "1.0_0", "_locales", "en", "messages.json"), "{\"appName\": {\"message\": \"Chrome " + id + "\"}}");
				var xpi = Path.Combine(firefoxProfile, "extensions", id + "@test.xpi");
				Directory.CreateDirectory(Path.GetDirectoryName(xpi));
				using (var zip = new ZipArchive(File.Create(xpi), ZipArchiveMode.Create))
				using (var writer = new StreamWriter(zip.CreateEntry("manifest.json").Open()))
					writer.Write("{\"name\": \"Firefox " + id + "\"}");
				using (var key = Registry.CurrentUser.CreateSubKey(toolbarKey)) key.SetValue(clsid, "");
				using (var key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid)) key.SetValue("", "Toolbar " + id);

				var found = BrowserExtensions.GetPlugins().Concat(BrowserExtensions.GetToolbars()).Where(e => e.Name.EndsWith(id)).ToList();
				Assert.Equal(new[] { "Chrome " + id, "Firefox " + id, "Toolbar " + id }, found.Select(e => e.Name));

				Modify.CleanState = CleaningState.Clean;
				found.ForEach(e => e.Remove());
				Assert.False(Directory.Exists(chrome));
				Assert.False(File.Exists(xpi));
				using (var key = Registry.CurrentUser.OpenSubKey(toolbarKey)) Assert.Null(key.GetValue(clsid));
				Assert.DoesNotContain(BrowserExtensions.GetPlugins().Concat(BrowserExtensions.GetToolbars()), e => e.Name.EndsWith(id));
			}
			finally
			{
				foreach (var dir in new[] { chromeProfile, firefoxProfile }.Where(Directory.Exists))
					Directory.Delete(dir, true);
				// The browsers' folders made here go when nothing else has been put in them.
				foreach (var dir in roots.Where(d => Directory.Exists(d) && Directory.GetFiles(d, "*", SearchOption.AllDirectories).Length == 0))
					Directory.Delete(dir, true);
				using (var key = Registry.CurrentUser.OpenSubKey(toolbarKey, true)) key?.DeleteValue(clsid, false);
				Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + clsid, false);
			}
		}
	}
}
