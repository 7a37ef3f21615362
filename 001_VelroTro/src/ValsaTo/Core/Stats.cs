using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ValsaTo.Core.ProblemsMessaging;

namespace ValsaTo.Core
{
    /// <summary>
    /// All run state lives in static fields shared across the process. Start clears the per-run
    /// results before each run, while the "UserChoosesToSave" collections survive until
    /// ClearUserChoice.
    /// </summary>
    public static class Stats
    {
        public static List<Item> Images = new List<Item>();
        public static List<Item> DocumentsAndSiteUrls = new List<Item>();

        public static List<string> InformMessages = new List<string>();

        public static class FilesWork
        {
            /// <summary>
            /// Copies FileInfoTemp into the list, so SaveNameAndSize must have been called for the
            /// same file first. The entry is added before any of the checks below, so it counts
            /// even when classification is skipped.
            /// </summary>
            public static void AddTempItem(List<FilePathSize> list)
            {
                var item = new FilePathSize { Path = FileInfoTemp.Path, Size = FileInfoTemp.Size };
                list.Add(item);

                #region attempt at determine images documents

                string path = FileInfoTemp.Path;
                // Shortcuts are resolved so that the target, not the .lnk file, is classified as
                // an image or document.
                if (path.ToUpper().EndsWith(".LNK"))
                    path = Helper.GetTargetPathFromLnk(path);
                
                // Images and documents are collected only outside the Clean state. A shortcut
                // whose target can't be resolved is not classified.
                if (string.IsNullOrEmpty(path) || VelroTro.Modify.CleanState == CleaningState.Clean) 
                    return;
                
                // Images are checked first, so a file matching both tests is listed only as an
                // image.
                if (Helper.IsFileCorrectImage(path))
                {
                    var fi = new FileInfo(path);
                    Images.Add(new Item(fi.Name, fi.FullName, fi.LastAccessTime, "Image"));
                }
                else if (Helper.IsFileDocument(path))
                {
                    var fi = new FileInfo(path);
                    DocumentsAndSiteUrls.Add(new Item(fi.Name, fi.FullName, fi.LastAccessTime, "Document"));
                }
                #endregion
            }

            /// <summary>
            /// Files that could not be deleted are not counted here. With no deleted and no marked
            /// files the text falls back to "There is nothing to clean!".
            /// </summary>
            public static string MessageDeletedAndMarkedFiles
            {
                get
                {
                    string msg = string.Empty;
                    if (InfoDeletedFiles.Count > 0)
                    {
                        msg = string.Format("{0} file(s) are deleted ({1}){2}", InfoDeletedFiles.Count.ToString(), TotalSizeOfDeletedFiles.ProperFileSize, Environment.NewLine);
                    }
                    if (InfoMarkedFiles.Count > 0)
                    {
                        msg += string.Format("{0} file(s) will be deleted after reboot ({1}){2}", InfoMarkedFiles.Count.ToString(), TotalSizeMarkedFiles.ProperFileSize, Environment.NewLine);
                    }
                    if (string.IsNullOrEmpty(msg))
                        msg = "There is nothing to clean!";
                    return msg;
                }
            }

            public class FilePathSize
            {
                public string PathAndSize
                {
                    get
                    {
                        return Path + " - " + Size.ProperFileSize;
                    }

                }

                public string Path { get; set; }
                public FileSize Size { get; set; }
            }

            public class FileSize
            {
                public long Bytes { get; set; }
                public float Kilobytes
                {
                    get
                    {
                        // Binary units: 1536 bytes gives 1.5 KB, and 1,572,864 bytes gives 1.5 MB.
                        return Bytes / 1024F;
                    }
                }
                public float Megabytes
                {
                    get
                    {
                        return Kilobytes / 1024F;
                    }
                }
                public string ProperFileSize
                {
                    get
                    {
                        var bytes = this.Bytes;
                        string sizeInfo = string.Empty;

                        // Values are truncated, not rounded, and MB is the largest unit. 1023
                        // gives "1023B", 1536 gives "1KB", 5,767,168 (5.5 MB) gives "5MB", and 3
                        // GB gives "3072MB".
                        if (bytes < 1024)
                            sizeInfo = bytes.ToString() + "B";
                        else if (this.Kilobytes < 1024)
                            sizeInfo = ((int)this.Kilobytes).ToString() + "KB";
                        else
                            sizeInfo = ((int)this.Megabytes).ToString() + "MB";

                        return sizeInfo;
                    }
                }
            }
            
            /// <summary>
            /// Allocates a new FileSize on every call. Entries already added share the FileSize
            /// reference with FileInfoTemp, so mutating it instead would change their sizes.
            /// FileInfo.Length throws if the file does not exist.
            /// </summary>
            public static void SaveNameAndSize(string fileName)
            {
                FileInfoTemp.Path = fileName;
                FileInfoTemp.Size = new FileSize();
                FileInfoTemp.Size.Bytes = new FileInfo(fileName).Length;
            }

            /// <summary>
            /// Duplicates are matched by exact, case-sensitive path. The total grows only when an
            /// entry is new, so calling this twice for the same file doesn't double the size.
            /// </summary>
            public static void AddDeletedIfNew()
            {
                if (InfoDeletedFiles.Any(i => i.Path == FileInfoTemp.Path))
                    return;
                AddTempItem(InfoDeletedFiles);
                TotalSizeOfDeletedFiles.Bytes += FileInfoTemp.Size.Bytes;
            }

            /// <summary>
            /// Same duplicate check as AddDeletedIfNew, but no size total is kept for files left in
            /// place.
            /// </summary>
            public static void AddNotDeletedIfNew()
            {
                if (InfoNotDeletedFiles.Any(f => f.Path == FileInfoTemp.Path))
                    return;
                AddTempItem(InfoNotDeletedFiles);
            }

            public static List<String> FilesUserChoosesToSave = new List<string>();
            public static FilePathSize FileInfoTemp = new FilePathSize();
            public static FileSize TotalSizeOfDeletedFiles = new FileSize();
            public static FileSize TotalSizeMarkedFiles = new FileSize();
            public static List<FilePathSize> InfoDeletedFiles = new List<FilePathSize>();
            public static List<FilePathSize> InfoMarkedFiles = new List<FilePathSize>();
            public static List<FilePathSize> InfoNotDeletedFiles = new List<FilePathSize>();
        }

        public static class DatabaseWork
        {
            /// <summary>
            /// HashSets, so repeated paths or works are stored once.
            /// </summary>
            public static HashSet<string> PathsForQueries = new HashSet<string>();
            public static HashSet<string> DbItemsUserChoosesToSave = new HashSet<string>();
        }
   
        public static class RegistryWork
        {
            public static List<string> Modified = new List<string>();
            public static List<RegistryItem> Deleted = new List<RegistryItem>();
            public static List<RegistryItem> RegistryUserChoosesToSave = new List<RegistryItem>();

            public class RegistryItem
            {
                public Microsoft.Win32.RegistryKey BaseRegistryKey { get; set; }

                public string SubKeyPath { get; set; }

                public string KeyName { get; set; }

                /// <summary>
                /// An empty keyName stands for the subkey itself. Lookups compare KeyName with ==,
                /// so null and "" don't match each other.
                /// </summary>
                public RegistryItem(Microsoft.Win32.RegistryKey baseRegistryKey, string subKeyPath, string keyName = "")
                {
                    BaseRegistryKey = baseRegistryKey;
                    SubKeyPath = subKeyPath;
                    KeyName = keyName;
                }

                public string FullRegistryPath
                {
                    get
                    {
                        // Example: a base key named HKEY_CURRENT_USER, subkey Software\A and key B
                        // give "HKEY_CURRENT_USER\Software\A key: B".
                        string path = BaseRegistryKey.Name + "\\" + SubKeyPath;
                        if (!string.IsNullOrEmpty(KeyName))
                            path += " key: " + KeyName;
                        return path;
                    }
                }
            }

            public static bool IsUserChoiceContainsThis(Microsoft.Win32.RegistryKey baseRegistryKey, string subKeyPath, string keyName = "")
            {
                // RegistryKey has no == overload, so base keys match only when they are the same
                // instance, such as the static Registry.CurrentUser.
                return RegistryUserChoosesToSave.Any(i => i.BaseRegistryKey == baseRegistryKey && i.SubKeyPath == subKeyPath && i.KeyName == keyName);
            }

            /// <summary>
            /// Duplicate check uses the same comparison as IsUserChoiceContainsThis.
            /// </summary>
            public static void AddDeletedIfNew(Microsoft.Win32.RegistryKey baseRegistryKey, string subKeyPath, string keyName = "")
            {
                if (!Deleted.Any(d => d.BaseRegistryKey == baseRegistryKey && d.SubKeyPath == subKeyPath && d.KeyName == keyName))
                    Deleted.Add(new RegistryItem(baseRegistryKey, subKeyPath, keyName));
            }

            /// <summary>
            /// Leaves RegistryUserChoosesToSave intact; ClearUserChoice clears it.
            /// </summary>
            public static void Clear()
            {
                Modified.Clear();
                Deleted.Clear();
            }

            /// <summary>
            /// Ignores RegistryCleaner problems; only this class's own lists count.
            /// </summary>
            public static bool IsEmpty
            {
                get
                {
                    return !(Modified.Count > 0 || Deleted.Count > 0);
                }
            }
        }

        public static class CustomWork
        {
            public static HashSet<string> Works = new HashSet<string>();
            public static HashSet<string> WorksUserChoosesToSave = new HashSet<string>();
        }
        
        /// <summary>
        /// An analysis hit shown to the user: an image or a document with its last access time.
        /// </summary>
        public class Item
        {
            private readonly string _type;
            private readonly string _name;
            private readonly string _path;
            private readonly DateTime? _lastAccessDate;

            public string Type
            {
                get { return _type; }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
            }

            /// <summary>
            /// Hidden from UI components that honour BrowsableAttribute, so only Type, Name and
            /// LastAccessDate appear.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public string Path
            {
                get { return _path; }
            }

            [System.ComponentModel.Browsable(false)]
            public DateTime? LastAccessDateObject
            {
                get
                {
                    return _lastAccessDate;
                }
            }

            public string LastAccessDate
            {
                get
                {
                    // Null shows as "unknown"; other values use the current culture's default date
                    // format.
                    if (_lastAccessDate==null)
                        return "unknown";
                    return _lastAccessDate.ToString();
                }
            }

            public Item(string name, string path, DateTime? lastAccessDate, string type)
            {
                _name = name;
                _path = path;
                _lastAccessDate = lastAccessDate;
                _type = type;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is Item))
                    return false;

                var other = (Item)obj;

                // Dates are compared through their display text. Two nulls are equal, and times
                // that differ below the shown precision also compare equal.
                return _type == other.Type && _name == other.Name && _path == other.Path && LastAccessDate.Equals(other.LastAccessDate);
            }
        }

        /// <summary>
        /// The only place the user's keep-lists are reset; Start leaves them alone.
        /// </summary>
        public static void ClearUserChoice()
        {
            FilesWork.FilesUserChoosesToSave.Clear();
            RegistryWork.RegistryUserChoosesToSave.Clear();
            DatabaseWork.DbItemsUserChoosesToSave.Clear();
            CustomWork.WorksUserChoosesToSave.Clear();
        }
        public static TimeSpan TimeCleaning { get; set; }

        private static DateTime _dateTimeStart;

        /// <summary>
        /// RegistryCleaner.ComputedProblems is not reset here, and TimeCleaning keeps its old value
        /// until End runs.
        /// </summary>
        public static void Start()
        {
            InformMessages.Clear();
            FilesWork.InfoDeletedFiles.Clear();
            FilesWork.TotalSizeOfDeletedFiles.Bytes = 0;
            FilesWork.InfoMarkedFiles.Clear();
            FilesWork.TotalSizeMarkedFiles.Bytes = 0;
            FilesWork.InfoNotDeletedFiles.Clear();
            _dateTimeStart = DateTime.Now;
            RegistryWork.Clear();
            #region attempt at determine images documents
            Images.Clear();
            DocumentsAndSiteUrls.Clear();
            #endregion
            DatabaseWork.PathsForQueries.Clear();
            CustomWork.Works.Clear();
        }

        /// <summary>
        /// Must follow Start. Otherwise _dateTimeStart is still DateTime.MinValue and the span
        /// covers almost the whole calendar.
        /// </summary>
        public static void End()
        {
            TimeCleaning = DateTime.Now.Subtract(_dateTimeStart);
        }

        /// <summary>
        /// Builds the summary first, then the detail lists. In the Analyze state it also updates
        /// the tray problem flags through GetAnalysisMessage, and it always caches the result in
        /// the repository.
        /// </summary>
        public static string GetStatisticMessage(bool withRegistryCleaner)
        {
            string newLine = Environment.NewLine;
            string separator = "-------------------";
            StringBuilder message = new StringBuilder();

            if (VelroTro.Modify.CleanState == CleaningState.Clean)
            {
                message.Append(GetCleanMessage(withRegistryCleaner));
            }
            else if (VelroTro.Modify.CleanState == CleaningState.Analyze)
            {
                message.Append(GetAnalysisMessage(withRegistryCleaner));
            }

            if (InformMessages.Count > 0)
            {
                // Distinct drops repeated messages that several steps may have added.
                message.Append(InformMessages.Distinct().ToList().MoveListToString() + newLine + separator + newLine + newLine);
            }

            if (FilesWork.InfoDeletedFiles.Count > 0)
            {
                if (VelroTro.Modify.CleanState == CleaningState.Clean)
                {
                    message.Append
                    (
                       "List of deleted " + "files: " + newLine + newLine + FilesWork.InfoDeletedFiles.MoveListToString() + newLine + separator + newLine +
                       "Total number of deleted " + "files: " + FilesWork.InfoDeletedFiles.Count + newLine +
                       "Total size deleted: " + FilesWork.TotalSizeOfDeletedFiles.ProperFileSize + newLine + separator + newLine + newLine
                    );
                }
                else if (VelroTro.Modify.CleanState == CleaningState.Analyze)
                {
                    // In Analyze the totals already appear in the summary, so only the list is
                    // printed, with no separator.
                    message.Append
                    (
                       "List of files to be deleted: " + newLine + newLine + FilesWork.InfoDeletedFiles.MoveListToString() + newLine
                    );
                }
            }


            if (FilesWork.InfoMarkedFiles.Count > 0)
            {
                message.Append
                (
                   "List of files marked for deletion at reboot: " + newLine + newLine + Helper.MoveListToString(FilesWork.InfoMarkedFiles) + newLine + separator + newLine +
                   "Total number of files marked for deletion at reboot: " + FilesWork.InfoMarkedFiles.Count + newLine +
                   "Total size: " + FilesWork.TotalSizeMarkedFiles.ProperFileSize + newLine + separator + newLine + newLine
                );
            }

            if (FilesWork.InfoNotDeletedFiles.Count > 0)
            {
                message.Append("List of files that could not be deleted:  " + newLine + newLine + FilesWork.InfoNotDeletedFiles.MoveListToString() + newLine + separator + newLine + newLine);
            }

            // The section opens if either this class's registry lists or the cleaner's problems
            // are non-empty; cleaner problems count only with withRegistryCleaner.
            if (!RegistryWork.IsEmpty || (withRegistryCleaner && VelroTro.RegistryCleaner.ComputedProblems.Count>0))
            {
                string deletedRegistryEntries=string.Empty;
                string deletedRegistryEntriesUsingRegCleaner=string.Empty;
                string modifiedRegistryEntries=string.Empty;

                // In any state other than Clean or Analyze the headings stay empty but the lists
                // are still printed.
                if (VelroTro.Modify.CleanState == CleaningState.Clean)
                {
                    deletedRegistryEntries="Deleted registry entries:";
                    deletedRegistryEntriesUsingRegCleaner="Deleted registry entries using RegistryCleaner:";
                    modifiedRegistryEntries="Modified registry entries:";
                }
                else if (VelroTro.Modify.CleanState == CleaningState.Analyze)
                {
                    deletedRegistryEntries="Registry entries to be deleted:";
                    deletedRegistryEntriesUsingRegCleaner="Registry entries to be deleted using RegistryCleaner:";
                    modifiedRegistryEntries="Registry entries to be modified :";
                }

                if (RegistryWork.Deleted.Count>0)
                {
                    message.Append(deletedRegistryEntries + newLine + newLine);
                    message.Append(RegistryWork.Deleted.Select(d => d.FullRegistryPath).ToList().MoveListToString() + newLine);
                }
                
                if (withRegistryCleaner && VelroTro.RegistryCleaner.ComputedProblems.Count>0)
                {
                    message.Append(deletedRegistryEntriesUsingRegCleaner + newLine + newLine);
                    message.Append(VelroTro.RegistryCleaner.ComputedProblems.MoveListToString() + newLine);
                }

                if (RegistryWork.Modified.Count>0)
                {
                    message.Append(modifiedRegistryEntries + newLine + newLine);
                    message.Append(RegistryWork.Modified.MoveListToString() + newLine);
                }

                message.Append(separator + newLine);
            }
            
            ProblemsMessagingRepository.Default.CashedStatistic = message.ToString();
            return message.ToString();
        }

        private static string GetAnalysisMessage(bool withRegistryCleaner)
        {
            string deletedFilesSize = FilesWork.TotalSizeOfDeletedFiles.ProperFileSize;
            string markedFilesSize = FilesWork.TotalSizeMarkedFiles.ProperFileSize;
            int deletedRegistryEntriesCount = RegistryWork.Deleted.Count;
            int deletedRegistryEntriesUsingRegCleanerCount = VelroTro.RegistryCleaner.ComputedProblems.Count;
            int modifiedRegistryEntriesCount = RegistryWork.Modified.Count;
            
            // The overall issue count heads the text only when every tool ran.
            string message = VelroTro.Modify.Tool == CleaningTools.All ? string.Format("Your PC has {0} unresolved issues {1}", ProblemsCount, Environment.NewLine) : string.Empty;
            string newLine = System.Environment.NewLine;

            // Keyed on bytes, not count. Deleting only empty files neither prints these lines nor
            // raises the tray flags. The three flags are always set or cleared together.
            if (FilesWork.TotalSizeOfDeletedFiles.Bytes > 0)
            {
                message += string.Format("Total number of files to be deleted: {0}{1}", FilesWork.InfoDeletedFiles.Count, newLine);
                message += string.Format("Total files size to be deleted: {0}{1}", deletedFilesSize, newLine);
                ProblemsMessagingRepository.Default.Problems |= TrayMessageTypeEnum.ErrorAffectingSpeed | TrayMessageTypeEnum.FreeDiscSpace | TrayMessageTypeEnum.PrivacyAtRisk;
            }
            else
            {
                ProblemsMessagingRepository.Default.Problems &= ~(TrayMessageTypeEnum.ErrorAffectingSpeed | TrayMessageTypeEnum.FreeDiscSpace | TrayMessageTypeEnum.PrivacyAtRisk);
            }
            if (FilesWork.TotalSizeMarkedFiles.Bytes > 0)
            {
                message += string.Format("Total number of files to be marked for deletion: {0}{1}", FilesWork.InfoMarkedFiles.Count, newLine);
                message += string.Format("Total files size to be marked for deletion: {0}{1}", markedFilesSize, newLine);
            }

            if (deletedRegistryEntriesCount > 0)
            {
                message += string.Format("Total number of registry items to be removed: {0}{1}", deletedRegistryEntriesCount, newLine);
            }
            if (withRegistryCleaner && deletedRegistryEntriesUsingRegCleanerCount > 0)
            {
                message += string.Format("Total number of registry items to be removed using RegistryCleaner: {0}{1}", deletedRegistryEntriesUsingRegCleanerCount, newLine);
            }
            if (modifiedRegistryEntriesCount > 0)
            {
                message += string.Format("Total number of registry items to be modified: {0}{1}", modifiedRegistryEntriesCount, newLine);
            }

            // Uses ProblemsCount, which includes cleaner problems even when withRegistryCleaner is
            // false.
            ProblemsMessagingRepository.Default.AffectingSpeedCount = ProblemsCount;
            // Same truncated format as ProperFileSize, for example "5MB".
            ProblemsMessagingRepository.Default.FreeDiscSpaceSize = FilesWork.TotalSizeOfDeletedFiles.ProperFileSize;          

            return message; 
        }

        private static string GetCleanMessage(bool withRegistryCleaner)
        {
            string deletedFilesSize = FilesWork.TotalSizeOfDeletedFiles.ProperFileSize;
            string markedFilesSize = FilesWork.TotalSizeMarkedFiles.ProperFileSize;
            int deletedRegistryEntriesCount = RegistryWork.Deleted.Count;
            int deletedRegistryEntriesUsingRegCleanerCount = VelroTro.RegistryCleaner.ComputedProblems.Count;
            int modifiedRegistryEntriesCount = RegistryWork.Modified.Count;

            var message = "";
            string newLine = System.Environment.NewLine;

            if (FilesWork.TotalSizeOfDeletedFiles.Bytes > 0)
            {
                message += string.Format("Total number of files deleted: {0}{1}", FilesWork.InfoDeletedFiles.Count, newLine);
                message += string.Format("Total files size deleted: {0}{1}", deletedFilesSize, newLine);
            }
            if (FilesWork.TotalSizeMarkedFiles.Bytes > 0)
            {
                message += string.Format("Total number of files marked for deletion: {0}{1}", FilesWork.InfoMarkedFiles.Count, newLine);
                message += string.Format("Total files size marked for deletion: {0}{1}", markedFilesSize, newLine);
            }

            if (deletedRegistryEntriesCount > 0)
            {
                message += string.Format("Total number of registry items removed: {0} {1}", deletedRegistryEntriesCount, newLine);
            }
            if (withRegistryCleaner && deletedRegistryEntriesUsingRegCleanerCount > 0)
            {
                message += string.Format("Total number of registry items removed using RegistryCleaner: {0} {1}", deletedRegistryEntriesUsingRegCleanerCount, newLine);
            }
            if (modifiedRegistryEntriesCount > 0)
            {
                message += string.Format("Total number of registry items modified: {0}{1}", modifiedRegistryEntriesCount, newLine);
            }

            return message;
        }

        /// <summary>
        /// Registry entries in RegistryWork.Deleted or Modified and files that couldn't be deleted
        /// are not checked, so a run with only those still reads as empty.
        /// </summary>
        public static bool IsEmpty
        {
            get
            {
                return !FilesWork.InfoDeletedFiles.Any() &&
                    !FilesWork.InfoMarkedFiles.Any() &&
                    !VelroTro.RegistryCleaner.ComputedProblems.Any() &&
                    !VelroTro.RegistryCleaner.ExistProblems && 
                    !DatabaseWork.PathsForQueries.Any() &&
                    !CustomWork.Works.Any();
            }
        }

        /// <summary>
        /// Marked and not-deleted files are excluded. Example: 3 deleted files, 2 deleted keys, 4
        /// cleaner problems and 1 modified entry give 10.
        /// </summary>
        public static int ProblemsCount
        {
            get
            {
                return FilesWork.InfoDeletedFiles.Count + RegistryWork.Deleted.Count + VelroTro.RegistryCleaner.ComputedProblems.Count + RegistryWork.Modified.Count;
            }
        }
    }
}
