/*
 * Clears Yahoo! Messenger profiles, logs and caches, plus a fixed list of its registry trees. The
 * base folder comes from the machine-wide Companion key: the yid value first, otherwise two levels
 * up from UninstallerPath, otherwise Yahoo! under 32-bit Program Files. The same ModifyRegistry
 * instance then deletes the named subkeys under the current user's Software\Yahoo key.
 */
using System;
using System.IO;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Microsoft.Win32;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class YahooMessenger : ApplicationBase, IApplicationBase
    {
        public static readonly string ProcessName = "yahoomessenger";
        public static readonly string ClearedMessage = "Yahoo! Messenger cleared";

        public void Clean()
        {
            try
            {
                var registry = new ValsaTo.Core.ModifyRegistry {BaseRegistryKey = Registry.LocalMachine, SubKeyPath = @"SOFTWARE\Yahoo\Companion"};
                string yahooPath = registry.Read("yid");
                if (string.IsNullOrEmpty(yahooPath))
                {
                    var uninstallerPath = registry.Read("UninstallerPath");
                    if (!string.IsNullOrEmpty(uninstallerPath))
                        yahooPath = Directory.GetParent(uninstallerPath).Parent.FullName;
                    else
                        yahooPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Yahoo!";
                }
                ModifyFileSystem.ClearDirectory(yahooPath + @"\Messenger\Profiles\", true, true);
                ModifyFileSystem.ClearDirectory(yahooPath + @"\Messenger\logs\", true, true);
                ModifyFileSystem.ClearDirectory(yahooPath + @"\Messenger\imvcache\", true, true);
                ModifyFileSystem.ClearDirectory(yahooPath + @"\Messenger\Cache\", true, true);

                var keyPath = @"Software\Yahoo\";

                var subKeyNames = new[]
                    {
                        "Alerts", "Archive", "Chat", "FriendTree", "Games", "IM UI Settings", "IMVironments", "Launchcast",
                        "Plugins", "PSTN", "Skins", "UI Settings", "Webcam", "YbSkin", "default"
                    };
                // The current user's hive is passed here, although the instance was built with
                // LocalMachine for the reads above.
                registry.DeleteSubKeyTreesWithinNames(Registry.CurrentUser, keyPath, subKeyNames);

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
