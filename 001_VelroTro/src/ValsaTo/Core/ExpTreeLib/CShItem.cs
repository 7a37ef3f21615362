// ExpTreeLib here is written over System.IO: the Windows shell namespace (IShellFolder) it stood on does not exist under Mono.
using System;
using System.Collections;
using System.IO;
using ValsaTo.Core.ExpTreeLib.Interop;

namespace ValsaTo.Core.ExpTreeLib
{
    /// <summary>
    /// A file-system item (drive, folder or file) as shown by ExpTree and listed in a ListView.
    /// </summary>
    public class CShItem
    {
        private FileSystemInfo _info;
        private readonly bool _isDesktop;
        private ShellAPI.W32Find_Data _w32Data;
        private ArrayList _items;

        internal CShItem(FileSystemInfo info, CShItem parent, bool isDesktop = false)
        {
            _info = info;
            Parent = parent;
            _isDesktop = isDesktop;
        }

        /// <summary>
        /// The Desktop: the items of the desktop folder, with the machine's drives beside them.
        /// </summary>
        internal static CShItem GetDeskTop()
        {
            return new CShItem(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)), null, true);
        }

        public CShItem Parent { get; private set; }

        public string Path { get { return _info.FullName; } }

        public string ItemPath { get { return Path; } }

        public string Name { get { return _isDesktop ? "Desktop" : _info.Name; } }

        public string DisplayName { get { return Name; } }

        public bool IsFolder { get { return _info is DirectoryInfo; } }

        public bool IsDisk { get { return !_isDesktop && IsFolder && ((DirectoryInfo)_info).Parent == null; } }

        public bool IsFileSystem { get { return _info.Exists; } }

        public FileAttributes Attributes { get { return _info.Attributes; } }

        public long Length { get { var file = _info as FileInfo; return file != null && file.Exists ? file.Length : 0; } }

        public DateTime LastWriteTime { get { return _info.LastWriteTime; } }

        public DateTime CreationTime { get { return _info.CreationTime; } }

        public int IconIndexNormal { get { return SystemImageListManager.GetIconIndex(this, false, false); } }

        /// <summary>
        /// The item's entry from a listing of its folder: the item then reads its attributes, size and times from it.
        /// </summary>
        public ShellAPI.W32Find_Data W32Data
        {
            get { return _w32Data; }
            set
            {
                _w32Data = value;
                if (value != null && value.Info != null) _info = value.Info;
            }
        }

        /// <summary>
        /// Reads the folder's items (folders and files) afresh; a folder that cannot be read gives none.
        /// </summary>
        public ArrayList GetItems()
        {
            _items = new ArrayList();
            try
            {
                if (IsFolder && _info.Exists)
                {
                    foreach (FileSystemInfo info in ((DirectoryInfo)_info).EnumerateFileSystemInfos())
                        _items.Add(new CShItem(info, this));
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
            if (_isDesktop)
            {
                foreach (string drive in Environment.GetLogicalDrives())
                    _items.Add(new CShItem(new DirectoryInfo(drive), this));
            }
            return _items;
        }

        /// <summary>
        /// Releases the files and/or folders kept from the last GetItems.
        /// </summary>
        public void ClearItems(bool files, bool folders)
        {
            if (_items == null) return;
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if (((CShItem)_items[i]).IsFolder ? folders : files) _items.RemoveAt(i);
            }
        }
    }
}
