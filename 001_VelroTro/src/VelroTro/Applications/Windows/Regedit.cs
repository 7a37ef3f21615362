using System;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the key that the Registry Editor last showed (it reopens there).
    /// </summary>
    public class Regedit : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteValue(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Applets\Regedit", "LastKey", RegistryKeySource.WindowsRegedit);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
