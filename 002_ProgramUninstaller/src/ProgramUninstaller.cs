/*
 * Acts on one InstalledProgram: starts its own uninstaller, deletes its registry key at
 * program.Path, and gathers the folders and registry keys left behind for cleanup.
 * GetAllDirectoriesRelatedToProgram returns candidate directories and also adds pending
 * CleanupObject entries to the caller's dictionary for the program's root key, an MSI install
 * location, and Software subkeys whose names contain the program name. Those searches read
 * path-like registry values, keep only paths that exist on disk and fold them into unique
 * directories. GetProgramLastAccessDate stands apart and estimates last use from prefetch files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using BrowsersExtensions.Com;
using Microsoft.Win32;
using ProgramUninstaller.Core;
using ValsaTo.Core.Enums;
using CleanupObject = ProgramUninstaller.Core.CleanupResult.CleanupObject;
using CleanupObjectType = ProgramUninstaller.Core.CleanupResult.CleanupObjectType;

namespace ProgramUninstaller
{
    public static class ProgramUninstaller
    {
        private const string MsiApplicationName = "msiexec.exe";
        private const string MsiInstallArgument = "/i";
        private const string MsiUnInstallArgument = "/x";

        /// <summary>
        /// Used only for MSI products, to ask Windows Installer for the InstallLocation property of
        /// a product code.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        static extern int MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuf, ref Int32 len);
        public static RegistryResult RemoveProgramFromList(InstalledProgram program)
        {
            if (program.BaseKey == null)
            {
                throw new ArgumentException("No register key provided");
            }
            if (string.IsNullOrWhiteSpace(program.Path))
            {
                throw new ArgumentException("No registry path provided");
            }
            #region path to key name extraction

            // Strips the base key name to get a path relative to it: with BaseKey.Name
            // HKEY_LOCAL_MACHINE, HKEY_LOCAL_MACHINE\SOFTWARE\Uninstall\App becomes
            // SOFTWARE\Uninstall\App and keyName is App. The Replace is case-sensitive, so a Path
            // spelled differently from Name is not stripped.
            var keyPath = program.Path.Replace(program.BaseKey.Name+"\\", string.Empty);
            // With no backslash LastIndexOf gives -1, so the +1 makes keyName the whole path.
            var lastIndex = keyPath.LastIndexOf(@"\", StringComparison.Ordinal)+1;
            var length = keyPath.Length - lastIndex;
            var keyName = keyPath.Substring(lastIndex, length);
            #endregion
            return ModifyRegistry.DeleteKey(program.BaseKey, keyPath, keyName);
        }

        public static void RunDefaultUninstall(InstalledProgram program, Action uninstallCompleted)
        {
            // The whole string is lower-cased, so the MSI branch is taken only when it starts with
            // msiexec.exe, not when msiexec is quoted or given with a folder.
            string uninstallString = program.UninstallString.ToLower();

            if (uninstallString.StartsWith(MsiApplicationName))
            {
                // Every /i becomes /x, so msiexec.exe /i{GUID} runs as /x{guid}, with the product
                // code in lower case as well.
                string uninstallArguments = uninstallString.Replace(MsiInstallArgument, MsiUnInstallArgument);
                uninstallArguments = uninstallArguments.Replace(MsiApplicationName, "").Trim();
                var proc = new Process { StartInfo = { FileName = MsiApplicationName, Arguments = uninstallArguments } };
                // uninstallCompleted is called only in this branch, when msiexec exits;
                // EnableRaisingEvents must be set for Exited to fire.
                proc.Exited += (sender, e) =>
                {
                    uninstallCompleted.Invoke();
                };
                proc.EnableRaisingEvents = true;
                proc.Start();
            }
            else
            {
                // UseShellExecute lets the shell start the uninstaller, including any elevation
                // prompt; uninstallCompleted is not called on this route.
                var proc = new Process { StartInfo = { FileName = program.UninstallStringWithoutArguments, Arguments = program.Arguments, UseShellExecute = true } };
                
                try
                {
                    proc.Start();
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    // Selected cancel at the UAC elevated process
                    if (ex.NativeErrorCode != 0x4c7)
                        throw;
                }
            }            
        }

        public static List<string> GetAllDirectoriesRelatedToProgram(InstalledProgram program, ref Dictionary<string, CleanupObject> registryKeyToClean)
        {
            List<string> dirs = new List<string>();

            if (program.RegistryPathData.Equals(null))
            {
                // should never happen
                throw new ArgumentException("No registry data.");
            }

            // ModifyPath and UninstallPath are used only when they name existing directories; a
            // path to a file is skipped.
            if (!String.IsNullOrWhiteSpace(program.RegistryPathData.ModifyPath))
            {
                if (Directory.Exists(program.RegistryPathData.ModifyPath))
                {
                    dirs.Add(program.RegistryPathData.ModifyPath);
                }
            }

            if (!String.IsNullOrWhiteSpace(program.RegistryPathData.UninstallPath))
            {
                if (Directory.Exists(program.RegistryPathData.UninstallPath))
                {
                    dirs.Add(program.RegistryPathData.UninstallPath);
                }
            }

            // For a non-MSI uninstaller, the folder of its executable is taken when that file
            // exists.
            if (!program.UninstallStringWithoutArguments.ToLower().Equals(MsiApplicationName))
            {
                if (!String.IsNullOrWhiteSpace(program.UninstallStringWithoutArguments))
                {
                    if (File.Exists(program.UninstallStringWithoutArguments))
                    {
                        var dirInfo = new FileInfo(program.UninstallStringWithoutArguments).Directory;
                        if (dirInfo != null)
                        {
                            dirs.Add(dirInfo.ToString());
                        }
                    }
                }
            }
            else
            {
                // MSI can have different install location controlled by user so we need to check it manually
                int guidIndex = program.UninstallString.IndexOf('{');
                // The product code runs from the first brace to the end: MsiExec.exe /X{ABC} gives
                // {ABC}.
                string guid = program.UninstallString.Substring(guidIndex);
                // The buffer is 512 characters. A successful call with a non-zero size after it is
                // taken to mean an install location was returned.
                int size = 512;
                var outBuff = new StringBuilder(size);

                try
                {
                    // An unknown product or a location longer than the buffer returns an error code.
                    if (MsiGetProductInfo(guid, "InstallLocation", outBuff, ref size) != 0)
                        size = 0;
                }
                catch (DllNotFoundException)
                {
                    // Without Windows Installer (Mono has no msi.dll) no install location is known.
                    size = 0;
                }


                if (size > 0)
                {
                    // The MSI install location goes into the cleanup dictionary as a Directory
                    // entry, not into the returned list; Add throws if that path is already a key.
                    registryKeyToClean.Add(outBuff.ToString(), new CleanupObject()
                    {
                        CleanupObjectType = CleanupObjectType.Directory,
                        IsCleanupSuccessful = false,
                        BaseKey = program.BaseKey
                    });
                }
            }

            // The program's own root key is queued as a Registry entry before the broader
            // searches, which may add more keys.
            registryKeyToClean.Add(program.RegistryPathData.RootKey, new CleanupObject()
            {
                CleanupObjectType = CleanupObjectType.Registry,
                IsCleanupSuccessful = false,
                BaseKey = program.BaseKey
            });
            // The same name search runs under HKLM\Software and HKCU\Software; App Management is
            // searched with one extra level of subkeys.
            GetProgramDirectoriesFromRegistry(program, RegistryHive.LocalMachine, @"Software", dirs, registryKeyToClean);
            GetProgramDirectoriesFromRegistry(program, RegistryHive.CurrentUser, @"Software", dirs, registryKeyToClean);

            GetProgramDirectoriesFromRegistry(program, RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Management", dirs, registryKeyToClean, true);

            return dirs;
        }

        /// <summary>
        /// Keeps the text up to and including the first .exe, dropping one leading quote:
        /// "C:\App\run.exe" /S gives C:\App\run.exe. The .exe check is case-sensitive, and without
        /// it an empty string is returned.
        /// </summary>
        public static string CleanPathStringFromArguments(string path)
        {
            if (!path.Contains(".exe"))
                return string.Empty;
            if (path.StartsWith("\"")) path = path.Remove(0, 1);
            return path.Substring(0, path.IndexOf(".exe", StringComparison.Ordinal) + ".exe".Length);
        }

        /// <summary>
        /// Searches one hive node for subkeys named after the program, appending directories found
        /// in their values to directories and their key paths to registryKeyToClean.
        /// </summary>
        private static void GetProgramDirectoriesFromRegistry(InstalledProgram program, RegistryHive registryHive, string subKey, List<string> directories,
            Dictionary<string, CleanupObject> registryKeyToClean, bool doRecursive = false)
        {
            // The view is the opposite of the process bitness: a 64-bit process reads the 32-bit
            // view and a 32-bit process the 64-bit one.
            RegistryKey hiveKey = RegistryKey.OpenBaseKey(registryHive, Environment.Is64BitProcess ? RegistryView.Registry32 : RegistryView.Registry64);
            // hiveKey stays open once matching keys are queued with it as their BaseKey.
            using RegistryKey programsNode = hiveKey.OpenSubKey(subKey);
            if (programsNode == null)
            {
                hiveKey.Close();
                return;
            }

            var firstWordFromName = program.Name.Split(' ').FirstOrDefault();

            // A subkey matches when its name contains the full program name, compared
            // case-sensitively: Foo App matches Foo App Pro but not FOO APP.
            var softwareKeyNames = programsNode.GetSubKeyNames().Where(x => firstWordFromName != null && program.Name != null && x.Contains(program.Name)).ToList();
            // Names exactly equal to an entry of SystemRegistryNames are never treated as program
            // keys.
            softwareKeyNames.RemoveAll(x => RegistryRules.SystemRegistryNames.Contains(x));

            // Windows programs list skips 3+ level registry nodes
            if (doRecursive)
            {
                // The recursive call leaves doRecursive false, so only one level below the node is
                // searched; it runs before the match check, so children are searched even when
                // this node has no match.
                foreach (string keyName in programsNode.GetSubKeyNames())
                {
                    GetProgramDirectoriesFromRegistry(program, registryHive, subKey + "\\" + keyName, directories, registryKeyToClean);
                }
            }

            if (softwareKeyNames.Count <= 0)
            {
                hiveKey.Close();
                return;
            }

            var filePaths = new List<string>();

            GetAllPathCandidatesRecursively(softwareKeyNames, hiveKey, programsNode, filePaths, registryKeyToClean);

            // Raw candidates are narrowed to unique existing directories here; directories can
            // still receive duplicates across calls.
            var dirs = GetDirectoriesByPaths(filePaths);
            dirs.ForEach(x => directories.Add(x.ToString()));
        }

        /// <summary>
        /// Collects path candidates from baseKey's values, then queues each named subkey for
        /// cleanup and walks it. The recursion passes every subkey name of each child, so keys two
        /// or more levels below a match are queued whatever their names.
        /// </summary>
        private static void GetAllPathCandidatesRecursively(List<string> softwareKeys, RegistryKey rootKey, RegistryKey baseKey, List<string> filePaths, Dictionary<string, CleanupObject> registryKeyToClean)
        {            
            foreach (var rootValue in baseKey.GetValueNames())
            {
                // Values on the container key count only through files: a value holding :\ is
                // reduced to the folder of the first existing file path in it.
                var rootPath = baseKey.GetValue(rootValue).ToString();
                if (!rootPath.Contains(@":\"))
                {
                    continue;
                }

                var dirPath = DirectoryHelper.TryGetDirectoryPathFromString(rootPath);
                if (dirPath != null)
                {
                    if (!filePaths.Contains(dirPath))
                    {
                        filePaths.Add(dirPath);
                    }
                }
            }
            // Values whose names contain path are also added raw, even with no drive part or with
            // arguments; GetDirectoriesByPaths drops those that are not existing paths.
            filePaths.AddRange(baseKey.GetValueNames().Where(rootValue => rootValue.ToLower().Contains("path")).Select(value => baseKey.GetValue(value).ToString()));

            softwareKeys.ForEach(x =>
            {
                // The key path is baseKey's full name plus the subkey name, such as
                // HKEY_LOCAL_MACHINE\Software\Foo App, with the hive as BaseKey; Add throws if
                // that path is already queued.
                registryKeyToClean.Add(baseKey + @"\" + x, new CleanupObject()
                {
                    CleanupObjectType = CleanupObjectType.Registry,
                    IsCleanupSuccessful = false,
                    BaseKey = rootKey
                });

                RegistryKey similarNode = null;
                try
                {
                    // If opening fails, for example with denied access, the key is skipped after
                    // it has already been queued.
                    similarNode = baseKey.OpenSubKey(x);
                }
                catch
                {
                    // ignored
                }

                if (similarNode == null)
                    return;

                string[] subNodeNames = similarNode.GetSubKeyNames();
                string[] programValues = similarNode.GetValueNames();


                // Unlike on the container key, values here are added raw when they contain :\, and
                // path-named values are added again; duplicates are removed later.
                foreach (var val in programValues)
                {
                    if (similarNode.GetValue(val).ToString().Contains(@":\"))
                    {
                        filePaths.Add(similarNode.GetValue(val).ToString());
                    }
                }

                var paths = programValues.Where(y => y.ToLower().Contains("path")).ToList();
                paths.ForEach(z =>
                {
                    var subPath = similarNode.GetValue(z);
                    if (subPath != null)
                        filePaths.Add(subPath.ToString());
                });

                foreach (var subKey in subNodeNames.Select(similarNode.OpenSubKey).Where(openSubKey => openSubKey != null))
                {
                    GetAllPathCandidatesRecursively(subKey.GetSubKeyNames().ToList(), rootKey, subKey, filePaths, registryKeyToClean);
                    subKey.Close();
                }
                similarNode.Close();
            });
        }



        /// <summary>
        /// Skips file: URIs, blank text and strings over 255 characters; an existing file adds its
        /// folder, an existing directory adds itself, and each FullName is kept once by exact
        /// string match.
        /// </summary>
        private static List<DirectoryInfo> GetDirectoriesByPaths(List<string> filePaths)
        {
            List<DirectoryInfo> dirs = new List<DirectoryInfo>();

            filePaths.ForEach(x =>
            {
                if (x.StartsWith("file:", StringComparison.InvariantCulture) || string.IsNullOrWhiteSpace(x) || x.Length > 255)
                    return;
                if (File.Exists(x))
                {
                    var info = new FileInfo(x);
                    if (dirs.All(d => d.FullName != info.Directory.FullName))
                    {
                        dirs.Add(info.Directory);
                    }
                }
                else
                {
                    if (Directory.Exists(x))
                    {
                        var dir = new DirectoryInfo(x);
                        if (dirs.All(d => d.FullName != dir.FullName))
                        {
                            dirs.Add(dir);
                        }
                    }
                }
            });
            return dirs;
        }

        /// <summary>
        /// Estimates last use from Windows prefetch files, which are rewritten on each run, and
        /// returns the latest write time in UTC. Returns null if the install directory is given
        /// but does not exist, or if nothing matches.
        /// </summary>
        public static DateTime? GetProgramLastAccessDate(string installDirectoryPath, string programName)
        {
            DateTime? retVal = DateTime.MinValue;
            if (!String.IsNullOrWhiteSpace(installDirectoryPath))
            {
                if (!Directory.Exists(installDirectoryPath))
                {
                    return null;
                }
                // Only .exe files directly in the install folder are checked, not those in
                // subfolders.
                var exeFiles = Directory.GetFiles(installDirectoryPath, "*.exe").ToList();
                foreach (var exePath in exeFiles)
                {
                    try
                    {
                        var file = new FileInfo(exePath);
                        var exeName = file.Name.ToUpper();
                        // Only the first prefetch entry whose name contains the upper-cased exe
                        // name is used, and Contains is case-sensitive.
                        var prefetchedFile = Directory.EnumerateFiles(@"C:\\Windows\\Prefetch").FirstOrDefault(x => x.Contains(exeName));
                        if (prefetchedFile == null)
                        {
                            continue;
                        }
                        var prefetchedFileInfo = new FileInfo(prefetchedFile);
                        if (!prefetchedFileInfo.Exists)
                        {
                            continue;
                        }
                        var lastAccess = prefetchedFileInfo.LastWriteTimeUtc;
                        if (lastAccess > retVal) retVal = lastAccess;
                    }
                    catch
                    {
                        // ignored
                    }                    
                }
            }

            // DateTime.MinValue marks no match; a blank install path skips straight to the name
            // fallback.
            retVal = retVal == DateTime.MinValue ? null : retVal;

            if (retVal == null)
            {
                // The fallback strips spaces and upper-cases the program name, so My App looks for
                // MYAPP; errors from reading the folder here are not caught.
                var fallbackPrefetchedFile = Directory.EnumerateFiles(@"C:\\Windows\\Prefetch").FirstOrDefault(x => x.Contains(programName.Replace(" ", "").ToUpper()));
                if (fallbackPrefetchedFile == null) return retVal;
                var fallbackPrefetchedFileInfo = new FileInfo(fallbackPrefetchedFile);
                if (!fallbackPrefetchedFileInfo.Exists) return retVal;
                return fallbackPrefetchedFileInfo.LastWriteTimeUtc;
            }

            return retVal;
        }
    }
}
