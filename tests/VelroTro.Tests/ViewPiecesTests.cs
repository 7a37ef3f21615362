using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValsaTo.Core;
using ValsaTo.Core.Forms.UserControls;
using ValsaTo.Core.Forms.UserControls.DifferentView;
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
	
		private static DialogResult ShowAndClick(MessageBoxButtons buttons, string cancelText, string click)
		{
			var timer = new Timer { Interval = 200 };
			string[] texts = null;
			timer.Tick += (s, e) =>
			{
				var form = Application.OpenForms.OfType<FormMessage>().FirstOrDefault();
				if (form == null) return;
				timer.Stop();
				var all = form.Controls.Find("flowLayoutButtons", true)[0].Controls.Cast<Control>().Reverse().ToList();
				texts = all.Select(b => b.Text).ToArray();
				if (click == null) form.Close(); else ((Button) all.First(b => b.Text == click)).PerformClick();
			};
			timer.Start();
			var result = FormMessage.Show("text", "caption", buttons, cancelText);
			Assert.Equal(buttons == MessageBoxButtons.OK ? "OK" : cancelText, texts.Last());
			return result;
		}

		[Fact]
		public void FormMessageGivesTheLastButtonTheCancelTextAndMapsEachButtonToItsResult()
		{
			Assert.Equal(DialogResult.Cancel, ShowAndClick(MessageBoxButtons.OKCancel, "Skip", "Skip"));
			Assert.Equal(DialogResult.OK, ShowAndClick(MessageBoxButtons.OKCancel, "Skip", "OK"));
			Assert.Equal(DialogResult.No, ShowAndClick(MessageBoxButtons.YesNo, "Cancel", "Cancel"));
			Assert.Equal(DialogResult.Yes, ShowAndClick(MessageBoxButtons.YesNo, "Cancel", "Yes"));
			// Closing the window answers as the last button; a lone OK keeps its own text.
			Assert.Equal(DialogResult.No, ShowAndClick(MessageBoxButtons.YesNo, "Cancel", null));
			Assert.Equal(DialogResult.OK, ShowAndClick(MessageBoxButtons.OK, "Cancel", "OK"));
		}

		[Fact]
		public void ANewPageOfImagesDisposesTheThumbnailsItReplaces()
		{
			var dir = Path.Combine(Path.GetTempPath(), "vt-images-" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			var images = new List<Stats.Item>();
			for (var i = 0; i < 3; i++)
			{
				var path = Path.Combine(dir, i + ".png");
				using (var bitmap = new Bitmap(40, 30))
					bitmap.Save(path, ImageFormat.Png);
				images.Add(new Stats.Item(i + ".png", path, DateTime.Now, "Image"));
			}
			using (var form = new Form())
			{
				var gallery = new ViewImages();
				form.Controls.Add(gallery);
				form.Show();
				var thumbnails = gallery.Controls.Find("flowLayoutPanel1", true)[0].Controls;
				gallery.SetImages(images);
				var first = thumbnails.Cast<Control>().ToList();

				gallery.SetImages(images.Take(1).ToList());

				Assert.Equal(3, first.Count);
				Assert.All(first, thumbnail => Assert.True(thumbnail.IsDisposed));
				Assert.Single(thumbnails);
			}
			Directory.Delete(dir, true);
		}
	}
}
