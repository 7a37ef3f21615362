using System.Windows.Forms;
using ValsaTo.Core.Forms.UserControls;
using Xunit;

namespace VelroTro.Tests
{
	public class ViewPiecesTests
	{
		[Fact]
		public void CheckingAParentChecksEveryDescendantThroughBeforeCheckAndAVetoLeavesItPartial()
		{
			var tree = new TreeViewThreeState();
			var browsers = tree.Nodes.Add("Browsers");
			var chrome = browsers.Nodes.Add("Chrome");
			var cache = chrome.Nodes.Add("GCcache");
			var passwords = chrome.Nodes.Add("GCpasswords");
			var seen = 0;
			tree.BeforeCheck += (s, e) => { seen++; e.Cancel = e.Node == passwords; };

			browsers.Checked = true;

			Assert.Equal(4, seen);
			Assert.True(cache.Checked);
			Assert.False(passwords.Checked);
			Assert.True(TreeViewThreeState.IsPartial(browsers));

			browsers.Checked = false;
			Assert.False(cache.Checked);
			Assert.False(TreeViewThreeState.IsPartial(browsers));
		}
	}
}
