/*
 * Reads, writes and deletes Windows registry values and keys for the cleaner, and answers lookups
 * about installed software from the App Paths and Uninstall keys. The delete methods first skip
 * anything in Stats.RegistryWork's user-choice list. Every change method changes the registry only
 * when Modify.CleanState is Clean, and most of them also record the affected path in
 * Stats.RegistryWork when it is not, so a preview run lists the same items without touching
 * anything. A change is tried directly on the key first. When IsNeedAdminRights says so, or the
 * direct attempt is refused, the change goes through the ValsaToCom helper or the DeleteRegistry
 * overloads that take the isWow flag. Instance methods work on the shared BaseRegistryKey and
 * SubKeyPath pair, and some of them overwrite that pair before delegating.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;
using ValsaTo.Core.Enums;
using ValsaTo.Core.RegistryBackup;
using Microsoft.Win32;
using VelroTro;
using BrowsersExtensions.Com;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace ValsaTo.Core
{
	/// <summary>
	/// Class for managment with concrete method 
	/// </summary>
    [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "0x0024000004800000940000000602000000240000525341310004000001000100C3ABAA7C4BD59CC81FCC5815A87D7C18840700A0ED7E264AB2D9CF375BDB8D489A2E742F13B1B3B22E19C2C310A8DC52C963197D82EA2B4F7E44E7DCACA493C7894054E719CDBECEAF0B427FD990157F8CEFBC51BF5D5317EB190354729E0F2BEC2A4D3B4A7553C15EA319AF1A9E730D814F65F0BF077388960EFDBD130DD0C3")]
    public class ModifyRegistry
    {
        /// <summary>
        /// This text is searched for in the message of every catch-all below, and a match turns the
        /// result into RegistryResult.AbortByUser instead of False.
        /// </summary>
        private const string CancelError = "HRESULT: 0x800704C7";   //error message content for when user press cancel in UAC
        /// <summary>
        /// Together with BaseRegistryKey this is shared instance state read by the instance Read,
        /// DeleteSubKeyValues and the parameterless DeleteSubKeyTree. DeleteCurrentUserTree and
        /// DeleteSubKeyTreesWithinNames overwrite it, so later calls on the same object use
        /// whatever those calls left.
        /// </summary>
        public string SubKeyPath { get; set; }      //sub key path
        public RegistryKey BaseRegistryKey { get; set; }    //full base registry key

        public ModifyRegistry()
        {
            // The default target is HKLM\SOFTWARE\ plus the upper-cased product name, so a product
            // named "Tool" gives SOFTWARE\TOOL under HKEY_LOCAL_MACHINE.
            SubKeyPath = @"SOFTWARE\" + Application.ProductName.ToUpper();
            BaseRegistryKey = Registry.LocalMachine;
        }

        /// <summary>
        /// Check if application is installed. By check key in registry
        /// </summary>
        /// <param name="application">name of searching application</param>
        /// <returns></returns>
        public static bool CheckIfApplicationInstalled(string application)
        {
            // Returns true as soon as the name opens under HKEY_CLASSES_ROOT; the opened key is
            // not kept or used.
            return Registry.ClassesRoot.OpenSubKey(application) != null;
        }

        /// <summary>
        /// Removes one matching pair of double or single quotes from the ends. "'abc'" gives abc,
        /// while a mismatched "\"abc'" or a lone quote of length 1 comes back unchanged. Null and
        /// empty input are returned as they are.
        /// </summary>
        public static string Dequote(string input)
        {
            if (String.IsNullOrEmpty(input))
                return input;
            if (input.Length > 1 && ((input.StartsWith("\"") && input.EndsWith("\"")) || (input.StartsWith("'") && input.EndsWith("'"))))
                return input.Substring(1, input.Length - 2);
            return input;
        }

        /// <summary>
        /// Returns the default value of App Paths\appExe, dequoted, so a default of
        /// "\"C:\\Tools\\app.exe\"" yields C:\Tools\app.exe. It returns null when neither hive has
        /// one. The file itself is not checked here.
        /// </summary>
        public static string GetAppPath(string appExe)
        {
            string keyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + appExe;
            object result = null;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName);
            if (key != null)
            {
                result = key.GetValue("");
            }
            // HKCU is consulted only when HKLM has no such key or the key has no default value, so
            // an HKLM entry wins when both hives have one.
            if (result == null)
            {
                if (key != null)
                {
                    key.Close();
                }
                key = Registry.CurrentUser.OpenSubKey(keyName);
                if (key != null)
                {
                    result = key.GetValue("");
                }
            }
            // An HKLM key without a default value was closed above before the HKCU lookup, so only
            // the key opened last is left to close here.
            if (key != null)
            {
                key.Close();
            }

            if (result != null)
            {
                return Dequote(result.ToString());
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no App Paths entry or its file is missing. Otherwise it
        /// returns the FileVersion string from the file's version resource, which can itself be
        /// null.
        /// </summary>
        public static string GetAppVersion(string appExe)
        {
            string path = GetAppPath(appExe);
            string result = null;
            if ((path != null) && File.Exists(path))
            {
                FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
                if (versionInfo != null)
                {
                    result = versionInfo.FileVersion;
                }
            }
            return result;
        }

        /// <summary>
        /// Both a registry entry and a file on disk at that path are required for true.
        /// </summary>
        public static bool IsAppInstalled(string appExe)
        {
            var fileName = GetAppPath(appExe);
            return fileName != null && (File.Exists(fileName));
        }

        /// <summary>
        /// Gathers DisplayName and DisplayVersion from every subkey of the HKLM Uninstall key, its
        /// WOW6432Node twin and the HKCU Uninstall key. Subkeys without a DisplayName are skipped,
        /// and names that are blank after trimming are dropped at the end. A program listed under
        /// more than one root appears once per root.
        /// </summary>
        public static InstalledApplication[] GetListOfInstalledSoftware()
        {
            List<InstalledApplication> applicationCollection = new List<InstalledApplication>();
            string subkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            string wowSubkey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            // A root that does not exist opens as null and is skipped by the check in the loop.
            RegistryKey[] registryKeys = { Registry.LocalMachine.OpenSubKey(subkey), Registry.LocalMachine.OpenSubKey(wowSubkey), Registry.CurrentUser.OpenSubKey(subkey) };

            foreach (RegistryKey uninstallKey in registryKeys)
            {
                if (uninstallKey != null)
                {
                    foreach (string applicationKeyName in uninstallKey.GetSubKeyNames())
                    {
                        using (RegistryKey applicationKey = uninstallKey.OpenSubKey(applicationKeyName))
                        {
                            if (applicationKey != null)
                            {
                                var displayName = applicationKey.GetValue("DisplayName");
                                var displayVersion = applicationKey.GetValue("DisplayVersion");

                                if (displayName != null)
                                {
                                    // A missing DisplayVersion becomes an empty string rather than
                                    // null.
                                    applicationCollection.Add(new InstalledApplication
                                    {
                                        DisplayName = displayName.ToString(),
                                        Version = displayVersion != null ? displayVersion.ToString() : string.Empty
                                    });
                                }
                            }
                        }
                    }
                    uninstallKey.Close();
                }
            }

            //Remove empty rows
            return applicationCollection.Where(s => s.DisplayName.Trim() != "").ToArray();
        }

        /// <summary>
        /// checks if a application exists in HKCU Software
        /// </summary>
        /// <param name="application">HKCU Software/Application</param>
        /// <returns></returns>
        public static bool CheckApplicationInSoftwareNode(string application)
        {
            // The name test below is an exact, case-sensitive match against the subkey names.
            var hkcu = Registry.CurrentUser;
            // A missing HKCU\SOFTWARE yields false instead of an exception.
            var software = hkcu.OpenSubKey(@"SOFTWARE\");
            return software != null && software.GetSubKeyNames().Contains(application);
        }

        /// <summary>
        /// check if a node exists in any registrykey
        /// </summary>
        /// <param name="baseRegistryKey">HKCR, HKCU, HKLM, HKCC, HKU</param>
        /// <param name="subkey">full subkey path to be checked</param>
        /// <returns></returns>
        public static bool CheckNode(RegistryKey baseRegistryKey, string subkey)
        {
            // Existence is tested by opening the full path read-only under the given root, which
            // must not be null.
            return baseRegistryKey.OpenSubKey(subkey) != null;
        }

        /// <summary>
        /// Read a registry key
        /// </summary>
        /// <param name="keyName">key name</param>
        public String Read(string keyName)
        {
            // Returns an empty string when the subkey is missing. A missing value casts to null
            // and is returned as null. A non-string value such as a DWORD makes the cast throw,
            // which is logged and leaves the empty string. The value name is upper-cased before
            // lookup.
            var value = string.Empty;
            RegistryKey subkeyOpened = BaseRegistryKey.OpenSubKey(SubKeyPath);
            if (subkeyOpened != null)
            {
                try
                {
                    value = (string)subkeyOpened.GetValue(keyName.ToUpper());
                }
                catch (Exception ex)
                {
                    Helper.Log.Error(this, ex);
                }
                subkeyOpened.Close();
            }
            return value;
        }

        /// <summary>
        /// Unlike the instance Read, this keeps keyName as given and converts any value kind with
        /// ToString, so a DWORD 1 returns "1". A missing key or value, or any exception (which is
        /// logged), gives an empty string.
        /// </summary>
        public static string Read(RegistryKey baseRegistryKey, string subkey, string keyName)
        {
            var value = string.Empty;
            try
            {
                var subkeyOpened = baseRegistryKey.OpenSubKey(subkey);
                if (subkeyOpened != null)
                {
                    var rawValue = subkeyOpened.GetValue(keyName);
                    if (rawValue != null)
                    {
                        value = rawValue.ToString();
                    }
                    subkeyOpened.Close();
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error("ModifyRegistry read exception.", ex);
            }
            return value;
        }

        /// <summary>
        /// Builds the label stored in Stats.RegistryWork.Modified. For example, HKEY_CURRENT_USER,
        /// Software\X and Y give "HKEY_CURRENT_USER\Software\X key: Y", and an empty keyName leaves
        /// off the " key: " part.
        /// </summary>
        private static string GetFullRegistryPath(RegistryKey baseKey, string subKeyPath, string keyName = "")
        {
            var fullPath = baseKey.Name + @"\" + subKeyPath;
            if (!string.IsNullOrEmpty(keyName))
                fullPath += " key: " + keyName;
            return fullPath;
        }

        /// <summary>
        /// Write a registry key
        /// </summary>
        /// <param name="baseRegistryKey">registry root entry (HKLM, HKCU, HKCR, HKCC, HKU)</param>
        /// <param name="subKeyPath"></param>
        /// <param name="keyName">name to create</param>
        /// <param name="subKeyValue">value </param>
        /// <param name="regType">value type</param>
        /// <returns>enum</returns>
        public static RegistryResult Write(RegistryKey baseRegistryKey, string subKeyPath, string keyName, object subKeyValue, RegistryValueKind regType)
        {
            // Write does not consult the user-choice list the delete methods use. Exceptions
            // thrown by the helper, including a cancelled UAC prompt, reach the outer catch.
            try
            {
                // In any mode other than Clean nothing is written, but the change is still
                // recorded and True is returned, so a preview reports what a real clean would do.
                if (Modify.CleanState == CleaningState.Clean)
                {
                    // A key the process is not permitted to change locally goes through the
                    // elevated ValsaToCom helper instead. The helper is also the retry path
                    // when a direct write is refused.
                    if (!IsNeedAdminRights(baseRegistryKey))
                    {
                        try
                        {
                            // CreateSubKey opens the path when it exists and creates any missing
                            // levels. A null result means nothing is set, yet True is still
                            // returned and the path recorded.
                            using (var subkey = baseRegistryKey.CreateSubKey(subKeyPath))
                            {
                                if (subkey != null)
                                {
                                    subkey.SetValue(keyName, subKeyValue, regType);
                                }
                            }
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // The helper receives the root by its name string and the value kind
                            // narrowed to short.
                            ValsaToCom.Instance.CreateRegistrySubKeyAndSetValue(baseRegistryKey.Name, subKeyPath, keyName, subKeyValue, (short)regType);
                        }
                        catch (System.Security.SecurityException ex)
                        {
                            ValsaToCom.Instance.CreateRegistrySubKeyAndSetValue(baseRegistryKey.Name, subKeyPath, keyName, subKeyValue, (short)regType);
                        }
                    }
                    else
                    {
                        ValsaToCom.Instance.CreateRegistrySubKeyAndSetValue(baseRegistryKey.Name, subKeyPath, keyName, subKeyValue, (short)regType);
                    }
                }
                Stats.RegistryWork.Modified.Add(GetFullRegistryPath(baseRegistryKey, subKeyPath, keyName));
                return RegistryResult.True;
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
                // A message containing the cancel HRESULT gives AbortByUser and any other error
                // gives False. In both cases nothing is added to Modified.
                return ex.Message.Contains(CancelError) ? RegistryResult.AbortByUser : RegistryResult.False;
            }
        }

        /// <summary>
        /// method for delete concrete value from registry
        /// </summary>
        /// <param name="baseRegistryKey">Base registry key.</param>
        /// <param name="subKeyPath">name of subkey path for removing</param>
        /// <param name="keyName">name of kay for removing</param>
        /// <param name="isWow">To make sure that you have deleted the real registry path and software evidence</param>
        /// <param name="keySource"></param>
        public static RegistryResult DeleteValue(RegistryKey baseRegistryKey, string subKeyPath, string keyName, RegistryKeySource keySource = RegistryKeySource.None, bool isWow = false)
        {
            try
            {
                // A value the user chose to keep is never touched and is reported as False, in
                // preview and clean mode alike.
                if (Stats.RegistryWork.IsUserChoiceContainsThis(baseRegistryKey, subKeyPath, keyName))
                {
                    return RegistryResult.False;
                }
                if (Modify.CleanState != CleaningState.Clean)
                {
                    // In preview the value is recorded only if it exists now, so absent values
                    // never show up in the stats.
                    using (var subkeyOpened = baseRegistryKey.OpenSubKey(subKeyPath))
                    {
                        if (subkeyOpened != null && subkeyOpened.GetValue(keyName) != null)
                        {
                            Stats.RegistryWork.AddDeletedIfNew(baseRegistryKey, subKeyPath, keyName);
                        }
                    }
                    return RegistryResult.True;
                }
                if (!IsNeedAdminRights(baseRegistryKey))
                {
                    try
                    {
                        // The key is opened writable for the direct path. A missing key or value
                        // is not an error and still returns True.
                        using (var subkeyOpened = baseRegistryKey.OpenSubKey(subKeyPath, true))
                        {
                            if (subkeyOpened != null && subkeyOpened.GetValue(keyName) != null)
                            {
                                DeleteRegistry.DeleteValue(subkeyOpened, keyName, keySource);
                                Stats.RegistryWork.AddDeletedIfNew(baseRegistryKey, subKeyPath, keyName);
                            }
                        }
                        return RegistryResult.True;
                    }
                    catch (UnauthorizedAccessException ex) { }
                    catch (System.Security.SecurityException ex) { }
                }
                // This is reached when admin rights are needed or the direct writable open was
                // refused. The key is reopened read-only just to fetch the current value, whose
                // string form goes with isWow to DeleteRegistry's name-based overload.
                using (var subkeyOpened = baseRegistryKey.OpenSubKey(subKeyPath))
                {
                    if (subkeyOpened != null)
                    {
                        var value = subkeyOpened.GetValue(keyName);
                        if (value != null)
                        {
                            DeleteRegistry.DeleteValue(baseRegistryKey.Name, subKeyPath, keyName, value.ToString(), isWow, keySource);
                            Stats.RegistryWork.AddDeletedIfNew(baseRegistryKey, subKeyPath, keyName);
                        }
                    }
                }
                return RegistryResult.True;
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
                return ex.Message.Contains(CancelError) ? RegistryResult.AbortByUser : RegistryResult.False;
            }
        }

        /// <summary>
        /// method for delete concrete key from registry
        /// </summary>
        /// <param name="baseRegistryKey">Base registry key.</param>
        /// <param name="subKeyPath">name of subkey path for removing</param>
        /// <param name="keyName">name of kay for removing</param>
        public static RegistryResult DeleteKey(RegistryKey baseRegistryKey, string subKeyPath, string keyName, RegistryKeySource keySource = RegistryKeySource.None, bool isWow = false)
        {
            try
            {
                // keyName is used only for the user-choice check and the stats entry. The whole
                // subKeyPath key is what gets deleted.
                if (Stats.RegistryWork.IsUserChoiceContainsThis(baseRegistryKey, subKeyPath, keyName))
                {
                    return RegistryResult.False;
                }
                // Outside Clean mode nothing is recorded and the method falls through to the final
                // False. DeleteValue, by contrast, reports True in preview.
                if (Modify.CleanState == CleaningState.Clean)
                {
                    if (!IsNeedAdminRights(baseRegistryKey))
                    {
                        try
                        {
                            DeleteRegistry.DeleteKey(baseRegistryKey, subKeyPath, keySource);
                            Stats.RegistryWork.AddDeletedIfNew(baseRegistryKey, subKeyPath, keyName);
                            return RegistryResult.True;
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // A refused direct delete is logged here and then retried through the
                            // isWow overload after the catch.
                            Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
                        }
                        catch (System.Security.SecurityException ex)
                        {
                            Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
                        }
                    }
                    // The admin-rights path comes here directly; the direct path reaches it only
                    // after a refusal.
                    DeleteRegistry.DeleteKey(baseRegistryKey, subKeyPath, isWow, keySource);
                    Stats.RegistryWork.AddDeletedIfNew(baseRegistryKey, subKeyPath, keyName);
                    return RegistryResult.True;
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
                return ex.Message.Contains(CancelError) ? RegistryResult.AbortByUser : RegistryResult.False;
            }
            return RegistryResult.False;
        }

        /// <summary>
        /// method for delete concrete subkeyTree
        /// </summary>
        /// <param name="baseRegistryKey">Base registry key.</param>
        /// <param name="subKeyPath">name of subkey path for removing</param>
        /// <param name="keySource"></param>
        /// <param name="deleteSubkeysBeforeTree"></param>
        public static RegistryResult DeleteSubKeyTree(RegistryKey baseRegistryKey, string subKeyPath,
            RegistryKeySource keySource = RegistryKeySource.None, bool deleteSubkeysBeforeTree = false, bool isWow = false)
        {
            try
            {
                // The whole tree is checked against the user-choice list with an empty value name.
                if (Stats.RegistryWork.IsUserChoiceContainsThis(baseRegistryKey, subKeyPath, ""))
                {
                    return RegistryResult.False;
                }
                // This read-only open only tests existence. A missing key throws below and ends as
                // a logged False.
                using (var openSubKey = baseRegistryKey.OpenSubKey(subKeyPath))
                {
                    if (openSubKey != null)
                    {
                        if (Modify.CleanState == CleaningState.Clean)
                        {
                            if (!IsNeedAdminRights(baseRegistryKey))
                            {
                                try
                                {
                                    using (var writableSubKey = baseRegistryKey.OpenSubKey(subKeyPath, true))
                                    {
                                        // With deleteSubkeysBeforeTree set, each direct child is
                                        // deleted on its own before the parent. A null writable
                                        // open skips this step and goes on to delete the parent.
                                        if (writableSubKey != null && deleteSubkeysBeforeTree)
                                        {
                                            var subKeyNames = writableSubKey.GetSubKeyNames();
                                            foreach (var subKeyName in subKeyNames)
                                            {
                                                DeleteRegistry.DeleteKey(writableSubKey, subKeyName, keySource);
                                            }
                                        }
                                    }
                                    DeleteRegistry.DeleteKey(baseRegistryKey, subKeyPath, keySource);
                                }
                                catch (UnauthorizedAccessException ex)
                                {
                                    // A refusal at any point, on a child or on the parent, retries
                                    // the whole path through the isWow overload.
                                    DeleteRegistry.DeleteKey(baseRegistryKey, subKeyPath, isWow, keySource);
                                }
                                catch (System.Security.SecurityException ex)
                                {
                                    DeleteRegistry.DeleteKey(baseRegistryKey, subKeyPath, isWow, keySource);
                                }
                            }
                            else
                            {
                                DeleteRegistry.DeleteKey(baseRegistryKey, subKeyPath, isWow, keySource);
                            }
                        }
                        // This is also recorded in preview mode, so a preview lists every existing
                        // tree that a clean would remove.
                        Stats.RegistryWork.AddDeletedIfNew(baseRegistryKey, subKeyPath, "");
                    }
                    else
                    {
                        // The message carries the root, path, registry view and handle state for
                        // the log entry.
                        throw new Exception(
                            $"Registry key not found.{Environment.NewLine}BaseRegistryKey - {baseRegistryKey}" +
                            $"{Environment.NewLine}SubKeyPath - {subKeyPath}" +
                            $"{Environment.NewLine}RegistryView - {baseRegistryKey.View}" +
                            $"{Environment.NewLine}HandleClosed - {baseRegistryKey.Handle.IsClosed}" +
                            $"{Environment.NewLine}HandleInvalid - {baseRegistryKey.Handle.IsInvalid}");
                    }
                    return RegistryResult.True;
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error("ModifyRegistry  DeleteSubKeyTree + exception", ex);
                return ex.Message.Contains(CancelError) ? RegistryResult.AbortByUser : RegistryResult.False;
            }
        }

        /// <summary>
        /// method for delete subkey values
        /// </summary>
        public RegistryResult DeleteSubKeyValues(RegistryKeySource keySource = RegistryKeySource.None, bool isWow = false)
        {
            // Deletes every named value under BaseRegistryKey\SubKeyPath except the default
            // (empty-name) value and values the user chose to keep, and only records them in
            // preview. If the writable pass is refused partway, the second pass starts over on the
            // names still present.
            try
            {
                if (!IsNeedAdminRights(BaseRegistryKey))
                {
                    try
                    {
                        using (var subKeyTree = BaseRegistryKey.OpenSubKey(SubKeyPath, true))
                        {
                            if (subKeyTree != null)
                            {
                                var valueNames = subKeyTree.GetValueNames();
                                foreach (var valueName in valueNames)
                                {
                                    if (Stats.RegistryWork.IsUserChoiceContainsThis(BaseRegistryKey, SubKeyPath, valueName) ||
                                        valueName == "")
                                    {
                                        continue;
                                    }
                                    if (Modify.CleanState == CleaningState.Clean)
                                    {
                                        DeleteRegistry.DeleteValue(subKeyTree, valueName, keySource);
                                    }
                                    Stats.RegistryWork.AddDeletedIfNew(BaseRegistryKey, SubKeyPath, valueName);
                                }
                            }
                        }
                        return RegistryResult.True;
                    }
                    catch (UnauthorizedAccessException ex) { }
                    catch (System.Security.SecurityException ex) { }
                }
                // This fallback opens the key read-only and passes each value's string form with
                // isWow to DeleteRegistry's name-based overload.
                using (var subKeyTree = BaseRegistryKey.OpenSubKey(SubKeyPath))
                {
                    if (subKeyTree != null)
                    {
                        var valueNames = subKeyTree.GetValueNames();
                        foreach (var valueName in valueNames)
                        {
                            if (Stats.RegistryWork.IsUserChoiceContainsThis(BaseRegistryKey, SubKeyPath, valueName) ||
                                valueName == "")
                            {
                                continue;
                            }
                            if (Modify.CleanState == CleaningState.Clean)
                            {
                                var value = subKeyTree.GetValue(valueName);
                                if (value != null)
                                {
                                    DeleteRegistry.DeleteValue(BaseRegistryKey.Name, SubKeyPath, valueName, value.ToString(), isWow, keySource);
                                }
                            }
                            Stats.RegistryWork.AddDeletedIfNew(BaseRegistryKey, SubKeyPath, valueName);
                        }
                    }
                }
                return RegistryResult.True;
            }
            catch (Exception ex)
            {
                Helper.Log.Error("ModifyRegistry DeleteSubKeyValues exception", ex);
                return ex.Message.Contains(CancelError) ? RegistryResult.AbortByUser : RegistryResult.False;
            }
        }

        /// <summary>
        /// Multiple deleting a values in registry by names
        /// </summary>
        /// <param name="baseRegistryKey">Base Registry Key (HKLM, HKCU ...) </param>
        /// <param name="subKeyPath">SubKey</param>
        /// <param name="keyNames">Array of names for deleting</param>
        public static void DeleteKeys(RegistryKey baseRegistryKey, string subKeyPath, RegistryKeySource keySource, params string[] keyNames)
        {
            // The result of each DeleteValue is discarded and isWow stays false. DeleteValue
            // catches its own exceptions, so a failure on one name does not stop the rest.
            foreach (var keyName in keyNames)
            {
                DeleteValue(baseRegistryKey, subKeyPath, keyName, keySource);
            }
        }

        /// <summary>
        /// A simplified method for deleting a subkey from the current registry root
        /// </summary>
        /// <param name="keySource">Registry file where you can write it down</param>
        public RegistryResult DeleteSubKeyTree(RegistryKeySource keySource = RegistryKeySource.None)
        {
            // This acts on the current instance state, with deleteSubkeysBeforeTree and isWow left
            // at false.
            return DeleteSubKeyTree(BaseRegistryKey, SubKeyPath, keySource);
        }

        /// <summary>
        /// A simplified method for deleting a subkey from the current registry root
        /// </summary>
        /// <param name="subkeyPath">key where begin delete</param>
        /// <param name="keySource">Registry file where you can write it down</param>
        public RegistryResult DeleteSubKeyTree(string subkeyPath, RegistryKeySource keySource)
        {
            return DeleteSubKeyTree(BaseRegistryKey, subkeyPath, keySource);
        }

        /// <summary>
        /// A simplified method to remove a key for the HKEY_CURRENT_USER key
        /// </summary>
        /// <param name="keySource">Registry file where you can write it down</param>
        public void DeleteCurrentUserTree(string subKeyPath, RegistryKeySource keySource = RegistryKeySource.None)
        {
            // This overwrites the instance state, so later calls on the same object also target
            // HKCU and this path. The result of the delete is discarded.
            BaseRegistryKey = Registry.CurrentUser;
            SubKeyPath = subKeyPath;
            DeleteSubKeyTree(keySource);
        }

        /// <summary>
        /// Мethod for delete subkeys within. Save in current SubKey keys names from fields, delete other
        /// </summary>
        /// <param name="namesDontDelete">List names for avoid deleting in subKeyTree</param>
        private RegistryResult DeleteSubKeyTreesWithinNames(params string[] namesDontDelete)
        {
            try
            {
                // Deletes each direct child of SubKeyPath unless its name is in namesDontDelete
                // (an exact, case-sensitive match) or on the user-choice list.
                var subKeyTree = BaseRegistryKey.OpenSubKey(SubKeyPath);
                if (subKeyTree != null)
                {
                    var subNames = subKeyTree.GetSubKeyNames();
                    var path = SubKeyPath;
                    foreach (var subName in subNames)
                    {
                        if (namesDontDelete.Contains(subName) || Stats.RegistryWork.IsUserChoiceContainsThis(BaseRegistryKey, path, subName))
                        {
                            continue;
                        }
                        // This must be set before DeleteSubKeyTree(), which reads SubKeyPath. The
                        // local path keeps the parent for the next iteration, and SubKeyPath is
                        // left at the last child processed.
                        SubKeyPath = path + subName;
                        if (Modify.CleanState == CleaningState.Clean)
                        {
                            DeleteSubKeyTree();
                        }
                        Stats.RegistryWork.AddDeletedIfNew(BaseRegistryKey, SubKeyPath, "");
                    }
                    subKeyTree.Close();
                    return RegistryResult.True;
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error("ModifyRegistry DeleteSubKeyTreesWithNames exception", ex);
                return ex.Message.Contains(CancelError) ? RegistryResult.AbortByUser : RegistryResult.False;
            }
            // A missing parent key ends here with False.
            return RegistryResult.False;
        }

        /// <summary>
        /// Мethod for delete subkeys within. Save given keys names, delete other
        /// </summary>
        /// <param name="baseRegistryKey">Base registry entry</param>
        /// <param name="subKey">Subkey where are carry out cleaning</param>
        /// <param name="namesDontDelete">List names for avoid deleting in subKeyTree</param>
        public RegistryResult DeleteSubKeyTreesWithinNames(RegistryKey baseRegistryKey, string subKey, params string[] namesDontDelete)
        {
            // This sets the shared state that the private overload reads, then delegates to it.
            BaseRegistryKey = baseRegistryKey;
            SubKeyPath = subKey;
            return DeleteSubKeyTreesWithinNames(namesDontDelete);
        }

		#region Privilege level

	    private static bool IsNeedAdminRights(RegistryKey baseRegistryKey)
        {
            // HKEY_CURRENT_USER is always written directly. Every other root goes through the
            // helper whenever ValsaToCom reports that admin rights are needed.
            return ValsaToCom.IsNeedAdminRights() && baseRegistryKey != Registry.CurrentUser;
        }

        /// <summary>
        /// Check if current key can modifing
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool CanModify(RegistryKey key)
        {
            var canModify = false;

            AuthorizationRuleCollection rules;
            try
            {
                // Gathers both explicit and inherited rules, with identities resolved as NTAccount
                // names.
                rules = key.GetAccessControl(AccessControlSections.Access).GetAccessRules(true, true, typeof(NTAccount));
            }
            catch (PlatformNotSupportedException)
            {
                // Mono's file-backed registry has no access rules: an opened key is as modifiable as its file.
                return true;
            }

            // Returns true on the first rule whose rights include Delete for an identity whose
            // name does not contain TrustedInstaller. An empty rule set gives false.
            foreach (RegistryAccessRule rule in rules)
            {
                if (rule.RegistryRights.HasFlag(RegistryRights.Delete) &&
                    !rule.IdentityReference.Value.Contains(@"TrustedInstaller"))
                {
                    canModify = true;
                    break;
                }
            }

            return canModify;
        }
        #endregion
    }
}
