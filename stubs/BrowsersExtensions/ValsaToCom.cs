// Stand-in for the product's elevated out-of-process COM helper (BrowsersExtensions.Com.ValsaToCom), which is
// not part of this source and cannot run here: the same calls, done in-process over Microsoft.Win32.Registry
// and Process, without elevation.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;

namespace BrowsersExtensions.Com
{
    public class ValsaToCom
    {
        public static ValsaToCom Instance { get; } = new ValsaToCom();

        /// <summary>
        /// False: this helper runs in the caller's process, so routing a call through it gains no rights.
        /// </summary>
        public static bool IsNeedAdminRights() => false;

        public void InitIfNotAdmin()
        {
        }

        public void Release()
        {
        }

        public void CreateRegistrySubKeyAndSetValue(string baseKey, string subKeyPath, string name, object value, short kind)
        {
            using (var key = OpenBase(baseKey, false).CreateSubKey(subKeyPath))
                key.SetValue(name, value, (RegistryValueKind)kind);
        }

        public void DeleteRegistryValue(string baseKey, string subKeyPath, string name, bool isWow)
        {
            using (var key = OpenBase(baseKey, isWow).OpenSubKey(subKeyPath, true))
                key?.DeleteValue(name, false);
        }

        public void DeleteRegistrySubKeyTree(string baseKey, string subKeyPath, bool isWow)
        {
            OpenBase(baseKey, isWow).DeleteSubKeyTree(subKeyPath, false);
        }

        public void ExecuteProgram(string path, string arguments)
        {
            Process.Start(path, arguments);
        }

        /// <summary>
        /// The keys under HKEY_USERS\<paramref name="subKeyPath"/> (all loaded users but .DEFAULT when empty) that hold
        /// no value anywhere below them, one full name a line; an empty key's children are not listed.
        /// </summary>
        public string GetEmptyRegistryKeys(string subKeyPath)
        {
            var result = new List<string>();
            using (var root = string.IsNullOrEmpty(subKeyPath) ? Registry.Users : Registry.Users.OpenSubKey(subKeyPath))
                foreach (var name in root?.GetSubKeyNames().Where(n => n != ".DEFAULT") ?? Enumerable.Empty<string>())
                    using (var key = root.OpenSubKey(name)) FindEmpty(key, result);
            return string.Join("\n", result);
        }

        private static void FindEmpty(RegistryKey key, List<string> result)
        {
            foreach (var name in key?.GetSubKeyNames() ?? new string[0])
                using (var sub = key.OpenSubKey(name))
                {
                    if (sub != null && IsEmptyTree(sub)) result.Add(sub.Name);
                    else FindEmpty(sub, result);
                }
        }

        private static bool IsEmptyTree(RegistryKey key) =>
            key.ValueCount == 0 && key.GetSubKeyNames().All(name => { using (var sub = key.OpenSubKey(name)) return sub == null || IsEmptyTree(sub); });

        private static RegistryKey OpenBase(string name, bool isWow)
        {
            var hives = new Dictionary<string, RegistryHive>(StringComparer.OrdinalIgnoreCase)
            {
                { "HKEY_CLASSES_ROOT", RegistryHive.ClassesRoot }, { "HKEY_CURRENT_USER", RegistryHive.CurrentUser },
                { "HKEY_LOCAL_MACHINE", RegistryHive.LocalMachine }, { "HKEY_USERS", RegistryHive.Users },
                { "HKEY_CURRENT_CONFIG", RegistryHive.CurrentConfig }
            };
            return RegistryKey.OpenBaseKey(hives[name], isWow ? RegistryView.Registry32 : RegistryView.Default);
        }
    }
}
