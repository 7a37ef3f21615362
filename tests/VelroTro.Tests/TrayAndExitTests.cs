using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.Forms.UserControls;
using ValsaTo.Core.ProblemsMessaging;
using VelroTro.Applications.Browsers;
using Xunit;

namespace VelroTro.Tests
{
	[Collection("Modify.CleanState")]
	public class TrayAndExitTests : IClassFixture<VendorServer>
	{
		private static dynamic Field(FrmFirst form, string name) =>
			typeof(FrmFirst).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);

		/// <summary>
		/// Loads the main window as the program does (the free edition's upgrade dialog is closed) and
		/// answers each FormMessage with the next of the answers; the texts asked are returned.
		/// </summary>
		private static List<string> WithWindow(Action<FrmFirst> job, params string[] answers)
		{
			var asked = new List<string>();
			var closer = new Timer { Interval = 200 };
			closer.Tick += (s, e) =>
			{
				foreach (var dialog in Application.OpenForms.OfType<FormUpgrade>().ToList())
					dialog.Close();
				var message = Application.OpenForms.OfType<FormMessage>().FirstOrDefault();
				if (message == null || asked.Count >= answers.Length) return;
				asked.Add(message.Controls.Find("lblMessage", true)[0].Text);
				message.Controls.Find("flowLayoutButtons", true)[0].Controls.OfType<Button>().First(b => b.Text == answers[asked.Count - 1]).PerformClick();
			};
			closer.Start();
			var worker = Modify.BackgroundWorker;
			var closing = Modify.Closing;
			var form = new FrmFirst();
			try
			{
				form.Show();
				Application.DoEvents();
				job(form);
			}
			finally
			{
				closer.Stop();
				if (!form.IsDisposed) form.Dispose();
				Modify.BackgroundWorker = worker;
				Modify.Closing = closing;
				ShredderAlgorithm.FrmFirst = null;
				FrmFirst.MainForm = null;
			}
			return asked;
		}

		[Fact]
		public void EachTrayItemShowsTheHiddenWindowOnItsView()
		{
			WithWindow(form =>
			{
				var items = new Dictionary<string, string>
				{
					["browsersToolStripMenuItem"] = "btnToolsBrowsers", ["applicationsToolStripMenuItem"] = "btnToolsApplications",
					["windowsToolStripMenuItem"] = "btnToolsWindows", ["registryCleanerToolStripMenuItem"] = "btnToolsRegistryCleaner",
					["realTimeCleanToolStripMenuItem"] = "btnToolsRealTimeClean", ["fileShredderToolStripMenuItem"] = "btnToolsFileShredder",
					["registryBackupToolStripMenuItem"] = "btnToolsRegistryBackup", ["toolbarsToolStripMenuItem"] = "btnToolsToolbars",
					["pluginsToolStripMenuItem"] = "btnToolsPlugins", ["tsmUninstall"] = "btnUninstallPrograms", ["settingsToolStripMenuItem"] = "btnToolsSettings",
				};
				foreach (var item in items)
				{
					form.Hide();
					((ToolStripMenuItem)Field(form, item.Key)).PerformClick();
					Assert.True(form.Visible, item.Key);
					Assert.Equal(new[] { item.Value }, items.Values.Where(b => Field(form, b).Checked));
				}
				form.Hide();
				((ToolStripMenuItem)Field(form, "openToolStripMenuItem")).PerformClick();
				Assert.True(form.Visible);
				Assert.True(Field(form, "btnToolsSettings").Checked);
			});
		}

		[Fact]
		public void ClosingHidesTheWindowToTheTrayOnlyWhenThatOptionIsOn()
		{
			WithWindow(form =>
			{
				var toTray = (CheckBox)form.ucSettings.Controls.Find("chbMinimizeToSystemTray", true)[0];
				toTray.Checked = true;
				form.Close();
				Assert.False(form.IsDisposed);
				Assert.False(form.Visible);

				form.Show();
				toTray.Checked = false;
				form.Close();
				Assert.True(form.IsDisposed);
			});
		}

		[Fact]
		public void ExitAsksTheFreeUserWithFindingsAndTheTrialUserAndStaysOrExitsAsAnswered()
		{
			var noTrial = Registry.CurrentUser.OpenSubKey(@"Software\FC")?.GetValue("NoTrial");
			Stats.CustomWork.Works.Add("vt-exit-test");
			try
			{
				var asked = WithWindow(form =>
				{
					var exit = (ToolStripMenuItem)Field(form, "exitToolStripMenuItem");
					exit.PerformClick();
					Assert.True(form.Visible);
					Assert.False(form.IsDisposed);

					using (var key = Registry.CurrentUser.CreateSubKey(@"Software\FC"))
						key.SetValue("NoTrial", "");
					Trial.Check();
					form.Hide();
					exit.PerformClick();
					Assert.True(form.Visible);
					exit.PerformClick();
					Assert.True(form.IsDisposed);
					// Mono's Application.Exit posts a quit that would end the next dialog's loop at once
					// (another test's): a throwaway dialog takes it.
					using (var drain = new Form())
					{
						var timer = new Timer { Interval = 100 };
						timer.Tick += (s, e) => { timer.Stop(); drain.Close(); };
						timer.Start();
						drain.ShowDialog();
					}
				}, "Stay", "Stay", "Exit");
				Assert.Equal(new[] { "The analysis found", "Your trial version", "Your trial version" }, asked.Select(text => text.Substring(0, 18)));
			}
			finally
			{
				Stats.CustomWork.Works.Remove("vt-exit-test");
				Shredder.CancelShred = false;
				if (noTrial == null)
					Registry.CurrentUser.DeleteSubKeyTree(@"Software\FC", false);
				License.CheckActivationInformationFromHDD();
			}
		}

		[Fact]
		public void TheSchedulerStartsWhenTheRegistrysAlertCountIsNotANumber()
		{
			using (var key = Registry.CurrentUser.CreateSubKey(@"Software\WelreVan, Inc\ValsaTo"))
				key.SetValue("mscount", "abc");
			// The count is read once a process: a fresh domain reads it as the program's start does.
			var domain = AppDomain.CreateDomain("mscount", null, AppDomain.CurrentDomain.SetupInformation);
			try
			{
				domain.DoCallBack(ProblemMessageScheduler.Start);
			}
			finally
			{
				AppDomain.Unload(domain);
				using (var key = Registry.CurrentUser.CreateSubKey(@"Software\WelreVan, Inc\ValsaTo"))
					key.DeleteValue("mscount", false);
			}
		}

		[Fact]
		public void TheSchedulersAddOnsMessageOpensThePluginsView()
		{
			// The settings class is internal: its Default is reached by reflection.
			var type = typeof(TrayMessage).Assembly.GetType("ValsaTo.Core.ProblemsMessaging.ProblemsMessagingRepository");
			var repository = type.GetProperty("Default").GetValue(null);
			var names = new[] { "Problems", "LastShow", "LastProblem" };
			var saved = names.Select(n => type.GetProperty(n).GetValue(repository)).ToArray();
			void Set(string name, object value) => type.GetProperty(name).SetValue(repository, value);
			WithWindow(form =>
			{
				try
				{
					// A popup an earlier test's findings raised is closed first.
					foreach (var old in Application.OpenForms.OfType<UcProblemTrayMessage>().ToList())
						old.Close();
					Set("LastShow", DateTime.MinValue);
					Set("Problems", TrayMessageTypeEnum.UnusedAddons);
					UcProblemTrayMessage popup = null;
					for (var i = 0; i < 50 && popup == null; i++)
					{
						System.Threading.Thread.Sleep(20);
						Application.DoEvents();
						popup = Application.OpenForms.OfType<UcProblemTrayMessage>().FirstOrDefault();
					}
					Assert.Equal("Your browser has unused add-ons and extensions!", popup.Controls.Find("lblMessage", true)[0].Text);
					form.Hide();
					((Button)popup.Controls.Find("btnFixProblemsNow", true)[0]).PerformClick();
					Assert.False(popup.Visible);
					Assert.True(form.Visible);
					Assert.True(Field(form, "btnToolsPlugins").Checked);
				}
				finally
				{
					for (var i = 0; i < names.Length; i++)
						Set(names[i], saved[i]);
				}
			});
		}
	}
}
