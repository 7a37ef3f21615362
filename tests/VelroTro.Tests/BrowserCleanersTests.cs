using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;
using ValsaTo.Core;
using VelroTro.Applications.Browsers;
using Xunit;

namespace VelroTro.Tests
{
	// Modify.CleanState and Stats are process-wide.
	[Collection("Modify.CleanState")]
	public class BrowserCleanersTests
	{
		/// <summary>
		/// A database with many free pages, so that VACUUM makes it smaller.
		/// </summary>
		private static void MakeDatabase(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (var connection = new SqliteConnection("Data Source=" + path.Replace('\\', Path.DirectorySeparatorChar) + ";Pooling=False"))
			using (var command = connection.CreateCommand())
			{
				connection.Open();
				command.CommandText = "CREATE TABLE t(v); WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 300) INSERT INTO t SELECT randomblob(1000) FROM n; DELETE FROM t;";
				command.ExecuteNonQuery();
			}
		}

		private static void Run(CleaningState state, Action clean)
		{
			Modify.CleanState = state;
			Modify.BackgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
			Stats.Start();
			clean();
		}

		[Fact]
		public void ChromeAnalyzeListsAndCleanDeletesAndVacuumsButTheKeptDatabase()
		{
			var profile = Path.Combine(BrowsersExtensions.Browsers.GoogleChrome.Chrome.UserData, "VelroTroTest");
			string cache = Path.Combine(profile, "Cache", "f_000001"), history = Path.Combine(profile, "History"),
				cookies = Path.Combine(profile, "Cookies"), webData = Path.Combine(profile, "Web Data");
			Directory.CreateDirectory(Path.GetDirectoryName(cache));
			File.WriteAllText(cache, "cached");
			MakeDatabase(history);
			MakeDatabase(cookies);
			MakeDatabase(webData);
			// Vacuumed before History is deleted: it must not stop the steps after it.
			File.WriteAllText(Path.Combine(profile, "Top Sites"), "not a database");
			long cookiesSize = new FileInfo(cookies).Length, webDataSize = new FileInfo(webData).Length;
			GoogleChrome.Nodes = new[] { new TreeNode { Checked = true } };
			Action clean = () => new GoogleChrome().Clean(cache: true, cookies: false, databases: true, formInfo: false, history: true, passwords: false, sessions: false);
			try
			{
				Run(CleaningState.Analyze, clean);
				Assert.True(File.Exists(cache) && File.Exists(history));
				Assert.Equal(cookiesSize, new FileInfo(cookies).Length);
				Assert.Contains(Stats.FilesWork.InfoDeletedFiles, f => f.Path == history);
				Assert.Contains(Stats.FilesWork.InfoDeletedFiles, f => f.Path.EndsWith("f_000001"));
				Assert.Contains(cookies, Stats.DatabaseWork.PathsForQueries);

				Stats.DatabaseWork.DbItemsUserChoosesToSave.Add(webData);
				Run(CleaningState.Clean, clean);
				Assert.False(File.Exists(cache) || File.Exists(history));
				Assert.True(new FileInfo(cookies).Length < cookiesSize);
				Assert.Equal(webDataSize, new FileInfo(webData).Length);
			}
			finally
			{
				Stats.ClearUserChoice();
				Directory.Delete(profile, true);
			}
		}

		[Fact]
		public void ChromeCookiesInTheProfilesNetworkFolderAreListedAndDeleted()
		{
			var profile = Path.Combine(BrowsersExtensions.Browsers.GoogleChrome.Chrome.UserData, "VelroTroNetwork");
			var cookies = Path.Combine(profile, "Network", "Cookies");
			Directory.CreateDirectory(Path.GetDirectoryName(cookies));
			File.WriteAllText(cookies, "cookies");
			GoogleChrome.Nodes = new[] { new TreeNode { Checked = true } };
			Action clean = () => new GoogleChrome().Clean(cache: false, cookies: true, databases: false, formInfo: false, history: false, passwords: false, sessions: false);
			try
			{
				Run(CleaningState.Analyze, clean);
				Assert.Contains(Stats.FilesWork.InfoDeletedFiles, f => f.Path == cookies);

				Run(CleaningState.Clean, clean);
				Assert.False(File.Exists(cookies));
			}
			finally
			{
				Directory.Delete(profile, true);
			}
		}

		[Fact]
		public void OperaCacheInTheProfileFolderItselfIsListedAndCleared()
		{
			var operaStable = Path.Combine(Helper.LocalAppData, "Opera Software", "Opera Stable");
			string cache = Path.Combine(operaStable, "Cache", "Cache_Data", "data_1"), systemCache = Path.Combine(operaStable, "System Cache", "data_1");
			Directory.CreateDirectory(Path.GetDirectoryName(cache));
			Directory.CreateDirectory(Path.GetDirectoryName(systemCache));
			File.WriteAllText(cache, "cached");
			File.WriteAllText(systemCache, "cached");
			Opera.Nodes = new[] { new TreeNode { Checked = true } };
			Action clean = () => new Opera().Clean(true, false, false, false, false, false, false);
			try
			{
				Run(CleaningState.Analyze, clean);
				Assert.Equal(2, Stats.FilesWork.InfoDeletedFiles.FindAll(f => f.Path.EndsWith("data_1")).Count);

				Run(CleaningState.Clean, clean);
				Assert.False(File.Exists(cache) || File.Exists(systemCache));
			}
			finally
			{
				Directory.Delete(operaStable, true);
			}
		}

		[Fact]
		public void FirefoxAnalyzeListsAndCleanDeletesCookiesAndCacheAndVacuums()
		{
			const string profile = @"\Mozilla\Firefox\Profiles\vt-test.default";
			string cookies = Helper.AppData + profile + @"\cookies.sqlite", places = Helper.AppData + profile + @"\places.sqlite",
				cache = Helper.LocalAppData + profile + @"\cache2\entries\0A1B2C";
			MakeDatabase(cookies);
			MakeDatabase(places);
			Directory.CreateDirectory(Path.GetDirectoryName(cache));
			File.WriteAllText(cache, "cached");
			long placesSize = new FileInfo(places).Length;
			MozillaFirefox.Nodes = new[] { new TreeNode { Checked = true } };
			// The order of FrmFirst's call: history, form info, cookies, cache, passwords, sessions, databases, site preferences.
			Action clean = () => new MozillaFirefox().Clean(false, false, true, true, false, false, true, false);
			try
			{
				Run(CleaningState.Analyze, clean);
				Assert.True(File.Exists(cookies) && File.Exists(cache));
				Assert.Contains(Stats.FilesWork.InfoDeletedFiles, f => f.Path == cookies);
				Assert.Contains(Stats.FilesWork.InfoDeletedFiles, f => f.Path.EndsWith("0A1B2C"));
				Assert.Contains(places, Stats.DatabaseWork.PathsForQueries);

				Run(CleaningState.Clean, clean);
				Assert.False(File.Exists(cookies) || File.Exists(cache));
				Assert.True(new FileInfo(places).Length < placesSize);
			}
			finally
			{
				Directory.Delete(Helper.AppData + profile, true);
				Directory.Delete(Helper.LocalAppData + profile, true);
			}
		}
	}
}
