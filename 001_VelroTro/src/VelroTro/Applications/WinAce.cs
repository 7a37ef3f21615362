/*
 * Deletes the WinAce 2.0 Favorites registry tree for the current user, passing
 * RegistryKeySource.WinAce as its source, then reports one progress step. Exceptions are logged.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class WinAce : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Microsoft.Win32.Registry.CurrentUser, @"Software\e-merge\WinAce\2.0\Favorites\", RegistryKeySource.WinAce);
                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
