using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears VLC's interface state (recent media, last folders) and its album-art cache.
    /// </summary>
    public class VLC : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.DeleteFilesInDirectory(Helper.AppData + @"\vlc\", "vlc-qt-interface.ini");
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\vlc\art\", true, true);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
