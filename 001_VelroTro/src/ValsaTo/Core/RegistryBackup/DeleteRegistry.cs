using BrowsersExtensions.Com;
using Microsoft.Win32;

namespace ValsaTo.Core.RegistryBackup
{
    /// <summary>
    /// Deletes registry values and key trees and records what is removed in RegistryBackup. Nothing
    /// is recorded when the source is Unsupport.
    /// </summary>
    public static class DeleteRegistry
    {
        /// <summary>
        /// Does nothing when the value is absent. Only the value's ToString() text is recorded, and
        /// only after the delete succeeds.
        /// </summary>
        public static void DeleteValue(RegistryKey key, string valueName, RegistryKeySource keySource)
        {
            var originValue = key.GetValue(valueName);
            if (originValue != null)
            {
                key.DeleteValue(valueName);
                if (keySource != RegistryKeySource.Unsupport)
                {
                    RegistryBackup.Instance.AddItem(new RegistryBackupKey(keySource, key.Name, valueName, originValue.ToString()));
                }
            }
        }

        /// <summary>
        /// The recorded value comes from the caller and is not read from the registry. It is
        /// recorded only after the COM call returns.
        /// </summary>
        public static void DeleteValue(string baseRegistry, string subKeyPath, string valueName, string value, bool isWow, RegistryKeySource keySource)
        {
            ValsaToCom.Instance.DeleteRegistryValue(baseRegistry, subKeyPath, valueName, isWow);
            if (keySource != RegistryKeySource.Unsupport)
            {
                RegistryBackup.Instance.AddItem(new RegistryBackupKey(keySource, baseRegistry + "\\" + subKeyPath, valueName, value));
            }
        }

        /// <summary>
        /// The backup must be taken before deleting, because the tree cannot be read afterwards.
        /// Passing false means a missing subkey does not throw.
        /// </summary>
        public static void DeleteKey(RegistryKey key, string subKeyPath, RegistryKeySource keySource)
        {
            if (keySource != RegistryKeySource.Unsupport)
            {
                if (RegistryBackup.Instance.Enabled)
                {
                    var adder = new BackupSubItemAdder(keySource);
                    adder.AddItem(key, subKeyPath);
                }
            }
            key.DeleteSubKeyTree(subKeyPath, false);
        }

        public static void DeleteKey(RegistryKey key, string subKeyPath, bool isWow, RegistryKeySource keySource)
        {
            if (keySource != RegistryKeySource.Unsupport)
            {
                if (RegistryBackup.Instance.Enabled)
                {
                    var adder = new BackupSubItemAdder(keySource);
                    adder.AddItem(key, subKeyPath);
                }
            }
            ValsaToCom.Instance.DeleteRegistrySubKeyTree(key.Name, subKeyPath, isWow);
        }

        /// <summary>
        /// Records a key and, recursively, every value beneath it.
        /// </summary>
        private class BackupSubItemAdder
        {
            private readonly RegistryKeySource _keySource;

            public BackupSubItemAdder(RegistryKeySource keySource)
            {
                _keySource = keySource;
            }

            public void AddItem(RegistryKey registryKey, string subKeyPath)
            {
                // A null value name and data marks a key entry rather than a value entry.
                RegistryBackup.Instance.AddItem(new RegistryBackupKey(_keySource, registryKey.Name + "\\" + subKeyPath, null, null));

                // Failures to open or read are swallowed. The caller's deletion still goes ahead
                // with only the key entry recorded.
                try
                {
                    using (var subKey = registryKey.OpenSubKey(subKeyPath))
                    {
                        if (subKey != null)
                            AddItem(subKey);
                    }
                }
                catch{}
            }

            private void AddItem(RegistryKey key)
            {
                if (key.ValueCount > 0)
                {
                    var valueNames = key.GetValueNames();
                    foreach (var valueName in valueNames)
                    {
                        var originValue = key.GetValue(valueName);
                        if (originValue != null)
                        {
                            RegistryBackup.Instance.AddItem(new RegistryBackupKey(_keySource, key.Name, valueName, originValue.ToString()));
                        }
                    }
                }

                // Walks the tree depth-first, and each opened child is disposed after its subtree
                // is recorded.
                if (key.SubKeyCount > 0)
                {
                    var subKeys = key.GetSubKeyNames();
                    foreach (var keyName in subKeys)
                    {
                        using (var subKey = key.OpenSubKey(keyName))
                        {
                            if (subKey != null)
                            {
                                RegistryBackup.Instance.AddItem(new RegistryBackupKey(_keySource, subKey.Name, null, null));
                                AddItem(subKey);
                            }
                        }
                    }
                }
            }
        }
    }
}
