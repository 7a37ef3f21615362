using ValsaTo.Core;
using Microsoft.Win32;

namespace VelroTro.Applications
{
    /// <summary>
    /// Removes Foxit Reader 5.0 recent-file lists and last-session history from the registry.
    /// </summary>
    public class FoxitReader : ApplicationBase, IApplicationBase
    {
        /// <summary>
        /// There is no try block and no progress step here, so any exception reaches the caller.
        /// </summary>
        public void Clean()
        {
            // Delete registry key paths to last opened PDF files
            ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Foxit Software\Foxit Reader 5.0\Recent File List", RegistryBackup.RegistryKeySource.FoxitReader, false, false);
            ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Foxit Software\Foxit Reader 5.0\RecentFiles", RegistryBackup.RegistryKeySource.FoxitReader, false, false);
            ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Foxit Software\Foxit Reader 5.0\Preferences\History\LastOpen", RegistryBackup.RegistryKeySource.FoxitReader, false, false);
            ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Foxit Software\Foxit Reader 5.0\Preferences\History\LastSession", RegistryBackup.RegistryKeySource.FoxitReader, false, false);
            // The whole Preferences\Others subtree goes, not just history entries.
            ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Foxit Software\Foxit Reader 5.0\Preferences\Others", RegistryBackup.RegistryKeySource.FoxitReader, false, false);
        }
    }
}
