using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ValsaTo.Core;
using Xunit;

namespace VelroTro.Tests
{
	/// <summary>
	/// Runs the vendor-server stand-in (stubs/vendor-server) as the HTTP proxy, as the README's start does.
	/// </summary>
	public sealed class VendorServer : IDisposable
	{
		private readonly Process _process;
		public readonly string Files;

		public VendorServer()
		{
			var root = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "stubs", "vendor-server")))
				root = Path.GetDirectoryName(root);
			Files = Path.Combine(Path.GetTempPath(), "vt-vendor-" + Path.GetRandomFileName());
			Directory.CreateDirectory(Files);
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop();
			_process = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} \"{2}\"",
				Path.Combine(root, "stubs", "vendor-server", "vendor_server.py"), port, Files)) { UseShellExecute = false });
			for (var i = 0; i < 50; i++)
			{
				try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { Thread.Sleep(100); }
			}
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
		}

		public void Dispose()
		{
			_process.Kill();
			Directory.Delete(Files, true);
		}
	}

	public class RegistrationAndUpdateTests : IClassFixture<VendorServer>
	{
		private readonly VendorServer _server;

		public RegistrationAndUpdateTests(VendorServer server)
		{
			_server = server;
		}

		[Fact]
		public void ALicenceKeyTheServerRefusesLeavesTheProgramUnactivatedAndShowsTheRefusal()
		{
			var result = License.CheckLicenseKeyFromUsersInput("ABCD-EFGH-IJKL", "user@example.com");

			Assert.False(result.Item1);
			Assert.Contains("refused", result.Item2);
			Assert.False(License.IsActivated);
		}

		[Fact]
		public void TheRegistrationDialogsReturnLeavesTheWindowBehindItUsableAndItOpensAgain()
		{
			using (var window = new Form())
			using (var dialog = new FormRegistration(null))
			using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
			{
				// Return is clicked once the dialog shows; one still open after that is closed by its X.
				var ticks = 0;
				timer.Tick += (o, e) =>
				{
					if (++ticks == 1) typeof(FormRegistration).GetMethod("pbClose_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
					else dialog.Close();
				};
				window.Show();
				for (var i = 0; i < 2; i++)
				{
					ticks = 0;
					timer.Start();
					dialog.ShowDialog();
					timer.Stop();
					Assert.Equal(1, ticks);
					Assert.True(window.Enabled);
				}
			}
		}

		[Fact]
		public void TheUpdateCheckOffersANewerServerVersionOnlyAndStaysQuietOffline()
		{
			var versions = Path.Combine(_server.Files, "versions.txt");
			var update = new FormUpdate(null);

			File.WriteAllText(versions, "Version: 4.7.1.0\nUrl: http://updates.example/files/valsato_setup.exe\n");
			Assert.True(update.CheckVersions());
			File.WriteAllText(versions, "Version: " + Helper.CurrentAssemblyVersion + "\nUrl: http://updates.example/files/valsato_setup.exe\n");
			Assert.False(update.CheckVersions());
			File.Delete(versions);
			Assert.False(new FormUpdate(null).CheckVersions());
		}
	}
}
