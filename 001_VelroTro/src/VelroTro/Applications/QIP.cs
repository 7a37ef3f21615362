/*
 * Clears QIP logs and profile data. Besides the fixed Profiles folder under roaming application
 * data, the profile folders of the 2005, 2010 and 2012 installs are found from the install path
 * that each Inno Setup uninstall entry records under the current user. Clean() runs both parts,
 * and the overload's flags choose them before one progress step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class QIP : ApplicationBase, IApplicationBase
    {
        public static readonly string ProcessName = "qip";
        public static readonly string ClearedMessage = "QIP cleared";

        /// <summary>
        /// Appends \Users\ to the recorded install path; for example, C:\QIP gives C:\QIP\Users\.
        /// When the value is empty or null, it is returned unchanged.
        /// </summary>
        public static string QIP2005UsersFolder
        {
            get
            {
                string folder = string.Empty;

                folder = ModifyRegistry.Read(Microsoft.Win32.Registry.CurrentUser,
                                             @"Software\Microsoft\Windows\CurrentVersion\Uninstall\QIP 2005\",
                                             "Inno Setup: App Path");

                if (!string.IsNullOrEmpty(folder))
                    folder += @"\Users\";

                return folder;
            }
        }

        /// <summary>
        /// Same lookup as for 2005, but reading the QIP 2010 entry and appending \Profiles\.
        /// </summary>
        public static string QIP2010ProfilesFolder
        {
            get
            {
                string folder = string.Empty;

                folder = ModifyRegistry.Read(Microsoft.Win32.Registry.CurrentUser,
                                             @"Software\Microsoft\Windows\CurrentVersion\Uninstall\QIP 2010\",
                                             "Inno Setup: App Path");

                if (!string.IsNullOrEmpty(folder))
                    folder += @"\Profiles\";

                return folder;
            }
        }

        /// <summary>
        /// Same lookup as for 2010, but reading the QIP 2012 entry.
        /// </summary>
        public static string QIP2012ProfilesFolder
        {
            get
            {
                string folder = string.Empty;

                folder = ModifyRegistry.Read(Microsoft.Win32.Registry.CurrentUser,
                                             @"Software\Microsoft\Windows\CurrentVersion\Uninstall\QIP 2012\",
                                             "Inno Setup: App Path");

                if (!string.IsNullOrEmpty(folder))
                    folder += @"\Profiles\";

                return folder;
            }
        }

        public void Clean()
        {
            Clean(true, true);
        }

        public void Clean(bool logs = true, bool profiles = true)
        {
            try
            {
                // Logs lies inside the Profiles folder that the profiles part clears below.
                if (logs)
                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\QIP\Profiles\Logs\", true, true);

                if (profiles)
                {
                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\QIP\Profiles\", true, true);
                    // Each of these is empty or null when that version's entry has no install
                    // path. If ClearDirectory throws on such a value, the later folders and the
                    // progress step are skipped.
                    ModifyFileSystem.ClearDirectory(QIP2005UsersFolder, true, true);
                    ModifyFileSystem.ClearDirectory(QIP2010ProfilesFolder, true, true);
                    ModifyFileSystem.ClearDirectory(QIP2012ProfilesFolder, true, true);
                }

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
