using System;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the history of the Start menu's Run dialog (the values under RunMRU; the key stays).
    /// </summary>
    public class RunList : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                var runMru = new ModifyRegistry { BaseRegistryKey = Registry.CurrentUser, SubKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU" };
                runMru.DeleteSubKeyValues(RegistryKeySource.WindowsRunList);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
