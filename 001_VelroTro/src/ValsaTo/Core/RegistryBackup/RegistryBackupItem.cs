/*
 * Lists, restores and deletes the .reg backup files that RegistryBackup writes, using its folder
 * and extension constants. GetAllItems builds one item per file from the file name as id, its
 * creation time, a converted size and the source text read from its "@" block. Restore and Remove
 * then find the file again by that name in the folder. Restore hands the file to regedit for a
 * silent import. The file operations log exceptions and swallow them rather than rethrowing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using BrowsersExtensions.Com;

namespace ValsaTo.Core.RegistryBackup
{
    public class RegistryBackupItem
    {
        /// <summary>
        /// Built from the Windows folder when the item is constructed and used by both restore
        /// branches.
        /// </summary>
        private readonly string _regeditPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\regedit.exe";

        private readonly string _id;
        private readonly DateTime _date;
        private readonly string _size;
        private readonly string _source;

        /// <summary>
        /// Formatted with the current culture's short date and long time patterns for display.
        /// DateObject keeps the raw value for sorting.
        /// </summary>
        public string Date
        {
            get { return _date.ToShortDateString() + " " + _date.ToLongTimeString(); }
        }

        [Browsable(false)]
        public DateTime DateObject
        {
            get { return _date; }
        }

        public string Size
        {
            get { return _size; }
        }

        [Browsable(false)]
        public long SizeObject
        {
            // Parses the stored display text. TryParse leaves 0 when that text is not a plain
            // whole number.
            get
            {
                var size = 0L;
                long.TryParse(_size, out size);
                return size;
            }
        }

        public string Source
        {
            get { return _source; }
        }

        public RegistryBackupItem(string id, DateTime date, string size, string source)
        {
            _id = id;
            _date = date;
            _size = size;
            _source = source;
        }

        /// <summary>
        /// Lists only files whose extension equals ".reg" by case-sensitive comparison, ordered
        /// oldest first by creation time. A missing folder gives an empty list. If an exception
        /// occurs partway through, the items gathered so far are still returned.
        /// </summary>
        public static IEnumerable<RegistryBackupItem> GetAllItems()
        {
            var res = new List<RegistryBackupItem>();
            try
            {

                string backupsPath = Helper.ApplicationFolderPath + RegistryBackup.FolderName;
                if (Directory.Exists(backupsPath))
                {
                    foreach (var fileName in Directory.GetFiles(backupsPath))
                    {
                        var file = new FileInfo(fileName);
                        if (file.Extension == RegistryBackup.FileExt)
                        {
                            var backupInfo = new RegistryBackupItem(file.Name, file.CreationTime,
                                Helper.SizeConverter(file.Length), GetSource(file));
                            res.Add(backupInfo);
                        }
                    }
                }
            }
            catch (IOException e)
            {
                Helper.Log.Error(e);
            }
            catch (Exception e)
            {
                Helper.Log.Error(e);
            }

            return res.OrderBy(item => item._date);
        }

        /// <summary>
        /// Returns false only when an exception is thrown. A missing folder, or no file with this
        /// name, also gives true without importing anything.
        /// </summary>
        public bool Restore()
        {
            try
            {
                string backupsPath = Helper.ApplicationFolderPath + RegistryBackup.FolderName;
                if (Directory.Exists(backupsPath))
                {
                    foreach (var fileName in Directory.GetFiles(backupsPath))
                    {
                        var file = new FileInfo(fileName);
                        if (file.Name == _id)
                        {
                            // With admin rights needed, the import goes through ValsaToCom and
                            // is not waited on here; the path is quoted as in the other branch, so
                            // one with spaces stays one argument.
                            if (ValsaToCom.IsNeedAdminRights())
                            {
                                ValsaToCom.Instance.ExecuteProgram(_regeditPath, " -s \"" + file.FullName + "\"");
                            }
                            else
                            {
                                // /s makes regedit import without asking for confirmation. The
                                // call blocks until regedit exits, and its exit code is not read.
                                Process process = Process.Start(_regeditPath, "/s \"" + file.FullName + "\"");
                                if (process != null)
                                {
                                    process.WaitForExit();
                                }
                                else
                                {
                                    // Caught below, so the caller gets false and the log records
                                    // the regedit path.
                                    throw new Exception("Regedit process not start. Using registry path: " +
                                                        _regeditPath);
                                }
                            }
                            return true;
                        }
                    }
                }
                return true;
            }
            catch (IOException e)
            {
                Helper.Log.Error(e);
                return false;
            }
            catch (Exception e)
            {
                Helper.Log.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Deletes the first file whose name equals the id and stops. Nothing happens if no file
        /// matches.
        /// </summary>
        public void Remove()
        {
            try
            {
                string backupsPath = Helper.ApplicationFolderPath + RegistryBackup.FolderName;
                if (Directory.Exists(backupsPath))
                {
                    foreach (var fileName in Directory.GetFiles(backupsPath))
                    {
                        var file = new FileInfo(fileName);
                        if (file.Name == _id)
                        {
                            file.Delete();
                            return;
                        }
                    }
                }
            }
            catch (IOException e)
            {
                Helper.Log.Error(e);
            }
            catch (Exception e)
            {
                Helper.Log.Error(e);
            }
        }

        /// <summary>
        /// Deletes every .reg file in the folder and leaves other files alone. An exception is
        /// logged and ends the loop, so the later files remain.
        /// </summary>
        public static void RemoveAll()
        {
            try
            {
                string backupsPath = Helper.ApplicationFolderPath + RegistryBackup.FolderName;
                if (Directory.Exists(backupsPath))
                {
                    foreach (var fileName in Directory.GetFiles(backupsPath))
                    {
                        var file = new FileInfo(fileName);
                        if (file.Extension == RegistryBackup.FileExt)
                        {
                            file.Delete();
                        }
                    }
                }
            }
            catch (IOException e)
            {
                Helper.Log.Error(e);
            }
            catch (Exception e)
            {
                Helper.Log.Error(e);
            }
        }

        private static string GetSource(FileInfo file)
        {
            var source = new StringBuilder();

            try
            {
                using (var sr = file.OpenText())
                {
                    var current = sr.ReadLine();
                    var isInSourceBlock = false;
                    while (current != null)
                    {
                        if (current.StartsWith("@"))
                        {
                            if (source.Length > 0)
                            {
                                source.AppendLine();
                            }

                            source.Append(current.Substring(1));
                            isInSourceBlock = true;
                        }
                        else if (isInSourceBlock || current.StartsWith("["))
                        {
                            // Stops at the first line after the block, or at the first key section
                            // when there is no block, so "@=" default-value lines in key sections
                            // are never read as source.
                            break;
                        }

                        current = sr.ReadLine();
                    }
                }
            }
            catch (IOException e)
            {
                Helper.Log.Error(e);
            }
            catch (Exception e)
            {
                Helper.Log.Error(e);
            }

            return source.ToString();
        }
    }
}
