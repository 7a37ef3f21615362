using System;
using Microsoft.Win32;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the recent-documents shortcuts (Vista and later, and XP), the jump lists and Explorer's RecentDocs list.
    /// </summary>
    public class RecentDocuments : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                const string recent = @"\Microsoft\Windows\Recent\";
                ModifyFileSystem.DeleteFilesInDirectory(Helper.AppData + recent, ".lnk");
                ModifyFileSystem.DeleteFilesInDirectory(Helper.UserProfile + @"\Recent\", ".lnk");
                ModifyFileSystem.ClearDirectory(Helper.AppData + recent + "AutomaticDestinations", true, false);
                ModifyFileSystem.ClearDirectory(Helper.AppData + recent + "CustomDestinations", true, false);
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Explorer\RecentDocs");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
