using BrowsersExtensions.Browsers;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace VelroTro.Applications.Browsers
{
    public partial class InternetExplorer : ApplicationBase, IApplicationBase
    {
        /// <summary>
        /// Tree nodes for this browser's options. Clean returns at once when this is null or no
        /// node is checked.
        /// </summary>
        public static TreeNode[] Nodes { get; set; }
        public static bool IsInstalled { get { return ModifyRegistry.IsAppInstalled("iexplore.exe"); } }
        public static string Version { get { return ModifyRegistry.GetAppVersion("iexplore.exe"); } }
        public void Clean()
        {
            // Runs every category except the journal and the password store, the same as the
            // optional defaults of the overload below.
            Clean(true, true, true, true, true, true, true, false, false);
        }

        public const string ProcessName = "iexplore";
        private const string InternetExplorerJournalWillBeCleaned = "Internet Explorer journal will be cleaned.";
        const string ApplicationIsOpenRunCleaningAgain = "Internet explorer is running. {0}Please close application and run cleaning again.";
        const string ApplicationIsOpenRunAnalyzingAgain = "Internet explorer is running. {0}Please close application and run analysis again.";

        const string ApplicationIsRunningCloseAndContinueCleaning = "Internet explorer is running. Would you like to close Internet explorer and continue cleaning or skip this?";
        const string ApplicationIsRunningCloseAndContinueAnalyzing = "Internet explorer is running. Would you like to close Internet explorer and continue analyzing or skip this?";

        public const string ClearedMessage = "Internet Explorer cleared";

        /// <summary>
        /// Entry point. It returns at once when nothing is checked or the run was cancelled. When
        /// Internet Explorer is running the user picks between closing it and skipping, and only
        /// after that does Cleaning run.
        /// </summary>
        public void Clean(bool tempFiles = true, bool cookies = true, bool history = true, bool savedFormInformation = true, bool indexDatFiles = true, bool typedUrls = true, bool menuExtensions = true, bool journal = false, bool passwordsOnly = false)
        {
            if (Nodes == null || !Nodes.Any(n => n.Checked))
                return;
            if (Cancel())
                return;

            // Files held open by a running browser could not be cleared, so the process is either
            // killed or the whole browser is skipped.
            if (BrowsersExtensions.Browsers.InternetExplorer.IsProcessExist())
            {
                if (Modify.CleanState == CleaningState.Clean)
                {
                    // Cancel is the button captioned "Skip" here. Choosing it keeps the browser
                    // open.
                    if (FormMessage.Show(ApplicationIsRunningCloseAndContinueCleaning, "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == DialogResult.Cancel)
                    {
                        // On a skip, progress still moves forward by one step for each checked
                        // node, so the overall progress total stays consistent.
                        MakeStep(Nodes.Count(n => n.Checked));
                        // The {0} placeholder receives the process information returned by
                        // GetProcessInfo.
                        Stats.InformMessages.Add(string.Format(ApplicationIsOpenRunCleaningAgain, BrowsersExtensions.Browsers.InternetExplorer.GetProcessInfo()));
                        return;
                    }
                    else
                    {
                        // The process is killed before Cleaning so that cache, cookie and index
                        // files are no longer locked.
                        BrowsersExtensions.Browsers.InternetExplorer.KillProcess();
                        Cleaning(tempFiles, cookies, history, savedFormInformation, indexDatFiles, typedUrls, menuExtensions, journal, passwordsOnly);
                    }
                }
                else if (Modify.CleanState == CleaningState.Analyze)
                {
                    if (FormMessage.Show(ApplicationIsRunningCloseAndContinueAnalyzing, "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == DialogResult.Cancel)
                    {
                        MakeStep(Nodes.Count(n => n.Checked));
                        Stats.InformMessages.Add(string.Format(ApplicationIsOpenRunAnalyzingAgain, BrowsersExtensions.Browsers.InternetExplorer.GetProcessInfo()));
                        return;
                    }
                    else
                    {
                        BrowsersExtensions.Browsers.InternetExplorer.KillProcess();
                        Cleaning(tempFiles, cookies, history, savedFormInformation, indexDatFiles, typedUrls, menuExtensions, journal, passwordsOnly);
                    }
                }
            }
            else
            {
                Cleaning(tempFiles, cookies, history, savedFormInformation, indexDatFiles, typedUrls, menuExtensions, journal, passwordsOnly);
            }
        }

        /// <summary>
        /// Runs each selected category in a fixed order. Each category has its own try/catch, so
        /// one failure is logged and the rest still run. A cancel between categories returns
        /// without the remaining steps.
        /// </summary>
        public void Cleaning(bool tempFiles = true, bool cookies = true, bool history = true, bool savedFormInformation = true, bool indexDatFiles = true, bool typedUrls = true, bool menuExtensions = true, bool journal = false, bool passwordsOnly = false)
        {
            if (Cancel())
                return;

            try
            {
                // One ModifyRegistry instance is shared by every category, and each category sets
                // its own SubKeyPath before using it. The Typed URLs, form and password sections
                // also set BaseRegistryKey to CurrentUser, so a category moved ahead of them runs
                // with whatever base key the instance has at that point.
                ModifyRegistry modifyRegistry = new ModifyRegistry();

                ////Temp files, Internet cache
                if (tempFiles)
                {
                    try
                    {
                        // Cache locations are read from the four registry path slots. If one of
                        // these throws, the fixed folders below are skipped as well, because they
                        // share the same try.
                        modifyRegistry.SubKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Cache\\Paths\\path1";
                        ModifyFileSystem.ClearDirectory(modifyRegistry.Read("CachePath"), true, true);
                        modifyRegistry.SubKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Cache\\Paths\\path2";
                        ModifyFileSystem.ClearDirectory(modifyRegistry.Read("CachePath"), true, true);
                        modifyRegistry.SubKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Cache\\Paths\\path3";
                        ModifyFileSystem.ClearDirectory(modifyRegistry.Read("CachePath"), true, true);
                        modifyRegistry.SubKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Cache\\Paths\\path4";
                        ModifyFileSystem.ClearDirectory(modifyRegistry.Read("CachePath"), true, true);

                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + "\\Temporary Internet Files", true, true);
                        ModifyFileSystem.ClearDirectory(Helper.UserProfile + "\\Local Settings\\Application Data\\Microsoft\\Internet Explorer", true, true);
                        ModifyFileSystem.ClearDirectory(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), true, true);
                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + "\\Microsoft\\Feeds Cache\\", true, true);
                        // MakeStep is reached only on success. If the category throws, no step is
                        // counted for it.
                        MakeStep();
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error("Temp files", e);
                    }
                }

                ////Cookies
                if (cookies)
                {
                    if (Cancel())
                        return;
                    try
                    {
                        modifyRegistry.SubKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Cache\\Special Paths\\Cookies";
                        ModifyFileSystem.ClearDirectory(modifyRegistry.Read("Directory"), true, true);
                        
                        ModifyFileSystem.ClearDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Cookies), true, true);

                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Temp\Cookies\", true, true);
                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Internet Explorer\DOMStore\", true, true);
                        ModifyFileSystem.ClearDirectory(Helper.LocalLow + @"\Microsoft\Internet Explorer\DOMStore\", true, true);
                        ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Microsoft\Internet Explorer\UserData\", true, true);

                        MakeStep();
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error("Cookies", e);
                    }
                }
                
                ////History
                if (history)
                {
                    if (Cancel())
                        return;
                    try
                    {
                        modifyRegistry.SubKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Url History";
                        ModifyFileSystem.ClearDirectory(modifyRegistry.Read("Directory"), true, true);
                        // These history folders are called with false as the last argument, where
                        // the cache and cookie folders use true.
                        ModifyFileSystem.ClearDirectory(Helper.UserProfile + "\\Local Settings\\History", true, false);
                        ModifyFileSystem.ClearDirectory(Helper.UserProfile + "\\Local Settings\\History\\history.ie5", true, false);
                        ModifyFileSystem.ClearDirectory(Helper.InternetHistory, true, false);
                        ModifyFileSystem.DeleteFile(Helper.LocalAppData + "\\Temp\\Temporary Internet Files\\Content.IE5\\index.dat");

                        ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Microsoft\Windows\IEDownloadHistory\", true, true);

                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Internet Explorer\Recovery\", true, true);

                        // Site URLs are gathered only in analysis mode. They are gathered after
                        // the directory calls, inside the same try, so a failure earlier in this
                        // section means no URLs are listed.
                        if (Modify.CleanState == CleaningState.Analyze)
                        {
                            //Set desktop site URLS
                            SetSiteUrls();
                        }
                        MakeStep();
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error("IE History", e);
                    }
                }

                if (journal)
                {
                    if (Cancel())
                        return;
                    try
                    {
                        // go on journal
                        if (Modify.CleanState == CleaningState.Clean && !Stats.CustomWork.WorksUserChoosesToSave.Contains(InternetExplorerJournalWillBeCleaned))
                        {
                            // ClearMyTracksByProcess is started as a separate process and is not
                            // awaited, so it may still be running while the next steps execute.
                            Process.Start("rundll32.exe", "InetCpl.cpl,ClearMyTracksByProcess 1");
                            Stats.InformMessages.Add("Internet Explorer journal cleaned.");
                        }
                        else if (Modify.CleanState == CleaningState.Analyze)
                        {
                            // In analysis mode nothing is cleared. The message is recorded as a
                            // pending work item so the user can choose to keep it.
                            Stats.InformMessages.Add(InternetExplorerJournalWillBeCleaned);
                            Stats.CustomWork.Works.Add(InternetExplorerJournalWillBeCleaned);
                        }

                        // The Last Active recovery folders are cleared in both modes, whatever
                        // choice was made above.
                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Internet Explorer\Recovery\High\Last Active\", true, false);
                        ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Internet Explorer\Recovery\Last Active\", true, false);
                        MakeStep();
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error("IE journal", e);
                    }
                }

                ////Typed URLS
                if (typedUrls)
                {
                    if (Cancel())
                        return;
                    // Registry.CurrentUser is set before the try, so an exception here would
                    // escape to the outer catch and end the remaining categories.
                    modifyRegistry.BaseRegistryKey = Registry.CurrentUser;
                    modifyRegistry.SubKeyPath = "SOFTWARE\\Microsoft\\Internet Explorer\\TypedURLs";
                    try
                    {
                        modifyRegistry.DeleteSubKeyTree(RegistryKeySource.None); // TypedURLs
                        MakeStep();
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error("Typed urls", e);
                    }
                }

                ////Saved form information
                if (savedFormInformation)
                {
                    if (Cancel())
                        return;
                    try
                    {
                        modifyRegistry.BaseRegistryKey = Registry.CurrentUser;
                        modifyRegistry.SubKeyPath = "Software\\Microsoft\\Internet Explorer\\IntelliForms\\Storage1";
                        modifyRegistry.DeleteSubKeyTree(RegistryKeySource.None);
                        MakeStep();
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error("Saved form information", e);
                    }
                }

                // The IntelliForms Storage2 key and the stored vault credentials are deleted
                // together.
                if(passwordsOnly)
                {
                    if (Cancel())
                        return;
                    try
                    {
                        modifyRegistry.BaseRegistryKey = Registry.CurrentUser;
                        modifyRegistry.SubKeyPath = "Software\\Microsoft\\Internet Explorer\\IntelliForms\\Storage2";
                        modifyRegistry.DeleteSubKeyTree(RegistryKeySource.None);
                        Vault.DeleteCredentials(Vault.GetCredentials());
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error("IE passwords", e);
                    }
                    finally
                    {
                        // The step is counted in finally, so progress moves forward even if
                        // deleting the passwords fails.
                        MakeStep();
                    }
                }

                ////MenuExt
                if (menuExtensions)
                {
                    if (Cancel())
                        return;
                    // This call has no local try, so an exception ends the remaining categories
                    // through the outer catch.
                    ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\MenuExt\\", RegistryKeySource.None, false, false);
                    MakeStep();
                }

                ////Index.dat files
                if (indexDatFiles)
                {
                    if (Cancel())
                        return;
                    DeleteIndexDatFiles();
                    MakeStep();
                }
            }
            catch (Exception e)
            {
                // This is reached only by exceptions from outside the per-category try blocks. The
                // categories that follow are then skipped.
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }

        /// <summary>
        /// Delete new index.dat file.
        /// </summary>
        private void DeleteIndexDatFiles()
        {
            // TEMP may be unset. In that case the null path simply fails the Directory.Exists
            // check.
            string tempFolder = System.Environment.GetEnvironmentVariable("TEMP");
            DeleteDatFiles(tempFolder
            , Helper.LocalAppData + @"\Microsoft\Windows\Temporary Internet Files"
            , Helper.AppData + @"\Microsoft\Windows\Cookies\"
            , Helper.LocalAppData + @"\Microsoft\Windows\History\"
            , Helper.AppData + @"\Microsoft\Internet Explorer\UserData\"
            , Environment.GetFolderPath(Environment.SpecialFolder.Cookies)
            , Helper.AppData + @"\Microsoft\Windows\IETldCache\"
            , Helper.AppData + @"\Microsoft\Windows\PrivacIE\"
            , Helper.AppData + @"\Microsoft\Windows\IECompatCache\"
        );
        }

        /// <summary>
        /// Recursively deletes the .dat files under each path. A failing path is logged and
        /// skipped, so the other paths still get processed.
        /// </summary>
        private void DeleteDatFiles(params string[] pathsToIndexDat)
        {
            foreach (var path in pathsToIndexDat)
            {
                try
                {
                    if (Directory.Exists(path))
                    {
                        var mainDirectory = new DirectoryInfo(path);
                        ModifyFileSystem.DeleteFilesInDirectory(path, ".dat");
                        var innerDirectories = mainDirectory.GetDirectories();
                        foreach (var innerDirectory in innerDirectories)
                        {
                            // Each subfolder recurses separately, so an error deep in the tree
                            // stops only that branch.
                            DeleteDatFiles(innerDirectory.FullName);
                        }
                    }
                }
                catch (Exception e)
                {
                    Helper.Log.Error(Helper.LogMessages.UnknownException, e);
                }
            }
        }

        /// <summary>
        /// Set desktop site URLs after analysis.
        /// </summary>
        private void SetSiteUrls()
        {
            try
            {
                UrlHistoryWrapperClass history = new UrlHistoryWrapperClass();
                ArrayList entries = new ArrayList();
                // Every history entry is loaded into entries before filtering; the enumerator and
                // the wrapper are released once they are read.
                var enumerator = history.GetEnumerator();
                enumerator.GetUrlHistory(entries);
                enumerator.Release();
                history.Dispose();
                foreach (STATURL statUrl in entries)
                {
                    // Only http and https entries are kept, which leaves out the file: entries.
                    if (statUrl.URL.StartsWith("http"))
                    {
                        Stats.DocumentsAndSiteUrls.Add(new Stats.Item(statUrl.URL, statUrl.URL, statUrl.LastVisited, "Url"));
                    }
                }
            }
            catch (Exception e)
            {
                Helper.Log.Error(e);
            }
        }

        /// <summary>
        /// Flags for adding a URL to the URL history.
        /// </summary>
        public enum ADDURL_FLAG : uint
        {
            /// <summary>
            /// Add the URL to history and cache.
            /// </summary>
            ADDURL_ADDTOHISTORYANDCACHE = 0,
            /// <summary>
            /// Add the URL to cache only.
            /// </summary>
            ADDURL_ADDTOCACHE = 1
        }

        /// <summary>
        /// STATURLFLAGS members specify additional information about a Uniform Resource Locator (URL).
        /// </summary>
        public enum STATURLFLAGS : uint
        {
            /// <summary>
            /// Url with the STATURLFLAG_ISCACHED member has been cached.
            /// </summary>
            STATURLFLAG_ISCACHED = 1,
            /// <summary>
            /// Url with the STATURLFLAG_ISTOPLEVEL has no parent URL.
            /// </summary>
            STATURLFLAG_ISTOPLEVEL = 2
        } 

        /// <summary>
        /// STATURL_QUERYFLAGS determines which URL to query for.
        /// </summary>
        public enum STATURL_QUERYFLAGS : uint
        {
            /// <summary>
            /// Url should be cached.
            /// </summary>
            STATURL_QUERYFLAG_ISCACHED = 0x00010000,
            /// <summary>
            /// Url shouldn't have "URL" member.
            /// </summary>
            STATURL_QUERYFLAG_NOURL = 0x00020000,
            /// <summary>
            /// URL shouldn't have "Title" member.
            /// </summary>
            STATURL_QUERYFLAG_NOTITLE = 0x00040000,
            /// <summary>
            /// URL must be top level (i.e. it was typed manually).
            /// </summary>
            STATURL_QUERYFLAG_TOPLEVEL = 0x00080000
        } 

        /// <summary>
        /// The IEnumSTATURL interface is a created enumerator object supporting iteration over STATURL structures. 
        /// The enumerator object is created by calling enumUrls on an instance of IUrlHistoryStg
        /// </summary>
        [Guid("3C374A42-BAE4-11CF-BF7D-00AA006946EE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        public interface IEnumSTATURL
        {
            /// <summary>
            /// Members are declared in vtable order. Reordering them would call the wrong native
            /// methods.
            /// </summary>
            void Next(int celt, ref STATURL rgelt, out int pceltFetched);
            void Skip(int celt);
            void Reset();
            void Clone(out IEnumSTATURL ppenum);
            void SetFilter([MarshalAs(UnmanagedType.LPWStr)] string poszFilter, STATURLFLAGS dwFlags);
        }

        /// <summary>
        /// Contains information about a URL and methods to manage Wininet.dll's URL history.
        /// </summary>
        [Guid("3C374A41-BAE4-11CF-BF7D-00AA006946EE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
        public interface IUrlHistoryStg
        {
            /// <summary>
            /// Declaration order must match the COM vtable layout.
            /// </summary>
            void AddUrl(string pocsUrl, string pocsTitle, ADDURL_FLAG dwFlags);
            void DeleteUrl(string pocsUrl, int dwFlags);
            void QueryUrl([MarshalAs(UnmanagedType.LPWStr)] string pocsUrl, STATURL_QUERYFLAGS dwFlags, ref STATURL lpSTATURL);
            void BindToObject([In] string pocsUrl, [In] UUID riid, IntPtr ppvOut);
            object EnumUrls { [return: MarshalAs(UnmanagedType.IUnknown)] get; }
        }

        /// <summary>
        /// Contains information about a URL and methods to manage Wininet.dll's URL history.
        /// Extends IUrlHistoryStg interface.
        /// </summary>
        [Guid("AFA0DC11-C313-11D0-831A-00C04FD5AE38"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
        public interface IUrlHistoryStg2 : IUrlHistoryStg
        {
            /// <summary>
            /// The base members are redeclared with new so that the derived vtable keeps the
            /// inherited slots ahead of the two added methods.
            /// </summary>
            new void AddUrl(string pocsUrl, string pocsTitle, ADDURL_FLAG dwFlags);
            new void DeleteUrl(string pocsUrl, int dwFlags);
            new void QueryUrl([MarshalAs(UnmanagedType.LPWStr)] string pocsUrl, STATURL_QUERYFLAGS dwFlags, ref STATURL lpSTATURL);
            new void BindToObject([In] string pocsUrl, [In] UUID riid, IntPtr ppvOut);
            new object EnumUrls { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

            void AddUrlAndNotify(string pocsUrl, string pocsTitle, int dwFlags, int fWriteHistory, object poctNotify, object punkISFolder);
            void ClearHistory();
        }

        /// <summary>
        /// Returns information about URLs that are stored in the Url History Service.
        /// </summary>
        public struct STATURL
        {
            /// <summary>
            /// The structure size, in bytes.
            /// </summary>
            public int cbSize;
            /// <summary>
            /// Address of the visited site in Internet Explorer URL History service.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwcsUrl;
            /// <summary>
            /// Site title in Interner Explorer URL History Service. Should be null terminated.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwcsTitle;
            /// <summary>
            /// The time that the page was last visited, in UTC format.
            /// </summary>
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastVisited;
            /// <summary>
            /// The time that the entry was last updated, in UTC format.
            /// </summary>
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastUpdated;
            /// <summary>
            /// The time that the entry expires from the service.
            /// </summary>
            public System.Runtime.InteropServices.ComTypes.FILETIME ftExpires;
            /// <summary>
            /// A set of STATURLFLAGS indicating additional information about the URL.
            /// </summary>
            public STATURLFLAGS dwFlags;

            /// <summary>
            /// Get cleared URL.
            /// </summary>
            public string URL
            {
                get { return pwcsUrl; }
            }

            /// <summary>
            /// Get cleared title.
            /// </summary>
            public string Title
            {
                get
                {
                    if (pwcsUrl.StartsWith("file:"))
                        return Win32api.CanonicalizeURL(pwcsUrl, Win32api.shlwapi_URL.URL_UNESCAPE).Substring(8).Replace('/', '\\');
                    else
                        return pwcsTitle;
                }
            }

            /// <summary>
            /// Get cleared last visited time.
            /// </summary>
            public DateTime LastVisited
            {
                // FILETIME is UTC, and the value is shown in local time.
                get { return Win32api.FileTimeToDateTime(ftLastVisited).ToLocalTime(); }
            }

            /// <summary>
            /// Get cleared last updated time.
            /// </summary>
            public DateTime LastUpdated
            {
                get { return Win32api.FileTimeToDateTime(ftLastUpdated).ToLocalTime(); }
            }

            /// <summary>
            /// Get cleared expires time.
            /// </summary>
            public DateTime Expires
            {
                get
                {
                    // If the expiry conversion fails, this falls back to the current time rather
                    // than throwing.
                    DateTime expires;
                    try
                    {
                        expires = Win32api.FileTimeToDateTime(ftExpires);
                        expires = expires.ToLocalTime();

                    }
                    catch (Exception)
                    {
                        expires = DateTime.Now;
                    }
                    return expires;
                }
            }
        }

        /// <summary>
        /// A COM UUID structure
        /// </summary>
        public struct UUID
        {
            public int Data1;
            public short Data2;
            public short Data3;
            public byte[] Data4;
        }

        /// <summary>
        /// A wrapper class for the urlhistory class and related classes.
        /// </summary>
        public class UrlHistoryWrapperClass
        {
            private UrlHistoryClass urlHistory;
            private IUrlHistoryStg2 urlHistoryStg;

            /// <summary>
            /// The UrlHistoryWrapper constructor creates the COM class
            /// </summary>
            public UrlHistoryWrapperClass()
            {
                this.urlHistory = new UrlHistoryClass();
                this.urlHistoryStg = (IUrlHistoryStg2)this.urlHistory;
            }

            /// <summary>
            /// Releases the memory held by a UrlHistoryWrapper instance
            /// </summary>
            public void Dispose()
            {
                // Only urlHistoryStg is released. The same RCW backs urlHistory, so that field is
                // simply dropped.
                Marshal.ReleaseComObject(this.urlHistoryStg);
                urlHistory = null;
            }

            /// <summary>
            /// Add a history entry to the URL history. AddUrl is a wrapper around IUrlHistoryStg2::AddUrl. <seealso cref="IUrlHistoryStg2::AddUrl"/>.
            /// </summary>
            /// <param name="pocsUrl">A pointer to a constant, null-terminated Unicode string that contains the URL.</param>
            /// <param name="pocsTitle">A pointer to a constant, null-terminated Unicode string that contains the title associated with the URL.</param>
            /// <param name="dwFlags">Flags associated with the operation.</param>
            public void AddHistoryEntry(string pocsUrl, string pocsTitle, ADDURL_FLAG dwFlags)
            {
                urlHistoryStg.AddUrl(pocsUrl, pocsTitle, dwFlags);
            }

            /// <summary>
            /// Removes a URL from the URL history cache. DeleteUrl is a wrapper around IUrlHistoryStg2::DeleteUrl
            /// </summary>
            /// <param name="pocsUrl">A pointer to a constant, null-terminated Unicode string that contains the URL.</param>
            /// <param name="dwFlags">Flags associated with the operation.</param>
            public void DeleteHistoryEntry(string pocsUrl, int dwFlags)
            {
                try
                {
                    // Failures are ignored, so a missing URL never throws to the caller.
                    urlHistoryStg.DeleteUrl(pocsUrl, dwFlags);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Returns information about a given URL that is stored in the Url History Service.
            /// </summary>
            /// <param name="pocsUrl">A pointer to a constant, null-terminated Unicode string that contains the URL.</param>
            /// <param name="dwFlags">Set of flags that direct what is inside the STATURL structure. STATURL_QUERYFLAG_ISCACHED - the Url entry must exist in the disk cache. STATURL_QUERYFLAG_NOURL - the URL member shouldn't be filled out. STATURL_QUERYFLAG_NOTITLE - the pwcsTitle member shouldn't be filled out. STATURL_QUERYFLAG_TOPLEVEL - the  entry must be top level (i.e. it was typed manually).</param>
            /// <returns>STATURL structure that contains the information about the URL.</returns>
            public STATURL QueryUrl(string pocsUrl, STATURL_QUERYFLAGS dwFlags)
            {
                STATURL statUrl = new STATURL();
                try
                {
                    // A URL with no history entry surfaces as FileNotFoundException, and the empty
                    // STATURL is returned in that case.
                    urlHistoryStg.QueryUrl(pocsUrl, dwFlags, ref statUrl);
                    return statUrl;
                }
                catch (FileNotFoundException)
                {
                    return statUrl;
                }
            }

            /// <summary>
            /// Clears the URL cache. ClearHistory is a wrapper around IUrlHistoryStg2::ClearHistory.
            /// </summary>
            public void ClearHistory()
            {
                urlHistoryStg.ClearHistory();
            }

            /// <summary>
            /// Returns a STATURLEnumerator for the IE Url history
            /// </summary>
            /// <returns>STATURLEnumerator object</returns>
            public STATURLEnumerator GetEnumerator()
            {
                return new STATURLEnumerator((IEnumSTATURL)(urlHistoryStg.EnumUrls));
            }

            /// <summary>
            /// A friendly enumeration support class
            /// </summary>
            public class STATURLEnumerator
            {
                public STATURLEnumerator(IEnumSTATURL enumerator)
                {
                    this.enumerator = enumerator;
                }

                private IEnumSTATURL enumerator;
                private int fetched;
                private STATURL staturl;

                #region IEnumerator Members

                /// <summary>
                /// Implementation of the IEnumator.MoveNext method
                /// </summary>
                /// <returns></returns>
                public bool MoveNext()
                {
                    staturl = new STATURL();
                    // fetched receives the fetched count. A count of 0 marks the end of the
                    // sequence.
                    enumerator.Next(1, ref staturl, out fetched);
                    if (fetched == 0)
                        return false;
                    else
                        return true;
                }

                /// <summary>
                /// Implementation of the IEnumerator.Current method. Gets the current STATURL object
                /// </summary>
                public STATURL Current
                {
                    get
                    {
                        return staturl;
                    }
                }

                #endregion

                #region IEnumSTATURL Members

                /// <summary>
                /// Allows skipping a specified number of elements in the enumeration sequence.
                /// </summary>
                /// <param name="celt">Number of elements to skip in the enumeration sequence</param>
                public void Skip(int celt)
                {
                    enumerator.Skip(celt);
                }

                /// <summary>
                /// Resets the enumeration sequence back to its beginning. Reset is the IEnumSTATURL.Reset wrapper.
                /// </summary>
                public void Reset()
                {
                    enumerator.Reset();
                }

                /// <summary>
                /// Creates a new STATURLEnumerator based on the some object. 
                /// </summary>
                /// <returns>A IEnumSTATURL object that is a copy of the current state of the enumeration.</returns>
                public STATURLEnumerator Clone()
                {
                    IEnumSTATURL clone;
                    enumerator.Clone(out clone);
                    return new STATURLEnumerator(clone);
                }

                /// <summary>
                /// Restricts enumerator from returning the all available URLs. SetFilter is a wrapper around IEnumSTATURL::SetFilter 
                /// </summary>
                /// <param name="poszFilter">A pointer to a constant, null-terminated Unicode string that contains the requested URL. </param>
                /// <param name="dwFlags">Flags used in searching for URL history entries. </param>
                public void SetFilter(string poszFilter, STATURLFLAGS dwFlags)
                {
                    enumerator.SetFilter(poszFilter, dwFlags);
                }

                /// <summary>
                /// Appends every remaining entry to list, then resets the enumerator so it can be
                /// walked again.
                /// </summary>
                public void GetUrlHistory(IList list)
                {
                    while (true)
                    {
                        staturl = new STATURL();
                        enumerator.Next(1, ref staturl, out fetched);
                        if (fetched == 0)
                            break;
                        list.Add(staturl);
                    }
                    enumerator.Reset();
                }
                #endregion

                /// <summary>
                /// Releases the COM enumerator.
                /// </summary>
                public void Release()
                {
                    Marshal.ReleaseComObject(enumerator);
                }
            }
        }

        /// <summary>
        /// Implementation of IComparer for comparing STATURL entries by last visited time.
        /// </summary>
        public class SortFileTimeAscendingHelper : IComparer
        {
            int IComparer.Compare(object a, object b)
            {
                STATURL statUrlA = (STATURL)a;
                STATURL statUrlB = (STATURL)b;

                // CompareFileTime returns -1, 0 or 1, which gives an ascending order by last
                // visit.
                return CompareFileTime(ref statUrlA.ftLastVisited, ref statUrlB.ftLastVisited);
            }

            public static IComparer SortFileTimeAscending()
            {
                return new SortFileTimeAscendingHelper();
            }

            [DllImport("Kernel32.dll")]
            private static extern int CompareFileTime([In] ref System.Runtime.InteropServices.ComTypes.FILETIME lpFileTime1, [In] ref System.Runtime.InteropServices.ComTypes.FILETIME lpFileTime2);
        }
    }
}
