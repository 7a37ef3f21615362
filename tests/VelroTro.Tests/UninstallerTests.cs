using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using ProgramUninstaller;
using ProgramUninstaller.Core;
using ValsaTo.Core.Forms.UserControls;
using ValsaTo.Core.Enums;
using Xunit;

namespace VelroTro.Tests
{
	public class UninstallerTests : IDisposable
	{
		private const string Uninstall = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";
		private readonly string id = "vt-test-" + Guid.NewGuid().ToString("N");

		private string Seed(string suffix, string displayName, string uninstallString)
		{
			using (var key = Registry.CurrentUser.CreateSubKey(Uninstall + id + suffix))
			{
				if (displayName != null)
					key.SetValue("DisplayName", displayName);
				key.SetValue("UninstallString", uninstallString);
			}
			return id + suffix;
		}

		private InstalledProgram Find(InstalledProgramList list, string keyName)
		{
			return list.SingleOrDefault(x => x.Path.EndsWith(@"\" + keyName, StringComparison.OrdinalIgnoreCase));
		}

		public void Dispose()
		{
			foreach (var suffix in new[] { "-a", "-b", "-c" })
				Registry.CurrentUser.DeleteSubKeyTree(Uninstall + id + suffix, false);
		}

		[Fact]
		public void ListHoldsTheUninstallKeysWithADisplayName()
		{
			var named = Seed("-a", "VT Test " + id, @"""C:\Program Files\VT Test\uninst.exe"" /S");
			var unnamed = Seed("-b", null, "x.exe");
			var steps = new List<int>();

			var list = new InstalledProgramList(new List<Win32_Product>(), steps.Add);

			var program = Find(list, named);
			Assert.NotNull(program);
			Assert.Equal("VT Test " + id, program.Name);
			Assert.StartsWith(program.BaseKey.Name + @"\", program.Path);
			Assert.Equal(@"C:\Program Files\VT Test\uninst.exe", program.UninstallStringWithoutArguments);
			Assert.Equal("/S", program.Arguments);
			Assert.Null(Find(list, unnamed));
			Assert.Equal(100, steps.Sum());
		}

		[Fact]
		public void RemoveProgramFromListDeletesOnlyItsKey()
		{
			var removed = Seed("-a", "VT Remove " + id, "MsiExec.exe /X{00000000-0000-0000-0000-000000000001}");
			var kept = Seed("-c", "VT Keep " + id, "keep.exe");
			var program = Find(new InstalledProgramList(new List<Win32_Product>(), x => { }), removed);

			var result = ProgramUninstaller.ProgramUninstaller.RemoveProgramFromList(program);

			Assert.Equal(RegistryResult.True, result);
			Assert.Null(Registry.CurrentUser.OpenSubKey(Uninstall + removed));
			Assert.NotNull(Registry.CurrentUser.OpenSubKey(Uninstall + kept));
		}

		[Fact]
		public void ManualUninstallDeletesTheLeftoverKeysInBothHives()
		{
			// Lower case: Mono keeps key names in lower case, and a leftover's name must hold the program's name as it is.
			var name = "mpv-" + id;
			using (var key = Registry.LocalMachine.CreateSubKey(Uninstall + id + "-m"))
			{
				key.SetValue("DisplayName", name);
				key.SetValue("UninstallString", "mpv-uninstall.exe");
			}
			foreach (var hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
				hive.CreateSubKey(@"Software\" + name).Close();
			try
			{
				var program = Find(new InstalledProgramList(new List<Win32_Product>(), x => { }), id + "-m");
				var leftovers = new Dictionary<string, CleanupResult.CleanupObject>();
				ProgramUninstaller.ProgramUninstaller.GetAllDirectoriesRelatedToProgram(program, ref leftovers);
				using (var form = new Form())
				{
					var view = new UcCleanupCandidates(leftovers);
					form.Controls.Add(view);
					form.Show();
					view.Show();
					view.GetType().GetMethod("btnClean_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { null, EventArgs.Empty });
				}

				Assert.Null(Registry.LocalMachine.OpenSubKey(Uninstall + id + "-m"));
				Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\" + name));
				Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\" + name));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(Uninstall + id + "-m", false);
				foreach (var hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
					hive.DeleteSubKeyTree(@"Software\" + name, false);
			}
		}
	}
}
