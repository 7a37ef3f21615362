/*
 * Clears Firefox data from every roaming profile folder whose name contains ".default": it deletes
 * chosen categories of files, empties the local cache and compacts SQLite databases. The
 * parameterless Clean selects every category. The parameterized Clean does nothing unless a node
 * in the static Nodes array is checked and no cancellation is pending, and it makes the user
 * either close a running Firefox or skip. Cleaning does the per-profile work, reports one progress
 * step per enabled category and checks Cancel after each one. Any exception is logged and ends the
 * pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrowsersExtensions.Browsers;
using ValsaTo.Core;
using static ValsaTo.Core.Helper;

namespace VelroTro.Applications.Browsers
{
    public class MozillaFirefox : ApplicationBase, IApplicationBase
    {
        #region Constants

        public const string ProcessName = "firefox";

        public const string ClearedMessage = "Mozilla FireFox cleared";
        /// <summary>
        /// The {0} is filled with GetProcessInfo() output, which lands between "running. " and
        /// "Please", since the two literals are joined with no separator.
        /// </summary>
        private const string ApplicationIsOpenRunCleaningAgain = "Mozilla Firefox is running. {0}" + "Please, close application and run cleaning again.";
        private const string ApplicationIsOpenRunAnalyzingAgain = "Mozilla Firefox is running. {0}" + "Please, close application and run analysis again.";

        private const string ApplicationIsRunningCloseAndContinueCleaning = "Mozilla FireFox is running. Would you like to close Mozilla FireFox and continue cleaning or skip this?";
        private const string ApplicationIsRunningCloseAndContinueAnalyzing = "Mozilla FireFox is running. Would you like to close Mozilla FireFox and continue analyzing or skip this?";

        #endregion Constants

        #region Properties

        /// <summary>
        /// Static, so every instance shares it. It is assigned outside this class, and a null value
        /// or one with no checked node makes Clean return at once.
        /// </summary>
        public static TreeNode[] Nodes { get; set; }
        public static bool IsInstalled
        {
            // Looked up in the registry by executable name on every access, with no caching.
            get { return ModifyRegistry.IsAppInstalled("firefox.exe"); }
        }
        public static string Version
        {
            get { return ModifyRegistry.GetAppVersion("firefox.exe"); }
        }

        #endregion Properties

        #region Functions

        // Cleaning
        public void Clean()
        {
            // browsingHistory has no default value, so the full set has to be passed explicitly to
            // turn on every category.
            Clean(true, true, true, true, true, true, true, true);
        }

        public void Clean(bool browsingHistory, bool savedFormAndSearchHistory = true, bool cookies = true,
            bool offlineWebsiteData = true, bool savedPasswords = true, bool sessions = true, bool compactDatabases = true,
            bool sitePreferences = true)
        {
            if (Nodes == null || !Nodes.Any(n => n.Checked))
                return;
            if (Cancel())
                return;
            if (BrowsersExtensions.Browsers.MozillaFirefox.IsProcessExist())
            {
                // Close Firefox or Skip
                if (Modify.CleanState == CleaningState.Clean)
                {
                    // A Cancel result is treated as skipping Firefox. Any other result ends the
                    // process and continues.
                    if (FormMessage.Show(ApplicationIsRunningCloseAndContinueCleaning, "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == DialogResult.Cancel)
                    {
                        // Advances progress by the number of checked nodes, so the skipped
                        // categories still count toward the total.
                        MakeStep(Nodes.Count(n => n.Checked));
                        Stats.InformMessages.Add(string.Format(ApplicationIsOpenRunCleaningAgain, BrowsersExtensions.Browsers.MozillaFirefox.GetProcessInfo()));
                        return;
                    }
                    // The process is ended before cleaning because the profile files are deleted
                    // and vacuumed next.
                    BrowsersExtensions.Browsers.MozillaFirefox.KillProcess();
                    Cleaning(browsingHistory, savedFormAndSearchHistory, cookies, offlineWebsiteData,
                    savedPasswords, sessions, compactDatabases, sitePreferences);
                }
                else if (Modify.CleanState == CleaningState.Analyze)
                {
                    // Same handling as the Clean branch, with only the prompt and logged text
                    // changed.
                    if (FormMessage.Show(ApplicationIsRunningCloseAndContinueAnalyzing, "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == DialogResult.Cancel)
                    {
                        MakeStep(Nodes.Count(n => n.Checked));
                        Stats.InformMessages.Add(string.Format(ApplicationIsOpenRunAnalyzingAgain, BrowsersExtensions.Browsers.MozillaFirefox.GetProcessInfo()));
                        return;
                    }
                    BrowsersExtensions.Browsers.MozillaFirefox.KillProcess();
                    Cleaning(browsingHistory, savedFormAndSearchHistory, cookies, offlineWebsiteData,
                    savedPasswords, sessions, compactDatabases, sitePreferences);
                }
            }
            else
            {
                Cleaning(browsingHistory, savedFormAndSearchHistory, cookies, offlineWebsiteData,
                    savedPasswords, sessions, compactDatabases, sitePreferences);
            }
        }

        /// <summary>
        /// Public, so a caller can reach it directly and skip the Nodes, cancellation and
        /// running-process checks made in Clean.
        /// </summary>
        public void Cleaning(bool browsingHistory, bool savedFormAndSearchHistory = true, bool cookies = true,
            bool offlineWebsiteData = true, bool savedPasswords = true, bool sessions = true, bool compactDatabases = true,
            bool sitePreferences = true)
        {
            try
            {
                // GetDirectories throws when the Profiles folder is missing. The catch below logs
                // that, and no progress steps are made.
                var profilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Mozilla\Firefox\Profiles\";
                var dirs = Directory.GetDirectories(profilesPath);

                for (var i = 0; i < dirs.Length; ++i)
                {
                    // Progress is reported only while handling the last profile folder that
                    // matches ".default", so each category costs exactly one step however many
                    // profiles exist.
                    var isLast = !dirs.Skip(i + 1).Any(d => new DirectoryInfo(d).Name.ToUpper().Contains(".DEFAULT"));
                    var dir = new DirectoryInfo(dirs[i]);
                    // ToUpper makes the match ignore case. For example, with folders x.default,
                    // y.release and z.default-release, y is skipped, x is cleaned with isLast
                    // false, and z is cleaned with isLast true and reports the steps.
                    if (!dir.Name.ToUpper().Contains(".DEFAULT"))
                        continue;

                    // Rebuilt with a trailing backslash so file names can be appended directly.
                    var profilePath = profilesPath + dir.Name + @"\";
                    // Delete cookies.
                    if (cookies)
                    {
                        // Each -journal file is SQLite's rollback journal and is removed together
                        // with its database.
                        ModifyFileSystem.DeleteFile(profilePath + "cookies.sqlite");
                        ModifyFileSystem.DeleteFile(profilePath + "cookies.sqlite-journal");
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }

                    // Delete the cache, which is kept in the local profile folder of the same name.
                    if (offlineWebsiteData)
                    {
                        // The cache lives under LocalAppData in a folder with the same profile
                        // name, not in the roaming profile.
                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Mozilla\Firefox\Profiles\" + dir.Name + @"\cache2", true, true);
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }

                    // Delete browser history.
                    if (browsingHistory)
                    {
                        ModifyFileSystem.DeleteFile(profilePath + "downloads.sqlite");
                        ModifyFileSystem.DeleteFile(profilePath + "downloads.sqlite-journal");
                        ModifyFileSystem.DeleteFile(profilePath + "places.sqlite");
                        ModifyFileSystem.DeleteFile(profilePath + "places.sqlite-journal");
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }

                    // Delete form and search history
                    if (savedFormAndSearchHistory)
                    {
                        ModifyFileSystem.DeleteFile(profilePath + "formhistory.sqlite");
                        ModifyFileSystem.DeleteFile(profilePath + "formhistory.sqlite-journal");
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }

                    // Delete saved passwords
                    if (savedPasswords)
                    {
                        ModifyFileSystem.DeleteFile(profilePath + "signons.sqlite");
                        ModifyFileSystem.DeleteFile(profilePath + "signons.sqlite-journal");
                        ModifyFileSystem.DeleteFile(profilePath + "logins.json");
                        ModifyFileSystem.DeleteFile(profilePath + "logins-backup.json");
                        // The ? wildcard matches names such as key3.db and key4.db.
                        foreach (var keyDb in Directory.GetFiles(profilePath, "key?.db"))
                        {
                            ModifyFileSystem.DeleteFile(keyDb);
                        }
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }

                    // Delete sessions
                    if (sessions)
                    {
                        ModifyFileSystem.DeleteFilesInDirectory(profilePath, new[]
                        {
                            "sessionstore.js", "sessionstore.bak", "sessionstore.jsonlz4", "sessionCheckpoints.json"
                        });

                        var sessionstoreBackupsDir = profilePath + "sessionstore-backups";
                        // Checked first because GetFiles on a missing folder would throw, and the
                        // catch would then end every remaining category and profile.
                        if (Directory.Exists(sessionstoreBackupsDir))
                        {
                            // Only files directly inside the backups folder are deleted.
                            // Subfolders and the folder itself remain.
                            foreach (var file in Directory.GetFiles(sessionstoreBackupsDir, "*.*"))
                            {
                                ModifyFileSystem.DeleteFile(file);
                            }
                        }
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }

                    // Delete site preferences
                    if (sitePreferences)
                    {
                        ModifyFileSystem.DeleteFile(profilePath + "content-prefs.sqlite");
                        ModifyFileSystem.DeleteFile(profilePath + "content-prefs.sqlite-journal");
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }

                    // Compact databases
                    if (compactDatabases)
                    {
                        // Runs after the deletions, so VACUUM rebuilds the databases that are
                        // left, which reclaims their free pages.
                        SQLite.Vacuum(profilePath + "addons.sqlite");
                        SQLite.Vacuum(profilePath + "content-prefs.sqlite");
                        SQLite.Vacuum(profilePath + "cookies.sqlite");
                        SQLite.Vacuum(profilePath + "downloads.sqlite");
                        SQLite.Vacuum(profilePath + "extensions.sqlite");
                        SQLite.Vacuum(profilePath + "formhistory.sqlite");
                        SQLite.Vacuum(profilePath + "permissions.sqlite");
                        SQLite.Vacuum(profilePath + "places.sqlite");
                        SQLite.Vacuum(profilePath + "signons.sqlite");
                        SQLite.Vacuum(profilePath + "webappsstore.sqlite");
                        if (isLast)
                            MakeStep(1);
                        if (Cancel())
                            return;
                    }
                }
            }
            catch (Exception exception)
            {
                // One failure anywhere stops the loop, so later categories and profiles are left
                // untouched and their progress steps are never made.
                Log.Error(LogMessages.UnknownException, exception);
            }
        }

        #endregion Functions
    }
}
