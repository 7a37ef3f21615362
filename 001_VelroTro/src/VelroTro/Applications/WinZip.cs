/*
 * Deletes five WinZip directory history names under Subkey in the current user's registry, passing
 * RegistryKeySource.WinZip, then reports one progress step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class WinZip : ApplicationBase, IApplicationBase
    {
        public static readonly string Subkey = @"Software\Nico Mak Computing\WinZip\directories\";

        public void Clean()
        {
            try
            {
                // The names follow the source argument as a list, so entries can be added or
                // removed here.
                ModifyRegistry.DeleteKeys(Microsoft.Win32.Registry.CurrentUser, Subkey, RegistryKeySource.WinZip, "DefDir", "gzAddDir", "zDefDir", "AddDir", "gzExtractTo");

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
