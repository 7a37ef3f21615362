/*
 * Runs one full cleaning pass by creating each application cleaner and calling its Clean method in
 * turn. The order is browsers first, then Windows areas, messengers, toolbars, media and torrent
 * programs, download managers, archivers and other applications.
 */
using VelroTro.Applications;
using VelroTro.Applications.Browsers;
using VelroTro.Applications.Windows;

namespace ValsaTo.Core
{
	public static class ProgramCore
	{
		/// <summary>
		/// The calls run one after another with no exception handling here, so an exception
		/// escaping one Clean stops every cleaner listed after it. To add a cleaner, create it and
		/// call Clean at the point in the list where it should run.
		/// </summary>
		public static void RunCleaner()
		{
            (new InternetExplorer()).Clean();
            (new MicrosoftEdge()).Clean();
            (new GoogleChrome()).Clean();
            (new MozillaFirefox()).Clean();
            (new Opera()).Clean();
            (new Safari()).Clean();
            (new Brave()).Clean();

            (new TempFiles()).Clean();
            (new RecentDocuments()).Clean();
            (new RunList()).Clean();
            (new PageFileCleaning()).Clean();
            (new SearchHistory()).Clean();
            (new Clipboard()).Clean();
            (new History()).Clean();
            (new RecycleBin()).Clean();
            (new Dumps()).Clean();
            (new Logs()).Clean();
            (new MSManagmentConsole()).Clean();
            (new Regedit()).Clean();
            (new GameExplorer()).Clean();

            (new Mirc()).Clean();
            (new AIM()).Clean();
            (new WindowsLiveMessenger()).Clean();
            (new YahooMessenger()).Clean();
            (new GoogleTalk()).Clean();

            (new GoogleToolbar()).Clean();
            (new YahooToolbar()).Clean();

			(new WindowsMediaPlayer()).Clean();
			(new MediaPlayerClassic()).Clean();
			(new Winamp()).Clean();
			(new KMPlayer()).Clean();
			(new QuickTime()).Clean();
			(new FlashPlayer()).Clean();
			(new MicrosoftSilverlight()).Clean();
			(new Skype()).Clean();

			(new Azureus()).Clean();
			(new BitComet()).Clean();
			(new Bitspirit()).Clean();
			(new Utorrent()).Clean();
			(new BitTorrent()).Clean();
			(new DivXPlayer()).Clean();
			(new Aimp()).Clean();
			(new VLC()).Clean();
			(new InkScape()).Clean();
			(new DVDFab()).Clean();

			(new DownloadMaster()).Clean();
			(new FlashGet()).Clean();
			(new FreshDownload()).Clean();

			(new Winrar()).Clean();
			(new WinZip()).Clean();
			(new SevenZip()).Clean();
			(new WinAce()).Clean();
			(new PKZip()).Clean();

			(new ACDSee()).Clean();
			(new AVG2013()).Clean();
			(new FourSync()).Clean();
			(new CopernicAgent()).Clean();
			(new AdobeReader()).Clean();
			(new NotepadPlusPlus()).Clean();
			(new FoxitReader()).Clean();
			(new GoogleEarth()).Clean();
			(new SunJava()).Clean();
			(new Steam()).Clean();
			(new UltraISO()).Clean();
			(new DaemonTools()).Clean();
			(new GoogleDesktop()).Clean();
			(new MicrosoftOffice()).Clean();
			(new Nero()).Clean();
			(new WindowsLiveMail()).Clean();
			(new FreeDownloadManager()).Clean();
			(new MassDownloader()).Clean();
		}
	}
}
