/*
 * Deletes PKZIP's History registry tree for the current user, passing RegistryKeySource.PkZip as
 * its source, then reports one progress step. Exceptions are logged.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class PKZip : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Microsoft.Win32.Registry.CurrentUser, @"Software\PKWARE\PKZIP70\History\", RegistryKeySource.PkZip);
                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
