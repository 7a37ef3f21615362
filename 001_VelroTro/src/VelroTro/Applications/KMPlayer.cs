using System;
using Microsoft.Win32;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears KMPlayer's recent-file list and its logs.
    /// </summary>
    public class KMPlayer : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\KMPlayer\KMP2.0\Recent File List", RegistryKeySource.KmPlayer);
                ModifyFileSystem.DeleteFilesInDirectory(Helper.AppData + @"\KMPlayer\", ".log");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
