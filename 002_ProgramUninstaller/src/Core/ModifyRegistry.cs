/*
 * Deletes a registry subkey tree under a given base key, either directly through RegistryKey or
 * through ValsaToCom, and maps the outcome to a RegistryResult.
 */
using System;
using System.Security.Permissions;
using BrowsersExtensions.Com;
using Microsoft.Win32;
using ValsaTo.Core.Enums;
using ValsaTo.Core.RegistryBackup;

namespace ProgramUninstaller.Core
{
    [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "0x0024000004800000940000000602000000240000525341310004000001000100C3ABAA7C4BD59CC81FCC5815A87D7C18840700A0ED7E264AB2D9CF375BDB8D489A2E742F13B1B3B22E19C2C310A8DC52C963197D82EA2B4F7E44E7DCACA493C7894054E719CDBECEAF0B427FD990157F8CEFBC51BF5D5317EB190354729E0F2BEC2A4D3B4A7553C15EA319AF1A9E730D814F65F0BF077388960EFDBD130DD0C3")]
    public class ModifyRegistry
    {
        /// <summary>
        /// An exception whose message contains this HRESULT text is reported as AbortByUser; any
        /// other exception gives False.
        /// </summary>
        private const string CancelError = "HRESULT: 0x800704C7";
        /// <summary>
        /// subKeyPath is relative to baseRegistryKey and is removed together with all its subkeys
        /// by either route.
        /// </summary>
        public static RegistryResult DeleteKey(RegistryKey baseRegistryKey, string subKeyPath, string keyName,
            RegistryKeySource keySource = RegistryKeySource.None, bool isWow = false)
        {
            try
            {
                // When IsNeedAdminRights is false, the key is deleted in-process. Otherwise the
                // deletion goes through ValsaToCom.
                if (!IsNeedAdminRights(baseRegistryKey))
                {
                    BaseDeleteKeyAdmin(baseRegistryKey, subKeyPath, keySource);
                    return RegistryResult.True;
                }
                BaseDeleteKeyNoAdmin(baseRegistryKey, subKeyPath, isWow, keySource);
                return RegistryResult.True;
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(CancelError)) return RegistryResult.AbortByUser;
                return RegistryResult.False;
            }
        }

        /// <summary>
        /// The != compares references, so a CurrentUser hive key opened separately, such as by
        /// RegistryKey.OpenBaseKey, still counts as needing admin rights when ValsaToCom says so.
        /// </summary>
        private static bool IsNeedAdminRights(RegistryKey baseRegistryKey)
        {
            // A key equal to Registry.CurrentUser is never routed through ValsaToCom.
            return ValsaToCom.IsNeedAdminRights() && baseRegistryKey != Registry.CurrentUser;
        }

        private static void BaseDeleteKeyNoAdmin(RegistryKey key, string subKeyPath, bool isWow, RegistryKeySource keySource)
        {
            // The COM side receives the base key's Name text, such as HKEY_LOCAL_MACHINE, rather
            // than the open key, along with the WOW flag.
            ValsaToCom.Instance.DeleteRegistrySubKeyTree(key.Name, subKeyPath, isWow);
        }

        private static void BaseDeleteKeyAdmin(RegistryKey key, string subKeyPath, RegistryKeySource keySource)
        {
            // throwOnMissingSubKey is false, so a subkey that is already gone still counts as
            // success.
            key.DeleteSubKeyTree(subKeyPath, false);
        }
    }
}
