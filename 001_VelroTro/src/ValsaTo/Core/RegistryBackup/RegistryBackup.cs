/*
 * Collects registry entries during a clean-up run and writes them into one .reg file that regedit
 * can import to put them back. A run calls Start to clear the shared singleton's list, then
 * AddItem for each entry, then Finish. Finish writes only when backups are enabled and at least
 * one entry was collected. The file holds the editor header, then a block of lines starting with
 * "@" that name the sources, then one bracketed section per distinct key with its value lines.
 * Each file gets a new GUID name in the Backups folder under the application folder, so each run
 * produces a separate file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ValsaTo.Core.RegistryBackup
{
    public sealed class RegistryBackup
    {
        private enum SourceType
        {
            Applications,
            RegistryCleaner
        }

        /// <summary>
        /// One output section: a key path and the formatted value lines that GetPrepareKeys
        /// gathered for it. Null or empty lines in Values are skipped when the section is written.
        /// </summary>
        private struct BackupKeyValues
        {
            private readonly string _key;
            private readonly List<string> _values;

            public string Key
            {
                get { return _key; }
            }

            public IEnumerable<string> Values
            {
                get { return _values; }
            }

            public BackupKeyValues(string key, List<string> values)
            {
                _key = key;
                _values = values;
            }
        }

        /// <summary>
        /// The leading and trailing backslashes let the folder join directly onto
        /// Helper.ApplicationFolderPath and the file name onto the folder. RegistryBackupItem uses
        /// the same constants to find the files again.
        /// </summary>
        public const string FolderName = "\\Backups\\";
        public const string FileExt = ".reg";

        private const string RegFileHeader = "Windows Registry Editor Version 5.00";
        /// <summary>
        /// Source lines start with "@" so that RegistryBackupItem.GetSource can pick out the block
        /// when it lists backups.
        /// </summary>
        private const string SourceApplication = "@Applications: ";
        private const string SourceRegistryCleaner = "@Registry Cleaner: ";

        /// <summary>
        /// The single instance is created on first access to Instance and shared by every caller,
        /// together with its entry list.
        /// </summary>
        private static readonly Lazy<RegistryBackup> InstanceField =
            new Lazy<RegistryBackup>(() => new RegistryBackup());

        /// <summary>
        /// Entries of the current run, in the order they were added. Start and a successful Finish
        /// replace the list rather than clear it.
        /// </summary>
        private List<RegistryBackupKey> _keys;

        public static RegistryBackup Instance
        {
            get { return InstanceField.Value; }
        }

        /// <summary>
        /// Backups are on unless SetEnabledBackups(false) is called.
        /// </summary>
        private bool _enabled = true;

        public bool Enabled
        {
            get { return _enabled; }
        }

        private RegistryBackup()
        {
            _keys = new List<RegistryBackupKey>();
        }

        public void SetEnabledBackups(bool value)
        {
            _enabled = value;
        }

        /// <summary>
        /// Begins a run by discarding entries left from an earlier one, for example a run that
        /// ended while backups were disabled.
        /// </summary>
        public void Start()
        {
            _keys = new List<RegistryBackupKey>();
        }

        /// <summary>
        /// Duplicates are not checked. Repeated keys are merged into one section by GetPrepareKeys,
        /// and a repeated value line is written as many times as it was added.
        /// </summary>
        public void AddItem(RegistryBackupKey key)
        {
            _keys.Add(key);
        }

        public void Finish()
        {
            // When backups are disabled or the list is empty, nothing is written and the list
            // stays as it is until the next Start.
            if (_enabled && _keys.Count > 0)
            {
                SaveBackup();
                // Written once: a second Finish before the next Start writes nothing again.
                _keys = new List<RegistryBackupKey>();
            }
        }

        /// <summary>
        /// Any exception is logged and not rethrown, so a failed backup does not propagate to the
        /// caller. This includes an unknown source thrown by GetSourceType.
        /// </summary>
        private void SaveBackup()
        {
            try
            {
                string backupsPath = Helper.ApplicationFolderPath + FolderName;
                if (!Directory.Exists(backupsPath))
                {
                    Directory.CreateDirectory(backupsPath);
                }

                // A fresh GUID per file keeps each run's backup separate. The writer is disposed
                // before the stream, which flushes the text.
                using (FileStream fs = File.Create(backupsPath + Guid.NewGuid() + FileExt))
                {
                    using (var writer = new StreamWriter(fs))
                    {
                        writer.Write(GetCurrentBackupString());
                    }
                }
            }
            catch (IOException e)
            {
                Helper.Log.Error(e);
            }
            catch (Exception e)
            {
                Helper.Log.Error(e);
            }
        }

        private string GetCurrentBackupString()
        {
            var result = new StringBuilder();

            result.AppendLine(RegFileHeader);
            result.AppendLine();

            // Empty when no entry has a source, which leaves only blank lines between the header
            // and the first section.
            result.AppendLine(GetSource());
            result.AppendLine();

            foreach (var backupKeyValues in GetPrepareKeys())
            {
                result.AppendLine(string.Format("[{0}]", backupKeyValues.Key));
                foreach (var value in backupKeyValues.Values)
                {
                    // An entry with no value name produces null here and adds no line, so such a
                    // key is written as a bare section header.
                    if (!string.IsNullOrEmpty(value))
                    {
                        result.AppendLine(value);
                    }
                }
            }

            return result.ToString();
        }

        private string GetSource()
        {
            var result = new StringBuilder();

            var applicationsList = new List<string>();
            var registryCleanerList = new List<string>();
            foreach (var key in _keys)
            {
                if (key.KeySource != RegistryKeySource.None)
                {
                    var sourceType = GetSourceType(key.KeySource);
                    if (sourceType == SourceType.Applications)
                    {
                        applicationsList.Add(key.KeySource.ToString());
                    }
                    else
                    {
                        registryCleanerList.Add(key.KeySource.ToString());
                    }
                }
            }

            if (applicationsList.Count > 0)
            {
                result.Append(SourceApplication);
                result.Append(string.Join(", ", applicationsList.Distinct()));
            }

            if (registryCleanerList.Count > 0)
            {
                if (applicationsList.Count > 0)
                {
                    result.AppendLine();
                }
                result.Append(SourceRegistryCleaner);
                result.Append(string.Join(", ", registryCleanerList.Distinct()));
            }

            return result.ToString();
        }

        /// <summary>
        /// Maps each named source to its header group. Any source not listed throws; None never
        /// reaches here because GetSource filters it out first.
        /// </summary>
        private SourceType GetSourceType(RegistryKeySource keySource)
        {
            switch (keySource)
            {
                case RegistryKeySource.ActiveXAndClass:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.ApplicationPaths:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.Applications:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.EmptyRegistryKeys:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.Fonts:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.HelpFiles:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.Installer:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.MissingSharedDlls:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.MuiCache:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.ObsoleteSoftware:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.RunAtStartup:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.SevenZip:
                    return SourceType.Applications;
                case RegistryKeySource.PkZip:
                    return SourceType.Applications;
                case RegistryKeySource.WinAce:
                    return SourceType.Applications;
                case RegistryKeySource.WinRar:
                    return SourceType.Applications;
                case RegistryKeySource.WinZip:
                    return SourceType.Applications;
                case RegistryKeySource.FoxitReader:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficeFrontPage:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficeDocumentImaging:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficePictureManager:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficePowerPoint:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficeWord:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficePublisher:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficeAccess:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficeExcel:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficeInfoPath:
                    return SourceType.Applications;
                case RegistryKeySource.MicrosoftOfficeProject:
                    return SourceType.Applications;
                case RegistryKeySource.UltraIso:
                    return SourceType.Applications;
                case RegistryKeySource.KmPlayer:
                    return SourceType.Applications;
                case RegistryKeySource.PlayerBase:
                    return SourceType.Applications;
                case RegistryKeySource.WindowsMsManagmentConsole:
                    return SourceType.Applications;
                case RegistryKeySource.WindowsRegedit:
                    return SourceType.Applications;
                case RegistryKeySource.WindowsRunList:
                    return SourceType.Applications;
                case RegistryKeySource.SoundEvents:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.StartMenuOrdering:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.TypeLibraries:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.UnusedFileExtensions:
                    return SourceType.RegistryCleaner;
                case RegistryKeySource.WindowsServices:
                    return SourceType.RegistryCleaner;
                default:
                    throw new Exception("Unknown RegistryItemType");
            }
        }

        /// <summary>
        /// Merges entries by key, keeping the order in which each key first appears. The check
        /// against result means each key's lines are gathered only once. Both lookups are linear
        /// scans, so the work grows with the square of the entry count.
        /// </summary>
        private IEnumerable<BackupKeyValues> GetPrepareKeys()
        {
            var result = new List<BackupKeyValues>();
            foreach (var key in _keys)
            {
                if (result.Where(k => k.Key == key.Key).Any())
                {
                    continue;
                }

                // A named value becomes "name"="value", with backslashes in the name doubled. The
                // default value "@" is written unquoted as @="value", and a null name yields null.
                // The value was already escaped when the RegistryBackupKey was built. A null value
                // concatenates as empty, so name "a" with no value gives "a"="".
                var values = _keys.Where(k => k.Key == key.Key).Select(registryBackupKey => !string.IsNullOrEmpty(registryBackupKey.ValueName) ? (registryBackupKey.ValueName != "@" ? "\"" + registryBackupKey.ValueName.Replace("\\", "\\\\") + "\"=\"" + registryBackupKey.Value + "\"" : registryBackupKey.ValueName + "=\"" + registryBackupKey.Value + "\"") : registryBackupKey.ValueName).ToList();
                result.Add(new BackupKeyValues(key.Key, values));
            }

            return result;
        }
    }
}
