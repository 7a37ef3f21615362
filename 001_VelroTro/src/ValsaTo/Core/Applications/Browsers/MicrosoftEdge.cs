/*
 * Clears data left by the store-app version of Edge. The static constructor runs once and looks
 * for the Edge package folder under the user's local Packages directory and for the app folder
 * under the Windows SystemApps directory. Each data category maps to folders found beneath the
 * package folder's AC directory. Clean goes through temp files, cache, cookies, history and
 * download history in that order, calling Cancel before each enabled category and MakeStep(1)
 * after it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelroTro.Applications;

namespace ValsaTo.Core.Applications.Browsers
{
    public sealed class MicrosoftEdge : ApplicationBase, IApplicationBase
    {
        public new static TreeNode[] Nodes { get; set; }

        public const string ProcessName = "MicrosoftEdge";
        public const string ClearedMessage = ProcessName + " cleared";

        #region Implement interface Clean

        public void Clean()
        {
            // The parameterless interface method turns on all five categories, so it makes up to
            // five progress steps.
            Clean(true, true, true, true, true);
        }

        #endregion

        private static readonly string _edgeDataFolder;
        private static readonly string[] _edgeWindowsAppFolders = {
            "Microsoft.MicrosoftEdge_8wekyb3d8bbwe"
        };
        private static readonly string _edgeApplicationFolder;

        private static IEnumerable<string> GetDataFolders(string folderPattern)
        {
            var acFolder = Path.Combine(_edgeDataFolder, "AC");
            // The candidate list starts with AC itself and adds its direct subfolders whose names
            // begin with "#!".
            var dirs = Enumerable.Repeat(new DirectoryInfo(acFolder), 1).Concat(new DirectoryInfo(acFolder).EnumerateDirectories("#!*")).ToArray();
            // ToArray keeps each stage in a fixed list, so this stage adds a MicrosoftEdge child
            // for every directory already collected, including the "#!" ones.
            dirs = dirs.Concat(dirs.SelectMany(dir => dir.EnumerateDirectories(ProcessName))).ToArray();
            // Adds every child of a "User" subfolder under every directory so far, e.g.
            // AC\MicrosoftEdge\User\Default.
            dirs = dirs.Concat(dirs.SelectMany(dir => dir.EnumerateDirectories("User").SelectMany(userDir => userDir.EnumerateDirectories("*")))).ToArray();
            // Appends the category name to each candidate and drops paths that don't exist, so
            // missing folders yield an empty sequence rather than an error.
            return dirs.Select(dir => Path.Combine(dir.FullName, folderPattern)).Where(Directory.Exists).ToArray();
        }

        private static IEnumerable<string> GetTempFolders()
        {
            return GetDataFolders("Temp");
        }

        private static IEnumerable<string> GetCacheFolders()
        {
            // Cache results come first, then AppCache results.
            return GetDataFolders("Cache").Concat(GetDataFolders("AppCache"));
        }

        private static IEnumerable<string> GetCookiesFolders()
        {
            return GetDataFolders("Cookies");
        }

        private static IEnumerable<string> GetHistoriesFolders()
        {
            return GetDataFolders("History");
        }

        private static IEnumerable<string> GetDownloadHistoriesFolders()
        {
            return GetDataFolders("DownloadHistory");
        }

        public void Clean(bool tempFiles, bool cache = true, bool cookies = true, bool history = true, bool downloadHistory = true)
        {
            // Cleaning runs only when Nodes is set and at least one node is checked.
            if (Nodes == null) return;
            if (!Nodes.Any(n => n.Checked)) return;

            if (tempFiles)
            {
                // Cancel is checked before each category, so a cancellation keeps categories
                // already cleared and skips the rest.
                if (Cancel()) return;

                var folders = GetTempFolders();
                foreach (var folder in folders)
                {
                    ModifyFileSystem.ClearDirectory(folder, true, true);
                }

                // One step per enabled category, counted even when no folders were found.
                MakeStep(1);
            }

            if (cache)
            {
                if (Cancel()) return;

                var folders = GetCacheFolders();
                foreach (var folder in folders)
                {
                    ModifyFileSystem.ClearDirectory(folder, true, true);
                }

                MakeStep(1);
            }

            if (cookies)
            {
                if (Cancel()) return;

                var folders = GetCookiesFolders();
                foreach (var folder in folders)
                {
                    ModifyFileSystem.ClearDirectory(folder, true, true);
                }

                MakeStep(1);
            }

            if (history)
            {
                if (Cancel()) return;

                var folders = GetHistoriesFolders();
                foreach (var folder in folders)
                {
                    ModifyFileSystem.ClearDirectory(folder, true, true);
                }

                MakeStep(1);
            }

            if (downloadHistory)
            {
                if (Cancel()) return;

                var folders = GetDownloadHistoriesFolders();
                foreach (var folder in folders)
                {
                    ModifyFileSystem.ClearDirectory(folder, true, true);
                }

                MakeStep(1);
            }
        }

        /// <summary>
        /// Either field stays null when its base directory or the package folder is missing.
        /// </summary>
        static MicrosoftEdge()
        {
            var edgeStoreAppsData = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Packages");
            _edgeDataFolder = FindEdgeFolder(edgeStoreAppsData);

            var edgeStoreAppsBinary = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), "SystemApps");
            _edgeApplicationFolder = FindEdgeFolder(edgeStoreAppsBinary);
        }

        /// <summary>
        /// Returns the first existing package folder under basePath, or null if basePath or every
        /// candidate is absent.
        /// </summary>
        static string FindEdgeFolder(string basePath)
        {
            if (!Directory.Exists(basePath))
            {
                return null;
            }

            return _edgeWindowsAppFolders
                .Select(appFolder => Path.Combine(basePath, appFolder))
                .FirstOrDefault(Directory.Exists);
        }

        public static bool IsExists()
        {
            // Both the data folder and the application folder must have been found.
            return !string.IsNullOrEmpty(_edgeDataFolder) && !string.IsNullOrEmpty(_edgeApplicationFolder);
        }
    }
}
