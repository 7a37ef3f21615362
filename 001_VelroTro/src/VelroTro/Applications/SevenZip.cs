/*
 * Removes 7-Zip file manager history from the current user's registry. It deletes folder, panel
 * and copy history names under FM, the ArcHistory value under Compression, and the PathHistory
 * value under Extraction. Each call passes RegistryKeySource.SevenZip, and one progress step
 * follows.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class SevenZip : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteKeys(Microsoft.Win32.Registry.CurrentUser, @"Software\7-zip\FM\", RegistryKeySource.SevenZip, "FolderHistory","PanelPath0","PanelPath1","CopyHistory");

                ModifyRegistry.DeleteValue(Microsoft.Win32.Registry.CurrentUser, @"Software\7-zip\FM\Compression\", "ArcHistory", RegistryKeySource.SevenZip, false);

                ModifyRegistry.DeleteValue(Microsoft.Win32.Registry.CurrentUser, @"Software\7-zip\FM\Extraction\", "PathHistory", RegistryKeySource.SevenZip, false);
                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
