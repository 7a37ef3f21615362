using System.Linq;
using System.Windows.Forms;
using ValsaTo.Core;
using VelroTro.Applications.Browsers;
using Xunit;

namespace VelroTro.Tests
{
	public class MainWindowTests : IClassFixture<VendorServer>
	{
		[Fact]
		public void TheMainWindowLoadsWithEveryToolNodeAndTheFreeEditionMeetsTheUpgradeDialog()
		{
			License.CheckActivationInformationFromHDD();
			var upgradeShown = false;
			var closer = new Timer { Interval = 200 };
			closer.Tick += (s, e) =>
			{
				foreach (var dialog in Application.OpenForms.OfType<FormUpgrade>().ToList())
				{
					upgradeShown = true;
					dialog.Close();
				}
			};
			closer.Start();
			var worker = Modify.BackgroundWorker;
			using (var form = new FrmFirst())
			try
			{
				form.Show();
				Application.DoEvents();
				closer.Stop();

				Assert.False(form.IsLoadEvent);
				Assert.True(upgradeShown);
				Assert.Equal(new[] { "Browsers", "Applications", "Windows", "RealTime Cleaner", "Registry Cleaner" }, form.NodesTools.Select(n => n.Name));
				Assert.Equal("chkRTMCleaner", form.NodesTools[3].Tag);
				foreach (var nodes in new[] { InternetExplorer.Nodes, MozillaFirefox.Nodes, GoogleChrome.Nodes, Brave.Nodes, Opera.Nodes, Safari.Nodes, MicrosoftEdge.Nodes })
					Assert.DoesNotContain(null, nodes);
				// The Large Files view's folder box ends before its Browse button.
				Assert.True(form.Controls.Find("tbFolder", true).Single().Right < form.Controls.Find("btnBrowse", true).Single().Left);
			}
			finally
			{
				// The load hands the window's worker and settings to static users; later tests start without them.
				Modify.BackgroundWorker = worker;
				ShredderAlgorithm.FrmFirst = null;
				FrmFirst.MainForm = null;
			}
		}
	}
}
