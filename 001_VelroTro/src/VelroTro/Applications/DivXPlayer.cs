using System;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears DivX Player's recent-file list and its cache.
    /// </summary>
    public class DivXPlayer : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\DivX\DivXPlayer\Recent File List", RegistryKeySource.PlayerBase);
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\DivX\DivX Player\Cache\", true, true);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
