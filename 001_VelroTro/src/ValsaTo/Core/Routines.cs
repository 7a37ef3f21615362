/*
 * Extracts web addresses and cookie entries from cache index files by scanning their raw bytes. It
 * also deletes those files, falling back to removal at the next restart. ReadIndexDat and
 * ReadCookiesIndexDat fill the shared static links list, and ReadIndexDat then sorts those links
 * into image, host-only and other lists for callers to read afterwards. Because the lists are
 * static, every caller sees the same data, and a read with additive false clears what earlier
 * reads collected. The remaining helpers copy checked URLs from one list view into another and
 * into a urls.txt file, and set every check box in a list view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace ValsaTo.Core
{
    internal class Routines
    {
        //**************************************************************
        //
        // Internet cache read index.dat files routines
        //
        //**************************************************************

        private const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;

        /// <summary>
        /// Each SortedList uses the value as its own key, so it works as a sorted set. ContainsKey
        /// guards every Add, because adding a duplicate key would throw.
        /// </summary>
        public static SortedList<string, string> links = new SortedList<string, string>();
        public static SortedList<string, string> shortlinks = new SortedList<string, string>();
        public static SortedList<string, string> imagelinks = new SortedList<string, string>();
        public static SortedList<string, string> otherlinks = new SortedList<string, string>();

        /// <summary>
        /// A missing file and any read or parse error are shown in a message box rather than
        /// thrown, so the caller can only tell the outcome from the lists' contents.
        /// </summary>
        public static void ReadIndexDat(string indexfile, bool additive)
        {
            if (!File.Exists(indexfile))
            {
                MessageBox.Show("The file " + indexfile + " does not exist!", "File error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            try
            {
                if (additive == false)
                {
                    links.Clear();
                }

                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing. The whole file is loaded into memory at once.
                FileStream fs = new FileStream(indexfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                // Trim strips spaces and NUL characters, which end up in the strings because byte
                // 0 passes the character filter below.
                string trimChars = " " + (char) 0;
                // http
                for (int j = 0; j < bytes.Length - 4; j++)
                {
                    // The loop stops four bytes early so j + 3 stays inside the array. Collection
                    // starts at j, so the marker itself becomes the start of the string.
                    if (bytes[j] == 104 && bytes[j + 1] == 116 && bytes[j + 2] == 116 && bytes[j + 3] == 112)
                    {
                        string s = "";
                        for (int i = j; i < bytes.Length; i++)
                        {
                            const int percentSign = 37; // %
                            const int questionMark = 63; // ?
                            const int max = 127;
                            byte chr = bytes[i];
                            // Bytes are copied as characters until the first percent sign,
                            // question mark or byte above 127, so query strings and
                            // percent-encoded parts are cut off at that point.
                            if (chr != percentSign && chr != questionMark && chr <= max)
                            {
                                s = s + ((char) chr);
                            }
                            else
                            {
                                // j jumps to the terminating byte, and the outer j++ resumes the
                                // search just past it, so the same address is not found again at a
                                // later offset. If the file ends before any terminator, the
                                // partial string is dropped.
                                j = i;
                                // Only strings longer than four characters are kept, which drops a
                                // bare marker with nothing after it.
                                if (s.Length > 4)
                                {
                                    string link = s.ToLower().Trim(trimChars.ToCharArray());
                                    if (!links.ContainsKey(link))
                                    {
                                        links.Add(link, link);
                                    }
                                }

                                break;
                            }
                        }
                    }
                }

                // The category lists are cleared only for a non-additive read. Every key in links
                // is sorted again each time, including keys kept from earlier additive reads.
                if (additive == false)
                {
                    shortlinks.Clear();
                    imagelinks.Clear();
                    otherlinks.Clear();
                }

                bool found = false;
                foreach (string key in links.Keys)
                {
                    string link = key.ToLower().Trim(trimChars.ToCharArray());
                    // A NUL inside the string cuts it at that point. The trim above has already
                    // removed leading NULs, so index 0 cannot be one.
                    int nulIndex = link.IndexOf("" + ((char) 0));
                    if (nulIndex > 0)
                    {
                        link = link.Substring(0, nulIndex);
                    }

                    // found becomes true only when an image link is newly added. An image link
                    // already present in imagelinks falls through to the host and other checks
                    // below.
                    found = false;
                    if (link.EndsWith(".bmp") || link.EndsWith(".ico") || link.EndsWith(".jpg") ||
                        link.EndsWith(".gif") || link.EndsWith(".png"))
                    {
                        if (!imagelinks.ContainsKey(link))
                        {
                            imagelinks.Add(link, link);
                            found = true;
                        }
                    }

                    if (!found)
                    {
                        int colonIndex = link.IndexOf(":");
                        if (colonIndex > 0)
                        {
                            int slashIndex = link.IndexOf("/", colonIndex + 3);
                            // An address with no slash after the host ends up in none of the
                            // lists.
                            if (slashIndex >= 0)
                            {
                                string shortLink = link.Substring(0, slashIndex);
                                if (!shortlinks.ContainsKey(shortLink))
                                {
                                    shortlinks.Add(shortLink, shortLink);
                                }
                            }
                        }
                        else
                        {
                            // Strings with no colon after the first character are kept whole.
                            if (!otherlinks.ContainsKey(link))
                            {
                                otherlinks.Add(link, link);
                            }
                        }
                    } // if not found in image links
                } // for each key
            }
            catch
            {
                MessageBox.Show("The file " + indexfile + " cannot be accessed!", "Access error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Unlike ReadIndexDat, this always clears links and leaves the three category lists
        /// untouched, so they still hold the results of the last ReadIndexDat.
        /// </summary>
        public static void ReadCookiesIndexDat(string indexfile)
        {
            if (!File.Exists(indexfile))
            {
                MessageBox.Show("The file " + indexfile + " does not exist!", "File error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            try
            {
                links.Clear();

                // FileShare.Read makes the open fail if another process already has the file open
                // for writing; that failure is reported by the catch below as an access error.
                FileStream fs = new FileStream(indexfile, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                string trimChars = " " + (char) 0;

                // Cookie
                for (int j = 0; j < bytes.Length - 7; j++)
                {
                    // Seven marker bytes are compared, so the loop stops seven bytes early to keep
                    // j + 6 in range.
                    if (bytes[j] == 67 && bytes[j + 1] == 111 && bytes[j + 2] == 111 && bytes[j + 3] == 107 &&
                        bytes[j + 4] == 105 && bytes[j + 5] == 101 && bytes[j + 6] == 58)
                    {
                        string s = "";
                        for (int i = j; i < bytes.Length; i++)
                        {
                            const int percentSign = 37; // %
                            const int questionMark = 63; // ?
                            const int max = 127;
                            byte chr = bytes[i];
                            if (chr != percentSign && chr != questionMark && chr <= max)
                            {
                                s = s + ((char) chr);
                            }
                            else
                            {
                                j = i;
                                // The extraction matches ReadIndexDat, but a string must be longer
                                // than seven characters, the marker's own length, so a marker with
                                // nothing after it is dropped.
                                if (s.Length > 7)
                                {
                                    string key = s.ToLower().Trim(trimChars.ToCharArray());
                                    if (!links.ContainsKey(key))
                                    {
                                        links.Add(key, key);
                                    }
                                }

                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("The file " + indexfile + " cannot be accessed!", "Access error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns 1 when File.Delete did not throw, which includes a file that did not exist.
        /// Returns 2 when it threw and the file was handed to MarkFileToDeleteOnReboot instead.
        /// </summary>
        public static int DeleteCacheIndexDat(string file, bool output)
        {
            int status;

            try
            {
                status = 1;
                File.Delete(file);
            }
            catch
            {
                status = 2;
                MarkFileToDeleteOnReboot(file);
            }
            return status;
        }

        [DllImport("kernel32.dll")]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

        public static void MarkFileToDeleteOnReboot(string fileName)
        {
            // A null target with the delay flag asks Windows to delete the file at the next
            // restart. The flag needs administrator rights, and its result is ignored. Where
            // kernel32 has no MoveFileEx (Mono off Windows) nothing can be marked.
            try { MoveFileEx(fileName, null, MOVEFILE_DELAY_UNTIL_REBOOT); }
            catch (TypeLoadException) { }
        }

        /// <summary>
        /// The list file sits in the parent of the startup folder, because GetDirectoryName drops
        /// the last segment of a path without a trailing separator. Existing lines are read first.
        /// New checked URLs are then added to both the in-memory list and listViewMyUrl, and the
        /// file is rewritten with old and new entries in their original order.
        /// </summary>
        public static void StoreListViewToMyURLList(
            ListView listViewSource,
            ListView listViewMyUrl,
            int column
            )
        {
            // source = list of urls from cache reader
            // myURL = my list
            // colum = the column with url

            string file = Path.GetDirectoryName(Application.StartupPath) + "\\urls.txt";
            string url;

            // first read away all urls from urls.txt
            ArrayList urls = new ArrayList();
            urls.Clear();

            if (File.Exists(file))
            {
                FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                StreamReader r = new StreamReader(fs, Encoding.Default);
                while ((url = r.ReadLine()) != null)
                {
                    url = url.Trim();
                    // Lines are trimmed before the duplicate check, so blank lines collapse into a
                    // single empty entry that is written back. Matching is exact and
                    // case-sensitive.
                    if (!urls.Contains(url))
                    {
                        urls.Add(url);
                    }
                }
                r.Close();
                fs.Close();
            } // if file exists 

            // process each finding
            foreach (ListViewItem lvi in listViewSource.Items)
            {
                if (lvi.Checked)
                {
                    url = lvi.SubItems[column].Text.Trim();
                    // Only URLs absent from the file and from earlier checked items reach
                    // listViewMyUrl; URLs already in the file are never added to it. Each new
                    // row's text is the row count plus one, for example 4 when three rows exist,
                    // with image index 0 and the URL as its second column.
                    if (!urls.Contains(url))
                    {
                        // new value - so store
                        urls.Add(url);
                        int number = listViewMyUrl.Items.Count + 1;
                        var item = new ListViewItem(number.ToString(), 0);
                        item.Checked = false;
                        item.SubItems.Add(url);
                        listViewMyUrl.Items.Add(item);
                    }
                } // if item is checked
            } // for each lvi

            // write back all values
            if (File.Exists(file))
            {
                // Deleting first and then opening in Append mode amounts to writing the file from
                // scratch.
                File.Delete(file);
            }

            // add every url to listview output
            FileStream fs2 = new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.None);
            // Encoding.Default matches the reader above, so the existing lines are written back in
            // the encoding they were read with.
            StreamWriter w = new StreamWriter(fs2, Encoding.Default);
            for (int i = 0; i < urls.Count; i++)
            {
                w.WriteLine(urls[i].ToString());
            } // for each value in urls
            w.Close();
            fs2.Close();
        }

        public static void SetListViewChecks(ListView lv, bool isChecked)
        {
            foreach (ListViewItem lvi in lv.Items)
            {
                lvi.Checked = isChecked;
            } // for each lvi
        }
    }
}
