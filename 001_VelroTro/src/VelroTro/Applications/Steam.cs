/*
 * Deletes Steam crash dumps and logs: .mdmp and .log files in the Steam folder, plus its dumps and
 * logs subfolders. The folder is found by probing for Steam.exe under Program Files, then Program
 * Files (x86), on the Windows drive. When neither exists, nothing is deleted but a progress step
 * is still reported.
 */
using System;
using System.IO;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Microsoft.Win32;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class Steam : ApplicationBase, IApplicationBase
    {
        /// <summary>
        /// Null means either not yet probed or probed with no Steam found. In the second case,
        /// every access probes the disk again.
        /// </summary>
        private static string _steamPath;

        public void Clean()
        {
            try
            {
                if (IsExist)
                {
                    string path = SteamPath;

                    ModifyFileSystem.DeleteFilesInDirectory(path, ".mdmp");
                    ModifyFileSystem.DeleteFilesInDirectory(path, ".log");

                    // SteamPath ends with a backslash, so this yields ...\Steam\dumps.
                    ModifyFileSystem.ClearDirectory(path + "dumps", true, true);
                    ModifyFileSystem.ClearDirectory(path + "logs", true, true);
                }

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        private static string SteamPath
        {
            get
            {
                if (_steamPath == null)
                {
                    _steamPath = TryGetPath();
                }

                return _steamPath;
            }
        }

        /// <summary>
        /// Steam qovluğunun yerləşdiyi yolu test edərək qaytarır.
        /// </summary>
        private static string TryGetPath()
        {
            // Only the drive holding the Windows directory is checked.
            string root = Path.GetPathRoot(ValsaTo.Core.Helper.WindowsDirectory);
            string steamPath = null;

            if (File.Exists(root + @"\Program Files\Steam\Steam.exe"))
            {
                steamPath = root + @"\Program Files\Steam\";
            }
            else if (File.Exists(root + @"\Program Files (x86)\Steam\Steam.exe"))
            {
                steamPath = root + @"\Program Files (x86)\Steam\";
            }
            return steamPath;
        }

        public static bool IsExist
        {
            get { return !string.IsNullOrEmpty(SteamPath); }
        }
    }
}
