using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using ValsaTo.Core;
using ValsaTo.Core.Enums;
using ValsaTo.Core.Forms.UserControls;
using ValsaTo.Core.Models.LargeFiles;
using Xunit;

namespace VelroTro.Tests
{
	[Collection("Modify.CleanState")]
	public class SettingsAndLargeFilesTests
	{
		/// <summary>The main window's worker (IBackgroundWorker is internal): runs each task and post at once.</summary>
		private class InlineWorker : RealProxy
		{
			public InlineWorker() : base(typeof(UcLargeFiles).Assembly.GetType("ValsaTo.Core.IBackgroundWorker")) { }

			public override IMessage Invoke(IMessage msg)
			{
				var call = (IMethodCallMessage)msg;
				if (call.MethodName == "StartTask" || call.MethodName == "ParentSynchronizationContextPost")
					((Action)call.Args[0])();
				return new ReturnMessage(call.MethodName.StartsWith("get_") ? (object)false : null, null, 0, call.LogicalCallContext, call);
			}
		}

		private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

		[Fact]
		public void ChangedSettingsAreReadBackByName()
		{
			Directory.CreateDirectory(Helper.ApplicationFolderPath);
			var start = new DateTime(2030, 1, 25, 14, 30, 0);
			var saved = new UcSettings();
			saved.Initialize();
			Find<CheckBox>(saved, "chbStartOnStartup").Checked = false;
			Find<CheckBox>(saved, "chbCleanOnStartup").Checked = true;
			Find<CheckBox>(saved, "chbScheduler").Checked = true;
			Find<DateTimePicker>(saved, "dtpScheduler").Value = start;
			Find<ComboBox>(saved, "cmbShredderMode").SelectedIndex = (int)ShredderMode.DoD3Pass;
			Settings.SaveSettings(saved, new TreeNode[0]);

			var read = new UcSettings();
			read.Initialize();
			Assert.Equal(ReadSettingsXMLFileResult.Success, Settings.ReadSettingsXMLFile(read.Controls));
			read.SetShredderModeDefaultIfEmpty();

			Assert.False(read.StartOnStartup);
			Assert.True(read.CleanOnStartup);
			Assert.False(read.AnalyzeOnStartup);
			Assert.True(read.ShowPopupTrayNotification);
			Assert.Equal(ShredderMode.DoD3Pass, read.ShredderMode);
			Assert.True(read.ShredderSettings.Enabled);
			Assert.Equal(start, read.ShredderSettings.Start);
		}

		[Fact]
		public void ScheduledCleaningComesOnceInTheMinuteOfEachTime()
		{
			var daily = new ShredderSettings { Enabled = true, Start = new DateTime(2030, 1, 25, 14, 30, 40), PeriodDays = 1 };
			Assert.False(daily.IsShredTime(new DateTime(2030, 1, 25, 14, 29, 55)));
			Assert.True(daily.IsShredTime(new DateTime(2030, 1, 25, 14, 30, 5)));
			Assert.False(daily.IsShredTime(new DateTime(2030, 1, 25, 14, 30, 15)));
			Assert.False(daily.IsShredTime(new DateTime(2030, 1, 26, 14, 31, 0)));
			Assert.True(daily.IsShredTime(new DateTime(2030, 1, 27, 14, 30, 50)));

			var once = new ShredderSettings { Enabled = true, Start = daily.Start };
			Assert.True(once.IsShredTime(new DateTime(2030, 1, 25, 14, 30, 5)));
			Assert.False(once.IsShredTime(new DateTime(2030, 1, 26, 14, 30, 5)));
			Assert.False(new ShredderSettings { Start = daily.Start }.IsShredTime(new DateTime(2030, 1, 25, 14, 30, 5)));
		}

		[Fact]
		public void ShreddingOptionShredsOnCleanButNotOnAnalyze()
		{
			var dir = Path.Combine(Path.GetTempPath(), "vt-secure-" + Path.GetRandomFileName());
			var file = Path.Combine(dir, "a.tmp");
			Directory.CreateDirectory(dir);
			File.WriteAllText(file, "secret");
			var settings = new UcSettings();
			Find<CheckBox>(settings, "chbSecureDelete").Checked = true;
			try
			{
				Assert.True(Modify.SecureDelete);
				Modify.CleanState = CleaningState.Analyze;
				ModifyFileSystem.ClearDirectory(dir);
				Assert.Equal("secret", File.ReadAllText(file));

				Modify.CleanState = CleaningState.Clean;
				ModifyFileSystem.ClearDirectory(dir);
				Assert.False(File.Exists(file));
			}
			finally
			{
				Find<CheckBox>(settings, "chbSecureDelete").Checked = false;
				Modify.CleanState = CleaningState.Analyze;
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		private static (Form form, UcLargeFiles view, DataGridView grid) ShowLargeFiles(string folder)
		{
			var view = new UcLargeFiles();
			typeof(UcLargeFiles).GetProperty("BackgroundWorker", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(view, new InlineWorker().GetTransparentProxy());
			Find<TextBox>(view, "tbFolder").Text = folder;
			var form = new Form();
			form.Controls.Add(view);
			form.Show();
			return (form, view, Find<DataGridView>(view, "dgvLargeFiles"));
		}

		private static string[] Shown(DataGridView grid) =>
			grid.Rows.Cast<DataGridViewRow>().Select(r => Path.GetFileName((string)r.Cells["colPath"].Value)).ToArray();

		private static string Seed(params (string name, int size)[] files)
		{
			var dir = Path.Combine(Path.GetTempPath(), "vt-large-" + Path.GetRandomFileName());
			foreach (var f in files)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f.name)));
				File.WriteAllBytes(Path.Combine(dir, f.name), new byte[f.size]);
			}
			return dir;
		}

		[Fact]
		public void SearchListsTheLargestFilesAndTheFilterNarrowsThem()
		{
			var dir = Seed(("a.jpg", 3000), ("sub/b.mp3", 2000), ("c.zip", 5000), ("sub/d.PNG", 1000));
			var (form, view, grid) = ShowLargeFiles(dir);
			var changed = new System.Collections.Generic.List<string>();
			view.PropertyChanged += (o, e) => changed.Add(e.PropertyName);
			try
			{
				Find<Button>(view, "btnSearch").PerformClick();
				Assert.Equal(new[] { "c.zip", "a.jpg", "b.mp3", "d.PNG" }, Shown(grid));
				Assert.Equal(45.5, grid.Rows[0].Cells["colPercentage"].Value);

				view.Filter = LargeFilesFilter.Images;
				Assert.Equal(new[] { "a.jpg", "d.PNG" }, Shown(grid));
				Assert.Equal(new[] { "Filter" }, changed);

				// A search after a filter was used still reaches the grid.
				view.Filter = LargeFilesFilter.All;
				File.WriteAllBytes(Path.Combine(dir, "e.mkv"), new byte[4000]);
				Find<Button>(view, "btnSearch").PerformClick();
				Assert.Equal(new[] { "c.zip", "e.mkv", "a.jpg", "b.mp3", "d.PNG" }, Shown(grid));

				// A search with an empty folder box fails, is logged, and leaves the view usable.
				Find<TextBox>(view, "tbFolder").Text = "";
				Find<Button>(view, "btnSearch").PerformClick();
				Assert.Empty(Shown(grid));
				Assert.True(Find<Button>(view, "btnSearch").Enabled);
			}
			finally
			{
				form.Close();
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void DeleteRemovesTheCheckedFilesFromDiskAndGrid()
		{
			var dir = Seed(("a.jpg", 3000), ("c.zip", 5000), ("d.png", 1000));
			var (form, view, grid) = ShowLargeFiles(dir);
			try
			{
				Find<Button>(view, "btnSearch").PerformClick();
				view.Filter = LargeFilesFilter.Images;
				grid.Rows[1].Cells["colChecked"].Value = true;
				Modify.CleanState = CleaningState.Analyze;

				typeof(UcLargeFiles).GetMethod("DeleteCheckedFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);

				Assert.False(File.Exists(Path.Combine(dir, "d.png")));
				Assert.True(File.Exists(Path.Combine(dir, "a.jpg")));
				Assert.Equal(LargeFilesFilter.All, view.Filter);
				Assert.Equal(new[] { "c.zip", "a.jpg" }, Shown(grid));
				Assert.Equal(CleaningState.Analyze, Modify.CleanState);
			}
			finally
			{
				form.Close();
				Directory.Delete(dir, true);
			}
		}
	}
}
