/*
 * Clears Windows Live Messenger traces for the current user: the Windows Live Contacts, Windows
 * Live Mail and MSN Messenger folders in the older profile layout, the values under IdentityCRL
 * OfflineCreds, and two registry trees. It has no MakeStep call, so it reports no progress.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Microsoft.Win32;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class WindowsLiveMessenger : ApplicationBase, IApplicationBase
    {
        public static readonly string ProcessName = "msnmsgr";
        public static readonly string ClearedMessage = "Windows live Messenger cleared";

        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.UserProfile + @"\Local Settings\Application Data\Microsoft\Windows Live Contacts\", true, true);
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.UserProfile + @"\Local Settings\Application Data\Microsoft\Windows Live Mail\", true, true);
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.UserProfile + @"\Application Data\Microsoft\MSN Messenger\", true, true);

                // An instance is used because DeleteSubKeyValues acts on the BaseRegistryKey and
                // SubKeyPath set on it, rather than taking them as arguments.
                var offlineCreds = new ValsaTo.Core.ModifyRegistry { BaseRegistryKey = Registry.CurrentUser, SubKeyPath = @"Software\Microsoft\IdentityCRL\OfflineCreds" };
                offlineCreds.DeleteSubKeyValues();

                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\IdentityCRL\UserExtendedProperties");
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\MSNMessenger\PerPassportSettings");
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
