/*
 * Cleans one Chromium-based browser's profile data (caches, cookies and local storage, SQLite
 * databases, form data, history, saved logins and sessions) across every profile folder under its
 * UserData root. Clean is the entry point: it checks that a tree node is selected, and if the
 * browser process is running it asks whether to close it or skip. Closing ends the process before
 * Cleaning runs. Cleaning walks seven flag-controlled categories in a fixed order. GetDataFolders
 * and GetDataFiles locate the targets in each profile, and progress advances through MakeStep once
 * per category.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrowsersExtensions;
using BrowsersExtensions.Browsers;
using ValsaTo.Core;
using static ValsaTo.Core.Helper;
using static ValsaTo.Core.Stats;

namespace VelroTro.Applications.Browsers
{
    public class Chromium : ApplicationBase
    {
        /// <summary>
        /// Supplies the UserData root scanned for profile folders, the name used in logs and
        /// messages, and the identity used to find, describe and end the browser process.
        /// </summary>
        private readonly ChromiumBrowserInfo browserInfo;

        public Chromium(ChromiumBrowserInfo browserInfo)
        {
            this.browserInfo = browserInfo;
        }

        /// <summary>
        /// {0} takes the browser name and {1} the text from GetProcessInfo; these messages go to
        /// InformMessages when the user skips a running browser.
        /// </summary>
        private const string ApplicationIsOpenRunCleaningAgain = "{0} is running. {1}Please close application and run cleaning again.";
        private const string ApplicationIsOpenRunAnalyzingAgain = "{0} is running. {1}Please close application and run analysis again.";

        /// <summary>
        /// {0} appears twice in the question, and both are filled by the browser name.
        /// </summary>
        private const string ApplicationIsRunningCloseAndContinueCleaning = "{0} is running. Would you like to close {0} and continue cleaning or skip this?";
        private const string ApplicationIsRunningCloseAndContinueAnalyzing = "{0} is running. Would you like to close {0} and continue analyzing or skip this?";

        /// <summary>
        /// Returns the folders with this exact name that sit directly inside each top-level profile
        /// folder.
        /// </summary>
        private List<string> GetDataFolders(string folderName)
        {
            List<string> subFolders = new List<string>();

            try
            {
                // Only one level is checked. With profiles Default and Profile 1,
                // GetDataFolders("Cache") can return Default\Cache and Profile 1\Cache, but never
                // a Cache nested deeper.
                foreach (string folder in Directory.GetDirectories(browserInfo.UserData, "*", SearchOption.TopDirectoryOnly))
                {
                    string subFolder = Path.Combine(folder, folderName);
                    if (Directory.Exists(subFolder)) subFolders.Add(subFolder);
                }
            }
            catch (Exception ex)
            {
                // A failure during enumeration is logged, not thrown, and the folders found before
                // it are still returned, so callers may get a short list but no exception.
                Log.Error($"{browserInfo.BrowserName} folders", ex);
            }

            return subFolders;
        }

        /// <summary>
        /// Returns, for each top-level profile folder, every file of that name found anywhere below
        /// it, such as Cookies in the profile's Network folder.
        /// </summary>
        private List<string> GetDataFiles(string fileName)
        {
            List<string> files = new List<string>();

            try
            {
                foreach (string folder in Directory.GetDirectories(browserInfo.UserData, "*", SearchOption.TopDirectoryOnly))
                {
                    // Files lying directly in UserData are not searched, only those inside its
                    // subfolders. An exception in any profile stops the scan of the remaining
                    // ones, and the partial list is returned.
                    files.AddRange(Directory.GetFiles(folder, fileName, SearchOption.AllDirectories));
                }
            }
            catch (Exception ex)
            {
                Log.Error($"{browserInfo.BrowserName} files", ex);
            }

            return files;
        }

        /// <summary>
        /// Nothing runs unless at least one tree node is checked. The boolean flags, not the nodes,
        /// choose which categories are cleaned.
        /// </summary>
        public void Clean(TreeNode[] nodes, bool cache = true, bool cookies = true, bool databases = true, bool formInfo = true, bool history = true, bool passwords = true, bool sessions = true)
        {
            if (nodes == null || !nodes.Any(n => n.Checked)) return;

            if (Cancel()) return;

            // If the browser is running, the dialog text depends on Modify.CleanState, but either
            // way the user's choice is the same: skip this browser, or end the process and run
            // Cleaning.
            if (BrowsersExtensions.Browsers.Chromium.IsProcessExist(browserInfo))
            {
                if (Modify.CleanState == CleaningState.Clean)
                {
                    if (FormMessage.Show(string.Format(ApplicationIsRunningCloseAndContinueCleaning, browserInfo.BrowserName), "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == System.Windows.Forms.DialogResult.Cancel)
                    {
                        // A skipped application still advances progress by one step per enabled
                        // category, as a run does, so the overall progress total stays consistent.
                        MakeStep(new[] { cache, cookies, databases, formInfo, history, passwords, sessions }.Count(c => c));
                        InformMessages.Add(string.Format(ApplicationIsOpenRunCleaningAgain, browserInfo.BrowserName, BrowsersExtensions.Browsers.Chromium.GetProcessInfo(browserInfo)));
                        return;
                    }
                    // The browser process is ended before any of its profile files are touched.
                    BrowsersExtensions.Browsers.Chromium.KillProcess(browserInfo);
                    Cleaning(cache, cookies, databases, formInfo, history, passwords, sessions);
                }
                else if(Modify.CleanState == CleaningState.Analyze)
                {
                    if (FormMessage.Show(string.Format(ApplicationIsRunningCloseAndContinueAnalyzing, browserInfo.BrowserName), "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == System.Windows.Forms.DialogResult.Cancel)
                    {
                        MakeStep(new[] { cache, cookies, databases, formInfo, history, passwords, sessions }.Count(c => c));
                        InformMessages.Add(string.Format(ApplicationIsOpenRunAnalyzingAgain, browserInfo.BrowserName, BrowsersExtensions.Browsers.Chromium.GetProcessInfo(browserInfo)));
                        return;
                    }
                    BrowsersExtensions.Browsers.Chromium.KillProcess(browserInfo);
                    Cleaning(cache, cookies, databases, formInfo, history, passwords, sessions);
                }
            }
            else Cleaning(cache, cookies, databases, formInfo, history, passwords, sessions);
        }

        /// <summary>
        /// Checks Cancel before each enabled category and calls MakeStep(1) after it, so a full run
        /// advances progress by the number of true flags, e.g. 7 with all defaults. A cancel
        /// returns at once, leaving later categories unrun and without a step.
        /// </summary>
        protected void Cleaning(bool cache = true, bool cookies = true, bool databases = true, bool formInfo = true, bool history = true, bool passwords = true, bool sessions = true)
        {
            try
            {
                #region Cache

                if (cache)
                {
                    if (Cancel()) return;

                    // Four folder names are looked up in each profile, and each folder found is
                    // cleared; a profile holding only Cache and GPUCache yields two ClearDirectory
                    // calls.
                    foreach (string folder in GetDataFolders(@"Cache").Concat(GetDataFolders(@"Media Cache"))
                                                .Concat(GetDataFolders(@"Code Cache")).Concat(GetDataFolders(@"GPUCache")))
                        ModifyFileSystem.ClearDirectory(folder, true, true);

                    MakeStep(1);
                }

                #endregion

                #region Cookies

                if (cookies)
                {
                    if (Cancel()) return;

                    // Each GetDataFiles call rescans every profile recursively, so building this
                    // list costs four full scans.
                    foreach (string file in GetDataFiles(@"Cookies").Concat(GetDataFiles(@"Cookies-journal"))
                                                .Concat(GetDataFiles(@"Extension Cookies")).Concat(GetDataFiles(@"Extension Cookies-journal")))
                        ModifyFileSystem.DeleteFile(file);

                    // Local storage entries are matched by the http* prefix and the .localstorage
                    // extension, along with their journal files.
                    foreach (string folder in GetDataFolders(@"Local Storage"))
                    {
                        // Unlike GetDataFiles, this Directory.GetFiles call has no catch of its
                        // own. An exception here reaches the outer handler and ends Cleaning, so
                        // later categories make no step.
                        foreach (string file in Directory.GetFiles(folder, @"http*.localstorage", SearchOption.AllDirectories))
                            ModifyFileSystem.DeleteFile(file);

                        foreach (string file in Directory.GetFiles(folder, @"http*.localstorage-journal", SearchOption.AllDirectories))
                            ModifyFileSystem.DeleteFile(file);
                    }

                    MakeStep(1);
                }

                #endregion

                #region Databases With Vacuum

                if (databases)
                {
                    if (Cancel()) return;

                    // These 15 database files are vacuumed in place rather than deleted. The list
                    // is read from disk at this point, so what it holds depends on what the cookie
                    // category before it has left.
                    foreach (string file in GetDataFiles("Cookies").Concat(GetDataFiles("Extension Cookies"))
                                                .Concat(GetDataFiles("History")).Concat(GetDataFiles("Media History"))
                                                .Concat(GetDataFiles("Top Sites")).Concat(GetDataFiles("Archived History"))
                                                .Concat(GetDataFiles("History Index")).Concat(GetDataFiles("Visited Links"))
                                                .Concat(GetDataFiles("Current Tabs")).Concat(GetDataFiles("Last Tabs"))
                                                .Concat(GetDataFiles("Last Session")).Concat(GetDataFiles("Current Session"))
                                                .Concat(GetDataFiles("History Provider Cache")).Concat(GetDataFiles("Login Data"))
                                                .Concat(GetDataFiles("Web Data")))
                        SQLite.Vacuum(file);

                    MakeStep(1);
                }

                #endregion

                #region Form Info

                if (formInfo)
                {
                    if (Cancel()) return;

                    // Form data is removed by deleting Web Data and its journal outright, after
                    // the vacuum above may already have compacted them.
                    foreach (string file in GetDataFiles("Web Data").Concat(GetDataFiles("Web Data-journal")))
                        ModifyFileSystem.DeleteFile(file);

                    MakeStep(1);
                }

                #endregion

                #region History

                if (history)
                {
                    if (Cancel()) return;

                    // 22 names, each database paired with its -journal file, so both are removed
                    // together.
                    foreach (string file in GetDataFiles("History").Concat(GetDataFiles("History-journal"))
                                                .Concat(GetDataFiles("Media History")).Concat(GetDataFiles("Media History-journal"))
                                                .Concat(GetDataFiles("Top Sites")).Concat(GetDataFiles("Top Sites-journal"))
                                                .Concat(GetDataFiles("Archived History")).Concat(GetDataFiles("Archived History-journal"))
                                                .Concat(GetDataFiles("History Index")).Concat(GetDataFiles("History Index-journal"))
                                                .Concat(GetDataFiles("Visited Links")).Concat(GetDataFiles("Visited Links-journal"))
                                                .Concat(GetDataFiles("Current Tabs")).Concat(GetDataFiles("Current Tabs-journal"))
                                                .Concat(GetDataFiles("Last Tabs")).Concat(GetDataFiles("Last Tabs-journal"))
                                                .Concat(GetDataFiles("Last Session")).Concat(GetDataFiles("Last Session-journal"))
                                                .Concat(GetDataFiles("Current Session")).Concat(GetDataFiles("Current Session-journal"))
                                                .Concat(GetDataFiles("History Provider Cache")).Concat(GetDataFiles("History Provider Cache-journal")))
                        ModifyFileSystem.DeleteFile(file);

                    MakeStep(1);
                }

                #endregion

                #region Passwords

                if (passwords)
                {
                    if (Cancel()) return;

                    foreach (string file in GetDataFiles("Login Data").Concat(GetDataFiles("Login Data-journal")))
                        ModifyFileSystem.DeleteFile(file);

                    MakeStep(1);
                }

                #endregion

                #region Sessions

                if (sessions)
                {
                    if (Cancel()) return;

                    // Sessions folders are cleared with the same call and arguments as the cache
                    // folders.
                    foreach (string folder in GetDataFolders(@"Sessions"))
                        ModifyFileSystem.ClearDirectory(folder, true, true);

                    MakeStep(1);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception from a category is logged and ends the run. Categories after it
                // are skipped and make no progress step.
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
