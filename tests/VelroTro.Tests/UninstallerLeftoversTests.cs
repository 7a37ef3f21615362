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
			File.WriteAllText(Path.Combine(root, "a.txt"), "a");
			File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "bb");

			var results = DirectoryHelper.DeleteDirectoryFileByFile(root);

			Assert.False(Directory.Exists(root));
			Assert.Contains(results, r => r.IsCleanupSuccessfull && r.Size == 1);
		}
	}
}
