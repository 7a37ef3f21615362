/*
 * Clears FreshDownload's current download list (.DFL files) and its download history. The history
 * covers .hst files plus the History registry tree. Both file groups live in the program folder
 * named by the ProgPath registry value. Clean() runs both parts, and the overload's flags choose
 * them.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Microsoft.Win32;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class FreshDownload : ApplicationBase, IApplicationBase
    {
        /// <summary>
        /// Read from the current user's registry on every access, with no caching or checks. Clean
        /// with both flags on reads it twice.
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                return ValsaTo.Core.ModifyRegistry.Read(Registry.CurrentUser, @"Software\FreshDevices\FreshDownload\Setting", "ProgPath");
            }
        }

        public void Clean()
        {
            Clean(true, true);
        }

        public void Clean(bool currentDownloadList = true, bool historyOfDownloads = true)
        {
            try
            {
                if (currentDownloadList)
                    ModifyFileSystem.DeleteFilesInDirectory(ApplicationPath, ".DFL");

                if (historyOfDownloads)
                {
                    ModifyFileSystem.DeleteFilesInDirectory(ApplicationPath, ".hst");
                    ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\FreshDevices\FreshDownload\History\");
                }

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
