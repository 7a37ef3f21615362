using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears Winamp's last playlist (winamp.m3u and .m3u8) and its logs.
    /// </summary>
    public class Winamp : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.DeleteFilesInDirectory(Helper.AppData + @"\Winamp\", "winamp.m3u", ".log");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
