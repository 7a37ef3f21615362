using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using ValsaTo.Core.RegistryCleaner;
using Xunit;

namespace VelroTro.Tests
{
	/// <summary>
	/// The Registry Cleaner view's jobs, through the calls it makes: Scan is GetComputedProblemsOnly over the ticked
	/// categories; Fix (the trial-gated button) is Start, the worker's Remove of each checked row from a copy, Finish;
	/// the Registry Backup view lists, restores and removes the backup. Seeded names carry a fresh id, all lower case
	/// (Mono gives key names in lower case).
	/// </summary>
	[Collection("Modify.CleanState")]
	public class RegistryCleanerJobTests : IDisposable, IClassFixture<VendorServer>
	{
		private const string App = @"C:\Program Files\VelroTroTest\";
		private const string Run = @"Software\Microsoft\Windows\CurrentVersion\Run";
		private const string AppPaths = @"Software\Microsoft\Windows\CurrentVersion\App Paths\";
		private const string MuiCache = @"Software\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache";
		private const string SharedDlls = @"Software\Microsoft\Windows\CurrentVersion\SharedDlls";
		private const string Fonts = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts";
		private const string HtmlHelp = @"Software\Microsoft\Windows\HTML Help";

		private readonly string _id = "vttest" + Guid.NewGuid().ToString("N");
		private readonly List<Action> _cleanup = new List<Action>();
		private readonly CleaningState _state = Modify.CleanState;
		private readonly BackgroundWorker _worker = Modify.BackgroundWorker;

		public RegistryCleanerJobTests()
		{
			Modify.BackgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
		}

		public void Dispose()
		{
			// Last made, first removed: a parent goes after what was put in it.
			for (var i = _cleanup.Count - 1; i >= 0; i--) _cleanup[i]();
			Modify.CleanState = _state;
			Modify.BackgroundWorker = _worker;
		}

		private void SetValue(RegistryKey root, string path, string name, object value)
		{
			using (var key = root.CreateSubKey(path)) key.SetValue(name, value);
			_cleanup.Add(() => { using (var key = root.OpenSubKey(path, true)) key?.DeleteValue(name, false); });
		}

		private void CreateKey(RegistryKey root, string path, string parent = null)
		{
			// A parent made here (a key every Windows machine has) goes again when nothing else is left in it.
			var madeParent = parent != null && root.OpenSubKey(parent) == null;
			root.CreateSubKey(path).Close();
			_cleanup.Add(() =>
			{
				root.DeleteSubKeyTree(path, false);
				using (var key = madeParent ? root.OpenSubKey(parent) : null)
					if (key != null && key.SubKeyCount == 0 && key.ValueCount == 0) root.DeleteSubKey(parent);
			});
		}

		private string MakeFile(string dir, string name)
		{
			var made = !Directory.Exists(dir);
			Directory.CreateDirectory(dir);
			var path = Path.Combine(dir, name);
			File.WriteAllText(path, "");
			_cleanup.Add(() => { File.Delete(path); if (made) Directory.Delete(dir, true); });
			return path;
		}

		private List<RegistryCleaner.RegistryItem> Scan(RegistryCleanerSettings settings) =>
			RegistryCleaner.GetComputedProblemsOnly(settings).Where(i => (i.Data + i.RegistryPath).ToLowerInvariant().Contains(_id)).ToList();

		[Fact]
		public void ScanFindsTheSeededEntriesFixDeletesTheCheckedOnesIntoOneListedBackupAndRestoreBringsThemBack()
		{
			SetValue(Registry.CurrentUser, Run, _id, "\"" + App + _id + ".exe\" /background");
			CreateKey(Registry.CurrentUser, @"Software\" + _id);
			SetValue(Registry.LocalMachine, AppPaths + _id + ".exe", "", App + _id + ".exe");
			_cleanup.Add(() => Registry.LocalMachine.DeleteSubKeyTree(AppPaths + _id + ".exe", false));
			SetValue(Registry.CurrentUser, MuiCache, App + _id + ".exe.FriendlyAppName", "Test");
			// All 16 ticked, as under "Registry Cleaner" in the tree: one finder that throws ends the whole scan.
			var settings = new RegistryCleanerSettings
			{
				MissingSharedDlls = true, UnusedFileExtension = true, ActiveXAndClassIssues = true, TypeLibraries = true, Applications = true,
				Fonts = true, ApplicationPaths = true, HelpFiles = true, Installer = true, ObsoleteSoftware = true, RunAtStartup = true,
				StartMenuOrdering = true, MUICache = true, SoundEvents = true, WindowsServices = true, EmptyRegistryKeys = true
			};
			var before = RegistryBackupItem.GetAllItems().Select(i => i.DateObject).ToList();
			Predicate<RegistryBackupItem> mine = i => !before.Contains(i.DateObject) && i.Source == "Registry Cleaner: ObsoleteSoftware, RunAtStartup, ApplicationPaths";

			var scan = RegistryCleaner.GetComputedProblemsOnly(settings);
			var found = scan.Where(i => (i.Data + i.RegistryPath).ToLowerInvariant().Contains(_id)).ToList();
			Assert.Equal(new[] { RegistryKeySource.ObsoleteSoftware, RegistryKeySource.RunAtStartup, RegistryKeySource.MuiCache, RegistryKeySource.ApplicationPaths }, found.Select(i => i.Item).ToArray());
			foreach (var item in scan) item.Checked = found.Contains(item) && item.Item != RegistryKeySource.MuiCache;

			Modify.CleanState = CleaningState.Clean;
			RegistryBackup.Instance.Start();
			var fix = RegistryCleaner.GetCopyOfList(scan);
			var left = RegistryCleaner.GetCopyOfList(fix);
			foreach (var item in fix) left.Remove(item);
			RegistryBackup.Instance.Finish();
			// The next job's start finishes the backup again (bgWorkerPrepare): it must not write a second one.
			RegistryBackup.Instance.Finish();

			Assert.Equal(3, left.CountOfFixedErrors);
			Assert.Empty(left);
			Assert.Equal(new[] { RegistryKeySource.MuiCache }, Scan(settings).Select(i => i.Item).ToArray());
			var backup = Assert.Single(RegistryBackupItem.GetAllItems(), mine);
			try
			{
				Assert.True(backup.Restore());
				Assert.Equal(found.Select(i => i.Item).ToArray(), Scan(settings).Select(i => i.Item).ToArray());
			}
			finally
			{
				backup.Remove();
			}
			Assert.DoesNotContain(RegistryBackupItem.GetAllItems(), mine);
		}

		[Fact]
		public void FixInTheViewDeletesTheCheckedRowsAtTheirOwnPathsAndKeepsTheUncheckedOnesListed()
		{
			// Mono has no Programs folder (""), so the menu-order key "tmp" stands for a program folder there (\tmp).
			const string programFolder = @"Software\Microsoft\Windows\CurrentVersion\Explorer\MenuOrder\Start Menu2\Programs\tmp";
			CreateKey(Registry.CurrentUser, programFolder + @"\" + _id, programFolder);
			SetValue(Registry.CurrentUser, Run, _id + "fixed", "\"" + App + _id + "fixed.exe\"");
			SetValue(Registry.CurrentUser, Run, _id + "kept", "\"" + App + _id + "kept.exe\"");
			var marks = new TrialMarks();
			var backups = RegistryBackupItem.GetAllItems().Select(i => i.DateObject).ToList();
			var messages = new List<string>();
			var closer = new System.Windows.Forms.Timer { Interval = 200 };
			closer.Tick += (s, e) =>
			{
				foreach (var message in Application.OpenForms.OfType<FormMessage>().ToList())
				{
					messages.Add(message.Controls.Find("lblMessage", true)[0].Text);
					message.Close();
				}
			};
			closer.Start();
			var form = new FrmFirst();
			try
			{
				form.Show();
				var view = (ValsaTo.Core.Forms.UserControls.UcReportRegistryCleaner)typeof(FrmFirst).GetField("ucReportRegistryCleaner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
				void Pump(Func<bool> done) { for (var end = DateTime.Now.AddSeconds(60); !done() && DateTime.Now < end; Thread.Sleep(10)) Application.DoEvents(); }
				Pump(() => !form.bgWorker.IsBusy);
				typeof(FrmFirst).GetMethod("btnToolsRegistryCleaner_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
				view.AnalyzeRegistry(new RegistryCleanerSettings { RunAtStartup = true, StartMenuOrdering = true });
				var grid = (DataGridView)view.Controls.Find("dgvRegistryCleaner", true)[0];
				List<RegistryCleaner.RegistryItem> Mine() => ((IEnumerable<RegistryCleaner.RegistryItem>)grid.DataSource).Where(i => (i.Data + i.RegistryPath).ToLowerInvariant().Contains(_id)).ToList();
				Assert.Equal(3, Mine().Count);
				foreach (RegistryCleaner.RegistryItem item in (IEnumerable<RegistryCleaner.RegistryItem>)grid.DataSource)
					item.Checked = Mine().Contains(item) && item.Key != _id + "kept";

				typeof(ValsaTo.Core.Forms.UserControls.UcReportRegistryCleaner).GetMethod("btnRegistryCleanerFix_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { null, EventArgs.Empty });
				Pump(() => messages.Any(m => m.StartsWith("Total")));

				Assert.Equal(new[] { "Total number of corrected registry issues: 2" }, messages);
				Assert.Equal(_id + "kept", Assert.Single(Mine()).Key);
				using (var key = Registry.CurrentUser.OpenSubKey(Run))
					Assert.Equal(new[] { _id + "kept" }, key.GetValueNames().Where(n => n.Contains(_id)));
				using (var key = Registry.CurrentUser.OpenSubKey(programFolder))
					Assert.DoesNotContain(_id, key.GetSubKeyNames());
			}
			finally
			{
				closer.Stop();
				form.Dispose();
				ShredderAlgorithm.FrmFirst = null;
				FrmFirst.MainForm = null;
				foreach (var backup in RegistryBackupItem.GetAllItems().Where(i => !backups.Contains(i.DateObject)).ToList()) backup.Remove();
				marks.Dispose();
			}
		}

		[Fact]
		public void FileEntriesAreReportedWhenTheFileIsMissingAndKeptWhenItIsThere()
		{
			var fontsDir = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
			var dir = Path.Combine(Path.GetTempPath(), _id);
			MakeFile(fontsDir, _id + "present.ttf");
			SetValue(Registry.LocalMachine, Fonts, _id + " present", _id + "present.ttf");
			SetValue(Registry.LocalMachine, Fonts, _id + " missing", _id + "missing.ttf");
			SetValue(Registry.LocalMachine, SharedDlls, MakeFile(dir, "present.dll"), 1);
			SetValue(Registry.LocalMachine, SharedDlls, Path.Combine(dir, "missing.dll"), 1);
			MakeFile(dir, "present.chm");
			SetValue(Registry.LocalMachine, HtmlHelp, "present.chm", dir);
			SetValue(Registry.LocalMachine, HtmlHelp, "missing.chm", dir);
			// A system folder is not looked into (a 32-bit process is redirected away from it), in any letter case.
			SetValue(Registry.LocalMachine, AppPaths + _id + ".exe", "", @"C:\Windows\System32\" + _id + ".exe");
			_cleanup.Add(() => Registry.LocalMachine.DeleteSubKeyTree(AppPaths + _id + ".exe", false));

			var found = Scan(new RegistryCleanerSettings { Fonts = true, MissingSharedDlls = true, HelpFiles = true, ApplicationPaths = true });

			Assert.Equal(new[] { RegistryKeySource.MissingSharedDlls, RegistryKeySource.HelpFiles, RegistryKeySource.Fonts }, found.Select(i => i.Item).ToArray());
			Assert.All(found, i => Assert.Contains("missing", i.Data));
		}

		[Fact]
		public void AnInterfaceWhoseProxyStubIsNoRegisteredClassIsReportedAndOneWhoseProxyStubIsIsNot()
		{
			// Mono keeps HKCR apart from HKLM\SOFTWARE\Classes, so the class and type library lists may be missing.
			const string clsids = @"SOFTWARE\Classes\CLSID";
			var registered = "{" + Guid.NewGuid() + "}";
			CreateKey(Registry.LocalMachine, clsids + @"\" + registered, clsids);
			// A class id is the same in any letter case.
			foreach (var proxyStub in new[] { registered, registered.ToUpperInvariant(), "{" + Guid.NewGuid() + "}" })
			{
				var path = @"Interface\{" + Guid.NewGuid() + "}";
				CreateKey(Registry.ClassesRoot, path, "Interface");
				SetValue(Registry.ClassesRoot, path, "", "I" + _id + (StringComparer.OrdinalIgnoreCase.Equals(proxyStub, registered) ? "Registered" : "Unregistered"));
				SetValue(Registry.ClassesRoot, path + @"\TypeLib", "", "{" + Guid.NewGuid() + "}");
				SetValue(Registry.ClassesRoot, path + @"\ProxyStubClsid32", "", proxyStub);
			}

			var found = Scan(new RegistryCleanerSettings { TypeLibraries = true });

			Assert.Equal(RegistryKeySource.TypeLibraries, Assert.Single(found, i => i.Data.StartsWith("I" + _id + "Unregistered - ProxyStubCLsid32: ")).Item);
			Assert.Single(found);
		}
	}
}
