/*
 * Scans the Windows registry for entries that point at missing files, classes or folders, or that
 * are empty, and gathers them as RegistryItem records in a RegistryItemBindingList, which also
 * carries out the deletions. GetComputedProblemsOnly runs one private finder class for each
 * enabled setting, in a fixed order. It appends each finder's list, reports progress through
 * ApplicationBase.MakeStep, and stops early when ApplicationBase.Cancel returns true. Finders fill
 * items through SetParamsDeleteSubKeyTree or SetParamsDeleteKey, which record a base key, a subkey
 * path, a value or key name and display text. Removing an item from a RegistryItemBindingList
 * calls ModifyRegistry for that item's Action, and the item leaves the list only when that call
 * reports success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using ValsaTo.Core;
using ValsaTo.Core.Enums;
using ProgramUninstaller;
using Microsoft.Win32;
using VelroTro.Applications;
using Environment = System.Environment;
using RegistryKeySource = ValsaTo.Core.RegistryBackup.RegistryKeySource;

namespace VelroTro
{
    /// <summary>
    /// Главный класс
    /// </summary>
    public static class RegistryCleaner
    {
        #region Доступные сравнения строк

        /// <summary>
        /// Case-insensitive ordinal comparer. The finders pass it to Contains when matching
        /// registry names, class ids and paths, because registry names are compared without regard
        /// to case.
        /// </summary>
        public static readonly StringComparer ComparerIgnoreCase = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// Exact ordinal comparer. TypeLibraries uses it for its proxy-stub id lists, so there the
        /// letter case of an id decides whether it matches.
        /// </summary>
        public static readonly StringComparer ComparerOrdinal = StringComparer.Ordinal;

        #endregion

        #region Property

        /// <summary>
        /// Lazily creates an empty list on first read, so callers never get null, even after Clear.
        /// The setter can still assign null, and the next read then replaces it with a fresh list.
        /// </summary>
        public static RegistryItemBindingList ComputedProblems
        {
            get { return _computedProblems ?? (_computedProblems = new RegistryItemBindingList()); }
            set { _computedProblems = value; }
        }

        /// <summary>
        /// Set by GetComputedProblemsOnly. It becomes true as soon as the list built so far holds
        /// any item, and is reset to false at the start of every scan. Only this class can write
        /// it.
        /// </summary>
        public static bool ExistProblems
        {
            get; 
            private set;
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Backing store for ComputedProblems. It is written directly by SetComputedProblems and
        /// Clear, which bypasses the property's setter.
        /// </summary>
        private static RegistryItemBindingList _computedProblems;

        #endregion

        #region Common methods

        /// <summary>
        /// Runs a full scan and stores the result as the current problem list, replacing any
        /// earlier list. ExistProblems is updated as a side effect of the scan.
        /// </summary>
        public static void SetComputedProblems(ValsaTo.Core.RegistryCleaner.RegistryCleanerSettings settings)
        {
            _computedProblems = GetComputedProblemsOnly(settings);
        }

        /// <summary>
        /// Builds a new list by running every finder whose flag is set in settings, in the order
        /// below. Each enabled finder adds its items, advances progress by one step and then checks
        /// for cancellation. With no flags set, the result is an empty list and ExistProblems stays
        /// false. On cancel, the items found so far are returned, and ExistProblems reflects only
        /// those.
        /// </summary>
        public static RegistryItemBindingList GetComputedProblemsOnly(ValsaTo.Core.RegistryCleaner.RegistryCleanerSettings settings)
        {
            // Reset first, so a flag left true by an earlier scan cannot leak into this one.
            ExistProblems = false;
            var registryList = new RegistryItemBindingList();
            if (settings.UnusedFileExtension)
            {
                registryList.AddRange(UnusedFileExtensions.GetUnusedFileExtensions());
                ApplicationBase.MakeStep();
                // Once true, this stays true. Otherwise it takes registryList.Any(). The list is
                // cumulative, so this is the same as asking whether any finder so far has found an
                // item.
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                // Checked after MakeStep, so the step for the finder just run is always counted
                // before an early return.
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.MissingSharedDlls)
            {
                registryList.AddRange(MissingSharedDlls.GetMissingSharedDlls());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.TypeLibraries)
            {
                registryList.AddRange(TypeLibraries.GetTypeLibraries());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.ActiveXAndClassIssues)
            {
                registryList.AddRange(ActiveXAndClass.GetActiveXAndClass());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.HelpFiles)
            {
                registryList.AddRange(HelpFiles.GetHelpFiles());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.Fonts)
            {
                registryList.AddRange(Fonts.GetFonts());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.Applications)
            {
                registryList.AddRange(Applications.GetApplications());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.ObsoleteSoftware)
            {
                registryList.AddRange(ObsoleteSoftware.GetObsoleteSoftware());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.RunAtStartup)
            {
                registryList.AddRange(RunAtStartup.GetRunAtStartup());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.MUICache)
            {
                registryList.AddRange(MuiCache.GetMuiCache());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.ApplicationPaths)
            {
                registryList.AddRange(ApplicationPaths.GetApplicationPaths());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.Installer)
            {
                registryList.AddRange(Installer.GetInstaller());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.WindowsServices)
            {
                registryList.AddRange(WindowsServices.GetWindowsServices());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.SoundEvents)
            {
                registryList.AddRange(SoundEvents.GetSoundEvents());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.StartMenuOrdering)
            {
                registryList.AddRange(StartMenuOrdering.GetStartMenuOrdering());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }
            if (settings.EmptyRegistryKeys)
            {
                // Empty-key detection runs last. It may walk every user hive recursively, or hand
                // the work to ValsaToCom.
                registryList.AddRange(EmptyRegistryKeys.GetEmptyRegistryKeys());
                ApplicationBase.MakeStep();
                ExistProblems = ExistProblems ? ExistProblems : registryList.Any();
                if (ApplicationBase.Cancel())
                {
                    return registryList;
                }
            }


            // Needed when no finder ran or when every enabled finder returned nothing. In that
            // case the in-block updates set the flag to false, and this line confirms it.
            ExistProblems = ExistProblems ? ExistProblems : registryList.Any();

            return registryList;
        }

        #endregion

        #region GetComputedProblems

        /// <summary>
        /// Drops the stored list. The next read of ComputedProblems creates an empty one.
        /// </summary>
        public static void Clear()
        {
            _computedProblems = null;
        }

        /// <summary>
        /// Chooses which ModifyRegistry call RegistryItemBindingList.RemoveItem makes for an item:
        /// delete a whole subtree, delete one value, or delete a key.
        /// </summary>
        public enum Action
        {
            DeleteSubKeyTree,
            DeleteValue,
            DeleteKey,
        }

        /// <summary>
        /// One problem found by a finder. It holds where to delete (BaseRegistryKey plus
        /// SubkeyPath, and Key for value or key removals), what to show (Problem, Data,
        /// RegistryPath) and how to delete (ActionOfItem, IsWow, DeleteSubkeysBeforeTree).
        /// </summary>
        public class RegistryItem
        {
            /// <summary>
            /// Read by RemoveItem to choose between DeleteSubKeyTree, DeleteValue and DeleteKey.
            /// </summary>
            public Action ActionOfItem;
            /// <summary>
            /// The hive or view the deletion starts from. SubkeyPath is relative to this key, not
            /// to a hive name.
            /// </summary>
            public RegistryKey BaseRegistryKey;

            /// <summary>
            /// Path under BaseRegistryKey. Apart from the full Equals, this is the only field
            /// EqualsOnSubKeyPath compares.
            /// </summary>
            public string SubkeyPath;

            /// <summary>
            /// Passed to ModifyRegistry.DeleteSubKeyTree. Only SetParamsDeleteSubKeyTree sets it;
            /// items filled through SetParamsDeleteKey keep false.
            /// </summary>
            public bool DeleteSubkeysBeforeTree;

            /// <summary>
            /// The value or key name used by DeleteValue and DeleteKey. For DeleteSubKeyTree items
            /// the finders often store display text here instead, and RemoveItem does not pass it
            /// on for that action.
            /// </summary>
            public string Key;

            /// <summary>
            /// Starts true. GetCopyOfList keeps only items that still have it set, so clearing it
            /// leaves an item out of the copy.
            /// </summary>
            public bool Checked { get; set; }

            public string Problem { get; set; }

            public string Data { get; set; }

            /// <summary>
            /// Hidden from property grids. It is forwarded to every ModifyRegistry call, and only
            /// SetParamsDeleteKey can set it to true.
            /// </summary>
            [Browsable(false)]
            public bool IsWow { get; private set; }

            public string RegistryPath { get; set; }

            /// <summary>
            /// The finder category that produced the item. It is passed through to ModifyRegistry
            /// with every deletion.
            /// </summary>
            public RegistryKeySource Item { get; private set; }

            /// <summary>
            /// Items start checked, with IsWow false. The location and text are filled afterwards
            /// by one of the two SetParams methods.
            /// </summary>
            public RegistryItem(Action action, RegistryKeySource item)
            {
                Checked = true;
                ActionOfItem = action;
                IsWow = false;
                Item = item;
            }

            /// <summary>
            /// Fills location and text for a subtree deletion. Note the parameter order: data comes
            /// before problem here, which is the reverse of SetParamsDeleteKey. Key and IsWow are
            /// not touched, so they keep null and false.
            /// </summary>
            public void SetParamsDeleteSubKeyTree(RegistryKey baseRegistryKey, string subkeyPath, string data, string problem, string registryPath, bool deleteSubkeysBeforeTree = false)
            {
                BaseRegistryKey = baseRegistryKey;
                SubkeyPath = subkeyPath;

                Data = data;
                Problem = problem;
                RegistryPath = registryPath;
                DeleteSubkeysBeforeTree = deleteSubkeysBeforeTree;
            }

            /// <summary>
            /// Despite its name, this is used with all three actions. It sets Key and IsWow, and
            /// takes problem before data, the reverse of SetParamsDeleteSubKeyTree.
            /// </summary>
            public void SetParamsDeleteKey(RegistryKey baseRegistryKey, string subkeyPath, string key, string problem, string data, string registryPath, bool isWow = false)
            {
                BaseRegistryKey = baseRegistryKey;
                SubkeyPath = subkeyPath;
                Key = key;

                Problem = problem;
                Data = data;
                RegistryPath = registryPath;
                IsWow = isWow;
            }

            /// <summary>
            /// Looser equality used by the ActiveX finder's AddError. Two items whose SubkeyPath
            /// strings are equal count as the same, whatever their Key or text.
            /// </summary>
            public bool EqualsOnSubKeyPath(object obj)
            {
                var otherRegistryItem = obj as RegistryItem;
                return otherRegistryItem != null && SubkeyPath == otherRegistryItem.SubkeyPath;
            }

            /// <summary>
            /// Two items are equal when Data, Problem, SubkeyPath, Key and RegistryPath all match
            /// as ordinal strings. Action, base key, IsWow and Checked are not compared. This is
            /// the test RegistryItemBindingList.Exist uses to skip duplicates.
            /// </summary>
            public override bool Equals(object obj)
            {
                var otherRegistryItem = obj as RegistryItem;

                return otherRegistryItem != null
                    &&
                       (Data == otherRegistryItem.Data &&
                        Problem == otherRegistryItem.Problem &&
                        SubkeyPath == otherRegistryItem.SubkeyPath &&
                        Key == otherRegistryItem.Key &&
                        RegistryPath == otherRegistryItem.RegistryPath);
            }
        }

        /// <summary>
        /// Sortable list of found problems. Removing an item performs the registry deletion it
        /// describes, so removal from this list is the fixing step.
        /// </summary>
        public class RegistryItemBindingList : SortableBindingList<RegistryItem>
        {
            /// <summary>
            /// Incremented once for each item whose deletion succeeded during RemoveItem. It is
            /// never reset here.
            /// </summary>
            public int CountOfFixedErrors { get; set; }

            /// <summary>
            /// Runs the ModifyRegistry call matching the item's Action. Only when that returns
            /// RegistryResult.True is the item removed from the list and counted. Any exception is
            /// logged and the item stays. A UAC abort also leaves the item in place, but then
            /// throws so the caller can stop.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                // Starts as True, so an unknown Action value or an exception thrown before
                // assignment does not trigger the AbortByUser throw below.
                var result = RegistryResult.True;
                try
                {
                    var registryItem = Items[index];
                    switch (registryItem.ActionOfItem)
                    {
                        case Action.DeleteSubKeyTree:
                            result = ModifyRegistry.DeleteSubKeyTree(registryItem.BaseRegistryKey, registryItem.SubkeyPath, registryItem.Item, registryItem.DeleteSubkeysBeforeTree, registryItem.IsWow);
                            break;
                        case Action.DeleteValue:
                            result = ModifyRegistry.DeleteValue(registryItem.BaseRegistryKey, registryItem.SubkeyPath, registryItem.Key, registryItem.Item, registryItem.IsWow);
                            break;
                        case Action.DeleteKey:
                            result = ModifyRegistry.DeleteKey(registryItem.BaseRegistryKey, registryItem.SubkeyPath, registryItem.Key, registryItem.Item, registryItem.IsWow);
                            break;
                    }

                    // Other results, such as a failure, leave the item in the list so it can still
                    // be shown or retried.
                    if (result == RegistryResult.True)
                    {
                        base.RemoveItem(index);
                        CountOfFixedErrors++;
                    }
                }
                catch (Exception exception)
                {
                    // Logged and swallowed. The item is not removed and CountOfFixedErrors is
                    // unchanged.
                    Helper.Log.Error(exception);
                }

                // Thrown outside the try, so it reaches the caller instead of being logged and
                // swallowed by the catch above.
                if(result == RegistryResult.AbortByUser)
                    throw new Exception(@"The operation was canceled by the user (using UAC).");
            }

            /// <summary>
            /// Appends each item through Add, so list-change notifications fire once per item. A
            /// null range is ignored. Items are added without any duplicate check.
            /// </summary>
            public void AddRange(RegistryItemBindingList range)
            {
                if (range != null)
                {
                    foreach (RegistryItem item in range)
                    {
                        Add(item);
                    }
                }
            }

            /// <summary>
            /// Linear scan using RegistryItem.Equals. The finders call it before each Add, so
            /// building a list of n items this way costs on the order of n squared comparisons.
            /// </summary>
            public bool Exist(RegistryItem value)
            {
                return this.Any(item => item.Equals(value));
            }

            /// <summary>
            /// Like Exist, but matches on SubkeyPath alone through EqualsOnSubKeyPath.
            /// </summary>
            public bool ExistOnSubKeyPath(RegistryItem value)
            {
                return this.Any(item => item.EqualsOnSubKeyPath(value));
            }

            /// <summary>
            /// Writes one numbered line per item, overwriting any existing file. Failures are
            /// logged and not rethrown, so the caller gets no signal that the file is missing or
            /// partial.
            /// </summary>
            public void SaveToFile(string fileName)
            {
                try
                {
                    // The writer is closed also when an exception stops it part-way.
                    using (var writer = new StreamWriter(fileName, false))
                    {
                        int itemNum = 0;
                        foreach (var registryItem in Items)
                        {
                            itemNum++;
                            // Numbering starts at 1, and fields are separated by three spaces.
                            // Example: the second item, with problem "Font issue", data "X
                            // (x.ttf)" and a path P, gives "2 - Font issue   X (x.ttf)   P".
                            writer.WriteLine("{0} - {1}   {2}   {3}", itemNum, registryItem.Problem, registryItem.Data, registryItem.RegistryPath);
                        }
                    }
                }
                catch (IOException exception)
                {
                    Helper.Log.Error(exception);
                }
                catch (Exception exception)
                {
                    Helper.Log.Error(exception);
                }
            }

            public string MoveListToString()
            {
                // Joins every RegistryPath, each followed by a newline, into one string. An empty
                // list gives an empty string.
                return Items.Aggregate(string.Empty, (current, registryItem) => current + registryItem.RegistryPath + Environment.NewLine);
            }
        }

        #region Registry helper class
        /// <summary>
        /// Opens one subkey and reads its default value. The opened key is kept in Key, and callers
        /// must Close it after a successful SetDefaultKey.
        /// </summary>
        private sealed class RegistryKeyDefault
        {
            /// <summary>
            /// The empty value name, which is how the registry API addresses a key's default value.
            /// </summary>
            private const string DefaultValue = "";

            private string _keyValue;
            private RegistryKey _key;

            private readonly string _mainPath;
            private readonly RegistryKey _registryRoot;

            #region Property
            public string KeyValue
            {
                get { return _keyValue; }
            }

            public RegistryKey Key
            {
                get { return _key; }
            }
            #endregion

            public RegistryKeyDefault(string mainPath, RegistryKey registryRoot)
            {
                _mainPath = mainPath;
                _registryRoot = registryRoot;
            }

            /// <summary>
            /// Opens mainPath under the root without write access. Returns false, and leaves Key
            /// null, when the subkey does not exist. A key that exists but has no default value
            /// still returns true, with KeyValue set to an empty string.
            /// </summary>
            public bool SetDefaultKey()
            {
                var subKey = _registryRoot.OpenSubKey(_mainPath);
                if (subKey != null)
                {
                    var value = subKey.GetValue(DefaultValue);
                    // The key stays open after this method returns. Every caller closes it through
                    // Key.Close once it has finished reading it.
                    _key = subKey;
                    _keyValue = value != null ? value.ToString() : string.Empty;

                    return true;
                }
                return false;
            }
        }
        #endregion
        #endregion

        #region Helper methods
        /// <summary>
        /// Костыль 
        /// http://forum.pcportal.ru/topic/12126-wow6432node-%D0%B8-%D0%BF%D1%8F%D1%82%D1%8C-%D1%84%D0%B0%D0%BA%D1%82%D0%BE%D0%B2-%D0%BE-64-%D1%80%D0%B0%D0%B7%D1%80%D1%8F%D0%B4%D0%BD%D1%8B%D1%85-%D0%BE%D0%BF%D0%B5%D1%80%D0%B0%D1%86%D0%B8%D0%BE%D0%BD%D0%BD%D1%8B%D1%85-%D1%81%D0%B8%D1%81%D1%82%D0%B5%D0%BC%D0%B0%D1%85/)
        /// </summary>
        private static bool PrepareSystem32(ref string path)
        {
            // Only a 64-bit process remaps, and an empty or null path never does. When nothing
            // changes, the method returns false and path is left as it was.
            if (Environment.Is64BitProcess && !string.IsNullOrEmpty(path))
            {
                // Lower-casing both sides makes the match case-insensitive. As a side effect, a
                // remapped path comes back lower-case except for the inserted folder.
                var pathValue = path.ToLower();
                var system32 = Environment.GetFolderPath(Environment.SpecialFolder.System).ToLower();
                // A host without a System folder (Mono gives "") has nothing to remap.
                if (system32.Length > 0 && pathValue.Contains(system32))
                {
                    // Every occurrence of the System folder is replaced, not just a leading one.
                    // Example: "C:\Windows\System32\a.dll" with System folder
                    // "C:\Windows\System32" becomes "c:\windows\system32\a.dll" and then the
                    // SystemX86 folder followed by "\a.dll".
                    path = pathValue.Replace(system32, Environment.GetFolderPath(Environment.SpecialFolder.SystemX86));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the file exists as given or, in a 64-bit process, after its System folder part
        /// is remapped to SystemX86. Since the string is passed by value, the remap does not affect
        /// the caller's string.
        /// </summary>
        private static bool IsFileExist(string filePath)
        {
            if (File.Exists(filePath) || ((Environment.Is64BitProcess && PrepareSystem32(ref filePath)) && File.Exists(filePath)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a new list holding only the checked items. The same RegistryItem objects are
        /// shared with the source, not copied. A null source gives an empty list.
        /// </summary>
        public static RegistryItemBindingList GetCopyOfList(RegistryItemBindingList source)
        {
            var listResult = new RegistryItemBindingList();
            if (source != null)
            {
                foreach (var item in source)
                {
                    if (item.Checked)
                    {
                        listResult.Add(item);
                    }
                }
            }
            return listResult;
        }

        /// <summary>
        /// Returns null, not an empty array, when the subkey is missing. SumArrays skips such
        /// nulls.
        /// </summary>
        private static string[] GetArraySubkeysFromRegistry(RegistryKey baseKey, string subkey)
        {
            string[] resultArray = null;
            using (var regKey = baseKey.OpenSubKey(subkey))
            {
                if (regKey != null)
                {
                    resultArray = regKey.GetSubKeyNames();
                }
            }

            return resultArray;
        }

        /// <summary>
        /// Concatenates all non-null arrays and removes duplicates using case-sensitive string
        /// equality. Example: {"a","B"}, null, {"a","b"} gives {"a","B","b"}. Called with no
        /// arrays, it returns an empty array.
        /// </summary>
        private static string[] SumArrays(params string[][] arrays)
        {
            var resultArray = new string[0];
            if (arrays.Length > 0)
            {
                IEnumerable<string> resultEnumerable = resultArray;
                for (int i = 0; i < arrays.Length; i++)
                {
                    if (arrays[i] != null)
                    {
                        resultEnumerable = resultEnumerable.Concat(arrays[i]);
                    }
                }
                // Distinct keeps the first occurrence of each name, so the order follows the order
                // of the arguments.
                resultArray = resultEnumerable.Distinct().ToArray();
            }

            return resultArray;
        }

        /// <summary>
        /// Возвращает массив локальных ключей пользователей
        /// </summary>
        private static string[] GetUsersApplications()
        {
            // Collects the names under each loaded user hive's Software\Classes\Applications.
            // Duplicates across users are kept; SumArrays removes them later.
            var resultList = new List<string>();
            var usersRegistry = Registry.Users;
            var users = usersRegistry.GetSubKeyNames();
            foreach (var user in users)
            {
                // Hives without this key are skipped. The opened keys are not disposed here.
                var regkeyApplicationsUser = usersRegistry.OpenSubKey(user + @"\Software\Classes\Applications\");
                if (regkeyApplicationsUser != null)
                {
                    var userApplications = regkeyApplicationsUser.GetSubKeyNames();
                    resultList.AddRange(userApplications);
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Получает список имен файлов из кэша DDECache для всех пользователей
        /// </summary>
        private static string[] GetExeNamesFromDDECache()
        {
            // For each user hive, reads the ProcessName value under DDECache\<extension>\System
            // and returns every name found, duplicates included.
            var resultList = new List<string>();
            var usersRegistry = Registry.Users;
            var users = usersRegistry.GetSubKeyNames();
            foreach (var user in users)
            {
                var regkeyDDECache = usersRegistry.OpenSubKey(user + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\DDECache\");
                if (regkeyDDECache != null)
                {
                    var extKeys = regkeyDDECache.GetSubKeyNames();
                    for (int i = 0; i < extKeys.Length; i++)
                    {
                        // Extensions without a System subkey, or without a ProcessName value, add
                        // nothing.
                        var progIdKey = regkeyDDECache.OpenSubKey(extKeys[i] + @"\System\");
                        if (progIdKey != null)
                        {
                            var processName = progIdKey.GetValue("ProcessName");
                            if (processName != null)
                            {
                                resultList.Add(processName.ToString());
                            }
                        }
                    }
                }
            }

            return resultList.ToArray();
        }
        #endregion

        #region "Finders"
        #region ActiveX And Class
        /// <summary>
        /// Finds broken class registrations under HKEY_CLASSES_ROOT: open-with commands, default
        /// icons and server DLLs pointing to missing files, class entries whose CLSID is not
        /// registered, and file classes that are empty shells.
        /// </summary>
        private static class ActiveXAndClass
        {
            /// <summary>
            /// Selects which check ActiveXAndClassFinder.SetItemWithErrors performs for one name.
            /// </summary>
            private enum FinderType
            {
                OpenWith,
                DefaultIcon,
                InprocServer32,
                Clsid,
                InvalidOrEmptyFileClass,
                LocalServer32,
            }

            #region Helper class
            /// <summary>
            /// Holds the shared result list plus two keys set through SetMainKeys. _registryRoot is
            /// where names are opened. _baseRegistryKey is stored in each item as the key the
            /// deletion starts from. SetMainKeys must be called before any check.
            /// </summary>
            private sealed class ActiveXAndClassFinder
            {
                #region Static

                private const string ErrorActiveXCom = "ActiveX/Com issue";
                private const string ErrorDefaultIcon = "Invalid default Icon";
                private const string ErrorOpenWith = "Open with";
                private const string ErrorInvalidOrEmptyFileClass = "Invalid or empty file class";
                private const string DefaultIcon = @"\DefaultIcon";
                private const string Clsid = @"CLSID\";
                private const string InprocServer32 = @"\InprocServer32";
                private const string LocalServer32 = @"\LocalServer32";
                private const string Shell = "Shell";
                private const string Command = "Command";
                #endregion

                #region Property

                public RegistryItemBindingList RegistryItems
                {
                    get { return _registryItems; }
                }
                #endregion

                #region Private fields

                /// <summary>
                /// One list is reused across all passes, so duplicates between passes are filtered
                /// by AddError.
                /// </summary>
                private readonly RegistryItemBindingList _registryItems;

                /// <summary>
                /// Key that names passed to the checks are relative to. It is the classes root for
                /// class names, and a CLSID key for class ids.
                /// </summary>
                private RegistryKey _registryRoot;
                /// <summary>
                /// Stored in each item as its BaseRegistryKey. In the CLSID passes it is the
                /// classes root, not the CLSID key, which is why the subkey paths there are
                /// prefixed with "CLSID\".
                /// </summary>
                private RegistryKey _baseRegistryKey;

                #endregion

                /// <summary>
                /// Switches both keys for the following checks. Items already added keep the keys
                /// that were current when they were added.
                /// </summary>
                public void SetMainKeys(RegistryKey registryRoot, RegistryKey baseRegistryKey)
                {
                    _registryRoot = registryRoot;
                    _baseRegistryKey = baseRegistryKey;
                }

                public ActiveXAndClassFinder()
                {
                    _registryItems = new RegistryItemBindingList();
                }

                /// <summary>
                /// Dispatches one name to the matching check. For DefaultIcon, the key opened and
                /// the deletion path are both name\DefaultIcon. For InprocServer32 and
                /// LocalServer32, the server subkey is opened under the CLSID key, but the item
                /// deletes CLSID\name, the whole class id. isWow only affects the file-path checks.
                /// </summary>
                public void SetItemWithErrors(string name, FinderType type, bool isWow = false)
                {
                    switch (type)
                    {
                        case FinderType.OpenWith:
                            SetOpenWithErrors(name);
                            break;
                        case FinderType.DefaultIcon:
                            // Example: name "txtfile" opens txtfile\DefaultIcon, and a missing
                            // icon file marks txtfile\DefaultIcon for deletion.
                            SetItemWithErrors(name + DefaultIcon, type, ErrorDefaultIcon, name + DefaultIcon, isWow);
                            break;
                        case FinderType.InprocServer32:
                            // Example: name "{X}" under the CLSID key opens {X}\InprocServer32,
                            // while the item's subkey path is CLSID\{X} relative to the classes
                            // root.
                            SetItemWithErrors(name + InprocServer32, type, ErrorActiveXCom, Clsid + name, isWow);
                            break;
                        case FinderType.Clsid:
                            SetActiveXComNameErrors(name);
                            break;
                        case FinderType.InvalidOrEmptyFileClass:
                            SetInvalidOrEmptyErrors(name);
                            break;
                        case FinderType.LocalServer32:
                            SetItemWithErrors(name + LocalServer32, type, ErrorActiveXCom, Clsid + name, isWow);
                            break;
                    }
                }

                /// <summary>
                /// Reads the default value of mainPath, turns it into a file path for the given
                /// type, and reports it when the file is missing and the key is writable. Values
                /// ending in a braced id are skipped, as is an empty prepared path. Key and Data
                /// both hold the raw default value.
                /// </summary>
                private void SetItemWithErrors(string mainPath, FinderType type, string error, string subKeyPath, bool isWow)
                {
                    var registryDefault = new RegistryKeyDefault(mainPath, _registryRoot);
                    if (registryDefault.SetDefaultKey())
                    {
                        var path = PreparePath(type, registryDefault.KeyValue);
                        // IsStringEndOnBraces is applied to the raw value, not the prepared path.
                        // A value ending in text such as "{abc-1}" is never checked as a file.
                        if (!string.IsNullOrEmpty(path) && !IsStringEndOnBraces(registryDefault.KeyValue))
                        {
                            // When isWow is false, the second operand is true, so a missing file
                            // alone is enough. When isWow is true, the path is remapped from
                            // System32 and checked again, and it is reported only if the remap
                            // fails or the remapped file is also missing.
                            if (!File.Exists(path) &&
                                (!isWow || !RegistryCleaner.PrepareSystem32(ref path) || !File.Exists(path)))
                            {
                                // Skips keys this process cannot change, so only fixable entries
                                // are listed.
                                if (ModifyRegistry.CanModify(registryDefault.Key))
                                {
                                    AddError(_baseRegistryKey, subKeyPath, registryDefault.KeyValue, error,
                                             registryDefault.KeyValue, registryDefault.Key.Name, isWow);
                                }
                            }
                        }
                        // Closes the key opened by SetDefaultKey, whether or not an item was
                        // added.
                        registryDefault.Key.Close();
                    }
                }

                /// <summary>
                /// Walks name\Shell\&lt;verb&gt;\Command under the root and extracts an .exe path
                /// from each command. When the exe is missing, an item is added whose deletion
                /// scope depends on how much else the class holds.
                /// </summary>
                private void SetOpenWithErrors(string name)
                {
                    using (var regOpenWith = _registryRoot.OpenSubKey(name))
                    {
                        if (regOpenWith != null)
                        {
                            using (var regOpenWithShell = regOpenWith.OpenSubKey(Shell))
                            {
                                if (regOpenWithShell != null)
                                {
                                    foreach (var subkey in regOpenWithShell.GetSubKeyNames())
                                    {
                                        using (var regOpenWithShellSubkey = regOpenWithShell.OpenSubKey(subkey))
                                        {
                                            if (regOpenWithShellSubkey != null)
                                            {
                                                // Command is opened relative to the verb key, not to
                                                // the root.
                                                var registryDefault = new RegistryKeyDefault(Command,
                                                                                             regOpenWithShellSubkey);
                                                if (registryDefault.SetDefaultKey())
                                                {
                                                    var fileName = PreparePath(FinderType.OpenWith,
                                                                               registryDefault.KeyValue);
                                                    // Unlike the other checks, no System32 remap is
                                                    // tried here.
                                                    if (!string.IsNullOrEmpty(fileName) && !File.Exists(fileName))
                                                    {
                                                        if (ModifyRegistry.CanModify(registryDefault.Key))
                                                        {
                                                            // Picks the narrowest safe scope. If the class key
                                                            // has more than one subkey, only Shell\<verb> is
                                                            // deleted. Otherwise, if Shell has more than one
                                                            // verb, Shell is deleted. Otherwise the whole class
                                                            // is deleted. Example: a class whose only subkey is
                                                            // Shell, with the single verb "open", is deleted
                                                            // entirely.
                                                            AddError(_baseRegistryKey,
                                                                     regOpenWith.GetSubKeyNames().Length > 1
                                                                         ? name + @"\Shell\" + subkey
                                                                         : regOpenWithShell.GetSubKeyNames().Length > 1
                                                                               ? name + @"\Shell"
                                                                               : name, registryDefault.KeyValue,
                                                                     ErrorOpenWith, registryDefault.KeyValue,
                                                                     regOpenWith.GetSubKeyNames().Length > 1
                                                                         ? registryDefault.Key.Name
                                                                         : regOpenWithShell.GetSubKeyNames().Length > 1
                                                                               ? regOpenWithShell.Name
                                                                               : regOpenWith.Name, false);
                                                        }
                                                    }
                                                    registryDefault.Key.Close();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Reads the class's CLSID default value and reports the class when no matching
                /// CLSID key exists. The lookup uses the default classes view and, in a 64-bit
                /// process, the 32-bit view as well. The item deletes the whole class name.
                /// </summary>
                private void SetActiveXComNameErrors(string name)
                {
                    var registryDefault = new RegistryKeyDefault(name + @"\CLSID\", _registryRoot);
                    if (registryDefault.SetDefaultKey())
                    {
                        // Adds braces when the value does not start with '{'. Example: "ABC"
                        // becomes "CLSID\{ABC}", while "{ABC}" becomes "CLSID\{ABC}" unchanged.
                        var subPath = Clsid + (!string.IsNullOrEmpty(registryDefault.KeyValue) ? (registryDefault.KeyValue[0] != '{' ? @"{" + registryDefault.KeyValue + "}" : registryDefault.KeyValue) : registryDefault.KeyValue);
                        bool valid = true;

                        // Looked up in Registry.ClassesRoot regardless of which root the finder
                        // was given.
                        using (var checkingRegistryKey = Registry.ClassesRoot.OpenSubKey(subPath))
                        {
                            valid = checkingRegistryKey != null;
                        }
                        // A class id registered only in the 32-bit view still counts as valid for
                        // a 64-bit process.
                        if (!valid && Environment.Is64BitProcess)
                        {
                            using (var checkingRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32).OpenSubKey(subPath))
                            {
                                valid = checkingRegistryKey != null;
                            }
                        }

                        if (!valid)
                        {
                            if (ModifyRegistry.CanModify(registryDefault.Key))
                            {
                                // AddError deduplicates by subkey path. If an earlier check
                                // already listed this class name, this item is dropped.
                                AddError(_baseRegistryKey, name, registryDefault.KeyValue, ErrorActiveXCom, registryDefault.KeyValue,
                                         registryDefault.Key.Name, false);
                            }
                        }
                        registryDefault.Key.Close();
                    }
                }

                /// <summary>
                /// Reports a file class whose key holds at most one value, has a Shell subkey with
                /// no subkeys, and has no CLSID subkey. A class with no Shell subkey at all is
                /// never reported here.
                /// </summary>
                private void SetInvalidOrEmptyErrors(string name)
                {
                    var shellSubkey = name + @"\Shell";
                    var clsidSubkey = name + @"\CLSID\";
                    using (var regFileClass = _registryRoot.OpenSubKey(name))
                    {
                        if (regFileClass != null)
                        {
                            // At most one value allows just a default value, such as a
                            // description, and still counts as empty.
                            if (regFileClass.ValueCount <= 1)
                            {
                                using (var shell = _registryRoot.OpenSubKey(shellSubkey))
                                {
                                    if (shell != null)
                                    {
                                        // Write access is checked on the Shell key, not on the
                                        // class key that the item will delete.
                                        if (shell.SubKeyCount == 0 && !ExistsRegistryKey(clsidSubkey) && ModifyRegistry.CanModify(shell))
                                        {
                                            AddError(_baseRegistryKey, name, regFileClass.Name, ErrorInvalidOrEmptyFileClass, regFileClass.Name, regFileClass.Name, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// True when keyPath opens under the current root. The key is disposed immediately.
                /// </summary>
                private bool ExistsRegistryKey(string keyPath)
                {
                    bool retValue = false;

                    using (var regKey = _registryRoot.OpenSubKey(keyPath))
                    {
                        retValue = regKey != null;    
                    }
                    return retValue;
                }

                /// <summary>
                /// Converts a raw default value into a file path for the given check. OpenWith uses
                /// the .exe regex, DefaultIcon uses Helper.PrepareFilePath, and the two server
                /// types go through PrepareServer32Path. Any other type returns the value
                /// unchanged.
                /// </summary>
                private string PreparePath(FinderType type, string value)
                {
                    switch (type)
                    {
                        case FinderType.OpenWith:
                            return PrepareExePath(value);
                        case FinderType.DefaultIcon:
                            return Helper.PrepareFilePath(value);
                        case FinderType.InprocServer32:
                        case FinderType.LocalServer32:
                            return PrepareServer32Path(value);
                    }
                    return value;
                }

                /// <summary>
                /// Returns the first drive-letter path in the text that ends in ".exe", or an empty
                /// string when there is none. Example: "\"C:\Program Files\App\app.exe\" \"%1\""
                /// gives "C:\Program Files\App\app.exe". The lazy prefix skips the leading quote,
                /// and the quote is not in the allowed character set.
                /// </summary>
                private string PrepareExePath(string value)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Only paths starting with a drive letter match. Relative names or
                        // environment-variable paths give an empty string, and the caller then
                        // skips the entry.
                        var exePathRegex =
                            new Regex(@".*?([a-z]:\\(?:[-\w\.\d\s+\(\)\~\\\&]+\\)*(?:[-\w\.\d\s+\(\)\~\\\&]+)?\.exe)",
                                      RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        var match = exePathRegex.Match(value);
                        if (match.Success)
                        {
                            return match.Groups[1].ToString();
                        }
                    }

                    return string.Empty;
                }

                /// <summary>
                /// Removes every double quote, then normalizes and prepares the path through
                /// Helper. Null or empty input gives an empty string.
                /// </summary>
                private string PrepareServer32Path(string value)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        value = value.Replace("\"", "");
                        value = Helper.GetNormalizePath(value);
                        value = Helper.PrepareFilePath(value);
                        return value;
                    }

                    return string.Empty;
                }

                /// <summary>
                /// True when the text ends with "{", word characters or hyphens, and then "}".
                /// Example: "x.dll,{12-ab}" matches, while "x.dll" does not. Null or empty gives
                /// false.
                /// </summary>
                private bool IsStringEndOnBraces(string value)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        var bracesRegex =
                            new Regex(@"[{]+[\w\-]*[}]$",
                                      RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        var match = bracesRegex.Match(value);
                        return match.Success;
                    }
                    return false;
                }

                /// <summary>
                /// Every item from this finder uses Action.DeleteSubKeyTree, even though its fields
                /// are filled through SetParamsDeleteKey. Duplicates are judged only by subkey
                /// path, so a later item for the same path is dropped. Example: InprocServer32 and
                /// LocalServer32 both map to CLSID\{X}, so at most one of them is kept.
                /// </summary>
                private void AddError(RegistryKey baseRegistryKey, string subKeyPath, string key, string problem, string data, string registryPath, bool isWow = false)
                {
                    var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.ActiveXAndClass);
                    registryItem.SetParamsDeleteKey(baseRegistryKey, subKeyPath, key, problem, data, registryPath, isWow);
                    if (!RegistryItems.ExistOnSubKeyPath(registryItem))
                    {
                        RegistryItems.Add(registryItem);
                    }
                }
            }
            #endregion

            /// <summary>
            /// Runs three passes over one finder. The first pass covers every top-level class under
            /// the classes root. The second covers every class id under CLSID in the default view.
            /// The third, in a 64-bit process only, covers CLSID in the 32-bit view with the
            /// System32 remap enabled.
            /// </summary>
            public static RegistryItemBindingList GetActiveXAndClass()
            {
                var registryItemsFinder = new ActiveXAndClassFinder();
                using (var regFileClass = Registry.ClassesRoot)
                {
                    registryItemsFinder.SetMainKeys(regFileClass, regFileClass);
                    var regFileClassSubkeys = regFileClass.GetSubKeyNames();

                    foreach (var fileClass in regFileClassSubkeys)
                    {
                        registryItemsFinder.SetItemWithErrors(fileClass, FinderType.OpenWith);
                        registryItemsFinder.SetItemWithErrors(fileClass, FinderType.DefaultIcon);
                        // The CLSID check runs on OS major versions above 5, and on version 5 or
                        // earlier only in a 64-bit process.
                        if (Environment.OSVersion.Version.Major > 5 || (Environment.OSVersion.Version.Major <= 5 && Environment.Is64BitProcess))
                        {
                            registryItemsFinder.SetItemWithErrors(fileClass, FinderType.Clsid);
                        }
                        registryItemsFinder.SetItemWithErrors(fileClass,
                                                              FinderType.
                                                                  InvalidOrEmptyFileClass);
                    }
                }

                // Here the root is the CLSID key while the base stays the classes root. Server
                // subkeys are opened as {X}\..., and items delete CLSID\{X}.
                using (var regRoot = Registry.ClassesRoot)
                using (var regCLSID = regRoot.OpenSubKey("CLSID"))
                {
                    if (regCLSID != null)
                    {
                        registryItemsFinder.SetMainKeys(regCLSID, regRoot);
                        var regCLSIDSubKeys = regCLSID.GetSubKeyNames();
                        foreach (var subKey in regCLSIDSubKeys)
                        {
                            registryItemsFinder.SetItemWithErrors(subKey,
                                                                  FinderType.InprocServer32);
                            registryItemsFinder.SetItemWithErrors(subKey,
                                                                  FinderType.LocalServer32);
                        }
                    }
                }

                // The 32-bit view pass passes isWow true. Its items carry the 32-bit base key and
                // IsWow, so ModifyRegistry deletes from that view.
                if (Environment.Is64BitProcess)
                {
                    using (var regRoot = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32))
                    using (var regCLSID = regRoot.OpenSubKey(@"CLSID"))
                    {
                        if (regCLSID != null)
                        {
                            registryItemsFinder.SetMainKeys(regCLSID, regRoot);
                            var regCLSIDSubKeys = regCLSID.GetSubKeyNames();
                            foreach (var subKey in regCLSIDSubKeys)
                            {
                                registryItemsFinder.SetItemWithErrors(subKey,
                                                                FinderType.InprocServer32, true);
                                registryItemsFinder.SetItemWithErrors(subKey,
                                                                    FinderType.LocalServer32, true);
                            }
                        }
                    }
                }

                return registryItemsFinder.RegistryItems;
            }
        }
        #endregion

        #region ApplicationPaths
        /// <summary>
        /// Checks each program key under HKLM's App Paths. A key with no values at all is reported
        /// as unused. A key whose default path names a missing file is reported, unless the path
        /// contains "system32".
        /// </summary>
        private static class ApplicationPaths
        {
            private const string ErrorExistsValue = "Unused registry key";
            private const string ErrorCorrectPath = "Application paths issue";
            private const string SubKeyPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths";

            /// <summary>
            /// Each item deletes the whole program key under HKLM. Exist keeps duplicates out of
            /// the list.
            /// </summary>
            public static RegistryItemBindingList GetApplicationPaths()
            {
                var registryItems = new RegistryItemBindingList();
                var baseRegistryKey = Registry.LocalMachine;
                using(var regKey = baseRegistryKey.OpenSubKey(SubKeyPath))
                {
                    if (regKey != null)
                    {
                        foreach (var programName in regKey.GetSubKeyNames())
                        {
                            var registryDefault = new RegistryKeyDefault(SubKeyPath + @"\" + programName, baseRegistryKey);
                            if(registryDefault.SetDefaultKey())
                            {
                                // An empty default value is reported only when the key has no
                                // values at all. A key with other values but no default value is
                                // left alone.
                                if (string.IsNullOrEmpty(registryDefault.KeyValue))
                                {
                                    // ValueCount counts the default value too. A default
                                    // explicitly set to an empty string makes this 1, so such a
                                    // key is not reported.
                                    if (registryDefault.Key.ValueCount == 0)
                                    {
                                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.ApplicationPaths);
                                        registryItem.SetParamsDeleteKey(baseRegistryKey, SubKeyPath + @"\" + programName, registryDefault.Key.Name, ErrorExistsValue, programName, regKey.Name, false);
                                        if(!registryItems.Exist(registryItem))
                                        {
                                            registryItems.Add(registryItem);
                                        }
                                    }
                                }
                                else
                                {
                                    var pathExe = Helper.PrepareFilePath(registryDefault.KeyValue);
                                    // The "system32" test is a case-insensitive substring test on
                                    // the prepared path, applied before any report. No System32
                                    // remap is tried here.
                                    if (!string.IsNullOrEmpty(pathExe) && !File.Exists(pathExe) && pathExe.IndexOf(@"system32", StringComparison.OrdinalIgnoreCase) < 0)
                                    {
                                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.ApplicationPaths);
                                        registryItem.SetParamsDeleteKey(baseRegistryKey, SubKeyPath + @"\" + programName, registryDefault.KeyValue, ErrorCorrectPath, programName + @" - " + registryDefault.KeyValue, regKey.Name, false);
                                        if (!registryItems.Exist(registryItem))
                                        {
                                            registryItems.Add(registryItem);
                                        }
                                    }
                                }
                                registryDefault.Key.Close();
                            }
                        }
                    }
                }
                return registryItems;
            }
        }
        #endregion
        #region Applications
        /// <summary>
        /// Checks HKCR\Applications\&lt;program&gt;\Shell\&lt;verb&gt;\Command for commands whose
        /// file is missing, and reports programs whose Shell key has no verbs.
        /// </summary>
        private static class Applications
        {
            private const string ErrorOpenWith = "Open with";

            private const string PathApplications = "Applications";
            private const string PathShell = "Shell";
            private const string PathCommand = "Command";
            /// <summary>
            /// The deletion scope follows the same rule as the ActiveX open-with check, but the
            /// path comes from Helper.PrepareFilePath instead of the .exe regex. Duplicates are
            /// filtered with Exist.
            /// </summary>
            public static RegistryItemBindingList GetApplications()
            {
                var registryItems = new RegistryItemBindingList();
                var baseRegistryKey = Registry.ClassesRoot;
                using (var regKey = baseRegistryKey.OpenSubKey(PathApplications))
                {
                    if (regKey != null)
                    {
                        foreach (var programName in regKey.GetSubKeyNames())
                        {
                            using (var regApplicationsProgram = regKey.OpenSubKey(programName))
                            {
                                if (regApplicationsProgram != null)
                                {
                                    using (var regApplicationsProgramShell = regApplicationsProgram.OpenSubKey(PathShell))
                                    {
                                        if (regApplicationsProgramShell != null)
                                        {
                                            // Set on the first verb name, even if that verb key
                                            // then fails to open. Only a Shell key with no subkeys
                                            // at all stays false.
                                            bool isShellNotEmpty = false;
                                            foreach (var shellKeyName in regApplicationsProgramShell.GetSubKeyNames())
                                            {
                                                isShellNotEmpty = true;
                                                using (var regApplicationsProgramShellSubkey = regApplicationsProgramShell.OpenSubKey(shellKeyName))
                                                {
                                                    if (regApplicationsProgramShellSubkey != null)
                                                    {
                                                        // Command is opened relative to the Shell key, as
                                                        // "<verb>\Command".
                                                        var registryDefault =
                                                            new RegistryKeyDefault(
                                                                shellKeyName + @"\Command",
                                                                regApplicationsProgramShell);
                                                        if (registryDefault.SetDefaultKey())
                                                        {
                                                            var pathExe = Helper.PrepareFilePath(registryDefault.KeyValue);
                                                            if (!string.IsNullOrEmpty(pathExe) && !File.Exists(pathExe))
                                                            {
                                                                if (ModifyRegistry.CanModify(registryDefault.Key))
                                                                {
                                                                    var registryItem =
                                                                        new RegistryItem(
                                                                            Action.DeleteSubKeyTree, RegistryKeySource.Applications);
                                                                    // If the program key has more than one subkey, only
                                                                    // Shell\<verb> is deleted. Otherwise, if Shell has
                                                                    // more than one verb, Shell is deleted. Otherwise
                                                                    // the whole Applications\<program> key is deleted.
                                                                    registryItem.SetParamsDeleteKey(
                                                                        baseRegistryKey,
                                                                        regApplicationsProgram.GetSubKeyNames().Length > 1
                                                                            ? @"Applications\" + programName + @"\Shell\" + shellKeyName
                                                                            : regApplicationsProgramShell.GetSubKeyNames().Length > 1
                                                                                  ? @"Applications\" + programName + @"\Shell"
                                                                                  : @"Applications\" + programName,
                                                                        registryDefault.KeyValue,
                                                                        ErrorOpenWith, registryDefault.KeyValue,
                                                                        regApplicationsProgram.GetSubKeyNames().Length > 1
                                                                            ? registryDefault.Key.Name
                                                                            : regApplicationsProgramShell.GetSubKeyNames().Length > 1
                                                                                  ? regApplicationsProgramShell.Name
                                                                                  : regApplicationsProgram.Name, false);
                                                                    if (!registryItems.Exist(registryItem))
                                                                    {
                                                                        registryItems.Add(registryItem);
                                                                    }
                                                                }
                                                            }
                                                            registryDefault.Key.Close();
                                                        }
                                                    }
                                                }
                                            }
                                            // An empty Shell key means the program has no actions,
                                            // so the whole program key is listed for deletion,
                                            // with the Shell path shown as both key and data.
                                            if (!isShellNotEmpty)
                                            {
                                                if (ModifyRegistry.CanModify(regApplicationsProgramShell))
                                                {
                                                    var registryItem =
                                                        new RegistryItem(Action.DeleteSubKeyTree,
                                                            RegistryKeySource.Applications);
                                                    registryItem.SetParamsDeleteKey(baseRegistryKey,
                                                                                    @"Applications\" + programName,
                                                                                    @"Applications\" + programName +
                                                                                    @"\Shell", ErrorOpenWith,
                                                                                    @"Applications\" + programName +
                                                                                    @"\Shell",
                                                                                    regApplicationsProgramShell.Name,
                                                                                    false);
                                                    if (!registryItems.Exist(registryItem))
                                                    {
                                                        registryItems.Add(registryItem);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return registryItems;
            }
        }
        #endregion
        #region EmptyRegistryKeys
        private static class EmptyRegistryKeys
        {
            /// <summary>
            /// Static, so the recursive helpers and AddError can all add to it. It is replaced at
            /// the start of each GetEmptyRegistryKeys call, so results from one call do not carry
            /// into the next.
            /// </summary>
            private static RegistryItemBindingList _registryItems;
            private const string Default = @".DEFAULT";

            private const string Error = @"Empty Registry Keys";

            /// <summary>
            /// Finds user-hive keys that hold no values and no non-empty subkeys. When
            /// ValsaToCom.IsNeedAdminRights() returns true, the search is delegated to ValsaToCom.
            /// Otherwise every loaded user hive except .DEFAULT is walked here.
            /// </summary>
            public static RegistryItemBindingList GetEmptyRegistryKeys()
            {
                _registryItems = new RegistryItemBindingList();
                // In this branch the whole search is done by ValsaToCom. Its result is a
                // newline-separated list of full key names.
                if (BrowsersExtensions.Com.ValsaToCom.IsNeedAdminRights())
                {
                    var result = string.Empty;
                    result = BrowsersExtensions.Com.ValsaToCom.Instance.GetEmptyRegistryKeys(result);
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Empty lines are dropped. Each remaining line becomes one item through
                        // AddError.
                        var keys = result.Split(new []{'\n'}, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var key in keys)
                        {
                            AddError(key);
                        }
                    }
                }
                else
                {
                    var regUsers = Registry.Users;

                    foreach (var firstSubKey in regUsers.GetSubKeyNames())
                    {
                        // Exact, case-sensitive comparison against ".DEFAULT".
                        if (firstSubKey != Default)
                        {
                            try
                            {
                                // Opened writable, so a hive that denies write access throws here,
                                // and the catch blocks below skip that hive without reporting
                                // anything.
                                using (var mainKey = regUsers.OpenSubKey(firstSubKey, true))
                                {
                                    if (mainKey != null)
                                    {
                                        RecursiveSearchEmptyKeys(mainKey);
                                    }
                                }
                            }
                            catch (SecurityException)
                            {
                            }
                            catch (UnauthorizedAccessException)
                            {
                            }
                        }
                    }
                }

                return _registryItems;
            }

            /// <summary>
            /// Depth-first walk. A subkey that is empty and writable is reported and not descended
            /// into, so an empty branch is reported once, at its top. Any other subkey is searched
            /// further. Example: in A\B\C, if B has no values and C is empty, B is reported and C
            /// is not listed separately.
            /// </summary>
            private static void RecursiveSearchEmptyKeys(RegistryKey registryKey)
            {
                foreach (var subKeyName in registryKey.GetSubKeyNames())
                {
                    // Excluded paths are neither reported nor searched below.
                    if (!IsExcept(registryKey.Name + @"\" + subKeyName))
                    {
                        try
                        {
                            using (var subKey = registryKey.OpenSubKey(subKeyName, true))
                            {
                                if (subKey != null)
                                {
                                    // Write access is required before reporting. An empty but
                                    // read-only key is searched into instead.
                                    if (IsEmptyKey(subKey) && ModifyRegistry.CanModify(subKey))
                                    {
                                        AddError(subKey.Name);
                                    }
                                    else
                                    {
                                        // Recursion depth follows the depth of the registry tree.
                                        RecursiveSearchEmptyKeys(subKey);
                                    }
                                }
                            }
                        }
                        catch (SecurityException)
                        {
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }
                    }
                }
            }

            /// <summary>
            /// A key is empty when it has no values, is not a path ending in "Software\Classes",
            /// and every subkey is itself empty and not excluded. Access errors on a subkey count
            /// as not empty. Subkeys are opened writable, so a read-only subkey makes its parent
            /// non-empty.
            /// </summary>
            private static bool IsEmptyKey(RegistryKey registryKey)
            {
                // The Software\Classes exemption is a case-sensitive suffix test. It stops only
                // this key from counting as empty. Its own subkeys are still examined by
                // RecursiveSearchEmptyKeys.
                if (registryKey.ValueCount == 0 && !IsExceptOnlyThisValue(registryKey.Name))
                {
                    if (registryKey.SubKeyCount > 0)
                    {
                        bool allSubKeysEmpty = true;
                        foreach (var subKeyName in registryKey.GetSubKeyNames())
                        {
                            // An excluded child makes the parent non-empty, so the parent is never
                            // deleted along with an excluded branch.
                            if (IsExcept(registryKey.Name + @"\" + subKeyName))
                            {
                                allSubKeysEmpty = false;
                                break;
                            }
                            try
                            {
                                using (var subKey = registryKey.OpenSubKey(subKeyName, true))
                                {
                                    if (subKey != null)
                                    {
                                        if (!IsEmptyKey(subKey))
                                        {
                                            allSubKeysEmpty = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (SecurityException)
                            {
                                // A child that cannot be opened for writing is treated as having
                                // content.
                                allSubKeysEmpty = false;
                                break;
                            }
                            catch (UnauthorizedAccessException)
                            {
                                allSubKeysEmpty = false;
                                break;
                            }
                        }
                        return allSubKeysEmpty;
                    }
                    return true;
                }
                return false;
            }


            /// <summary>
            /// Suffix test on the full key name, ignoring case under the current culture. Matching
            /// keys are never reported and make any ancestor count as non-empty.
            /// </summary>
            private static bool IsExcept(string value)
            {
                return value.EndsWith(@"HKEY_USERS\.DEFAULT", StringComparison.CurrentCultureIgnoreCase) ||
                       value.EndsWith(@"Software\Microsoft\CTF", StringComparison.CurrentCultureIgnoreCase) ||
                       value.EndsWith(@"Keyboard Layout\Toggle", StringComparison.CurrentCultureIgnoreCase) ||
                       value.EndsWith(@"Software\Microsoft\Speech", StringComparison.CurrentCultureIgnoreCase) ||
                       value.EndsWith(@"ActivatableClasses\Package", StringComparison.CurrentCultureIgnoreCase) ||
                       value.EndsWith(@"Software\Policies\Microsoft", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Software\Microsoft\SAPI Layer", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Software\Microsoft\MSF\Registration\Listen", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Software\Classes\ActivatableClasses\Package", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Software\Microsoft\Windows\CurrentVersion\SettingSync", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Local Settings\Software\Microsoft\Windows\CurrentVersion\AppContainer", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"System\CurrentControlSet\Control\Network\ShowWirelessConnectingOnStart", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Software\Microsoft\Windows\CurrentVersion\BackgroundAccessApplications", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel", StringComparison.CurrentCultureIgnoreCase) || 
                       value.EndsWith(@"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppContainer", StringComparison.CurrentCultureIgnoreCase);
            }

            /// <summary>
            /// Used only to stop a key ending in "Software\Classes" from counting as empty by
            /// itself.
            /// </summary>
            private static bool IsExceptOnlyThisValue(string value)
            {
                return value.EndsWith(@"Software\Classes");
            }

            /// <summary>
            /// Turns a full key name into an item relative to HKEY_USERS, with Action.DeleteKey.
            /// Empty names are ignored, and duplicates are filtered with Exist.
            /// </summary>
            private static void AddError(string key)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    // Strips the hive name and its backslash. Example:
                    // "HKEY_USERS\S-1\Software\Foo" becomes "S-1\Software\Foo". Replace removes
                    // every occurrence of that text, not only the leading one.
                    var subkeyPath = key.Replace(Registry.Users.Name + @"\", string.Empty);
                    var registryItem = new RegistryItem(Action.DeleteKey, RegistryKeySource.EmptyRegistryKeys);
                    // Key and Data are empty; the full name is kept as RegistryPath for display.
                    registryItem.SetParamsDeleteKey(Registry.Users, subkeyPath, string.Empty, Error, string.Empty, key);

                    if (!_registryItems.Exist(registryItem))
                    {
                        _registryItems.Add(registryItem);
                    }
                }
            }
        }
        #endregion

        #region StartMenuOrdering
        /// <summary>
        /// Finds Start menu order keys whose matching program folder exists in neither the current
        /// user's Programs folder nor the common Programs folder.
        /// </summary>
        private static class StartMenuOrdering
        {
            private const string OldStartMenuKey = "Old Start Menu key";
            private const string startMenu2ProgramsSubkeyPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\MenuOrder\Start Menu2\Programs";
            /// <summary>
            /// Only the 32-bit view of the current user is scanned.
            /// </summary>
            public static RegistryItemBindingList GetStartMenuOrdering()
            {
                var result = new RegistryItemBindingList();
                GetStartMenuOrdering(result, RegistryView.Registry32);
                return result;
            }

            /// <summary>
            /// Each top-level subkey under Start Menu2\Programs is matched against folders of the
            /// same name in both Programs folders.
            /// </summary>
            private static void GetStartMenuOrdering(RegistryItemBindingList result, RegistryView view)
            {
                using (var registryCurrentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view))
                {
                    // Both folder paths are read once per view and then extended level by level in
                    // CheckExistenceFolder.
                    var pathAllUsersPrograms = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);

                    var pathCurrentUserPrograms = Environment.GetFolderPath(Environment.SpecialFolder.Programs);

                    using (var startMenu2Programs = registryCurrentUser.OpenSubKey(startMenu2ProgramsSubkeyPath))
                    {
                        if (startMenu2Programs != null)
                        {
                            foreach (var startMenuProgramsItem in startMenu2Programs.GetSubKeyNames())
                            {
                                using (var curSubkey = startMenu2Programs.OpenSubKey(startMenuProgramsItem))
                                {
                                    CheckExistenceFolder(curSubkey, pathCurrentUserPrograms, pathAllUsersPrograms, startMenuProgramsItem, registryCurrentUser, result);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// If the folder for this key is missing from both locations, the key's subtree is
            /// listed and its children are not visited. Otherwise each child key is checked against
            /// the folders one level deeper. Example: key Games\Old with a Games folder present but
            /// no Games\Old folder gives one item for Games\Old.
            /// </summary>
            private static void CheckExistenceFolder(RegistryKey currentRegKey, string pathCurrentUserPrograms, string pathAllUsersPrograms, string currentProgramSubkey, RegistryKey currentUser, RegistryItemBindingList result)
            {
                string pathToCurrentUserApp = pathCurrentUserPrograms + @"\" + currentProgramSubkey;
                string pathToAllUsersApp = pathAllUsersPrograms + @"\" + currentProgramSubkey;
                // A folder present in either location keeps the key.
                if (!Directory.Exists(pathToCurrentUserApp) && !Directory.Exists(pathToAllUsersApp))
                {
                    var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.StartMenuOrdering);
                    // The key's own path under the hive, so a nested key keeps its parents.
                    registryItem.SetParamsDeleteSubKeyTree(currentUser, currentRegKey.Name.Substring(currentUser.Name.Length + 1), currentProgramSubkey, OldStartMenuKey, currentRegKey.Name);
                    if(!result.Exist(registryItem))
                    {
                        result.Add(registryItem);
                    }
                }
                else
                {
                    // The child folder paths are built from the parent paths plus the child key
                    // name, so the key nesting must mirror the folder nesting.
                    foreach (var progSubkey in currentRegKey.GetSubKeyNames())
                    {
                        using (var regSubkey = currentRegKey.OpenSubKey(progSubkey))
                        {
                            CheckExistenceFolder(regSubkey, pathToCurrentUserApp, pathToAllUsersApp, progSubkey, currentUser, result);
                        }
                    }
                }
            }
        }
        #endregion

        #region SoundEvents
        /// <summary>
        /// Finds sound event values that name a file on a local drive when that file exists neither
        /// at that path nor under the System folder or Windows\Media.
        /// </summary>
        private static class SoundEvents
        {
            private const string SoundEventsIssue = "Sound events issue";
            private const string InvalidFileReference = "Invalid file reference";
            private const string SoundEventsSubkeyPath = @"AppEvents\Schemes\Apps";
            /// <summary>
            /// Scans the 32-bit view, then the 64-bit view in a 64-bit process. Duplicate items
            /// across views are filtered by Exist.
            /// </summary>
            public static RegistryItemBindingList GetSoundEvents()
            {
                var result = new RegistryItemBindingList();
                GetSoundEvents(result, RegistryView.Registry32);
                if (Environment.Is64BitProcess)
                {
                    GetSoundEvents(result, RegistryView.Registry64);
                }
                return result;
            }

            /// <summary>
            /// Walks three key levels below AppEvents\Schemes\Apps and checks every value of each
            /// innermost key. The subkey path passed along is rebuilt from the four names, so an
            /// item can be deleted relative to the base key.
            /// </summary>
            private static void GetSoundEvents(RegistryItemBindingList result, RegistryView view)
            {
                // The base key stays open: the items found keep it for the fix.
                var registryCurrentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view);
                using (var soundEvents = registryCurrentUser.OpenSubKey(SoundEventsSubkeyPath))
                if (soundEvents != null)
                {
                    // Read once per view. Only values whose path root is one of these drives are
                    // checked.
                    var logicalDrives = Directory.GetLogicalDrives();
                    foreach (var soundKeyName in soundEvents.GetSubKeyNames())
                    {
                        using (var soundKey = soundEvents.OpenSubKey(soundKeyName))
                        if (soundKey != null)
                        {
                            foreach (var appSoundKeyName in soundKey.GetSubKeyNames())
                            {
                                using (var appSoundKey = soundKey.OpenSubKey(appSoundKeyName))
                                if (appSoundKey != null)
                                {
                                    // indivSoundKey can be null if a listed key cannot be opened;
                                    // CheckNode ignores null.
                                    foreach (var indivSoundKeyName in appSoundKey.GetSubKeyNames())
                                    {
                                        using (var indivSoundKey = appSoundKey.OpenSubKey(indivSoundKeyName))
                                        CheckNode(registryCurrentUser, indivSoundKey, result,
                                                    string.Format(@"{0}\{1}\{2}\{3}", SoundEventsSubkeyPath, soundKeyName, appSoundKeyName, indivSoundKeyName),
                                                    logicalDrives);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reports each value whose text is a path rooted on a local drive and whose file
            /// cannot be found, with a System32 remap applied by IsFileExist. Each item deletes
            /// that one value.
            /// </summary>
            private static void CheckNode(RegistryKey baseKey, RegistryKey node, RegistryItemBindingList result, string subkeyPath, string[] logicalDrives)
            {
                if (node != null)
                {
                    foreach (var valueName in node.GetValueNames())
                    {
                        // ToString is called on every value, so an entry with a null value would
                        // throw here.
                        var value = node.GetValue(valueName).ToString();
                        if (!string.IsNullOrEmpty(value))
                        {
                            // Path.GetPathRoot of "C:\Media\a.wav" is "C:\", which matches
                            // GetLogicalDrives entries. A bare name such as "a.wav" has an empty
                            // root and is never reported.
                            var logicalDriveName = Path.GetPathRoot(value);
                            // The file is looked up at three places: the value as given, under the
                            // System folder, and under Windows\Media. It is reported only when all
                            // three are missing.
                            if (logicalDrives.Contains(logicalDriveName) && !IsFileExist(value) &&
                                !IsFileExist(Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\" + value) &&
                                !IsFileExist(Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Media\" + value))
                            {
                                var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.SoundEvents);
                                registryItem.SetParamsDeleteKey(baseKey, subkeyPath, valueName, InvalidFileReference, value, node.Name);
                                if (!result.Exist(registryItem))
                                {
                                    result.Add(registryItem);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region ObsoleteSoftware
        /// <summary>
        /// Delete current references to older, previously installed
        /// programs that are no longer used
        /// </summary>
        private static class ObsoleteSoftware
        {
            /// <summary>
            /// Display text for empty top-level software keys.
            /// </summary>
            private const string ObsoleteSoftwareIssue = "Obsolete software issue";
            private const string InvalidFirewallRules = "Invalid firewall rules";
            /// <summary>
            /// Firewall rule paths equal to "System", compared without case, are never checked as
            /// files.
            /// </summary>
            private static readonly string[] ExcludeAppPaths = new [] {@"System"};

            /// <summary>
            /// Top-level Software subkeys with these names, compared without case, are skipped.
            /// </summary>
            private static string[] ExcludeItems = new[] { "Secure" };

            /// <summary>
            /// Checks empty Software keys in HKLM and HKCU, and firewall rules, first in the 32-bit
            /// view and then, in a 64-bit process, in the 64-bit view.
            /// </summary>
            public static RegistryItemBindingList GetObsoleteSoftware()
            {
                var result = new RegistryItemBindingList();
                GetEmptySoftwareSubkeys(RegistryHive.LocalMachine, RegistryView.Registry32, result);
                GetEmptySoftwareSubkeys(RegistryHive.CurrentUser, RegistryView.Registry32, result);
                GetInvalidFirewallRules(RegistryView.Registry32, result);

                if (Environment.Is64BitProcess)
                {
                    GetEmptySoftwareSubkeys(RegistryHive.LocalMachine, RegistryView.Registry64, result);
                    GetEmptySoftwareSubkeys(RegistryHive.CurrentUser, RegistryView.Registry64, result);
                    GetInvalidFirewallRules(RegistryView.Registry64, result);
                }
                
                return result;
            }

            /// <summary>
            /// Reports each Software\&lt;name&gt; key that has no subkeys and either no values, or
            /// only a default value that is empty or binary. Each item deletes that key's subtree
            /// from the hive and view given.
            /// </summary>
            private static void GetEmptySoftwareSubkeys(RegistryHive hive, RegistryView view, RegistryItemBindingList result)
            {
                // The base key is not disposed, because the items found keep it as their
                // BaseRegistryKey.
                var regBase = RegistryKey.OpenBaseKey(hive, view);
                var regSoftware = regBase.OpenSubKey("Software");
                if (regSoftware != null)
                {
                    foreach (var swKeyName in regSoftware.GetSubKeyNames())
                    {
                        // Exclusion is checked before opening the key, so excluded names are never
                        // read.
                        if (!ExcludeItems.Contains(swKeyName, ComparerIgnoreCase))
                        {
                            using (var regSwKey = regSoftware.OpenSubKey(swKeyName))
                            if (regSwKey != null)
                            {
                                var regSwKeyValueNames = regSwKey.GetValueNames();
                                // A key with any subkey is never reported, whatever its values.
                                if (regSwKey.GetSubKeyNames().Count() == 0)
                                {
                                    bool isEmptySubkey = false;
                                    // A key with no values and no subkeys is empty.
                                    if (regSwKeyValueNames.Length == 0)
                                    {
                                        isEmptySubkey = true;
                                    }
                                    else if (1 == regSwKeyValueNames.Length)
                                    {
                                        string regSwKeyOneValueName = regSwKeyValueNames[0];
                                        string regSwKeyOneValueData = regSwKey.GetValue(regSwKeyOneValueName).ToString();
                                        // A single value counts as empty only when it is the
                                        // default value and its text is empty or "System.Byte[]".
                                        // That text is what ToString returns for a binary value,
                                        // so any binary default counts as empty whatever its
                                        // bytes.
                                        if (regSwKeyOneValueName == "")
                                        {
                                            if (string.IsNullOrEmpty(regSwKeyOneValueData) || "System.Byte[]" == regSwKeyOneValueData)
                                            {
                                                isEmptySubkey = true;
                                            }
                                        }
                                    }

                                    if (isEmptySubkey)
                                    {
                                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.ObsoleteSoftware);
                                        // regBase here holds whichever hive was passed, so
                                        // CurrentUser keys are deleted from the current user.
                                        registryItem.SetParamsDeleteSubKeyTree(regBase, @"Software\" + swKeyName, swKeyName, ObsoleteSoftwareIssue, regSwKey.Name);
                                        if(!result.Exist(registryItem))
                                        {
                                            result.Add(registryItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Parses each firewall rule value under ControlSet001, takes the text after "App=",
            /// and reports the rule when that file is missing. Each item deletes that one rule
            /// value.
            /// </summary>
            private static void GetInvalidFirewallRules(RegistryView view, RegistryItemBindingList result)
            {
                var regLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                // Only ControlSet001 is read, not CurrentControlSet.
                const string subKeyPath = @"SYSTEM\ControlSet001\services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";
                var regFirewallRules = regLocalMachine.OpenSubKey(subKeyPath);
                if (regFirewallRules != null)
                {
                    var regValueNames = regFirewallRules.GetValueNames();
                    const string appPrefix = @"App=";
                    const string separator = @"|";
                    for (int i = 0; i < regValueNames.Length; i++)
                    {
                        var regFirewallValueKeyName = regValueNames[i];
                        var regFirewallValueKeyValue = regFirewallRules.GetValue(regFirewallValueKeyName).ToString();
                        // The "App=" search ignores case. A rule without it is skipped.
                        var valueStartIndex = regFirewallValueKeyValue.IndexOf(appPrefix, StringComparison.InvariantCultureIgnoreCase);
                        if (-1 != valueStartIndex)
                        {
                            var curStartIndex = valueStartIndex + appPrefix.Length;
                            // The path runs up to the next "|", or to the end of the text when
                            // there is no further "|".
                            var valueEndIndex = regFirewallValueKeyValue.IndexOf(separator, curStartIndex, StringComparison.Ordinal);
                            if (-1 == valueEndIndex)
                            {
                                valueEndIndex = regFirewallValueKeyValue.Length;
                            }

                            // Example: "Action=Allow|App=C:\Tools\x.exe|Name=X|" gives
                            // "C:\Tools\x.exe".
                            var fixedPathValue = regFirewallValueKeyValue.Substring(curStartIndex, valueEndIndex - curStartIndex);
                            var normalizedPath = Helper.GetNormalizePath(fixedPathValue);
                            // The "System" exclusion is tested on both the raw and the normalized
                            // path, then existence is tested on the normalized path with the
                            // System32 remap.
                            if(!ExcludeAppPaths.Contains(fixedPathValue, ComparerIgnoreCase) && !ExcludeAppPaths.Contains(normalizedPath, ComparerIgnoreCase) && !IsFileExist(normalizedPath))
                            {
                                var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.ObsoleteSoftware);
                                // Data shows the rule name and raw path, for example "Rule1 -
                                // C:\Tools\x.exe". The registry path ends with the value name.
                                registryItem.SetParamsDeleteKey(regLocalMachine, subKeyPath, regFirewallValueKeyName, InvalidFirewallRules, regFirewallValueKeyName + @" - " + fixedPathValue, regFirewallRules.Name + @"\" + regFirewallValueKeyName, false);
                                if (!result.Exist(registryItem))
                                {
                                    result.Add(registryItem);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Fonts
        /// <summary>
        /// Отображение списка устаревших шрифтов
        /// </summary>
        private static class Fonts
        {
            private const string FontString = "Font issue";
            private const string FontsSubkeyPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts";
            /// <summary>
            /// Checks the Fonts value list in the 32-bit view of HKLM and, in a 64-bit process, in
            /// the 64-bit view. Each missing font yields a value deletion.
            /// </summary>
            public static RegistryItemBindingList GetFonts()
            {
                var result = new RegistryItemBindingList();
                // The view key is disposed after checking. Items still hold it as their
                // BaseRegistryKey.
                using (var registryLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (var regKey = registryLocalMachine.OpenSubKey(FontsSubkeyPath))
                    {
                        CheckRegistryKey(registryLocalMachine, regKey, FontsSubkeyPath, result);
                    }
                }
                if(Environment.Is64BitProcess)
                {
                    using (
                        var registryLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        using (var regKey = registryLocalMachine.OpenSubKey(FontsSubkeyPath))
                        {
                            CheckRegistryKey(registryLocalMachine, regKey, FontsSubkeyPath, result);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// For each font value, the file name is looked up as given, under the Fonts folder,
            /// and under the System folder. It is reported only when none of these exists.
            /// </summary>
            private static void CheckRegistryKey(RegistryKey baseKey, RegistryKey currentKey, string subkeyPath, RegistryItemBindingList result)
            {
                if (currentKey != null)
                {
                    foreach (var label in currentKey.GetValueNames())
                    {
                        var path = currentKey.GetValue(label).ToString();
                        var windowsFontsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
                        var systemDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);

                        // Example: value "arial.ttf" becomes the Fonts folder plus "\arial.ttf"
                        // and the System folder plus "\arial.ttf", each normalized. The bare name
                        // itself is resolved by File.Exists against the current directory.
                        var stringInFontsDirectory = Helper.GetNormalizePath(windowsFontsDirectory + @"\" + path);
                        var stringInSystemDirectory = Helper.GetNormalizePath(systemDirectory + @"\" + path);

                        // IsFileExist also tries a System32 remap for each candidate in a 64-bit
                        // process.
                        bool isValidFilePath = IsFileExist(path) || IsFileExist(stringInFontsDirectory) || IsFileExist(stringInSystemDirectory);

                        if(!isValidFilePath)
                        {
                            var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.Fonts);
                            // Data reads "label (path)". The registry path ends with the value
                            // name so each item is distinct.
                            registryItem.SetParamsDeleteKey(baseKey, subkeyPath, label, FontString, string.Format("{0} ({1})", label, path), currentKey.Name + @"\" + label, false);
                            if(!result.Exist(registryItem))
                            {
                                result.Add(registryItem);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region HelpFiles
        /// <summary>
        /// Checks the HTML Help and Help value lists under HKLM for help files that no longer
        /// exist.
        /// </summary>
        private static class HelpFiles
        {
            private const string HelpFilesString = "Help Files";
            private const string HtmlHelpSubkeyPath = @"Software\Microsoft\Windows\HTML Help";
            private const string HelpSubkeyPath = @"Software\Microsoft\Windows\Help";

            /// <summary>
            /// Scans the 32-bit view, then the 64-bit view in a 64-bit process. Duplicate items are
            /// filtered by Exist.
            /// </summary>
            public static RegistryItemBindingList GetHelpFiles()
            {
                var result = new RegistryItemBindingList();
                GetHelpFilesByRegistryView(RegistryView.Registry32, result);
                if (Environment.Is64BitProcess)
                {
                    GetHelpFilesByRegistryView(RegistryView.Registry64, result);
                }
                return result;
            }

            /// <summary>
            /// Both keys are opened up front. A missing key is passed as null and CheckRegistryKey
            /// skips it.
            /// </summary>
            private static void GetHelpFilesByRegistryView(RegistryView view, RegistryItemBindingList result)
            {
                var registryLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                using (var regKeyHtmlHelp = registryLocalMachine.OpenSubKey(HtmlHelpSubkeyPath))
                {
                    using(var regKeyHelp = registryLocalMachine.OpenSubKey(HelpSubkeyPath))
                    {
                        CheckRegistryKey(registryLocalMachine, regKeyHtmlHelp, HtmlHelpSubkeyPath, result);
                        CheckRegistryKey(registryLocalMachine, regKeyHelp, HelpSubkeyPath, result);
                    }
                }
            }

            /// <summary>
            /// In these keys the value name is the help file name and the value data is its folder.
            /// A value is reported when the joined path is missing, with a System32 remap tried in
            /// a 64-bit process.
            /// </summary>
            private static void CheckRegistryKey(RegistryKey baseKey, RegistryKey currentKey, string subkeyPath, RegistryItemBindingList result)
            {
                if (currentKey != null)
                {
                    foreach (var label in currentKey.GetValueNames())
                    {
                        var path = currentKey.GetValue(label).ToString();
                        if (!string.IsNullOrEmpty(path))
                        {
                            // Example: value "app.chm" with data "C:\App\Help" gives
                            // "C:\App\Help\app.chm".
                            string pathValue = Helper.GetNormalizePath(path + @"\" + label);
                            if (!File.Exists(pathValue))
                            {
                                // Mirrors IsFileExist, but keeps the remapped path, so Data shows
                                // the remapped path when a remap happened.
                                if (!Environment.Is64BitProcess || !RegistryCleaner.PrepareSystem32(ref pathValue) || !File.Exists(pathValue))
                                {
                                    var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.HelpFiles);
                                    registryItem.SetParamsDeleteKey(baseKey, subkeyPath, label, HelpFilesString, pathValue, currentKey.Name + @"\" + label, false);

                                    if (!result.Exist(registryItem))
                                    {
                                        result.Add(registryItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Installer
        /// <summary>
        /// Checks Installer\Folders for folders that no longer exist, and Uninstall entries whose
        /// uninstaller file is missing.
        /// </summary>
        private static class Installer
        {
            private const string ErrorInstall = "Installer reference issue";
            private const string ErrorUninstall = "Uninstaller reference issue";
            private const string PathInstall = @"Software\Microsoft\Windows\CurrentVersion\Installer\Folders";
            private const string PathUninstall = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            private const string PathUninstallString = "UninstallString";

            /// <summary>
            /// Folders is read only in the default HKLM view. Uninstall is read in the default view
            /// and, in a 64-bit process, also in the 32-bit view.
            /// </summary>
            public static RegistryItemBindingList GetInstaller()
            {
                var registryItems = new RegistryItemBindingList();
                var regLocalMachine = Registry.LocalMachine;
                GetInstallerInstall(regLocalMachine, ref registryItems);
                GetInstallerUninstall(regLocalMachine, ref registryItems);
                if(Environment.Is64BitProcess)
                {
                    GetInstallerUninstall(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), ref registryItems);
                }
                return registryItems;
            }

            /// <summary>
            /// In Folders, each value name is a folder path. A missing folder gives one value
            /// deletion.
            /// </summary>
            private static void GetInstallerInstall(RegistryKey baseRegistryKey, ref RegistryItemBindingList registryItems)
            {
                using (var regInstall = baseRegistryKey.OpenSubKey(PathInstall))
                {
                    if (regInstall != null)
                    {
                        foreach (var value in regInstall.GetValueNames())
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Directory.Exists is used, since these names are folders, not
                                // files.
                                if (!Directory.Exists(value))
                                {
                                    var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.Installer);
                                    registryItem.SetParamsDeleteKey(baseRegistryKey, PathInstall, value, ErrorInstall, value, regInstall.Name);
                                    if(!registryItems.Exist(registryItem))
                                    {
                                        registryItems.Add(registryItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reads UninstallString for each uninstall entry, extracts an exe path through
            /// Helper.PrepareExePath, and lists the whole entry for deletion when that file is
            /// missing and the entry is writable.
            /// </summary>
            private static void GetInstallerUninstall(RegistryKey baseRegistryKey, ref RegistryItemBindingList registryItems)
            {
                using (var regUninstall = baseRegistryKey.OpenSubKey(PathUninstall))
                {
                    if (regUninstall != null)
                    {
                        foreach (var uninstallSubKey in regUninstall.GetSubKeyNames())
                        {
                            using (var regSubKey = regUninstall.OpenSubKey(uninstallSubKey))
                            {
                                if (regSubKey != null)
                                {
                                    var uninstallString = regSubKey.GetValue(PathUninstallString);
                                    if (uninstallString != null)
                                    {
                                        // An entry whose string yields no path is skipped, since
                                        // an empty fileValue fails the test below.
                                        var fileValue = Helper.PrepareExePath(uninstallString.ToString());
                                        if (!string.IsNullOrEmpty(fileValue) && !File.Exists(fileValue))
                                        {
                                            if (ModifyRegistry.CanModify(regSubKey))
                                            {
                                                var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.Installer);
                                                // Key and Data both hold the raw uninstall string.
                                                // The whole product subkey is the deletion target.
                                                registryItem.SetParamsDeleteKey(baseRegistryKey,
                                                                                PathUninstall + @"\" + uninstallSubKey,
                                                                                uninstallString.ToString(),
                                                                                 ErrorUninstall, uninstallString.ToString(),
                                                                                regSubKey.Name, false);
                                                if(!registryItems.Exist(registryItem))
                                                {
                                                    registryItems.Add(registryItem);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region MissingSharedDlls

        /// <summary>
        /// Checks the SharedDlls list, whose value names are DLL paths, for files that no longer
        /// exist.
        /// </summary>
        private static class MissingSharedDlls
        {
            #region KeyPaths
            private const string SharedDllsPath = @"Software\Microsoft\Windows\CurrentVersion\SharedDlls";
            #endregion

            private const string MissingSharedDll = "Missing Shared DLL";

            /// <summary>
            /// Reads the default HKLM view and, in a 64-bit process, the 32-bit view with the
            /// System32 remap enabled.
            /// </summary>
            public static RegistryItemBindingList GetMissingSharedDlls()
            {
                var registryItems = new RegistryItemBindingList();
                SetMissingSharedDllsIntoList(ref registryItems, Registry.LocalMachine, SharedDllsPath);
                if(Environment.Is64BitProcess)
                {
                    var baseRegistryLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    SetMissingSharedDllsIntoList(ref registryItems, baseRegistryLocalMachine, SharedDllsPath, true);
                }

                return registryItems;
            }

            /// <summary>
            /// Each missing DLL yields a value deletion whose Key is the original value name, so
            /// deletion uses the unnormalized name.
            /// </summary>
            private static void SetMissingSharedDllsIntoList(ref RegistryItemBindingList registryItems, RegistryKey baseRegistryKey, string mainPath, bool isWow = false)
            {
                // Returns null when the key is missing. The same path is opened again below, so a
                // missing key also skips the loop and the null is never enumerated.
                var values = GetValuesOfElement(baseRegistryKey, mainPath);
                using (var regDlls = baseRegistryKey.OpenSubKey(mainPath))
                {
                    if (regDlls != null)
                    {
                        var registryPath = regDlls.Name;
                        foreach (var dllPath in values)
                        {
                            var fixedDllPath = ValsaTo.Core.Helper.GetNormalizePath(dllPath);

                            // Without isWow the missing file is enough. With isWow, the path is
                            // remapped from System32 and checked again before it is reported.
                            if (!File.Exists(fixedDllPath) &&
                                (!isWow || (!PrepareSystem32(ref fixedDllPath)) || !File.Exists(fixedDllPath)))
                            {
                                var registryItem = new RegistryItem(RegistryCleaner.Action.DeleteValue, RegistryKeySource.MissingSharedDlls);
                                registryItem.SetParamsDeleteKey(baseRegistryKey, mainPath, dllPath, MissingSharedDll,
                                    dllPath, registryPath, isWow);
                                if(!registryItems.Exist(registryItem))
                                {
                                    registryItems.Add(registryItem);
                                }
                            }
                        }
                    }
                }
            }
            #region Util
            /// <summary>
            /// Value names sorted with the default string comparer, or null when the subkey is
            /// missing.
            /// </summary>
            private static IEnumerable<string> GetValuesOfElement(RegistryKey baseKey, string subkey)
            {
                string[] valueNames = null;
                using (var regKey = baseKey.OpenSubKey(subkey))
                {
                    if (regKey != null)
                    {
                        valueNames = regKey.GetValueNames().OrderBy(l => l).ToArray();
                    }
                }
                return valueNames;
            }
            #endregion
        }
        #endregion

        #region MuiCache
        /// <summary>
        /// Remove cache battered MUI
        /// </summary>
        private static class MuiCache
        {
            private const string Error = @"Missing MUI reference";
            private const string SubKeyPathVistaAndLater = @"Software\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache";
            private const string SubKeyPathXpAndEarlier = @"Software\Microsoft\Windows\ShellNoRoam\MUICache";
            
            /// <summary>
            /// Checks MUI cache entries, whose value names begin with a file path, and deletes the
            /// entries whose file is missing. The System32 remap is tried in a 64-bit process.
            /// </summary>
            public static RegistryItemBindingList GetMuiCache()
            {
                var result = new RegistryItemBindingList();
                // OS major versions above 5 use the Local Settings path; earlier ones use
                // ShellNoRoam.
                var subKeyPath = Environment.OSVersion.Version.Major > 5 ? SubKeyPathVistaAndLater : SubKeyPathXpAndEarlier;
                var regHKCU = Registry.CurrentUser;
                using (var regKeyMuiCache = regHKCU.OpenSubKey(subKeyPath))
                {
                    if (regKeyMuiCache != null)
                    {
                        foreach (var itemName in regKeyMuiCache.GetValueNames())
                        {
                            // Removes "@", normalizes the name, drops the "ApplicationCompany" and
                            // "FriendlyAppName" text, and then extracts the leading drive path
                            // with the local regex.
                            var pathFileConvert =
                                    PrepareFilePath(Helper.GetNormalizePath(itemName.Replace("@", "")).
                                    Replace("ApplicationCompany", "").Replace("FriendlyAppName", ""));

                            if (!string.IsNullOrEmpty(pathFileConvert) && !File.Exists(pathFileConvert))
                            {
                                // Same remap rule as the help files check: report only when the
                                // remap fails or the remapped file is also missing.
                                if (!Environment.Is64BitProcess || !RegistryCleaner.PrepareSystem32(ref pathFileConvert) || !File.Exists(pathFileConvert))
                                {
                                    var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.MuiCache);
                                    registryItem.SetParamsDeleteKey(regHKCU, subKeyPath, itemName, Error, itemName,
                                                                    regKeyMuiCache.Name);
                                    if (!result.Exist(registryItem))
                                    {
                                        result.Add(registryItem);
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }

            #region helpmethods
            /// <summary>
            /// Returns the first drive-letter path in the text, stopping at a character outside the
            /// allowed set, or an empty string. Example: "C:\App\res.dll,-101" gives
            /// "C:\App\res.dll", since the comma ends the match.
            /// </summary>
            private static string PrepareFilePath(string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var reg = new Regex(@".*?([a-z]:\\(?:[-\w\.\d\s+\(\)\~\\\&]+\\)*(?:[-\w\.\d\s+\(\)\~\\\&]+)?(\.[a-z])*)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    var match = reg.Match(value);
                    if (match.Success)
                    {
                        return match.Groups[1].ToString();
                    }
                }
                return string.Empty;
            }
            #endregion
        }
        #endregion

        #region RunAtStartup

        /// <summary>
        /// Checks Run entries for missing programs, and browser helper object keys for class ids
        /// that are not registered.
        /// </summary>
        private static class RunAtStartup
        {
            #region KeyPaths
            private const string Error = "Missing startup software";
            private const string SubKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

            private const string ErrorExplorer = @"Invalid class reference";
            private const string SubKeyPathExplorer = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";
            private const string Clsid = "CLSID";
            #endregion

            /// <summary>
            /// Run is read from HKLM and HKCU. Helper objects are read only from HKLM.
            /// </summary>
            public static RegistryItemBindingList GetRunAtStartup()
            {
                var registryItems = new RegistryItemBindingList();
                GetRunAtStartup(Registry.LocalMachine, ref registryItems);
                GetRunAtStartup(Registry.CurrentUser, ref registryItems);
                GetRunAtStartupExplorer(Registry.LocalMachine, ref registryItems);
                return registryItems;
            }

            /// <summary>
            /// Each Run value is turned into a file path through Helper.PrepareFilePath. A missing
            /// file gives a value deletion; no System32 remap is tried.
            /// </summary>
            private static void GetRunAtStartup(RegistryKey baseRegistryKey, ref RegistryItemBindingList registryItems)
            {
                using (var regRun = baseRegistryKey.OpenSubKey(SubKeyPath))
                {
                    if (regRun != null)
                    {
                        foreach (var valueName in regRun.GetValueNames())
                        {
                            var value = regRun.GetValue(valueName).ToString();
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Values that yield no path are skipped.
                                var fileName = Helper.PrepareFilePath(value);

                                if (!string.IsNullOrEmpty(fileName) && !File.Exists(fileName))
                                {
                                    var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.RunAtStartup);
                                    registryItem.SetParamsDeleteKey(baseRegistryKey, SubKeyPath, valueName, Error,
                                                                    value, regRun.Name, false);
                                    if(!registryItems.Exist(registryItem))
                                    {
                                        registryItems.Add(registryItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Each subkey name under Browser Helper Objects is treated as a class id. It is
            /// reported when its default value is set and the id is not found under CLSID.
            /// </summary>
            private static void GetRunAtStartupExplorer(RegistryKey baseRegistryKey, ref RegistryItemBindingList registryItems)
            {
                using (var regExplorer = baseRegistryKey.OpenSubKey(SubKeyPathExplorer))
                {
                    if (regExplorer != null)
                    {
                        foreach (var subKeyName in regExplorer.GetSubKeyNames())
                        {
                           
                            var registryDefault = new RegistryKeyDefault(subKeyName, regExplorer);
                            if (registryDefault.SetDefaultKey())
                            {
                                // Helper object keys with an empty or missing default value are
                                // never reported.
                                if (!string.IsNullOrEmpty(registryDefault.KeyValue))
                                {
                                    // A helper object is reported when its class is missing from
                                    // the default classes view and, on a 64-bit process, also from
                                    // the 32-bit view.
                                    if (!IsClsidExists(Registry.ClassesRoot, subKeyName) && (!Environment.Is64BitProcess || !IsClsidExists(RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32), subKeyName)))
                                    {
                                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.RunAtStartup);
                                        // The whole helper object subkey is the deletion target,
                                        // and its name is kept as Key.
                                        registryItem.SetParamsDeleteKey(baseRegistryKey, SubKeyPathExplorer + @"\" + subKeyName, subKeyName, ErrorExplorer, registryDefault.KeyValue, registryDefault.Key.Name, false);
                                        if (!registryItems.Exist(registryItem))
                                        {
                                            registryItems.Add(registryItem);
                                        }
                                    }
                                }
                                registryDefault.Key.Close();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Linear scan of every CLSID subkey, comparing upper-cased names, so the match ignores
            /// case. A missing CLSID key gives false.
            /// </summary>
            private static bool IsClsidExists(RegistryKey baseRegistryKey, string clsid)
            {
                bool isClsidExists = false;
                using (var regClsid = baseRegistryKey.OpenSubKey(Clsid))
                {
                    if (regClsid != null)
                    {
                        foreach (var subKeyName in regClsid.GetSubKeyNames())
                        {
                            if (subKeyName.ToUpper() == clsid.ToUpper())
                            {
                                isClsidExists = true;
                                break;
                            }
                        }
                    }
                }
                return isClsidExists;
            }
        }
        #endregion

        #region TypeLibraries

        /// <summary>
        /// Finds Interface registrations whose type library is not registered. Depending on the
        /// ProxyStubClsid32 value, each is skipped or listed for deletion of its Interface key.
        /// Entries whose text contains a name from a fixed list are filtered out at the end.
        /// </summary>
        private static class TypeLibraries
        {
            private const string MissingTypeLibReference = "Missing TypeLib Reference";

            /// <summary>
            /// Compared ordinally, so only these exact spellings exclude an interface.
            /// </summary>
            private static string[] _excludeProxyStubClsids = new [] { "{00020420-0000-0000-C000-000000000046}", "{00020420-0000-0000-c000-000000000046}", "{00020424-0000-0000-c000-000000000046}" };
            /// <summary>
            /// Compared ordinally. This entry differs from one exclude entry only in letter case,
            /// so letter case decides which list a value falls in.
            /// </summary>
            private static string[] _includeProxyStubClsids = new[] { "{00020424-0000-0000-C000-000000000046}" };

            #region Util methods

            /// <summary>
            /// Merges the subkey names from the 32-bit and 64-bit views of one path. Duplicates are
            /// removed case-sensitively by SumArrays.
            /// </summary>
            private static string[] GetSubkeyNames3264(RegistryHive baseRegistryHive, string subKeyPath)
            {
                var registryBaseKey32 = RegistryKey.OpenBaseKey(baseRegistryHive, RegistryView.Registry32);
                var registryBaseKey64 = RegistryKey.OpenBaseKey(baseRegistryHive, RegistryView.Registry64);

                // Names from the 32-bit and 64-bit views are merged; a missing key adds none
                // (SumArrays skips null).
                var names32 = registryBaseKey32.OpenSubKey(subKeyPath)?.GetSubKeyNames();
                var names64 = registryBaseKey64.OpenSubKey(subKeyPath)?.GetSubKeyNames();
                return SumArrays(names32, names64);
            }
            #endregion

            /// <summary>
            /// Gathers the known CLSIDs and type libraries, walks every Interface subkey from both
            /// views, and lists interfaces whose TypeLib default value is not a known type library.
            /// Items delete from the default classes root, and they are added without an Exist
            /// check.
            /// </summary>
            public static RegistryItemBindingList GetTypeLibraries()
            {
                var registryItems = new RegistryItemBindingList();
                var regHkcr = Registry.ClassesRoot;
                var interfaceRegKey = regHkcr.OpenSubKey("Interface");

                // Without an Interface key, or without write access to it, nothing can be deleted,
                // so the scan returns an empty list.
                if (interfaceRegKey == null || !ModifyRegistry.CanModify(interfaceRegKey))
                {
                    return registryItems;
                }

                // CLSIDs are taken from HKLM Software\Classes only, in both views.
                var classesCLSIDSubkeys = GetSubkeyNames3264(RegistryHive.LocalMachine, @"SOFTWARE\Classes\CLSID\");
                // Calling SumArrays on one array just deduplicates it again.
                var unitedArrayCLSID = SumArrays(classesCLSIDSubkeys);

                // Known type libraries come from HKLM in both views plus every user hive's
                // Software\Classes\TypeLib.
                var typeLibSubkeys = GetSubkeyNames3264(RegistryHive.LocalMachine,
                                                        @"SOFTWARE\Classes\TypeLib\");

                // Per-user keys are opened read-only and are not disposed here.
                var usersTypeLibs = new List<string>();
                var users = Registry.Users;
                foreach (var user in users.GetSubKeyNames())
                {
                    var regClassesTypelib = users.OpenSubKey(user + @"\SOFTWARE\Classes\TypeLib\");
                    if (regClassesTypelib != null)
                    {
                        usersTypeLibs.AddRange(regClassesTypelib.GetSubKeyNames());
                    }
                }

                // The membership test below ignores case, so the case-sensitive dedup here does
                // not affect matching.
                var allTypeLibs = SumArrays(typeLibSubkeys, usersTypeLibs.ToArray());

                if (interfaceRegKey != null)
                {
                    var interfaceSubKeys = GetSubkeyNames3264(RegistryHive.ClassesRoot,
                                                        @"Interface");

                    // Each name appears once, even when present in both views.
                    foreach (var interfaceSubkey in interfaceSubKeys)
                    {
                        // The 32-bit view is tried first. The 64-bit view is used only when the
                        // name is missing there, so for an interface present in both, the 32-bit
                        // key is checked.
                        var currentInterfaceSubkey =
                            RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32).OpenSubKey(
                                @"Interface\" + interfaceSubkey) ??
                            RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64).OpenSubKey(
                                @"Interface\" + interfaceSubkey);
                        if (currentInterfaceSubkey != null)
                        {
                            var currentInterfaceSubkeyTypeLib = currentInterfaceSubkey.OpenSubKey("TypeLib");
                            if (currentInterfaceSubkeyTypeLib != null)
                            {
                                var typeLibValue = currentInterfaceSubkeyTypeLib.GetValue("");
                                if (typeLibValue != null)
                                {
                                    var typeLibNodeValue = typeLibValue.ToString();
                                    // Interfaces whose type library is known, or that have no
                                    // TypeLib default value, are left alone.
                                    if (!allTypeLibs.Contains(typeLibNodeValue, ComparerIgnoreCase))
                                    {
                                        var subKey = currentInterfaceSubkey.OpenSubKey("ProxyStubClsid");
                                        var subKey32 = currentInterfaceSubkey.OpenSubKey("ProxyStubClsid32");

                                        // An interface with neither proxy stub key is never
                                        // reported.
                                        if (subKey != null || subKey32 != null)
                                        {
                                            if (subKey32 != null)
                                            {
                                                var proxyStubClsid32Value = subKey32.GetValue("");
                                                if (proxyStubClsid32Value != null)
                                                {
                                                    var proxyStubClsid32 = proxyStubClsid32Value.ToString();

                                                    // A listed id skips the interface entirely.
                                                    if (_excludeProxyStubClsids.Contains(proxyStubClsid32, ComparerOrdinal))
                                                    {
                                                        continue;
                                                    }  
                                                    
                                                    // A ProxyStubClsid32 value that is not a known CLSID
                                                    // produces an item straight away, without the
                                                    // write-access check used in the other branch. Data
                                                    // becomes "<name> - ProxyStubCLsid32: <id>", or just
                                                    // the id when the interface has no name.
                                                    if (!unitedArrayCLSID.Contains(proxyStubClsid32, ComparerIgnoreCase))
                                                    {
                                                        typeLibNodeValue = proxyStubClsid32;

                                                        var nameValue = currentInterfaceSubkey.GetValue("");
                                                        var name = "";
                                                        var resultText = typeLibNodeValue;
                                                        if (nameValue != null) name = nameValue.ToString();
                                                        if (!string.IsNullOrEmpty(name))
                                                        {
                                                            resultText = name + " - ProxyStubCLsid32: " + resultText;
                                                        }

                                                        var path = @"Interface\" + interfaceSubkey;
                                                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.TypeLibraries);
                                                        registryItem.SetParamsDeleteSubKeyTree(regHkcr, path, resultText, MissingTypeLibReference, currentInterfaceSubkey.Name);

                                                        // Continue avoids also adding the TypeLib-style item
                                                        // for the same interface.
                                                        registryItems.Add(registryItem);
                                                        continue;
                                                    }
                                                
                                                    // A known CLSID that is not in the include list
                                                    // keeps the interface. Only an included id falls
                                                    // through to the TypeLib report.
                                                    if (!_includeProxyStubClsids.Contains(proxyStubClsid32, ComparerOrdinal))
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }

                                            // Reached when only ProxyStubClsid exists, when
                                            // ProxyStubClsid32 has no default value, or when its
                                            // id is in the include list. Example: name "IFoo" with
                                            // type library "{T}" gives Data "IFoo - TypeLib: {T}".
                                            if (ModifyRegistry.CanModify(currentInterfaceSubkey))
                                            {
                                                var nameValue = currentInterfaceSubkey.GetValue("");
                                                var name = "";
                                                var resultText = typeLibNodeValue;
                                                if (nameValue != null) name = nameValue.ToString();
                                                if (!string.IsNullOrEmpty(name))
                                                {
                                                    resultText = name + " - TypeLib: " + resultText;
                                                }

                                                var path = @"Interface\" + interfaceSubkey;
                                                var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.TypeLibraries);
                                                registryItem.SetParamsDeleteSubKeyTree(regHkcr, path, resultText, MissingTypeLibReference, currentInterfaceSubkey.Name);

                                                registryItems.Add(registryItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The filtered copy is returned; the unfiltered list is discarded.
                return FilterListFromSystemItems(registryItems);
            }

            /// <summary>
            /// Проверка на отрезание системных типов
            /// </summary>
            private static RegistryItemBindingList FilterListFromSystemItems(RegistryItemBindingList list)
            {
                // Names matched as substrings of each item's Data.
                var systemList = new List<string>
                                     {
                                         "ISysInfo",
                                         "IUserHelper",
                                         "IDisplayConnection",
                                         "IiPodManagerUI"
                                     };

                var resultRegistryItems = new RegistryItemBindingList();
                
                foreach (var registryItem in list)
                {
                    var isSystemItem = false;
                    foreach (var itemSystemName in systemList)
                    {
                         // Case-sensitive substring test. One match anywhere in Data drops the
                         // item.
                         if (registryItem.Data.IndexOf(itemSystemName) >= 0)
                         {
                             isSystemItem = true;
                         }
                    }
                    if (!isSystemItem)
                    {
                        resultRegistryItems.Add(registryItem);
                    }
                }

               return resultRegistryItems;
            }
        }
        #endregion

        #region UnusedFileExtensions
        /// <summary>
        /// Delete the application associated with files, but that actually
        /// no longer exists, and/or if not defined in the same association.
        /// Also deletes empty sub-entries associated with the application.
        /// </summary>
        private static class UnusedFileExtensions
        {
            #region ErrorsConstants

            private const string UnusedFileExtensionInvalidFileExtension = "Unused File Extension - Invalid file extension";
            private const string UnusedFileExtensionEmptySubkey = "Unused File Extension - Empty subkey";
            private const string UnusedFileExtensionBrokenSubkey = "Unused File Extension - Broken subkey";
            private const string UnusedFileExtensionEmptyMainSubkeys = "Unused File Extension - Empty main subkeys";
            private const string UnusedFileExtensionIncorrectSubkeysAndValues = "Unused File Extension - Incorrect subkeys and values";
            private const string UnusedFileExtensionIncorrectDefaultKeyValue = "Unused File Extension - Incorrect default key value";
            #endregion

            #region KeyPaths
            private const string FileExts = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\";
            /// <summary>
            /// Matched against value data, value names and Progid values so these associations are
            /// never reported. Some callers compare case-sensitively and UserChoice compares
            /// without case.
            /// </summary>
            private static string[] ExcludeItems = new [] { @"Applications\notepad.exe", @"Applications\\notepad.exe", @"MediaCenter.DVR", @"MediaCenter.DVR-MS" };
            #endregion

            #region Name ExtensionList
            private const string Progid = "Progid";
            private const string Application = "Application";
            #endregion

            /// <summary>
            /// Builds sets of known application names and class names, then checks HKCU FileExts
            /// entries and top-level classes-root keys without subkeys. Everything is inside one
            /// try, so any exception is logged and the items found so far are returned. The checks
            /// run only when HKCU Software\Classes\CLSID exists; otherwise the list stays empty.
            /// </summary>
            public static RegistryItemBindingList GetUnusedFileExtensions()
            {
                var registryItems = new RegistryItemBindingList();

                // Both Software\Classes keys and HKLM's CLSID key are dereferenced without null
                // checks. If one is missing, the exception lands in the catch below.
                try
                {
                    const string softwareClassesPath = @"SOFTWARE\Classes\";
                    const string clsidPrefix = @"CLSID\";
                    const string softwareClassesClsidPath = @"SOFTWARE\Classes\CLSID";

                    var regFileExts = Registry.CurrentUser.OpenSubKey(FileExts);

                    var subkeyNamesLocalMachineApps = GetArraySubkeysFromRegistry(Registry.LocalMachine, @"SOFTWARE\Classes\Applications\");
                    var appPaths = GetArraySubkeysFromRegistry(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\");
                    var localmachineAppId = GetArraySubkeysFromRegistry(Registry.LocalMachine, @"SOFTWARE\Classes\AppID\");
                    var usersApplications = GetUsersApplications();
                    var ddeCacheNamesArray = GetExeNamesFromDDECache();
                    var applicationAssociationToastsArray = GetApplicationAssociationToasts();

                    // Application names known from HKLM Applications, App Paths, AppID, each
                    // user's Applications, the DDE cache process names and association toast
                    // names. OpenWithList entries are checked against this set.
                    var allApps =
                        SumArrays(subkeyNamesLocalMachineApps, appPaths, localmachineAppId, usersApplications,
                                   ddeCacheNamesArray, applicationAssociationToastsArray);


                    // All class names under Software\Classes in HKLM and HKCU, merged
                    // case-sensitively.
                    var allSoftwareClasses =
                            SumArrays(
                                Registry.LocalMachine.OpenSubKey(softwareClassesPath).GetSubKeyNames(),
                                Registry.CurrentUser.OpenSubKey(softwareClassesPath).GetSubKeyNames());

                    // Collects the default value of each HKLM CLSID key, so an extension whose
                    // default names a class description can be kept later.
                    var clsidComputer = new List<string>();
                    var clsidArray =
                        Registry.LocalMachine.OpenSubKey(softwareClassesClsidPath).GetSubKeyNames();
                    var clsidUser = Registry.CurrentUser.OpenSubKey(softwareClassesClsidPath);
                    // Everything below, including both check passes, depends on the user CLSID key
                    // existing.
                    if (clsidUser != null)
                    {
                        var clsidArrayUser = clsidUser.GetSubKeyNames();
                        var arrayComputer = new string[clsidArray.Length];
                        var arrayUser = new string[clsidArrayUser.Length];

                        for (int i = 0; i < arrayComputer.Length; i++)
                        {
                            // Each HKLM CLSID is also stored with a "CLSID\" prefix, so names
                            // written either way can be matched.
                            arrayComputer[i] = clsidPrefix + clsidArray[i];
                            var clsidKey =
                                Registry.LocalMachine.OpenSubKey(softwareClassesClsidPath + @"\" + clsidArray[i]);
                            if (clsidKey != null)
                            {
                                var defaultValue = clsidKey.GetValue("");
                                if (defaultValue != null)
                                {
                                    var value = defaultValue.ToString();
                                    clsidComputer.Add(value);
                                }
                            }
                        }

                        var clsidComputerItemsClsids = clsidComputer.ToArray();


                        for (int i = 0; i < arrayUser.Length; i++)
                        {
                            arrayUser[i] = clsidPrefix + clsidArrayUser[i];
                        }

                        // Class names plus CLSIDs with and without prefix, from both scopes.
                        // OpenWithProgids and the UserChoice emptiness test are checked against
                        // this set.
                        var softwareClassSubkeys =
                            SumArrays(allSoftwareClasses, clsidArray, clsidArrayUser, arrayComputer, arrayUser);

                        // Adds the toast names. This wider set is used only by UserChoiceCheck.
                        var unitedAllUnusedFileExtensionsArray = SumArrays(softwareClassSubkeys,
                                                                           applicationAssociationToastsArray);

                        #region Checks

                        if (regFileExts != null)
                        {
                            var subkeyNames = regFileExts.GetSubKeyNames();
                            foreach (var subkey in subkeyNames)
                            {
                                var subkeyKey = regFileExts.OpenSubKey(subkey);
                                // A FileExts entry with no values and no subkeys is deleted as a
                                // whole. Its subkeys are deleted first, because the item sets
                                // DeleteSubkeysBeforeTree.
                                if (IsRegistryKeyEmpty(subkeyKey))
                                {
                                    var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.UnusedFileExtensions);
                                    registryItem.SetParamsDeleteSubKeyTree(Registry.CurrentUser, FileExts + subkey, subkey, UnusedFileExtensionEmptySubkey, regFileExts.Name + @"\" + subkey, true);
                                    registryItems.Add(registryItem);
                                }

                                #region Подключи без точки в начале
                                else if (!subkey.StartsWith("."))
                                {
                                    // For entries not starting with ".", only an Application value
                                    // naming an unknown class is checked.
                                    var application = subkeyKey.GetValue(Application);
                                    if (application != null)
                                    {
                                        var applicationStr = application.ToString();
                                        if (!softwareClassSubkeys.Contains(applicationStr, ComparerIgnoreCase))
                                        {
                                            // If Application is the only content of the key, the
                                            // whole key goes; otherwise only that value is
                                            // deleted.
                                            if (1 == subkeyKey.GetValueNames().Length && subkeyKey.GetSubKeyNames().Length == 0)
                                            {
                                                var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.UnusedFileExtensions);
                                                registryItem.SetParamsDeleteSubKeyTree(Registry.CurrentUser, FileExts + subkey, subkey, UnusedFileExtensionEmptySubkey, regFileExts.Name + @"\" + subkey, true);
                                                registryItems.Add(registryItem);
                                            }
                                            else
                                            {
                                                // The registry path shown ends in "\Application",
                                                // the value being deleted.
                                                var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.UnusedFileExtensions);
                                                registryItem.SetParamsDeleteKey(Registry.CurrentUser, FileExts + subkey, Application, UnusedFileExtensionInvalidFileExtension, applicationStr, regFileExts.Name + @"\" + subkey + @"\Application");
                                                registryItems.Add(registryItem);
                                            }
                                        }
                                    }
                                }
                                #endregion
                                #region Extensions
                                else
                                {
                                    // Each missing subkey counts as empty below.
                                    var openWithList = regFileExts.OpenSubKey(subkey + @"\OpenWithList");
                                    var openWithProgids = regFileExts.OpenSubKey(subkey + @"\OpenWithProgids");
                                    var userChoice = regFileExts.OpenSubKey(subkey + @"\UserChoice");
                                    
                                    bool emptyOpenWithListKey = openWithList == null || openWithList.GetValueNames().Length == 0;
                                    bool willBeEmptyOpenWithList = WillListBeEmpty(openWithList, allApps, true);

                                    bool emptyOpenWithProgidsKey = openWithProgids == null || openWithProgids.GetValueNames().Length == 0;
                                    bool willBeEmptyOpenWithProgids = WillListBeEmpty(openWithProgids, softwareClassSubkeys, false);

                                    bool emptyUserChoiceKey = userChoice == null || userChoice.GetValueNames().Length == 0;
                                    bool willBeEmptyUserChoice = WillUserChoiceBeEmpty(userChoice, softwareClassSubkeys);

                                    // The whole extension entry is deleted when each of the three
                                    // subkeys is either missing or empty, or holds only unknown
                                    // entries. Example: OpenWithList listing only "gone.exe" not
                                    // in allApps, no OpenWithProgids and no UserChoice gives one
                                    // subtree deletion.
                                    if ((emptyOpenWithListKey || willBeEmptyOpenWithList) &&
                                        (emptyOpenWithProgidsKey || willBeEmptyOpenWithProgids) &&
                                        (emptyUserChoiceKey || willBeEmptyUserChoice))
                                    {
                                        string message = null;
                                        // Non-short-circuit &. The message is "Empty main subkeys"
                                        // only when all three were missing or had no values;
                                        // otherwise it is "Incorrect subkeys and values".
                                        if(emptyOpenWithListKey & emptyOpenWithProgidsKey & emptyUserChoiceKey)
                                        {
                                            message = UnusedFileExtensionEmptyMainSubkeys;
                                        }
                                        else
                                        {
                                            message = UnusedFileExtensionIncorrectSubkeysAndValues;
                                        } 

                                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.UnusedFileExtensions);
                                        registryItem.SetParamsDeleteSubKeyTree(Registry.CurrentUser, FileExts + subkey, subkey, message, regFileExts.Name + @"\" + subkey, true);
                                        registryItems.Add(registryItem);
                                    }
                                    else
                                    {
                                        // Otherwise each subkey is checked on its own, so unknown
                                        // entries are deleted value by value, and a subkey that
                                        // would end up empty is deleted whole.
                                        ListCheck(openWithList, allApps, subkey, regFileExts, registryItems, @"\OpenWithList\", true, willBeEmptyOpenWithList);
                                        UserChoiceCheck(userChoice, unitedAllUnusedFileExtensionsArray, subkey, regFileExts, registryItems, willBeEmptyUserChoice);
                                        ListCheck(openWithProgids, softwareClassSubkeys, subkey, regFileExts, registryItems, @"\OpenWithProgids\", false, willBeEmptyOpenWithProgids);
                                    }
                                }
                                #endregion
                            }
                        }

                        // Second pass over top-level classes-root keys with no subkeys, reporting
                        // keys that are empty or whose default value points nowhere.
                        var regKey = Registry.ClassesRoot;
                        var subKeys = regKey.GetSubKeyNames();
                        var unitedMainSubkeys = SumArrays(allSoftwareClasses);
                        for (int i = 0; i < subKeys.Length; i++)
                        {
                            var subKey = subKeys[i];
                            // The Wow6432Node key is skipped by exact name.
                            if(!"Wow6432Node".Equals(subKey))
                            {
                                var classKey = regKey.OpenSubKey(subKey);
                                // Keys with any subkey are never reported in this pass.
                                if (classKey != null && classKey.SubKeyCount == 0)
                                {
                                    string valueStr = null;
                                    bool willBeEmpty = false;
                                    var valueNames = classKey.GetValueNames();
                                    if (valueNames.Length == 0)
                                    {
                                        willBeEmpty = true;
                                    }

                                    // Only a key whose single value is the default value gets its
                                    // data examined. Keys with other values are never reported
                                    // here.
                                    if (1 == valueNames.Length && valueNames[0] == "")
                                    {
                                        valueStr = classKey.GetValue("").ToString();
                                        // An empty default always counts as empty. A name starting
                                        // with "." counts too when either its default value or its
                                        // own name is missing from the class names. Example:
                                        // ".foo" with default "foofile", where "foofile" is not a
                                        // class name, is a candidate.
                                        if (valueStr == "" || (subKey.StartsWith(@".") && (!unitedMainSubkeys.Contains(valueStr, ComparerIgnoreCase) || !unitedMainSubkeys.Contains(subKey, ComparerIgnoreCase))))
                                        {
                                            willBeEmpty = true;
                                        }

                                        // Extensions are kept after all when their default value
                                        // matches a CLSID description, or a CLSID with or without
                                        // the "CLSID\" prefix, in either scope.
                                        if (subKey.StartsWith(@"."))
                                        {
                                            if (willBeEmpty && !string.IsNullOrEmpty(valueStr))
                                            {
                                                if (clsidComputerItemsClsids.Contains(valueStr, ComparerIgnoreCase))
                                                {
                                                    willBeEmpty = false;
                                                }
                                            }
                                            if (willBeEmpty && !string.IsNullOrEmpty(valueStr))
                                            {
                                                if (arrayComputer.Contains(valueStr, ComparerIgnoreCase) 
                                                    || arrayUser.Contains(valueStr, ComparerIgnoreCase)
                                                    || clsidArray.Contains(valueStr, ComparerIgnoreCase)
                                                    || clsidArrayUser.Contains(valueStr, ComparerIgnoreCase)
                                                    )
                                                {
                                                    willBeEmpty = false;
                                                }
                                            }
                                        }
                                    }

                                    // Data joins the key name and default value, such as ".foo -
                                    // foofile".
                                    if (willBeEmpty)
                                    {
                                        var curpath = subKey;
                                        if (!string.IsNullOrEmpty(valueStr))
                                        {
                                            curpath = curpath + @" - " + valueStr;
                                        }
                                        string message = null;
                                        if (valueStr == "")
                                        {
                                            message = UnusedFileExtensionEmptySubkey;
                                        }
                                        else
                                        {
                                            message = UnusedFileExtensionIncorrectDefaultKeyValue;
                                        }

                                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.UnusedFileExtensions);
                                        registryItem.SetParamsDeleteSubKeyTree(regKey, subKey, curpath, message, classKey.Name, true);

                                        registryItems.Add(registryItem);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                catch (Exception exception)
                {
                    // Any failure ends the scan early, but the items found before it are still
                    // returned.
                    Helper.Log.Error("Unused file extensions", exception);
                }

                return registryItems;
            }

            #region Util
            /// <summary>
            /// Returns the value names of ApplicationAssociationToasts, each cut at its first
            /// underscore, or null when the key is missing. Example: "Foo.File_.foo" becomes
            /// "Foo.File".
            /// </summary>
            private static string[] GetApplicationAssociationToasts()
            {
                string[] applicationAssociationToastsArray = null;
                const string path = @"Software\Microsoft\Windows\CurrentVersion\ApplicationAssociationToasts";
                var regKeyApplicationAssociationToasts = Registry.CurrentUser.OpenSubKey(path); 
                
                if(regKeyApplicationAssociationToasts != null)
                {
                    var valueNames = regKeyApplicationAssociationToasts.GetValueNames();
                    for(int i = 0; i < valueNames.Length; i++)
                    {
                        var name = valueNames[i];
                        int index = name.IndexOf("_", StringComparison.Ordinal);
                        if(index > -1)
                        {
                            // Names without "_" are kept whole.
                            valueNames[i] = name.Remove(index, name.Length - index);
                        }
                    }

                    applicationAssociationToastsArray = valueNames;
                }
                return applicationAssociationToastsArray;
            }
            #endregion


            /// <summary>
            /// True when every value other than MRUList would be removed: it is not excluded and is
            /// not found in allItems. With useValue the value data is tested; otherwise the value
            /// name is tested. An empty key also gives true, and a missing key gives false.
            /// </summary>
            private static bool WillListBeEmpty(RegistryKey subkeyExtList, string[] allItems, bool useValue)
            {
                if (subkeyExtList != null)
                {
                    if(IsRegistryKeyEmpty(subkeyExtList))
                    {
                        return true;
                    }
                    // MRUList only records order, so it is never judged. A key holding only
                    // MRUList gives 0 of 0 and counts as will-be-empty.
                    var valueNames = subkeyExtList.GetValueNames().Where(n => n != @"MRUList").ToArray();
                    int allCount = valueNames.Length;
                    int validCount = 0;
                    if (useValue)
                    {
                        foreach (var valueName in valueNames)
                        {
                            var subkeyValue = subkeyExtList.GetValue(valueName).ToString();
                            if (!ExcludeItems.Contains(subkeyValue) && !allItems.Contains(subkeyValue, ComparerIgnoreCase))
                            {
                                validCount++;
                            }
                        }
                    }
                    else
                    {
                        foreach (var valueName in valueNames)
                        {
                            if (!ExcludeItems.Contains(valueName) && !allItems.Contains(valueName, ComparerIgnoreCase))
                            {
                                validCount++;
                            }
                        }
                    }

                    // Example: values a="old.exe", b="gone.exe" and MRUList, with neither name in
                    // allItems, gives 2 of 2, so the list would become empty.
                    if (allCount == validCount)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// True when the key has neither subkeys nor values.
            /// </summary>
            private static bool IsRegistryKeyEmpty(RegistryKey key)
            {
                return key.GetSubKeyNames().Length == 0 && key.GetValueNames().Length == 0;
            }

            /// <summary>
            /// Deletes the whole list subkey when it is empty or marked willBeEmpty; otherwise
            /// deletes each unknown entry as a separate value. The result is true when anything was
            /// added. A null key adds nothing.
            /// </summary>
            private static bool ListCheck(RegistryKey subkeyExtList, string[] allAppsList, string subkey, RegistryKey subkeyFileExts, RegistryItemBindingList registryItems, string lastExt, bool useValue, bool willBeEmpty = false)
            {
                if (subkeyExtList != null)
                {
                    // The message tells the two cases apart: "Broken subkey" for would-be-empty,
                    // "Empty subkey" for already empty.
                    if (willBeEmpty || IsRegistryKeyEmpty(subkeyExtList))
                    {
                        string message = willBeEmpty ? UnusedFileExtensionBrokenSubkey : UnusedFileExtensionEmptySubkey;
                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.UnusedFileExtensions);
                        registryItem.SetParamsDeleteSubKeyTree(Registry.CurrentUser, FileExts + subkey + lastExt, subkey, message, subkeyFileExts.Name + @"\" + subkey + lastExt, true);
                        registryItems.Add(registryItem);
                        return true;
                    }

                    var valueNames = subkeyExtList.GetValueNames().Where(n => n != @"MRUList").ToArray();
                    bool isAnyAdded = false;
                    if (useValue)
                    {
                        foreach (var valueName in valueNames)
                        {
                            var subkeyValue = subkeyExtList.GetValue(valueName).ToString();
                            if (!ExcludeItems.Contains(subkeyValue) && !allAppsList.Contains(subkeyValue, ComparerIgnoreCase))
                            {
                                var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.UnusedFileExtensions);
                                // RegistryPath is built by appending the value name after lastExt,
                                // which already ends in a backslash.
                                registryItem.SetParamsDeleteKey(Registry.CurrentUser, FileExts + subkey + lastExt, valueName, UnusedFileExtensionInvalidFileExtension, subkeyValue, subkeyFileExts.Name + @"\" + subkey + lastExt + valueName);
                                registryItems.Add(registryItem);
                                isAnyAdded = true;
                            }
                        }
                        return isAnyAdded;
                    }

                    foreach (var valueName in valueNames)
                    {
                        if (!ExcludeItems.Contains(valueName) && !allAppsList.Contains(valueName, ComparerIgnoreCase))
                        {
                            var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.UnusedFileExtensions);
                            registryItem.SetParamsDeleteKey(Registry.CurrentUser, FileExts + subkey + lastExt, valueName, UnusedFileExtensionInvalidFileExtension, valueName, subkeyFileExts.Name + @"\" + subkey + lastExt + valueName);
                            registryItems.Add(registryItem);
                            isAnyAdded = true;
                        }
                    }
                    return isAnyAdded;
                }
                return false;
            }

            /// <summary>
            /// True only when UserChoice exists, has a Progid that is neither excluded nor a known
            /// class, and Progid is its only value.
            /// </summary>
            private static bool WillUserChoiceBeEmpty(RegistryKey subkeyExtUserChoice, string[] softwareClasses)
            {
                if (subkeyExtUserChoice != null)
                {
                    var progidValue = subkeyExtUserChoice.GetValue(Progid);
                    if (progidValue != null)
                    {
                        var progidStr = progidValue.ToString();
                        // A UserChoice key with any other value alongside Progid is never treated
                        // as becoming empty.
                        if (!ExcludeItems.Contains(progidStr, ComparerIgnoreCase) && !softwareClasses.Contains(progidStr, ComparerIgnoreCase) 
                            && subkeyExtUserChoice.GetValueNames().Length == 1)
                        {
                            return true;
                        }
                    }
                 }
                return false;
            }

            /// <summary>
            /// Deletes the whole UserChoice subkey when willBeEmpty is set. Otherwise it deletes
            /// just the Progid value when that names an unknown class. It returns whether an item
            /// was added.
            /// </summary>
            private static bool UserChoiceCheck(RegistryKey subkeyExtUserChoice, string[] softwareClasses, string subkey, RegistryKey subkeyFileExts, RegistryItemBindingList registryItems, bool willBeEmpty = false)
            {
                if (subkeyExtUserChoice != null)
                {
                    var lastExt = @"\UserChoice\";
                    if (willBeEmpty)
                    {
                        var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.UnusedFileExtensions);
                        registryItem.SetParamsDeleteSubKeyTree(Registry.CurrentUser, FileExts + subkey + lastExt, subkey, UnusedFileExtensionBrokenSubkey, subkeyFileExts.Name + @"\" + subkey + lastExt, true);
                        registryItems.Add(registryItem);
                        return true;
                    }

                    var progidValue = subkeyExtUserChoice.GetValue(Progid);
                    if (progidValue != null)
                    {
                        var progidStr = progidValue.ToString();
                        // Checked against the wider set that includes toast names, so a toast-only
                        // name keeps Progid here.
                        if (!ExcludeItems.Contains(progidStr, ComparerIgnoreCase) && !softwareClasses.Contains(progidStr, ComparerIgnoreCase))
                        {
                            var registryItem = new RegistryItem(Action.DeleteValue, RegistryKeySource.UnusedFileExtensions);
                            registryItem.SetParamsDeleteKey(Registry.CurrentUser, FileExts + subkey + lastExt, Progid, UnusedFileExtensionInvalidFileExtension, progidStr, subkeyFileExts.Name + @"\" + subkey + lastExt + @"\Progid");
                            registryItems.Add(registryItem);
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        #endregion
        #region Services
        /// <summary>
        /// Checks service entries under HKLM for an ImagePath that points to a missing file, and
        /// lists each such service key for deletion.
        /// </summary>
        private static class WindowsServices
        {
            private const string Error = "Invalid file reference";
            private const string SubKeyPath = @"System\CurrentControlSet\Services";
            private const string ImagePath = @"ImagePath";
            private const string Type = @"Type";
            /// <summary>
            /// Only the default HKLM view is read. Duplicates are filtered by Exist.
            /// </summary>
            public static RegistryItemBindingList GetWindowsServices()
            {
                var registryItems = new RegistryItemBindingList();
                var regLocalMachine = Registry.LocalMachine;
                using (var regServices = regLocalMachine.OpenSubKey(SubKeyPath))
                {
                    if (regServices != null)
                    {
                        foreach (var subkeyName in regServices.GetSubKeyNames())
                        {
                            using (var subkey = regServices.OpenSubKey(subkeyName))
                            {
                                if (subkey != null)
                                {
                                    var typeValue = subkey.GetValue(Type);
                                    int typeIntValue;
                                    if (typeValue != null && int.TryParse(typeValue.ToString(), out typeIntValue))
                                    {
                                        // Only services whose Type value parses to 16 or 32 are
                                        // checked. Any other type, or a Type that is missing or
                                        // not numeric, is skipped.
                                        if (typeIntValue == 16 || typeIntValue == 32)
                                        {
                                            var fileValue = subkey.GetValue(ImagePath);
                                            if (fileValue != null)
                                            {
                                                // The raw ImagePath is reduced to a file path by
                                                // Helper.PrepareFilePath. An empty result is
                                                // skipped.
                                                var fileName = Helper.PrepareFilePath(fileValue.ToString());
                                                if(!string.IsNullOrEmpty(fileName) && !File.Exists(fileName))
                                                {
                                                    var registryItem = new RegistryItem(Action.DeleteSubKeyTree, RegistryKeySource.WindowsServices);
                                                    // The whole service subkey is the deletion target.
                                                    // Key holds the raw image path, Data reads
                                                    // "<service> - <image path>", and RegistryPath is
                                                    // the Services key itself.
                                                    registryItem.SetParamsDeleteKey(regLocalMachine,
                                                                                   SubKeyPath + @"\" + subkeyName,
                                                                                   fileValue.ToString(),
                                                                                   Error, subkeyName + " - " + fileValue, regServices.Name);
                                                    if (!registryItems.Exist(registryItem))
                                                    {
                                                        registryItems.Add(registryItem);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return registryItems;
            }
        } 
        #endregion
        #endregion
    }
}
