using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ValsaTo.Core;
using Xunit;

namespace VelroTro.Tests
{
	/// <summary>
	/// The cleaning jobs as the main window runs them: its own buttons' handlers, its worker, the cleaners, Stats and the
	/// report views, on data seeded where the cleaners look. The window opens as a fresh install's trial (the installer's
	/// two marks), so the licence gate lets the jobs run.
	/// </summary>
	[Collection("Modify.CleanState")]
	public class CleaningJobTests : IClassFixture<VendorServer>
	{
		private const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";
		private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\VT ";
		private static readonly string Bin = Path.Combine(Path.GetTempPath(), "vt-jobs-bin");
		private static readonly string Temp = Path.Combine(Helper.LocalAppData, "Temp", "vt-jobs");
		private static readonly string ChromeCache = Path.Combine(BrowsersExtensions.Browsers.GoogleChrome.Chrome.UserData, "VelroTroJobs", "Cache", "f_000001");
		private static readonly string OperaHistory = Path.Combine(BrowsersExtensions.Browsers.Opera.OperaBrowser.UserData, "Opera Stable", "History");
		private static readonly string Session = Helper.AppData + @"\notepad++\session.xml";

		private static object Get(object o, string field) =>
			o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

		/// <summary>Clicks a button of the window or of a view through the handler it is wired to.</summary>
		private static void Click(object o, string handler) =>
			o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, new object[] { null, EventArgs.Empty });

		/// <summary>Clicks a tab (bReport, bImages, bDocsAndSites) of one of the window's view headers.</summary>
		private static void Tab(FrmFirst form, string header, string tab)
		{
			var view = Get(form, header);
			view.GetType().GetMethod("ButtonHeaderEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new[] { Get(view, tab), EventArgs.Empty });
		}

		/// <summary>Lets the window run until its worker is idle and the condition holds.</summary>
		private static void Pump(FrmFirst form, Func<bool> until = null)
		{
			var end = DateTime.Now.AddSeconds(60);
			do { Application.DoEvents(); Thread.Sleep(10); }
			while ((form.bgWorker.IsBusy || (until != null && !until())) && DateTime.Now < end);
		}

		private static void Write(string path, int size)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new byte[size]);
		}

		private static bool Listed(string path) => Stats.FilesWork.InfoDeletedFiles.Any(f => Path.GetFullPath(f.Path) == Path.GetFullPath(path));

		private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) =>
			nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

		/// <summary>
		/// Opens the window with Chrome, Opera and Notepad++ installed, ticks only the given items, runs the job and
		/// restores the registry, the licence state and the statics the window hands out.
		/// </summary>
		private static void WithMainWindow(string[] ticked, Action<FrmFirst> job)
		{
			Directory.CreateDirectory(Bin);
			foreach (var exe in new[] { "chrome.exe", "opera.exe" })
			{
				File.WriteAllText(Path.Combine(Bin, exe), "");
				using (var key = Registry.CurrentUser.CreateSubKey(AppPaths + exe)) key.SetValue("", Path.Combine(Bin, exe));
			}
			foreach (var name in new[] { "Google Chrome", "Notepad++" })
				using (var key = Registry.CurrentUser.CreateSubKey(Uninstall + name)) key.SetValue("DisplayName", name);
			var marks = new TrialMarks();
			var worker = Modify.BackgroundWorker;
			var form = new FrmFirst();
			try
			{
				form.Show();
				Pump(form);
				// Ticked as the load restores the tree: without the alerts and prompts of a click.
				form.DoNotAlert = form.IsLoadEvent = true;
				foreach (var node in Nodes(((TreeView)Get(form, "treeCleaningTools")).Nodes))
					node.Checked = ticked.Contains(node.Tag as string);
				form.IsLoadEvent = false;
				job(form);
			}
			finally
			{
				form.Dispose();
				Modify.BackgroundWorker = worker;
				ShredderAlgorithm.FrmFirst = null;
				FrmFirst.MainForm = null;
				Stats.ClearUserChoice();
				marks.Dispose();
				foreach (var exe in new[] { "chrome.exe", "opera.exe" }) Registry.CurrentUser.DeleteSubKeyTree(AppPaths + exe);
				foreach (var name in new[] { "Google Chrome", "Notepad++" }) Registry.CurrentUser.DeleteSubKeyTree(Uninstall + name);
			}
		}

		[Fact]
		public void AnalyzeAllListsTheSeededItemsWithActionsLockedAndItsCleanDeletesThem()
		{
			Write(Session, 800);
			Write(Path.Combine(Temp, "a.tmp"), 3000);
			Write(ChromeCache, 2000);
			try
			{
				WithMainWindow(new[] { "chbNotepadPlusPlus", "chbTemporaryFiles", "GCcache" }, form =>
				{
					Click(form, "btnAnalyzeAll_Click");
					Click(form.ucReportAll, "btnCleanAll_Click");
					// A job starts with the actions disabled (and the registry backup of the run started).
					Assert.False(((Control)Get(form, "btnAnalyzeAll")).Enabled);
					Pump(form);
					Assert.True(Listed(Session) && Listed(Path.Combine(Temp, "a.tmp")) && Listed(ChromeCache));
					Assert.True(File.Exists(Session) && File.Exists(ChromeCache));

					Click(form.ucReportAll, "btnClean_Click");
					Pump(form);
					Assert.False(File.Exists(Session) || File.Exists(Path.Combine(Temp, "a.tmp")) || File.Exists(ChromeCache));
					Assert.Equal(5800L, Stats.FilesWork.TotalSizeOfDeletedFiles.Bytes);
					Assert.True(((Control)Get(form, "btnAnalyzeAll")).Enabled);
				});
			}
			finally
			{
				if (Directory.Exists(Temp)) Directory.Delete(Temp, true);
				Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(ChromeCache)), true);
			}
		}

		[Fact]
		public void CancelIsAtHandDuringAnAnalysisAndCloseClearsTheView()
		{
			Write(Path.Combine(Temp, "a.tmp"), 3000);
			try
			{
				WithMainWindow(new[] { "chbNotepadPlusPlus", "chbTemporaryFiles" }, form =>
				{
					Click(form, "btnAnalyzeAll_Click");
					Click(form.ucReportAll, "btnCleanAll_Click");
					var cancel = (Control)Get(form.ucReportAll, "btnCancel");
					Assert.True(cancel.Visible && cancel.Enabled);
					Click(form.ucReportAll, "btnCancel_Click");
					Pump(form);
					// The cancelled run still ends with the view's buttons back.
					Assert.True(((Control)Get(form.ucReportAll, "btnClose")).Visible);

					Click(form.ucReportAll, "btnClose_Click");
					Assert.Equal("", ((Control)Get(form.ucReportAll, "rtbReport")).Text);
				});
			}
			finally
			{
				if (Directory.Exists(Temp)) Directory.Delete(Temp, true);
			}
		}

		[Fact]
		public void AWorkUntickedInTheExpertListIsKeptInThatCleanOnly()
		{
			WithMainWindow(new[] { "chbClipboard" }, form =>
			{
				// The Windows view, then Analyze All: each runs analyze and clean twice, the clipboard unticked the first time.
				foreach (var (view, analyze) in new[] { (Get(form, "ucReportWindows"), "btnCleanWindows_Click"), (form.ucReportAll, "btnCleanAll_Click") })
					for (var run = 0; run < 2; run++)
					{
						Click(view, analyze);
						Pump(form);
						var list = (CheckedListBox)Get(view, "chlbReport");
						list.SetItemChecked(list.Items.IndexOf("Clipboard will be cleared."), run == 1);
						Click(view, "btnClean_Click");
						Pump(form);
						Assert.Equal(run == 1, Stats.InformMessages.Contains("Clipboard cleared."));
					}
			});
		}

		[Fact]
		public void TheTraysFixNowShowsTheCachedReportAndSaveReportAsksOnce()
		{
			// The settings class is internal: its Default is reached by reflection.
			var type = typeof(FrmFirst).Assembly.GetType("ValsaTo.Core.ProblemsMessaging.ProblemsMessagingRepository");
			var repository = type.GetProperty("Default").GetValue(null);
			var cached = type.GetProperty("CashedStatistic");
			var saved = cached.GetValue(repository);
			WithMainWindow(new string[0], form =>
			{
				var dialogs = 0;
				var closer = new System.Windows.Forms.Timer { Interval = 100 };
				closer.Tick += (s, e) =>
				{
					foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
					{
						dialogs++;
						dialog.Close();
					}
				};
				try
				{
					cached.SetValue(repository, "vt cached report");
					// "Fix problems now", clicked on two popups.
					new ValsaTo.Core.ProblemsMessaging.ProblemFixManager(form).PrepareStatisticsDelegate(ValsaTo.Core.ProblemsMessaging.TrayMessageTypeEnum.PrivacyAtRisk);
					new ValsaTo.Core.ProblemsMessaging.ProblemFixManager(form).PrepareStatisticsDelegate(ValsaTo.Core.ProblemsMessaging.TrayMessageTypeEnum.PrivacyAtRisk);
					Assert.Equal("vt cached report", ((Control)Get(form.ucReportAll, "rtbReport")).Text);
					closer.Start();
					((Button)Get(form.ucReportAll, "btnSaveReport")).PerformClick();
					Assert.Equal(1, dialogs);
				}
				finally
				{
					closer.Dispose();
					cached.SetValue(repository, saved);
				}
			});
		}

		[Fact]
		public void BrowsersViewAnalyzesAllBrowsersThenOneAndCleansOnlyThatOne()
		{
			var operaExisted = Directory.Exists(BrowsersExtensions.Browsers.Opera.OperaBrowser.UserData);
			Write(ChromeCache, 2000);
			Write(OperaHistory, 1500);
			try
			{
				// Opera's cache is ticked with no local Opera folder: the job must go on to its history.
				WithMainWindow(new[] { "GCcache", "OBcache", "OBhistory" }, form =>
				{
					var view = Get(form, "ucReportBrowsers");
					Click(view, "btnCleanAllBrowsers_Click");
					Pump(form);
					Assert.True(Listed(ChromeCache) && Listed(OperaHistory));
					// Back from the images to the report, the report can still be saved.
					Tab(form, "dvhBrowsers", "bImages");
					Tab(form, "dvhBrowsers", "bReport");
					Assert.True(((Control)Get(view, "btnSaveReport")).Visible);

					Click(view, "btnCleanOpera_Click");
					Pump(form);
					Assert.True(Listed(OperaHistory) && !Listed(ChromeCache));
					Click(view, "btnClean_Click");
					Pump(form);
					Assert.False(File.Exists(OperaHistory));
					Assert.True(File.Exists(ChromeCache));
				});
			}
			finally
			{
				Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(ChromeCache)), true);
				if (!operaExisted) Directory.Delete(BrowsersExtensions.Browsers.Opera.OperaBrowser.UserData, true);
			}
		}

		[Fact]
		public void ApplicationsViewListsAndCleansTheTickedApplication()
		{
			Write(Session, 800);
			WithMainWindow(new[] { "chbNotepadPlusPlus" }, form =>
			{
				var view = Get(form, "ucReportApplications");
				Click(view, "btnCleanApplication_Click");
				Pump(form);
				Assert.True(Listed(Session) && File.Exists(Session));
				Tab(form, "dvhApplications", "bDocsAndSites");
				Tab(form, "dvhApplications", "bReport");
				Assert.True(((Control)Get(view, "btnSaveReport")).Visible);
				Click(view, "btnClean_Click");
				Pump(form);
				Assert.False(File.Exists(Session));
			});
		}

		[Fact]
		public void WindowsCleanMarksAFileItCannotDeleteAndGoesOnWithTheRestOfTheFolder()
		{
			var locked = Path.Combine(Temp, "locked.tmp");
			var others = Enumerable.Range(0, 20).Select(i => Path.Combine(Temp, "f" + i + ".tmp")).ToList();
			Write(locked, 100);
			others.ForEach(f => Write(f, 100));
			Func<string, int> chattr = flag => { using (var p = Process.Start("chattr", flag + " " + locked)) { p.WaitForExit(); return p.ExitCode; } };
			// Root deletes any file but an immutable one; where the file system cannot mark it, there is nothing to try.
			if (chattr("+i") != 0) { Directory.Delete(Temp, true); return; }
			try
			{
				WithMainWindow(new[] { "chbTemporaryFiles" }, form =>
				{
					var view = Get(form, "ucReportWindows");
					Click(view, "btnCleanWindows_Click");
					Pump(form);
					Assert.True(Listed(locked) && others.All(Listed));
					Tab(form, "dvhWindows", "bImages");
					Tab(form, "dvhWindows", "bReport");
					Assert.True(((Control)Get(view, "btnSaveReport")).Visible);
					Click(view, "btnClean_Click");
					Pump(form);
					Assert.DoesNotContain(others, File.Exists);
					Assert.Contains(Stats.FilesWork.InfoMarkedFiles, f => Path.GetFullPath(f.Path) == locked);
				});
			}
			finally
			{
				chattr("-i");
				Directory.Delete(Temp, true);
			}
		}

		[Fact]
		public void TheRealTimeCleanerCleansATickedBrowserOnceItsProcessEndsAndLogsIt()
		{
			Write(ChromeCache, 2000);
			var chrome = Path.Combine(Bin, "chrome");
			Directory.CreateDirectory(Bin);
			File.Copy("/bin/sleep", chrome, true);
			WithMainWindow(new[] { "GCcache" }, form =>
			{
				// The Real Time Cleaner view puts its options in the tree, where a click on one reaches the window.
				((Button)Get(form, "btnToolsRealTimeClean")).PerformClick();
				form.IsLoadEvent = true;
				var options = form.NodesTools[3].Nodes.Cast<TreeNode>().ToList();
				options.Single(n => (string)n.Tag == "chbRTMGoogleChrome").Checked = true;
				options.Single(n => (string)n.Tag == "chbRTMInternetExplorer").Checked = true;
				form.IsLoadEvent = false;
				form.GetType().GetMethod("LoadRTCCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
				// Unticking another option leaves the cleaner running for the browser still ticked.
				options.Single(n => (string)n.Tag == "chbRTMInternetExplorer").Checked = false;
				using (var process = Process.Start(new ProcessStartInfo(chrome, "30") { UseShellExecute = false }))
				{
					Pump(form, () => DateTime.Now > process.StartTime.AddSeconds(2.5));
					Assert.True(File.Exists(ChromeCache));
					// A browser left running would make every later browser clean ask to close it.
					process.Kill();
					process.WaitForExit();
				}
				Pump(form, () => !File.Exists(ChromeCache));
				Assert.False(File.Exists(ChromeCache));
				Pump(form, () => ((Control)Get(Get(form, "ucReportRtc"), "rtbReport")).Text.Contains("Google Chrome cleared"));
				Assert.Contains("Google Chrome cleared", ((Control)Get(Get(form, "ucReportRtc"), "rtbReport")).Text);
				((ValsaTo.Core.RealTimeCleaner)Get(form, "_rtc")).Stop();
			});
		}

		[Fact]
		public void UserTrackingBoxTurnsTrackingOffAndBackOn()
		{
			const string policies = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\Explorer";
			Func<object> value = () => Registry.CurrentUser.OpenSubKey(policies)?.GetValue("NoInstrumentation");
			WithMainWindow(new string[0], form =>
			{
				var box = (ComponentFactory.Krypton.Toolkit.KryptonCheckBox)Get(form, "kcbUserTracking");
				try
				{
					box.Checked = true;
					box.Checked = false;
					Assert.Equal(1, value());
					box.Checked = true;
					Assert.Equal(0, value());
				}
				finally
				{
					using (var key = Registry.CurrentUser.OpenSubKey(policies, true)) key?.DeleteValue("NoInstrumentation", false);
				}
			});
		}
	}
}
