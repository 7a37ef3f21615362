/*
 * Cleans Safari profile files under AppData and LocalAppData, one category at a time, with a
 * progress step and a cancel check after each. Clean only runs when some node is checked. If
 * Safari is running, it asks the user to close Safari or skip, and then either kills the process
 * or counts the skipped steps. Cleaning does the file work. In the Analyze state it also calls
 * SetSiteUrls, which copies History.plist to the temp folder and converts the copy to XML with
 * plutil. The nested Plist reader then parses the copy, and each visited URL is added to Stats.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ValsaTo.Core;

#endregion
namespace VelroTro.Applications.Browsers
{
    public class Safari : ApplicationBase, IApplicationBase
    {
        #region Private

        /// <summary>
        /// Reads XML property lists. dict becomes Dictionary&lt;string, object&gt;, array becomes
        /// List&lt;object&gt;, and scalar elements become CLR values. Entries whose value is null
        /// are dropped from dictionaries and arrays.
        /// </summary>
        private static class Plist
        {
            public static object ReadPlist(string path)
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external resources that the document refers to are not fetched
                // while it loads.
                document.XmlResolver = null;
                document.Load(path);
                return ReadXml(document);
            }

            private static object ReadXml(XmlDocument xml)
            {
                // The first child of the root element is taken as the top-level value of the list.
                return Parse(xml.DocumentElement.ChildNodes[0]);
            }

            private static Dictionary<string, object> ParseDictionary(XmlNode node)
            {
                var children = node.ChildNodes;
                // Children must alternate key and value, so an odd count cannot pair up; six
                // children give three entries.
                if (children.Count % 2 != 0)
                {
                    throw new System.DataMisalignedException("Dictionary elements must have an even number of child nodes");
                }

                var dict = new Dictionary<string, object>();

                for (int i = 0; i < children.Count; i += 2)
                {
                    var keyNode = children[i];
                    var valNode = children[i + 1];

                    if (keyNode.Name != "key")
                    {
                        throw new ApplicationException("expected a key node");
                    }

                    // A null value such as a null element leaves the key out entirely. A repeated
                    // key makes Dictionary.Add throw.
                    var result = Parse(valNode);
                    if (result != null)
                    {
                        dict.Add(keyNode.InnerText, result);
                    }
                }

                return dict;
            }

            private static List<object> ParseArray(XmlNode node)
            {
                return node.ChildNodes.Cast<XmlNode>().Select(Parse).Where(result => result != null).ToList();
            }

            private static object Parse(System.Xml.XmlNode node)
            {
                switch (node.Name)
                {
                    case "dict":
                        return ParseDictionary(node);

                    case "array":
                        return ParseArray(node);

                    case "string":
                        return node.InnerText;

                    case "integer":
                        // The invariant culture keeps parsing independent of the user's locale.
                        // Text outside the int range throws.
                        return Convert.ToInt32(node.InnerText, System.Globalization.NumberFormatInfo.InvariantInfo);

                    case "real":
                        return Convert.ToDouble(node.InnerText, System.Globalization.NumberFormatInfo.InvariantInfo);

                    case "false":
                        return false;

                    case "true":
                        return true;

                    case "null":
                        return null;

                    case "date":
                        // The date text is converted to a UTC DateTime.
                        return XmlConvert.ToDateTime(node.InnerText, XmlDateTimeSerializationMode.Utc);

                    case "data":
                        // The data element holds base64 text, which is decoded to a byte array.
                        return Convert.FromBase64String(node.InnerText);
                }

                // Any other element name stops the whole read with an exception.
                throw new ApplicationException(string.Format("Plist Node `{0}' is not supported", node.Name));
            }
        }

        #endregion
        #region Variables

        public const string ProcessName = "safari";
        public const string ClearedMessage = "Safari cleared";
        /// <summary>
        /// Checked nodes decide whether Clean does anything and how many progress steps a skip
        /// accounts for.
        /// </summary>
        public static TreeNode[] Nodes { get; set; }

        /// <summary>
        /// The {0} slot receives the text from GetProcessInfo.
        /// </summary>
        private const string ApplicationIsOpenRunCleaningAgain = "Safari is running. {0}Please, close application and run cleaning again.";
        private const string ApplicationIsOpenRunAnalyzingAgain = "Safari is running. {0}Please, close application and run analysis again.";
        private const string ApplicationIsRunningCloseAndContinueCleaning = "Safari is running. Would you like to close Safari and continue cleaning or skip this?";
        private const string ApplicationIsRunningCloseAndContinueAnalyzing = "Safari is running. Would you like to close Safari and continue analyzing or skip this?";
        #endregion

        #region MyRegion

        public void Clean()
        {
            Clean(true, true, true, true, true, true);
        }

        public void Clean(bool internetHistory = true, bool internetCache = true, bool cookies = true, bool formInformation = true, bool savedPasswords = true, bool session = true)
        {
            // With nothing checked, no work is done and no progress steps are made.
            if (Nodes == null || !Nodes.Any(n => n.Checked))
            {
                return;
            }

            if (Cancel()) return;

            if (BrowsersExtensions.Browsers.Safari.IsProcessExist())
            {
                // The prompt is only shown in the Clean or Analyze state. In any other state with
                // Safari running, nothing runs and no step is made.
                if (Modify.CleanState == CleaningState.Clean)
                {
                    if (FormMessage.Show(ApplicationIsRunningCloseAndContinueCleaning, "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == DialogResult.Cancel)
                    {
                        // A skip advances progress by one step per checked node, so the overall
                        // count still adds up.
                        MakeStep(Nodes.Count(n => n.Checked));
                        Stats.InformMessages.Add(string.Format(ApplicationIsOpenRunCleaningAgain, BrowsersExtensions.Browsers.Safari.GetProcessInfo()));
                    }
                    else
                    {
                        // The process is killed before the files are touched.
                        BrowsersExtensions.Browsers.Safari.KillProcess();
                        Cleaning(internetHistory, internetCache, cookies, formInformation, savedPasswords,
                            session);
                    }
                }
                else if (Modify.CleanState == CleaningState.Analyze)
                {
                    if (FormMessage.Show(ApplicationIsRunningCloseAndContinueAnalyzing, "ValsaTo", MessageBoxButtons.OKCancel, "Skip") == DialogResult.Cancel)
                    {
                        MakeStep(Nodes.Count(n => n.Checked));
                        Stats.InformMessages.Add(string.Format(ApplicationIsOpenRunAnalyzingAgain, BrowsersExtensions.Browsers.Safari.GetProcessInfo()));
                    }
                    else
                    {
                        BrowsersExtensions.Browsers.Safari.KillProcess();

                        Cleaning(internetHistory, internetCache, cookies, formInformation, savedPasswords,
                            session);
                    }
                }
            }
            else
            {
                Cleaning(internetHistory, internetCache, cookies, formInformation, savedPasswords, session);
            }
        }

        /// <summary>
        /// Each enabled category deletes its paths, makes one step and then checks Cancel, so a
        /// cancel stops between categories. An exception logs and ends the remaining categories.
        /// </summary>
        public void Cleaning(bool internetHistory = true, bool internetCache = true, bool cookies = true, bool formInformation = true, bool savedPasswords = true, bool session = true)
        {
            try
            {
                if (internetHistory)
                {
                    // History covers folders under LocalAppData and plist files under AppData.
                    ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Apple Computer\Safari\History\", true, true);
                    ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Apple Computer\Safari\Webpage Previews\", true, true);

                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Apple Computer\Safari\History.plist");
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Apple Computer\Safari\TopSites.plist");
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Apple Computer\Safari\Downloads.plist");

                    if (Modify.CleanState == CleaningState.Analyze)
                    {
                        // Only in the Analyze state are the visited URLs also gathered for the
                        // report.
                        SetSiteUrls();
                    }

                    MakeStep(1);

                    if (Cancel()) return;
                }

                if (internetCache)
                {
                    ModifyFileSystem.DeleteFile(Helper.LocalAppData + @"\Apple Computer\Safari\Cache.db");

                    MakeStep(1);

                    if (Cancel()) return;
                }

                if (cookies)
                {
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Apple Computer\Safari\Cookies\Cookies.binarycookies");
                    ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Apple Computer\Safari\LocalStorage\", true, true);

                    MakeStep(1);
                    if (Cancel()) return;
                }

                if (formInformation)
                {
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Apple Computer\Safari\Form values.plist");

                    MakeStep(1);
                    if (Cancel()) return;
                }

                if (savedPasswords)
                {
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Apple Computer\Preferences\keychain.plist");

                    MakeStep(1);

                    if (Cancel()) return;
                }

                if (session)
                {
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Apple Computer\Safari\LastSession.plist");

                    MakeStep(1);

                    if (Cancel()) return;
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Lists the visited URLs from Safari's history, reading a converted temp copy rather than
        /// the profile file. Entries go to Stats.DocumentsAndSiteUrls. If plutil is missing,
        /// nothing is listed.
        /// </summary>
        private void SetSiteUrls()
        {
            try
            {
                var historyPath = Helper.AppData + @"\Apple Computer\Safari\History.plist";
                if (File.Exists(historyPath))
                {
                    var destinationTempFilePath = Path.GetTempPath() + "history_temp.plist";

                    // The conversion rewrites the file it is given, so it works on a copy.
                    // Overwrite replaces any earlier temp copy.
                    File.Copy(historyPath, destinationTempFilePath, true);

                    // On a 64-bit system the tool is looked for under the x86 Program Files
                    // folder.
                    var plutilPath = System.Environment.Is64BitOperatingSystem
                        ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Safari\Apple Application Support\plutil.exe"
                        : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Safari\Apple Application Support\plutil.exe";

                    try
                    {
                        if (File.Exists(plutilPath))
                        {
                            var startInfo = new ProcessStartInfo();
                            startInfo.FileName = plutilPath;
                            // The path is quoted so a temp folder containing spaces stays a single
                            // argument.
                            startInfo.Arguments = " -convert xml1 \"" + destinationTempFilePath + "\"";
                            //win process with no window
                            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            startInfo.CreateNoWindow = true;
                            startInfo.UseShellExecute = false;

                            using (var exeProcess = Process.Start(startInfo))
                            {
                                // Waiting ensures the converted file is complete before it is
                                // parsed.
                                exeProcess.WaitForExit();
                            }

                            // The cast assumes a dictionary at the top. Any other shape throws,
                            // and the outer catch logs it.
                            var history = (Dictionary<string, object>)Plist.ReadPlist(destinationTempFilePath);
                            if (history.Count > 0)
                            {
                                object webHistoryDates;
                                if (history.TryGetValue("WebHistoryDates", out webHistoryDates))
                                {
                                    // Each entry is cast to a dictionary, so a different entry
                                    // shape throws at this point.
                                    foreach (var node in (List<object>)webHistoryDates)
                                    {
                                        var dict = (Dictionary<string, object>)node;
                                        object url;
                                        if (dict.TryGetValue("", out url))
                                        {
                                            DateTime? visited = null;
                                            object lastVisitedDate;
                                            if (dict.TryGetValue("lastVisitedDate", out lastVisitedDate))
                                            {
                                                // Any fraction is cut off before parsing; for
                                                // example, "12.75" becomes "12", which is 12 seconds
                                                // after 1970-01-01. A value too large for int fails
                                                // TryParse and leaves visited null.
                                                var unixTime = lastVisitedDate.ToString();
                                                if (unixTime.Contains("."))
                                                {
                                                    unixTime = unixTime.Substring(0, unixTime.IndexOf(".", StringComparison.Ordinal));
                                                }
                                                int time;
                                                if (int.TryParse(unixTime, out time))
                                                {
                                                    visited = new DateTime(1970, 1, 1).AddSeconds(time);
                                                }
                                            }

                                            // The URL text fills both of the first two fields. The
                                            // visit time is null when it is missing or cannot be
                                            // read.
                                            Stats.DocumentsAndSiteUrls.Add(new Stats.Item(url.ToString(), url.ToString(), visited, "Url"));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs whether or not the conversion tool was found, and also when the
                        // conversion or the parsing throws, so no copy is left in the temp folder.
                        File.Delete(destinationTempFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Caught here, so a history-reading failure is logged and Cleaning moves on to its
                // next category.
                Helper.Log.Error(ex);
            }
        }

        #endregion
    }
}
