using System.Diagnostics;
using System.IO;
using System.Linq;
using ValsaTo.Core;
using ValsaTo.Core.Enums;
using Xunit;

namespace VelroTro.Tests
{
	public class ShredderTests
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
	}
}
