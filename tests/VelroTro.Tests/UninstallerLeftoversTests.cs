using System.IO;
using System.Linq;
using ProgramUninstaller.Core;
using Xunit;

namespace VelroTro.Tests
{
	public class UninstallerLeftoversTests
	{
		[Fact]
		public void DeleteDirectoryFileByFileRemovesTheFolderAndReportsEachFile()
		{
			var root = Path.Combine(Path.GetTempPath(), "vt-leftovers-" + Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(root, "sub"));
			Directory.CreateDirectory(Path.Combine(root, "sub2"));
			File.WriteAllText(Path.Combine(root, "a.txt"), "a");
			File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "bb");
			File.WriteAllText(Path.Combine(root, "sub2", "c.txt"), "ccc");

			var results = DirectoryHelper.DeleteDirectoryFileByFile(root);

			Assert.False(Directory.Exists(root));
			Assert.Equal(new long[] { 1, 2, 3 }, results.Where(r => r.IsCleanupSuccessful).Select(r => r.Size).OrderBy(x => x));
		}

		[Fact]
		public void DeleteDirectoryRemovesAFolderWithItsEntries()
		{
			var root = Path.Combine(Path.GetTempPath(), "vt-leftovers-" + Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(root, "sub"));
			File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "bb");

			var result = DirectoryHelper.DeleteDirectory(root);

			Assert.True(result.IsCleanupSuccessful, result.Message);
			Assert.False(Directory.Exists(root));
			Assert.Equal(2, result.Size);
		}
	}
}
