using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.Enums;
using Xunit;

namespace VelroTro.Tests
{
	[Collection("Modify.CleanState")]
	public class ShredderTests : IClassFixture<VendorServer>
	{
		private static readonly byte[] Secret = Enumerable.Repeat((byte)'S', 10000).ToArray();

		private static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "vt-shred-" + Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Writes a secret file at path and a hard link to it at link: the link keeps the file's bytes after the file is gone.
		/// </summary>
		private static void SeedWithLink(string path, string link)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Secret);
			Process.Start(new ProcessStartInfo("ln", "\"" + path + "\" \"" + link + "\"") { UseShellExecute = false }).WaitForExit();
		}

		private static void AssertOverwritten(string link)
		{
			byte[] left = File.ReadAllBytes(link);
			Assert.Equal(Secret.Length, left.Length);
			Assert.True(left.Count(b => b == 'S') < left.Length / 10, "the secret's bytes are still there");
		}

		[Fact]
		public void RecursiveShredderShredsEveryFileAndRemovesTheFolders()
		{
			string outside = NewFolder(), root = NewFolder(), link = Path.Combine(outside, "link");
			SeedWithLink(Path.Combine(root, "sub", "deeper", "c.txt"), link);
			File.WriteAllText(Path.Combine(root, "a.txt"), "a");
			File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "b");
			Directory.CreateDirectory(Path.Combine(root, "empty"));

			Assert.Equal(ShredderResult.Success, new Shredder().RecursiveShredder(root, true));

			Assert.False(Directory.Exists(root));
			AssertOverwritten(link);
		}

		[Fact]
		public void RecursiveShredderKeepsAFileItCannotShredAndTheFoldersAboveIt()
		{
			string root = NewFolder(), locked = Path.Combine(root, "sub", "locked.txt");
			Directory.CreateDirectory(Path.Combine(root, "sub"));
			File.WriteAllText(locked, "locked");
			File.WriteAllText(Path.Combine(root, "a.txt"), "a");

			ShredderResult result;
			using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				result = new Shredder().RecursiveShredder(root, true);

			Assert.NotEqual(ShredderResult.Success, result);
			Assert.True(File.Exists(locked));
			Assert.False(File.Exists(Path.Combine(root, "a.txt")));
		}

		[Fact]
		public void RecursiveShredderStopsWhenCancelled()
		{
			string root = NewFolder(), file = Path.Combine(root, "a.txt");
			File.WriteAllText(file, "a");
			Shredder.CancelShred = true;
			try
			{
				Assert.Equal(ShredderResult.CancelShred, new Shredder().RecursiveShredder(root, true));
			}
			finally
			{
				Shredder.CancelShred = false;
			}
			Assert.True(File.Exists(file));
		}

		[DllImport("libc")]
		private static extern uint geteuid();

		[DllImport("libc")]
		private static extern int seteuid(uint euid);

		private static void Chmod(string mode, string path) =>
			Process.Start(new ProcessStartInfo("chmod", mode + " \"" + path + "\"") { UseShellExecute = false }).WaitForExit();

		/// <summary>
		/// Opens the main window as a fresh install's trial (the installer's two marks), drops the names under root on
		/// the shredder's list and clicks Shred, answering Yes. The shred thread runs until gone is gone before the
		/// window handles what it posted; the summary is answered OK. With asUser the shred runs as an ordinary user
		/// (nobody), not as root, whom no folder's rights stop. Returns the summary (null when none came) and the
		/// names the list keeps.
		/// </summary>
		private static (string Summary, object[] Left) ShredInWindow(string root, string[] names, string gone, bool asUser)
		{
			string summary = null;
			var answerer = new System.Windows.Forms.Timer { Interval = 100 };
			answerer.Tick += (s, e) =>
			{
				var message = Application.OpenForms.OfType<FormMessage>().FirstOrDefault();
				if (message == null) return;
				var text = message.Controls.Find("lblMessage", true)[0].Text;
				if (text != "Shred now?") summary = text;
				message.Controls.Find("flowLayoutButtons", true)[0].Controls.OfType<Button>().First(b => b.Text == "Yes" || b.Text == "OK").PerformClick();
			};
			var marks = new TrialMarks();
			var worker = Modify.BackgroundWorker;
			var form = new FrmFirst();
			bool user = asUser && geteuid() == 0;
			try
			{
				form.Show();
				var end = DateTime.Now.AddSeconds(60);
				do { Application.DoEvents(); Thread.Sleep(10); } while (form.bgWorker.IsBusy && DateTime.Now < end);
				var shredder = typeof(FrmFirst).GetField("ucShredder", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
				var grid = (DataGridView)((Control)shredder).Controls.Find("dgvShredderList", true)[0];
				shredder.GetType().GetMethod("dgvShredderList_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shredder, new object[] { grid,
					new DragEventArgs(new DataObject(DataFormats.FileDrop, Array.ConvertAll(names, n => Path.Combine(root, n))), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
				answerer.Start();
				if (user) seteuid(65534);
				shredder.GetType().GetMethod("btnShredNow_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shredder, new object[] { null, EventArgs.Empty });
				SpinWait.SpinUntil(() => !File.Exists(Path.Combine(root, gone)), 20000);
				Thread.Sleep(300);
				end = DateTime.Now.AddSeconds(20);
				while (summary == null && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
				if (user) seteuid(0);
				Assert.True(((Control)shredder).Controls.Find("btnShredderClearList", true)[0].Enabled);
				return (summary, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value).ToArray());
			}
			finally
			{
				if (user) seteuid(0);
				answerer.Stop();
				form.Dispose();
				Modify.ShredderInWork = Shredder.CancelShred = false;
				Modify.BackgroundWorker = worker;
				ShredderAlgorithm.FrmFirst = null;
				FrmFirst.MainForm = null;
				marks.Dispose();
			}
		}

		[Fact]
		public void ShredNowRemovesTheShreddedItemsRowAndKeepsTheFailedOnes()
		{
			string root = NewFolder(), a = Path.Combine(root, "a.bin"), b = Path.Combine(root, "b.bin");
			File.WriteAllText(a, "a");
			File.WriteAllText(b, "b");
			File.SetAttributes(b, FileAttributes.ReadOnly);
			try
			{
				var (summary, left) = ShredInWindow(root, new[] { "a.bin", "b.bin" }, "a.bin", false);

				Assert.False(File.Exists(a));
				Assert.True(File.Exists(b));
				Assert.Equal(new object[] { "b.bin" }, left);
				Assert.StartsWith("Folder 'b.bin' contains readonly files", summary);
			}
			finally
			{
				File.SetAttributes(b, FileAttributes.Normal);
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void ShredNowShredsAListedFolderWithASubfolderItCannotReadAndReportsTheAccessError()
		{
			string root = NewFolder(), locked = Path.Combine(root, "dir", "locked");
			Directory.CreateDirectory(locked);
			Directory.CreateDirectory(Path.Combine(root, "dir", "ok"));
			File.WriteAllText(Path.Combine(root, "dir", "c.txt"), "c");
			File.WriteAllText(Path.Combine(root, "dir", "ok", "d.txt"), "d");
			File.WriteAllText(Path.Combine(locked, "e.txt"), "e");
			Chmod("-R 777", root);
			Chmod("700", locked);
			try
			{
				var (summary, left) = ShredInWindow(root, new[] { "dir" }, Path.Combine("dir", "c.txt"), true);

				Assert.StartsWith("Access denied for folder 'dir'.", summary);
				Assert.Equal(new object[] { "dir" }, left);
				Assert.False(Directory.Exists(Path.Combine(root, "dir", "ok")));
				Assert.True(File.Exists(Path.Combine(locked, "e.txt")));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}
	}
}
