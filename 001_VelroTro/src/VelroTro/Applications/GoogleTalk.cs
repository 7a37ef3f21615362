/*
 * Clears Google Talk data for the current user: the Accounts registry tree, the local settings
 * Google Talk folder, its chatlogs folder, and its avatars folder, with ".avatar" passed as an
 * exclusion. It then reports one progress step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class GoogleTalk : ApplicationBase, IApplicationBase
    {
        public const string ProcessName = "googletalk";
        public const string ClearedMessage = "Google Talk cleared";

        public void Clean()
        {
            try
            {
                // The registry step runs first. If it throws, the folder steps and the progress
                // step are all skipped.
                ModifyRegistry.DeleteSubKeyTree(Microsoft.Win32.Registry.CurrentUser, @"Software\Google\Google Talk\Accounts");

                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.UserProfile + @"\Local Settings\Application Data\Google\Google Talk\", false, true);
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.UserProfile + @"\Local Settings\Application Data\Google\Google Talk\chatlogs\", true, true);
                ModifyFileSystem.ClearDirectoryWithExclusions(ValsaTo.Core.Helper.UserProfile + @"\Local Settings\Application Data\Google\Google Talk\avatars\", true, ".avatar");

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
