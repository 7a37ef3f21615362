using System;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears Windows Media Player's recent files and URLs and its album-art cache.
    /// </summary>
    public class WindowsMediaPlayer : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\MediaPlayer\Player\RecentFileList", RegistryKeySource.PlayerBase);
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\MediaPlayer\Player\RecentURLList", RegistryKeySource.PlayerBase);
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Media Player\Art Cache\", true, true);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
