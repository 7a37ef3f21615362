/*
 * Deletes files and directories and builds the CleanupObject records that report each outcome,
 * turning most errors into failed records instead of throwing. EnumerateDirectoriesAndFiles lists
 * a tree as pending entries keyed by path before anything is removed, and DeleteDirectory and
 * DeleteFile turn a path into a finished record. TryGetDirectoryPathFromString pulls the first
 * drive-letter file path out of free text and, through GetDirectoryByFile, returns its folder only
 * when that file exists on disk.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using CleanupObject = ProgramUninstaller.Core.CleanupResult.CleanupObject;
using CleanupObjectType = ProgramUninstaller.Core.CleanupResult.CleanupObjectType;

namespace ProgramUninstaller.Core
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Size and entry names are read before deleting because they cannot be read afterwards. The
        /// directory is deleted with its contents. Any exception is returned as a failed result,
        /// never thrown.
        /// </summary>
        public static CleanupObject DeleteDirectory(string path)
        {
            try
            {
                // An inaccessible subdirectory makes GetDirectorySize throw here, and the catch
                // turns that into a failed result before anything is deleted.
                var dirSize = GetDirectorySize(path);

                var builder = new StringBuilder();
                // Only the names of the top-level entries are listed, one per line, not the whole
                // tree.
                foreach (var entry in new DirectoryInfo(path).GetFileSystemInfos())
                {
                    builder.AppendLine(Path.GetFileName(entry.Name));
                }
                Directory.Delete(path, true);
                return new CleanupObject
                {
                    CleanupObjectType = CleanupObjectType.Directory,
                    IsCleanupSuccessful = true,
                    Message = "Deleted",
                    Size = dirSize,
                    Files = builder.ToString()
                };
            }
            catch (Exception ex)
            {
                return new CleanupObject
                {
                    CleanupObjectType = CleanupObjectType.Directory,
                    IsCleanupSuccessful = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Removes a tree bottom-up: subdirectories first by recursion, then the entries left at
        /// this level through DeleteFile, then the directory itself without recursion, so it goes
        /// only if it was emptied. Errors from listing the root itself propagate; failures below
        /// are swallowed, and the directory itself never gets a record.
        /// </summary>
        public static List<CleanupObject> DeleteDirectoryFileByFile(string path)
        {
            var results = new List<CleanupObject>();
            foreach (var innerDirectory in new DirectoryInfo(path).GetDirectories())
            {
                try {
                    results.AddRange(DeleteDirectoryFileByFile(innerDirectory.FullName));
                }
                catch
                {
                    // ignored
                }
            }

            // A subdirectory that survived the recursion is listed here too and handed to
            // DeleteFile, which reports it as a failed File record.
            foreach (var file in new DirectoryInfo(path).GetFileSystemInfos())
            {
                try
                {
                    results.Add(DeleteFile(file.FullName));
                }
                catch
                {
                    // ignored
                }
            }

            try
            {
                Directory.Delete(path);
            }
            catch
            {
                // ignored
            }

            return results;
        }

        /// <summary>
        /// Length is read before the delete; on failure the record carries only the message, with
        /// Size 0 and Files null.
        /// </summary>
        public static CleanupObject DeleteFile(string path)
        {
            try
            {
                var fileSize = new FileInfo(path).Length;
                File.Delete(path);
                return new CleanupObject
                {
                    CleanupObjectType = CleanupObjectType.File,
                    IsCleanupSuccessful = true,
                    Message = "Deleted",
                    Size = fileSize,
                    Files = path
                };
            }
            catch (Exception ex)
            {
                return new CleanupObject
                {
                    CleanupObjectType = CleanupObjectType.File,
                    IsCleanupSuccessful = false,
                    Message = ex.Message
                };
            }
        }

        public static Dictionary<string,CleanupObject> EnumerateDirectoriesAndFiles(string path, Dictionary<string, CleanupObject> addTo = null)
        {
            var filesDirectories = addTo ?? new Dictionary<string, CleanupObject>();
            EnumerateDirectoriesAndFilesRecursively(path, filesDirectories);
            return filesDirectories;
        }

        /// <summary>
        /// Adds each file not already present as a pending File entry, recurses into
        /// subdirectories, then adds the directory itself last, so every directory follows its
        /// contents. Directory keys are added without a check, so a path already in the dictionary
        /// makes Add throw.
        /// </summary>
        private static void EnumerateDirectoriesAndFilesRecursively(string path, IDictionary<string, CleanupObject> filesDirectories)
        {
            string[] files;
            try
            {
                files = Directory.GetFiles(path);
            }
            catch (UnauthorizedAccessException ex)
            {
                filesDirectories.Add(path, new CleanupObject
                {
                    CleanupObjectType = CleanupObjectType.Directory,
                    IsCleanupSuccessful = false,
                    Message = ex.Message
                });
                return;
            }

            foreach (var file in files)
            {
                try
                {
                    if (!File.Exists(file))
                    {
                        continue;
                    }
                    if (!filesDirectories.ContainsKey(file))
                    {
                        filesDirectories.Add(file, new CleanupObject
                        {
                            CleanupObjectType = CleanupObjectType.File,
                            IsCleanupSuccessful = false
                        });
                    }
                }
                catch
                {
                    // ignored
                }
            }
            // Errors from listing subdirectories are not caught here and reach the caller.
            string[] directories = Directory.GetDirectories(path);
            foreach (var directory in directories)
            {
                EnumerateDirectoriesAndFilesRecursively(directory, filesDirectories);
            }

            filesDirectories.Add(path, new CleanupObject
            {
                CleanupObjectType = CleanupObjectType.Directory,
                IsCleanupSuccessful = false
            });
        }

        /// <summary>
        /// Returns null when the file is missing or its parent folder is not an existing directory.
        /// </summary>
        public static DirectoryInfo GetDirectoryByFile(string path)
        {
            if (!File.Exists(path))
                return null;
            var info = new FileInfo(path).Directory;
            if (info != null && !Directory.Exists(info.ToString()))
                return null;
            return info;
        }

        public static string TryGetDirectoryPathFromString(string source)
        {
            var regex = new Regex(@"\b[a-z]:\\(?:[^<>:""/\\|?*\n\r\0-\37]+\\)*[^<>:""/\\|?*\n\r\0-\37]+\.[a-z0-9\.]{1,5}",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var match = regex.Match(source);
            if (!match.Success)
                return null;
            var dir = GetDirectoryByFile(match.Groups[0].Value);
            return dir == null ? null : dir.ToString();
        }

        /// <summary>
        /// Sums the lengths of all files in the whole tree; a missing directory counts as 0.
        /// </summary>
        public static long GetDirectorySize(string path)
        {
            if (!Directory.Exists(path))
            {
                return 0;
            }
            long size = 0;
            var di = new DirectoryInfo(path);
            var fsis = di.GetFileSystemInfos();
            var files = di.GetFiles("*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                try
                {
                    // Add file size to the total.
                    size += files[i].Length;
                }
                catch
                {
                    // ignored
                }
            }
            return size;
        }
    }
}
