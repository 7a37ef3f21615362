using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears uTorrent's old .dat copies and image cache, and optionally the .torrent files of
    /// the current torrents, in its data folder.
    /// </summary>
    public class Utorrent : ApplicationBase, IApplicationBase
    {
        /// <summary> The client's data folder; BitTorrent, built on the same client, sets its own. </summary>
        protected string DataFolder = Helper.AppData + @"\uTorrent\";

        public void Clean()
        {
            // The current torrents are kept by default: without them the client loses its jobs.
            Clean(true, false);
        }

        public void Clean(bool oldDatAndCache, bool currentTorrents)
        {
            try
            {
                if (oldDatAndCache)
                {
                    // resume.dat.old, settings.dat.old, dht.dat.old and the like.
                    ModifyFileSystem.DeleteFilesInDirectory(DataFolder, ".dat.old", ".dat.new");
                    ModifyFileSystem.ClearDirectory(DataFolder + "dlimagecache", true, true);
                }
                if (currentTorrents)
                {
                    ModifyFileSystem.DeleteFilesInDirectory(DataFolder, ".torrent");
                }
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
