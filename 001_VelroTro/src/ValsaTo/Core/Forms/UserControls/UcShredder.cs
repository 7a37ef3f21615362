/*
 * Lets the user browse folders in a shell tree and file list, collect files and folders in a grid
 * by drag and drop, and shred the collected items on a background thread. Dropped paths go through
 * AddFilesToShredder or AddFolderToShredder into the bound list that backs the grid.
 * btnShredNow_Click rebuilds the items from the grid rows, drops those no longer on disk, sizes
 * the progress bar and starts ShredItems asynchronously. ShredItems posts tooltip updates, row
 * removals and the final ShredFinished back to the UI thread, and _indexItemToRemove tracks which
 * row each removal targets. Selecting a tree node fills lvFiles with 32 items at once and hands
 * the rest to a BackgroundWorker that reports them in batches of 100. Initialize must run once the
 * control sits on its FrmFirst, because later handlers use _formMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ValsaTo.Core.Enums;
using ValsaTo.Core.ExpTreeLib;
using ValsaTo.Core.ExpTreeLib.Interop;
using VelroTro;
using static ValsaTo.Core.Stats.FilesWork;
using ComponentFactory.Krypton.Toolkit;
using ProgramUninstaller;
using SearchOption = System.IO.SearchOption;
using Application = System.Windows.Forms.Application;
using Directory = System.IO.Directory;
using FileAttributes = System.IO.FileAttributes;
using DataGridView = System.Windows.Forms.DataGridView;

namespace ValsaTo.Core.Forms.UserControls
{
    /// <summary>
    /// Demands that calling code carry the strong-name identity of the given public key; callers
    /// without it fail the permission check before they can use the control.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "0x0024000004800000940000000602000000240000525341310004000001000100C3ABAA7C4BD59CC81FCC5815A87D7C18840700A0ED7E264AB2D9CF375BDB8D489A2E742F13B1B3B22E19C2C310A8DC52C963197D82EA2B4F7E44E7DCACA493C7894054E719CDBECEAF0B427FD990157F8CEFBC51BF5D5317EB190354729E0F2BEC2A4D3B4A7553C15EA319AF1A9E730D814F65F0BF077388960EFDBD130DD0C3")]
    public class UcShredder : UserControl
    {
        #region ENUMS

        /// <summary>
        /// Decides which shredder ShredItems uses: a folder goes to the recursive shredder, and a
        /// file goes to the single-file algorithm.
        /// </summary>
        private enum TypeShredderItem
        {
            Folder,
            File
        }

        /// <summary>
        /// One grid row. Browsable(false) hides Size and TypeUI, so the visible columns are icon,
        /// name, path, type and size text in declaration order. Code elsewhere reads cells 1, 2 and
        /// 3 as name, path and type, so reordering these properties changes those indexes.
        /// </summary>
        private class ShredderItem
        {
            [DisplayName(" ")]
            public Icon Icon { get; set; }

            public string Name { get; set; }

            public string Path { get; set; }

            /// <summary>
            /// For items built by AddRowToGridView this holds whole kilobytes taken from FileSize.
            /// The size column sorts by this value rather than by its display text.
            /// </summary>
            [Browsable(false)]
            public long Size { get; set; }

            /// <summary>
            /// Shown in cell 3 as the enum text "Folder" or "File". btnShredNow_Click compares that
            /// text with "Folder" to rebuild the item type.
            /// </summary>
            public TypeShredderItem Type { get; set; }

            [DisplayName("Size")]
            public string SizeUI { get; set; }

            [Browsable(false)]
            public string TypeUI { get; set; }
        }

        /// <summary>
        /// Supplies the comparison used when the user clicks a sortable column header.
        /// </summary>
        private class ShredderItemsList : SortableBindingList<ShredderItem>
        {
            /// <summary>
            /// Returns a comparison for the clicked column, or null for columns not listed here,
            /// such as the icon. In every comparison a null item sorts before a non-null one.
            /// </summary>
            protected override Comparison<ShredderItem> GetComparer(PropertyDescriptor prop)
            {
                Comparison<ShredderItem> comparison = null;
                switch (prop.Name)
                {
                    // Names are compared ordinally after removing spaces and lower-casing, so "My
                    // File.txt" and "myfile.txt" compare as equal.
                    case "Name":
                        comparison = delegate(ShredderItem x, ShredderItem y)
                        {
                            if (x == null)
                                return y == null ? 0 : -1;
                            return y == null ? 1 : String.Compare(x.Name.Replace(" ", "").ToLower(), y.Name.Replace(" ", "").ToLower(), StringComparison.Ordinal);
                        };
                        break;
                    // Compares the numeric Size, so two rows sort by their stored kilobytes and
                    // not by how their size strings read.
                    case "SizeUI":
                        comparison = delegate(ShredderItem x, ShredderItem y)
                        {
                            return x == null
                                       ? y == null ? 0 : -1
                                       : y == null ? 1 : x.Size.CompareTo(y.Size);
                        };
                        break;
                    case "Path":
                        comparison = delegate(ShredderItem x, ShredderItem y)
                        {
                            return x == null
                                       ? y == null ? 0 : -1
                                       : y == null ? 1 : String.Compare(x.Path.Replace(" ", "").ToLower(), y.Path.Replace(" ", "").ToLower(), StringComparison.Ordinal);
                        };
                        break;
                    // The enum column sorts by TypeUI, so files sort by their shell type names and
                    // not only by file versus folder.
                    case "Type":
                        comparison = delegate(ShredderItem x, ShredderItem y)
                        {
                            return x == null
                                       ? y == null ? 0 : -1
                                       : y == null ? 1 : String.Compare(x.TypeUI.Replace(" ", "").ToLower(), y.TypeUI.Replace(" ", "").ToLower(), StringComparison.Ordinal);
                        };
                        break;
                }
                return comparison;
            }
        }

        #endregion ENUMS

        #region DELEGATES

        /// <summary>
        /// Signature of ShredItems, so btnShredNow_Click can start it asynchronously through the
        /// delegate's BeginInvoke.
        /// </summary>
        private delegate void DelegateShredItems(ShredderItem[] shredderItems);

        #endregion DELEGATES

        #region FIELDS

        /// <summary>
        /// Equal to DateTime.MinValue. RefreshLvi compares shell item times against it to tell
        /// whether a time was set.
        /// </summary>
        private readonly DateTime _emptyTimeValue = new DateTime(1, 1, 1, 0, 0, 0);

        /// <summary>
        /// Created in Initialize around lvFiles. This field and DropWrap keep the wrappers
        /// referenced for the control's lifetime.
        /// </summary>
        private CDragWrapper DragWrap;
        /// <summary>
        /// Set in ShredStarted. ShredFinished subtracts it from the current time for the elapsed
        /// time it reports.
        /// </summary>
        private DateTime _dtShredStarted;
        /// <summary>
        /// Starts signalled. LoadLvFiles resets it, and the worker signals it again at the end of
        /// DoWork and in RunWorkerCompleted.
        /// </summary>
        private readonly ManualResetEvent _lvFilesLoaded = new ManualResetEvent(true);

        /// <summary>
        /// The grid's rows are added and removed through this list: removing a bound row from the
        /// grid itself leaves the item in the list under Mono, and the next add shows it again.
        /// </summary>
        private ShredderItemsList list = new ShredderItemsList();

        private ClvDropWrapper DropWrap;
        private FrmFirst _formMain;
        /// <summary>
        /// Counts the deferred list items that the worker's batches have filled. LoadLvFiles sets
        /// it back to zero for each new folder.
        /// </summary>
        private int _filledInBackground;
        /// <summary>
        /// Row index that the next successful shred removes. It starts at 0, and each failed item
        /// stays in the grid, so the index moves past it. Example: for A, B, C where A fails, the
        /// index becomes 1; B succeeds and removes row 1; C, now at row 1, succeeds and removes row
        /// 1 again.
        /// </summary>
        private int _indexItemToRemove;
        /// <summary>
        /// Find data from one directory scan, keyed by file name; folder keys end in a backslash so
        /// a file and a folder with the same name don't collide.
        /// </summary>
        private Dictionary<string, ShellAPI.W32Find_Data> _itemInfo;
        /// <summary>
        /// Folder currently shown in lvFiles. Reselecting it is skipped, and switching away from it
        /// releases its items.
        /// </summary>
        private CShItem _lastSelectedCsi;
        private BackgroundWorker _lvFilesLoader;

        private IContainer components;
        private KryptonDataGridView dgvShredderList;
        private ExpTree myExpTree;
        private FlowLayoutPanel flowLayoutPanelButtonsRight;
        private Panel panelButtons;
        private FlowLayoutPanel flowLayoutPanelButtonsLeft;
        internal ListView lvFiles;
        internal ColumnHeader columnHeader1;
        internal KryptonButton btnShredNow;
        internal KryptonButton btnShredderClearList;
        internal KryptonButton btnShredderDeleteItem;

        /// <summary>
        /// The setter moves the three handlers from the old worker to the new one. A replaced
        /// worker can then no longer fill items of a folder that is no longer shown, and setting
        /// null only detaches.
        /// </summary>
        private BackgroundWorker LvFilesLoader
        {
            get { return _lvFilesLoader; }
            set
            {
                if (_lvFilesLoader != null)
                {
                    _lvFilesLoader.DoWork -= LvFilesLoader_DoWork;
                    _lvFilesLoader.ProgressChanged -= LvFilesLoader_ProgressChanged;
                    _lvFilesLoader.RunWorkerCompleted -= LvFilesLoader_RunWorkerCompleted;
                }
                _lvFilesLoader = value;
                if (_lvFilesLoader != null)
                {
                    _lvFilesLoader.DoWork += LvFilesLoader_DoWork;
                    _lvFilesLoader.ProgressChanged += LvFilesLoader_ProgressChanged;
                    _lvFilesLoader.RunWorkerCompleted += LvFilesLoader_RunWorkerCompleted;
                }
            }
        }

        #endregion FIELDS

        #region CONSTRUCTION

        /// <summary>
        /// Unless in design mode, both handlers reattach the system small and large image lists to
        /// lvFiles: once its handle exists, and again on each visibility change.
        /// </summary>
        public UcShredder()
        {
            InitializeComponent();
            if (DesignMode) return;
            lvFiles.HandleCreated += lvFiles_HandleCreated;
            VisibleChanged += UcShredder_VisibleChanged;
        }

        #endregion CONSTRUCTION

        #region METHODS

        /// <summary>
        /// Shrinks the tree by value pixels; IncreaseHeightToTree is its counterpart.
        /// </summary>
        public void DecreaseHeightToTree(int value)
        {
            myExpTree.Height = myExpTree.Height - value;
        }

        /// <summary>
        /// Advances the main progress bar by one. When the step would pass Maximum, Maximum is
        /// raised first, because a Value above Maximum throws. Example: with Value 10 and Maximum
        /// 10, Maximum becomes 11 and then Value becomes 11.
        /// </summary>
        public void DgvAddProgress()
        {
            if (_formMain.progressBarMain.Value + 1 > _formMain.progressBarMain.Maximum)
            {
                _formMain.progressBarMain.Maximum = _formMain.progressBarMain.Value + 1;
            }

            _formMain.progressBarMain.Value = _formMain.progressBarMain.Value + 1;
        }

        public void IncreaseHeightToTree(int value)
        {
            myExpTree.Height = myExpTree.Height + value;
        }

        /// <summary>
        /// Casts ParentForm to FrmFirst, so the control must already be on that form; any other
        /// parent makes the cast fail. Later handlers rely on the _formMain set here.
        /// </summary>
        public void Initialize()
        {
            if (DesignMode) return;

            _formMain = (FrmFirst)ParentForm;

            _formMain.ttDescription.SetToolTip(btnShredderDeleteItem,
                "Clears selected items from list of files and folders.\r\nItems will NOT be deleted from disk and will be in safe.");

            _formMain.ttDescription.SetToolTip(btnShredderClearList,
                "Clears list of files and folders, selected for shredding.\r\nAll files and folders will NOT be deleted from disk and will be in safe.");


            DragWrap = new CDragWrapper(lvFiles);
            DropWrap = new ClvDropWrapper(lvFiles);
        }

        /// <summary>
        /// Adds files to the list and returns false only when the 1000-row cap is hit. The cap
        /// counts all given paths before duplicates are skipped: with 998 rows, adding 3 paths
        /// gives 1001 and is refused. After an exception it still returns true once the error is
        /// logged.
        /// </summary>
        private bool AddFilesToShredder(params string[] filePaths)
        {
            try
            {
                if ((filePaths.Length + dgvShredderList.RowCount) > 1000)
                {
                    FormMessage.Show(
                        @"Count of shreddering files cannot be more than 1000. Current count of items in list: " + dgvShredderList.RowCount + @" You try to add " + filePaths.Length + @" files. ",
                        @"Information", MessageBoxButtons.OK, @"Cancel");
                    return false;
                }

                for (int i = 0; i < filePaths.Length; i++)
                {
                    string filePath = filePaths[i];

                    if (IsItemAlreadyAdded(filePath))
                        continue;

                    var shinfo = new SHFILEINFO();
                    shinfo.hIcon = IntPtr.Zero;

                    // SHGFI_TYPENAME | SHGFI_USEFILEATTRIBUTES
                    uint flags = 0x400 | 0x10;
                    // SHGFI_ICON | SHGFI_SMALLICON
                    Win32api.SHGetFileInfoW(filePath, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), 0x100 | 0x1 | flags);
                    // Only the type name is read. The row's icon comes from GetSystemIconSmall.
                    if (shinfo.hIcon != IntPtr.Zero)
                        Win32api.DestroyIcon(shinfo.hIcon);
                    Icon icon = Win32api.GetSystemIconSmall(filePath);

                    string fileName = Path.GetFileName(filePath);
                    var fsz = new FileSize();
                    // FileInfo.Length throws when the file has gone. The catch below logs it, and
                    // the remaining paths in this call are not added.
                    var fInfo = new FileInfo(filePath);
                    fsz.Bytes = fInfo.Length;

                    AddRowToGridView(dgvShredderList, icon, fileName, filePath, shinfo.szTypeName, fsz);
                }
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
            return true;
        }

        /// <summary>
        /// Adds one folder unless its path is already listed. GetDirectorySize returns -1 when the
        /// folder cannot be read; the user is then told access was denied and no row is added.
        /// </summary>
        private void AddFolderToShredder(string path)
        {
            if (IsItemAlreadyAdded(path))
                return;

            Icon icon = Win32api.GetSystemIconSmall(path);
            string fileName = Path.GetFileName(path);

            long dirSz = ModifyFileSystem.GetDirectorySize(path);
            if (dirSz != -1)
            {
                var fsz = new FileSize();

                fsz.Bytes = dirSz;
                AddRowToGridView(dgvShredderList, icon, fileName, path, "Folder", fsz);
            }
            else
            {
                FormMessage.Show(String.Format("Access to folder {0} denied.", path), "Attention", MessageBoxButtons.OK, @"Cancel");
                return;
            }
        }

        /// <summary>
        /// Appends the item to the bound list, as the note on the list field requires, and binds
        /// the grid to it. The type is Folder only when fileType is exactly "Folder", and Size
        /// keeps the kilobytes truncated to a whole number.
        /// </summary>
        private void AddRowToGridView(DataGridView dgv, Icon icon, string fileName, string filePath, string fileType, FileSize fileSize)
        {
            list.Add(new ShredderItem()
                             {
                                 Icon = icon,
                                 Name = fileName,
                                 Path = filePath,
                                 TypeUI = fileType,
                                 SizeUI = fileSize.ProperFileSize,
                                 Size = (long)fileSize.Kilobytes,
                                 Type = fileType == "Folder" ? TypeShredderItem.Folder : TypeShredderItem.File
                             });
            dgv.DataSource = list;
        }

        /// <summary>
        /// Runs on the worker thread. The folder is the parent of the first item's shell item; when
        /// it is on the file system, one directory scan fills every item's W32Data. Items are then
        /// passed to the UI in batches of 100 through ReportProgress, and the leftover batch
        /// becomes the Result. Example: 250 items give reports at i = 99 and i = 199 and a Result
        /// of 50.
        /// </summary>
        private void LvFilesLoader_DoWork(object sender, DoWorkEventArgs e)
        {
            var bgw = (BackgroundWorker)sender;
            List<ListViewItem> itemList = (List<ListViewItem>)e.Argument;
            var toDoList = new List<ListViewItem>(100);

            var baseCsi = itemList[0].Tag as CShItem;
            baseCsi = baseCsi.Parent;

            if (baseCsi.IsFileSystem && itemList.Count > 0)
            {
                GetItemDatas(baseCsi, itemList);
            }
            for (int i = 0; i < itemList.Count; i++)
            {
                // On cancellation the Result stays null, so RunWorkerCompleted fills nothing more.
                if (bgw.CancellationPending)
                {
                    e.Cancel = true;
                    toDoList = null;
                    break;
                }
                CShItem csi = (CShItem)itemList[i].Tag;

                int nIconIdx = csi.IconIndexNormal;

                toDoList.Add(itemList[i]);
                if (toDoList.Count == 100)
                {
                    if (bgw.CancellationPending)
                    {
                        e.Cancel = true;
                        toDoList = null;
                        break;
                    }

                    bgw.ReportProgress(i, toDoList);
                    //recreate so we don't cause cross-threading problems
                    toDoList = new List<ListViewItem>(100);
                }
            }
            _lvFilesLoaded.Set();
            e.Result = toDoList;
        }

        /// <summary>
        /// Runs on the UI thread for each full batch, setting each item's icon and text.
        /// </summary>
        private void LvFilesLoader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            foreach (ListViewItem lvi in (List<ListViewItem>)(e.UserState))
            {
                SetLvi(lvi);
                _filledInBackground += 1;
            }
        }

        /// <summary>
        /// Fills the final partial batch only after a clean finish. It then signals the event and
        /// detaches the worker through the property setter.
        /// </summary>
        private void LvFilesLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == false && e.Error == null && e.Result != null)
            {
                foreach (ListViewItem lvi in (List<ListViewItem>)e.Result)
                {
                    SetLvi(lvi);
                    _filledInBackground += 1;
                }
            }
            _lvFilesLoaded.Set();
            LvFilesLoader = null;
        }

        /// <summary>
        /// Sets the progress bar's tooltip. The shred thread posts it through BeginInvoke with the
        /// current item's name, and an empty string clears it.
        /// </summary>
        private void DgvAddProgressBarTooltip(string caption)
        {
            _formMain.ttDescription.SetToolTip(_formMain.progressBarMain, caption);
        }

        /// <summary>
        /// Removes the grid row of an item that was shredded successfully. This is called through
        /// BeginInvoke from the shred thread, with the row index as it was when the call was posted.
        /// </summary>
        private void DgvRemoveItem(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// Enumerates searchPath\* with FindFirstFile and FindNextFile into _itemInfo. Directories
        /// whose names start with "." are skipped, which covers "." and ".." as well as any other
        /// dot-named folder. An invalid handle throws ApplicationException, and a repeated key
        /// would make Dictionary.Add throw.
        /// </summary>
        private void GetInfos(CShItem csi)
        {
            string searchPath = csi.Path;
            var findData = new ShellAPI.W32Find_Data(searchPath);

            ShellAPI.SafeFindHandle hFile = null;

            hFile = ShellAPI.FindFirstFile(searchPath + "\\*", findData);
            if (hFile.IsInvalid)
            {
                throw new ApplicationException("Invalid FindFileHandle returned for " + searchPath);
            }

            bool keepFinding = true;
            while (keepFinding)
            {
                if ((findData.dwFileAttributes & (int)FileAttributes.Directory) != 0)
                {
                    if (!(findData.cFileName.StartsWith(".")))
                    {
                        //folders have directory attribute set
                        _itemInfo.Add(findData.Name + "\\", findData);
                    }
                }
                else
                {
                    _itemInfo.Add(findData.Name, findData);
                }
                // A new find-data object is made before each FindNextFile, so the entry just added
                // to _itemInfo is not filled again by the next call.
                findData = new ShellAPI.W32Find_Data(searchPath);
                keepFinding = ShellAPI.FindNextFile(hFile, findData);
            }

            hFile.Close();
        }

        /// <summary>
        /// Rebuilds _itemInfo from one scan of the base folder, then matches each list item by file
        /// name, with a backslash appended for folders, and sets its W32Data. Items without a
        /// matching entry keep their current data.
        /// </summary>
        private void GetItemDatas(CShItem baseCsi, List<ListViewItem> lviList)
        {
            _itemInfo = new Dictionary<string, ShellAPI.W32Find_Data>(lviList.Count);

            GetInfos(baseCsi);

            foreach (ListViewItem lvi in lviList)
            {
                var csi = (CShItem)lvi.Tag;
                string fname = Path.GetFileName(csi.Path);
                if (csi.IsFolder)
                {
                    fname += "\\";
                }
                if (_itemInfo.ContainsKey(fname))
                {
                    csi.W32Data = _itemInfo[fname];
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Linear scan of the path cell of each row, using exact, case-sensitive string equality,
        /// so "C:\A" and "c:\a" count as different items.
        /// </summary>
        private bool IsItemAlreadyAdded(string path)
        {
            bool result = false;
            foreach (DataGridViewRow row in dgvShredderList.Rows)
            {
                if ((string)row.Cells[2].Value == path)
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Starts the background fill for the deferred list items. A worker still filling the folder
        /// shown before is cancelled. The counter and the event are reset before the worker starts.
        /// </summary>
        private void LoadLvFiles(List<ListViewItem> listToDo)
        {
            // The old worker's handlers are removed when the property is reassigned on the next
            // line, so its late batches do not reach the new listing.
            if (LvFilesLoader != null)
                LvFilesLoader.CancelAsync();
            LvFilesLoader = new BackgroundWorker();
            _lvFilesLoaded.Reset();
            LvFilesLoader.WorkerReportsProgress = true;
            LvFilesLoader.WorkerSupportsCancellation = true;
            _filledInBackground = 0;
            LvFilesLoader.RunWorkerAsync(listToDo);
        }

        /// <summary>
        /// Adds one blank subitem for each column after the first, so every item has a cell for
        /// each column; with a single column none is added.
        /// </summary>
        private ListViewItem MakeLvItem(CShItem item)
        {
            var lvi = new ListViewItem(item.DisplayName);
            lvi.Tag = item;

            for (int i = 1; i <= lvFiles.Columns.Count - 1; i++)
            {
                lvi.SubItems.Add("");
            }
            return lvi;
        }

        private void RefreshLvi(ListViewItem lvi)
        {
            RefreshLvi(lvi, false);
        }

        /// <summary>
        /// Always sets the text from csi.Name. With deferSet true that is all it does; SetLvi
        /// completes the item later when the worker delivers it.
        /// </summary>
        private void RefreshLvi(ListViewItem lvi, bool deferSet)
        {
            var csi = (CShItem)lvi.Tag;
            lvi.Text = csi.Name;

            if (!deferSet)
            {
                if (!csi.IsDisk & csi.IsFileSystem & !csi.IsFolder)
                {
                    long ignored = csi.Length;
                }
                if (!csi.IsDisk)
                {
                    if (csi.LastWriteTime != _emptyTimeValue)
                    {
                    }
                }
                if (!csi.IsDisk & csi.IsFileSystem)
                {
                    var sb = new StringBuilder();
                    // Reading attributes can throw, and the exception is swallowed so that one
                    // unreadable item does not stop the listing.
                    try
                    {
                        FileAttributes attrib = csi.Attributes;
                        if ((attrib & FileAttributes.System) == FileAttributes.System)
                        {
                            sb.Append("S");
                        }
                        if ((attrib & FileAttributes.Hidden) == FileAttributes.Hidden)
                        {
                            sb.Append("H");
                        }
                        if ((attrib & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            sb.Append("R");
                        }
                        if ((attrib & FileAttributes.Archive) == FileAttributes.Archive)
                        {
                            sb.Append("A");
                        }
                    }
                    catch
                    {
                    }
                }
                if (!csi.IsDisk)
                {
                    if (csi.CreationTime != _emptyTimeValue)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Used for items filled from the worker's batches: it sets the icon index from the shell
        /// item and then refreshes the item fully.
        /// </summary>
        private void SetLvi(ListViewItem lvi)
        {
            var csi = lvi.Tag as CShItem;
            lvi.ImageIndex = csi.IconIndexNormal;
            RefreshLvi(lvi);
        }

        /// <summary>
        /// Runs on the UI thread at the end of ShredItems. It re-enables the controls, clears
        /// ShredderInWork and builds the message: a cancel is checked first, and success refreshes
        /// the tree. On failure it names the item in the first remaining row. Removals posted
        /// earlier run first, so that row is the first item that was not removed.
        /// </summary>
        private void ShredFinished(ShredderResult result)
        {
            _formMain.SetActionEnabled(true);

            _formMain.ucSettings.SetButtonEnable(true);

            _formMain.progressBarMain.Value = _formMain.progressBarMain.Maximum;
            DgvAddProgressBarTooltip(String.Empty);

            Modify.ShredderInWork = false;

            btnShredNow.Enabled = true;
            btnShredNow.Text = Shredder.ShredNow;

            btnShredderDeleteItem.Enabled = true;
            btnShredderClearList.Enabled = true;
            dgvShredderList.Enabled = true;

            _formMain.ucSettings.SetShredderModeEnable(true);

            var dtShredFinished = DateTime.Now;
            TimeSpan span = dtShredFinished.Subtract(_dtShredStarted);

            string infoText = String.Empty;
            if (Shredder.CancelShred)
            {
                infoText = @"Cancelled.";
            }
            else if (result == ShredderResult.Success)
            {
                infoText = @"Shredding successfully completed.";
                myExpTree.Refresh();
            }
            else
            {
                string fileName = dgvShredderList.Rows[0].Cells[1].Value.ToString();
                string fileType = dgvShredderList.Rows[0].Cells[3].Value.ToString() == "Folder" ? @"folder" : @"file";
                if (result == ShredderResult.AccessError)
                {
                    infoText = String.Format(@"Access denied for {1} '{0}'.", fileName, fileType);
                }
                else if (result == ShredderResult.FileIsReadonly)
                {
                    infoText = String.Format(@"Folder '{0}' contains readonly files and cannot be completely shredded.", fileName);
                }
                else
                {
                    infoText = String.Format(@"Please, close all files in {1} '{0}'.", fileName, fileType);
                }
            }
            infoText += " Shredding took " + Helper.GetCorrectTime(span);

            FormMessage.Show(infoText, Application.ProductName, MessageBoxButtons.OK, @"Cancel");
            _formMain.progressBarMain.Value = 0;
            _formMain.progressBarMain.Hide();

            // _lastSelectedCsi is cleared before reselecting, so the same-folder check in
            // myExpTree_ExpTreeNodeSelected does not skip reloading lvFiles after files were
            // shredded.
            CShItem csi = _lastSelectedCsi;
            _lastSelectedCsi = null;
            myExpTree_ExpTreeNodeSelected(csi.ItemPath, csi);
        }

        /// <summary>
        /// Runs off the UI thread and touches the UI only through BeginInvoke. CancelShred is
        /// checked before each item, so an item already being shredded finishes first. The returned
        /// result holds the last failure, or Success when nothing failed.
        /// </summary>
        private void ShredItems(ShredderItem[] shredderItems)
        {
            try
            {
                var dlgtRemoveItem = new Action<int>(DgvRemoveItem);
                var dlgtShredFin = new DelegateShredderResultParam(ShredFinished);
                var dlgtPbTooltip = new DelegateStringParam(DgvAddProgressBarTooltip);

                ShredderResult result = ShredderResult.Success;
                for (int i = 0; i < shredderItems.Length; i++)
                {
                    string name = shredderItems[i].Name;
                    string path = shredderItems[i].Path;
                    TypeShredderItem type = shredderItems[i].Type;

                    if (Shredder.CancelShred)
                    {
                        break;
                    }

                    BeginInvoke(dlgtPbTooltip, new object[] { "Shredding " + name });

                    ShredderResult shredResult = ShredderResult.Success;
                    if (type == TypeShredderItem.Folder)
                    {
                        var shredder = new Shredder();
                        shredResult = shredder.RecursiveShredder(path, true);
                    }
                    else if (type == TypeShredderItem.File)
                    {
                        var shredder = new ShredderAlgorithm(path);
                        shredResult = shredder.Shred(path);
                    }

                    if (shredResult == ShredderResult.Success)
                    {
                        // call from gui thread; the index is passed now, because a later failure
                        // steps it on before the UI thread runs the removal
                        BeginInvoke(dlgtRemoveItem, _indexItemToRemove);
                    }
                    else
                    {
                        _indexItemToRemove++;
                        result = shredResult;
                    }
                }
                // call from gui thread
                BeginInvoke(dlgtShredFin, result);
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Marks the shredder busy; btnShredNow_Click reads that flag to switch the button between
        /// starting and cancelling. Resetting the removal index here makes the first successful
        /// item remove row 0.
        /// </summary>
        private void ShredStarted()
        {
            Modify.ShredderInWork = true;
            Modify.CleanState = CleaningState.Clean;
            _indexItemToRemove = 0;

            // Сбор статистики
            _dtShredStarted = DateTime.Now;

            btnShredderDeleteItem.Enabled = false;
            btnShredderClearList.Enabled = false;
            dgvShredderList.Enabled = false;

            _formMain.ucSettings.SetShredderModeEnable(false);
        }

        /// <summary>
        /// Builds the layout. Docking runs from the last added control back to the first, so the
        /// tree docks left, lvFiles docks to its right, the button panel docks to the bottom, and
        /// the grid fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            var columnHeadersCellStyle = new DataGridViewCellStyle();
            var defaultCellStyle = new DataGridViewCellStyle();
            var rowHeadersCellStyle = new DataGridViewCellStyle();
            btnShredNow = new KryptonButton();
            btnShredderClearList = new KryptonButton();
            btnShredderDeleteItem = new KryptonButton();
            dgvShredderList = new KryptonDataGridView();
            myExpTree = new ExpTree();
            lvFiles = new ListView();
            columnHeader1 = new ColumnHeader();
            flowLayoutPanelButtonsRight = new FlowLayoutPanel();
            panelButtons = new Panel();
            flowLayoutPanelButtonsLeft = new FlowLayoutPanel();
            ((ISupportInitialize)dgvShredderList).BeginInit();
            flowLayoutPanelButtonsRight.SuspendLayout();
            panelButtons.SuspendLayout();
            flowLayoutPanelButtonsLeft.SuspendLayout();
            SuspendLayout();
            //
            // btnShredNow
            //
            btnShredNow.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnShredNow.ButtonStyle = ButtonStyle.Alternate;
            btnShredNow.Location = new Point(309, 8);
            btnShredNow.Name = "btnShredNow";
            btnShredNow.Size = new Size(130, 36);
            btnShredNow.TabIndex = 55;
            btnShredNow.Values.Text = "Shred";
            btnShredNow.ButtonStyle = ButtonStyle.Standalone;
            btnShredNow.Click += btnShredNow_Click;
            //
            // btnShredderClearList
            //
            btnShredderClearList.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnShredderClearList.Location = new Point(173, 8);
            btnShredderClearList.Name = "btnShredderClearList";
            btnShredderClearList.Size = new Size(130, 36);
            btnShredderClearList.TabIndex = 52;
            btnShredderClearList.Values.Text = "Clear List";
            btnShredderClearList.Click += btnClearAll_Click;
            //
            // btnShredderDeleteItem
            //
            btnShredderDeleteItem.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnShredderDeleteItem.Location = new Point(37, 8);
            btnShredderDeleteItem.Name = "btnShredderDeleteItem";
            btnShredderDeleteItem.Size = new Size(130, 36);
            btnShredderDeleteItem.TabIndex = 51;
            btnShredderDeleteItem.Values.Text = "Clear Items";
            btnShredderDeleteItem.Click += btnRemoveItem_Click;
            //
            // dgvShredderList
            //
            dgvShredderList.AllowDrop = true;
            dgvShredderList.AllowUserToAddRows = false;
            dgvShredderList.AllowUserToDeleteRows = false;
            dgvShredderList.AllowUserToResizeColumns = false;
            dgvShredderList.AllowUserToResizeRows = false;
            dgvShredderList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvShredderList.BackgroundColor = SystemColors.ControlLightLight;
            dgvShredderList.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = SystemColors.Control;
            columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            dgvShredderList.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            dgvShredderList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            dgvShredderList.DefaultCellStyle = defaultCellStyle;
            dgvShredderList.Dock = DockStyle.Fill;
            dgvShredderList.Location = new Point(328, 0);
            dgvShredderList.Name = "dgvShredderList";
            dgvShredderList.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = SystemColors.Control;
            rowHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            dgvShredderList.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            dgvShredderList.RowHeadersVisible = false;
            dgvShredderList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvShredderList.Size = new Size(442, 320);
            dgvShredderList.TabIndex = 26;
            dgvShredderList.DataBindingComplete += dgvShredderList_DataBindingComplete;
            dgvShredderList.DragDrop += dgvShredderList_DragDrop;
            dgvShredderList.DragOver += dgvShredderList_DragOver;
            //
            // myExpTree
            //
            myExpTree.AllowFolderRename = false;
            myExpTree.Cursor = Cursors.Default;
            myExpTree.Dock = DockStyle.Left;
            myExpTree.Location = new Point(0, 0);
            myExpTree.Name = "myExpTree";
            myExpTree.ShowRootLines = false;
            myExpTree.Size = new Size(154, 370);
            myExpTree.StartUpDirectory = ExpTree.StartDir.Desktop;
            myExpTree.TabIndex = 58;
            myExpTree.ExpTreeNodeSelected += new ExpTree.ExpTreeNodeSelectedEventHandler(myExpTree_ExpTreeNodeSelected);
            //
            // lvFiles
            //
            lvFiles.Activation = ItemActivation.OneClick;
            lvFiles.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
            lvFiles.Dock = DockStyle.Left;
            lvFiles.LabelEdit = true;
            lvFiles.Location = new Point(154, 0);
            lvFiles.Name = "lvFiles";
            lvFiles.Size = new Size(174, 370);
            lvFiles.TabIndex = 60;
            lvFiles.UseCompatibleStateImageBehavior = false;
            lvFiles.View = View.Details;
            lvFiles.DoubleClick += lvFiles_DoubleClick;
            //
            // columnHeader1
            //
            columnHeader1.Text = "Name";
            columnHeader1.Width = 170;
            //
            // flowLayoutPanelButtonsRight
            //
            flowLayoutPanelButtonsRight.AutoSize = true;
            flowLayoutPanelButtonsRight.Controls.Add(btnShredNow);
            flowLayoutPanelButtonsRight.Dock = DockStyle.Right;
            flowLayoutPanelButtonsRight.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanelButtonsRight.Location = new Point(634, 0);
            flowLayoutPanelButtonsRight.Name = "flowLayoutPanelButtonsRight";
            flowLayoutPanelButtonsRight.Padding = new Padding(0, 5, 0, 0);
            flowLayoutPanelButtonsRight.Size = new Size(136, 50);
            flowLayoutPanelButtonsRight.TabIndex = 103;
            flowLayoutPanelButtonsRight.WrapContents = false;
            //
            // panelButtons
            //
            panelButtons.Controls.Add(flowLayoutPanelButtonsLeft);
            panelButtons.Controls.Add(flowLayoutPanelButtonsRight);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Location = new Point(0, 320);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new Size(770, 50);
            panelButtons.TabIndex = 155;
            //
            // flowLayoutPanelButtonsLeft
            //
            flowLayoutPanelButtonsLeft.AutoSize = true;
            flowLayoutPanelButtonsLeft.Controls.Add(btnShredderDeleteItem);
            flowLayoutPanelButtonsLeft.Controls.Add(btnShredderClearList);
            flowLayoutPanelButtonsLeft.Dock = DockStyle.Left;
            flowLayoutPanelButtonsLeft.Location = new Point(0, 0);
            flowLayoutPanelButtonsLeft.Name = "flowLayoutPanelButtonsLeft";
            flowLayoutPanelButtonsLeft.Padding = new Padding(0, 5, 0, 0);
            flowLayoutPanelButtonsLeft.Size = new Size(408, 50);
            flowLayoutPanelButtonsLeft.TabIndex = 0;
            flowLayoutPanelButtonsLeft.WrapContents = false;
            //
            // UcShredder
            //
            Controls.Add(dgvShredderList);
            Controls.Add(panelButtons);
            Controls.Add(lvFiles);
            Controls.Add(myExpTree);
            Name = "UcShredder";
            Size = new Size(770, 370);
            ((ISupportInitialize)dgvShredderList).EndInit();
            flowLayoutPanelButtonsRight.ResumeLayout(false);
            panelButtons.ResumeLayout(false);
            panelButtons.PerformLayout();
            flowLayoutPanelButtonsLeft.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion METHODS

        #region EVENTHANDLERS

        /// <summary>
        /// Empties the bound list and so every grid row; nothing is deleted from disk.
        /// </summary>
        private void btnClearAll_Click(object sender, EventArgs e)
        {
            list.Clear();
        }

        /// <summary>
        /// Removes the selected rows through their bound items in the list, as the list field's
        /// note requires; the files stay on disk.
        /// </summary>
        private void btnRemoveItem_Click(object sender, EventArgs e)
        {
            if (dgvShredderList.SelectedRows.Count == 0)
            {
                FormMessage.Show("No files or folders selected.", @"ValsaTo", MessageBoxButtons.OK, @"Cancel");
                return;
            }
            foreach (DataGridViewRow row in dgvShredderList.SelectedRows)
            {
                if (!row.IsNewRow)
                    list.Remove((ShredderItem)row.DataBoundItem);
            }
        }

        /// <summary>
        /// The same button starts a shred and, while ShredderInWork is set, cancels it. The upgrade
        /// check runs before anything else.
        /// </summary>
        private void btnShredNow_Click(object sender, EventArgs e)
        {
            if (FormUpgrade.IsNeedUpgrade(false)) return;
            try
            {
                if (!Modify.ShredderInWork)
                {
                    Shredder.CancelShred = false;

                    int itemsCount = dgvShredderList.RowCount;
                    if (itemsCount == 0)
                    {
                        FormMessage.Show("There are no files or folders to shred.", "ValsaTo", MessageBoxButtons.OK, @"Cancel");
                    }
                    else
                    {
                        if (FormMessage.Show("Shred now?", "ValsaTo", MessageBoxButtons.YesNo, @"Cancel") == DialogResult.Yes)
                        {
                            _formMain.SetActionEnabled(false);

                            // Stays enabled after SetActionEnabled(false), because the button
                            // serves as the cancel button while shredding.
                            btnShredNow.Enabled = true;

                            _formMain.ucSettings.SetButtonEnable(false);

                            _formMain.progressBarMain.Show();

                            long fullSize = 0;
                            int fileCount = 0;

                            ShredStarted();

                            #region --------------- FIS -------------------

                            // Собираем список файлов, отправляемых на шредер. Если файла нет, то удаляем из списка.
                            var itemsToShred = new List<ShredderItem>();
                            // A row whose file or folder is no longer on disk is removed from the
                            // list, and i and itemsCount step back, so the row that moved up is
                            // read next. Example: for A, B (missing), C, B is removed at i = 1, i
                            // drops to 0, and the loop then reads C at 1.
                            for (int i = 0; i < itemsCount; i++)
                            {
                                bool isExists = false;
                                string fType = dgvShredderList.Rows[i].Cells[3].Value.ToString();
                                var shredderItem = new ShredderItem
                                                {
                                                    Name = dgvShredderList.Rows[i].Cells[1].Value.ToString(),
                                                    Path = dgvShredderList.Rows[i].Cells[2].Value.ToString(),
                                                    Type = fType == "Folder" ? TypeShredderItem.Folder : TypeShredderItem.File
                                                };
                                if (shredderItem.Type == TypeShredderItem.Folder)
                                {
                                    if (Directory.Exists(shredderItem.Path))
                                    {
                                        isExists = true;
                                        // Here Size is in bytes, unlike the kilobytes stored in
                                        // the grid's items, because fullSize feeds the progress
                                        // calculation.
                                        shredderItem.Size = ModifyFileSystem.GetDirectorySize(shredderItem.Path);
                                        // A size of -1 marks a folder with a subfolder that cannot be
                                        // read. Listing its files would throw, so they are left out of
                                        // the estimate and the shred reports the access error.
                                        if (shredderItem.Size != -1)
                                            fileCount += Directory.GetFiles(shredderItem.Path, "*", SearchOption.AllDirectories).Length;
                                    }
                                }
                                else if (shredderItem.Type == TypeShredderItem.File)
                                {
                                    if (File.Exists(shredderItem.Path))
                                    {
                                        isExists = true;

                                        var fInfo = new FileInfo(shredderItem.Path);
                                        shredderItem.Size = fInfo.Length;

                                        fileCount++;
                                    }
                                }
                                if (isExists)
                                {
                                    fullSize += shredderItem.Size;

                                    itemsToShred.Add(shredderItem);
                                }
                                else
                                {
                                    list.RemoveAt(i);
                                    i--;
                                    itemsCount--;
                                }
                            }

                            var shredItems = itemsToShred.ToArray();

                            // A single file is shredded with the button disabled, so it cannot be
                            // cancelled; any other batch turns the button into a cancel button.
                            if (itemsToShred.Count == 1 && itemsToShred[0].Type == TypeShredderItem.File)
                            {
                                btnShredNow.Enabled = false;
                            }
                            else
                            {
                                btnShredNow.Text = Shredder.Cancel;
                            }

                            ShredderMode shredderMode = _formMain.ucSettings.ShredderMode;
                            // The progress maximum depends on the chosen shredder mode, the total
                            // bytes and the file count.
                            _formMain.progressBarMain.Maximum = ShredderAlgorithm.GetMaxProgressBar(shredderMode, fullSize, fileCount);

                            var dlg = new DelegateShredItems(ShredItems);
                            // ShredItems runs asynchronously, and this handler returns at once.
                            dlg.BeginInvoke(shredItems, null, null);

                            #endregion ------------- FIS -----------------
                        }
                    }
                }
                else
                {
                    // Cancelling only sets flags. ShredItems sees CancelShred before its next
                    // item, and ShredFinished then reports "Cancelled."
                    Modify.ShredderInWork = false;
                    Shredder.CancelShred = true;
                    btnShredNow.Text = Shredder.Canceling;
                    btnShredNow.Enabled = false;
                }

                DgvAddProgressBarTooltip(String.Empty);
            }
            catch (Exception ex)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, ex);
            }
        }

        /// <summary>
        /// Accepts only file-drop data. Files are added one at a time and the loop stops at the
        /// first file refused by the 1000-row cap; folders are not checked against that cap, and
        /// paths that are neither a file nor a folder are skipped.
        /// </summary>
        private void dgvShredderList_DragDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

            var paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            foreach (string name in paths)
            {
                if (File.Exists(name))
                {
                    if (!AddFilesToShredder(name))
                        return;
                }
                else if (Directory.Exists(name))
                {
                    AddFolderToShredder(name);
                }
            }
        }

        /// <summary>
        /// Always allows a copy, so the drop is permitted for any data; DragDrop then ignores
        /// anything that is not a file drop.
        /// </summary>
        private void dgvShredderList_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void UcShredder_VisibleChanged(object sender, EventArgs e)
        {
            SystemImageListManager.SetListViewImageList(lvFiles, false, false);
            SystemImageListManager.SetListViewImageList(lvFiles, true, false);
        }

        private void lvFiles_HandleCreated(object sender, EventArgs e)
        {
            SystemImageListManager.SetListViewImageList(lvFiles, false, false);
            SystemImageListManager.SetListViewImageList(lvFiles, true, false);
        }

        /// <summary>
        /// A folder expands its node in the tree. A file is opened with Process.Start, and a
        /// failure is shown to the user and logged.
        /// </summary>
        private void lvFiles_DoubleClick(object sender, EventArgs e)
        {
            var csi = lvFiles.SelectedItems[0].Tag as CShItem;
            if (csi.IsFolder)
                myExpTree.ExpandANode(csi, true);
            else
            {
                try
                {
                    Process.Start(csi.Path);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error in starting application");
                    Helper.Log.Error("Form first load ex", ex);
                }
            }
        }

        /// <summary>
        /// Skips a reselect of the folder already shown. The first 32 items are built fully with
        /// icons; the rest are added with text only and filled by the worker. Example: 100 items
        /// give 32 complete items and 68 deferred, delivered as one final Result of 68. At exactly
        /// 32 items no worker starts.
        /// </summary>
        private void myExpTree_ExpTreeNodeSelected(string selPath, CShItem csi)
        {
            if (_lastSelectedCsi != null && (_lastSelectedCsi == csi)) return;

            Cursor = Cursors.WaitCursor;

            ArrayList itemList = csi.GetItems();
            if ((itemList.Count > 0))
            {
                lvFiles.BeginUpdate();

                lvFiles.Items.Clear();

                // The previous folder's shell items are cleared only when a different folder is
                // selected.
                if (_lastSelectedCsi != null && (_lastSelectedCsi != csi))
                {
                    _lastSelectedCsi.ClearItems(true, false);
                }

                lvFiles.Refresh();
                int nReqd = Math.Min(itemList.Count, 32);
                var lviList = new List<ListViewItem>(nReqd);
                for (int i = 0; i <= nReqd - 1; i++)
                {
                    var lvi = MakeLvItem((CShItem)itemList[i]);
                    RefreshLvi(lvi);
                    lvi.ImageIndex = SystemImageListManager.GetIconIndex((CShItem)itemList[i], false, false);
                    lviList.Add(lvi);
                }
                lvFiles.Items.AddRange(lviList.ToArray());

                var remainingList = new List<ListViewItem>(itemList.Count - nReqd);

                if (itemList.Count > nReqd)
                {
                    for (int i = nReqd; i <= itemList.Count - 1; i++)
                    {
                        var lvi = MakeLvItem((CShItem)itemList[i]);
                        RefreshLvi(lvi, true);
                        remainingList.Add(lvi);
                    }
                    lvFiles.Items.AddRange(remainingList.ToArray());
                }

                lvFiles.EndUpdate();

                if (itemList.Count > 32)
                {
                    LoadLvFiles(remainingList);
                }

            }
            else
            {
                lvFiles.Items.Clear();
                if (_lastSelectedCsi != null && (_lastSelectedCsi != csi))
                {
                    _lastSelectedCsi.ClearItems(true, false);
                }
            }
            _lastSelectedCsi = csi;
            lvFiles.Tag = _lastSelectedCsi;

            // A new column sorter is attached after each fill, bound to lvFiles.
            lvFiles.ListViewItemSorter = new LVColSorter(lvFiles);

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// After each bind the icon column is set to a fixed width of 20, while the other columns
        /// fill the rest of the grid through the Fill sizing mode.
        /// </summary>
        private void dgvShredderList_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            dgvShredderList.Columns[0].Width = 20;
        }

        #endregion EVENTHANDLERS
    }
}
