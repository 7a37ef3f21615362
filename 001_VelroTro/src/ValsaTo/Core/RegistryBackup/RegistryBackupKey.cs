/*
 * One registry key, or one of its values, to back up, with the name and value already escaped for
 * the .reg text RegistryBackup writes.
 */
namespace ValsaTo.Core.RegistryBackup
{
    public struct RegistryBackupKey
    {
        private readonly RegistryKeySource _keySource;
        private readonly string _key;
        private readonly string _valueName;
        private readonly string _value;

        public RegistryKeySource KeySource
        {
            get { return _keySource; }
        }

        public string Key
        {
            get { return _key; }
        }

        public string ValueName
        {
            get { return _valueName; }
        }

        public string Value
        {
            get { return _value; }
        }

        public RegistryBackupKey(RegistryKeySource keySource, string key,
            string valueName = null, string value = null)
        {
            _keySource = keySource;
            _key = key;
            // An empty name means the key's default value, written as @ in .reg files. Null stays
            // null and marks an entry for the key alone.
            _valueName = valueName == string.Empty ? "@" : valueName;
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again: a"b\c becomes a\"b\\c.
            _value = !string.IsNullOrEmpty(value) ? value.Replace("\\", "\\\\").Replace("\"", "\\\"") : value;
        }
    }
}
