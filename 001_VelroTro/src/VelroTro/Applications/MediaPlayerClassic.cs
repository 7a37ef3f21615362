using System;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears the recent-file lists of Media Player Classic and MPC-HC.
    /// </summary>
    public class MediaPlayerClassic : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Gabest\Media Player Classic\Recent File List", RegistryKeySource.PlayerBase);
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\MPC-HC\MPC-HC\Recent File List", RegistryKeySource.PlayerBase);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
