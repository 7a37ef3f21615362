/*
 * Deletes WinRAR's ArcHistory tree and the lastfolder value under general in the current user's
 * registry, both tagged with RegistryKeySource.WinRar, then reports one progress step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class Winrar : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Microsoft.Win32.Registry.CurrentUser, @"Software\winrar\ArcHistory", RegistryKeySource.WinRar);
                // If deleting the history tree throws, this value stays and the error is logged.
                ModifyRegistry.DeleteValue(Microsoft.Win32.Registry.CurrentUser, @"Software\winrar\general", "lastfolder", RegistryKeySource.WinRar, false);

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
