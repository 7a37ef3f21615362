using System;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the Microsoft Management Console's recent-file list.
    /// </summary>
    public class MSManagmentConsole : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\Microsoft Management Console\Recent File List", RegistryKeySource.WindowsMsManagmentConsole);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
