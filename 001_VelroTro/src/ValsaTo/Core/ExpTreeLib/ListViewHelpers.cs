// The list view's helpers of ExpTreeLib. The Windows shell's image list and OLE drag helpers do not exist under Mono:
// items get no icon, and dragging uses standard WinForms drag and drop with file-drop data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ValsaTo.Core.ExpTreeLib
{
    /// <summary>
    /// The list views' image lists. No shell icons here: the lists are empty and no item has an icon.
    /// </summary>
    public static class SystemImageListManager
    {
        private static readonly ImageList SmallImageList = new ImageList();
        private static readonly ImageList LargeImageList = new ImageList { ImageSize = new Size(32, 32) };

        public static void SetListViewImageList(ListView listView, bool forLargeIcons, bool forceLoad)
        {
            if (forLargeIcons)
                listView.LargeImageList = LargeImageList;
            else
                listView.SmallImageList = SmallImageList;
        }

        public static int GetIconIndex(CShItem item, bool getOpenIcon, bool getSelectedIcon)
        {
            return -1;
        }
    }

    /// <summary>
    /// Sorts the items of a list view of CShItems: folders before files, then by name, in the list view's sort order.
    /// </summary>
    public class LVColSorter : IComparer
    {
        private readonly ListView _listView;

        public LVColSorter(ListView listView)
        {
            _listView = listView;
        }

        public int Compare(object x, object y)
        {
            ListViewItem a = (ListViewItem)x, b = (ListViewItem)y;
            bool aIsFolder = ((CShItem)a.Tag).IsFolder, bIsFolder = ((CShItem)b.Tag).IsFolder;
            if (aIsFolder != bIsFolder) return aIsFolder ? -1 : 1;
            int result = String.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase);
            return _listView.Sorting == SortOrder.Descending ? -result : result;
        }
    }

    public class DragStartEventArgs : EventArgs
    {
        public DragStartEventArgs(string[] paths)
        {
            Paths = paths;
        }

        /// <summary>The paths of the dragged items.</summary>
        public string[] Paths { get; private set; }
    }

    /// <summary>
    /// Lets the selected items of a list view of CShItems be dragged out as a file drop.
    /// </summary>
    public class CDragWrapper
    {
        private readonly ListView _listView;

        public event DragStartEventHandler DragStart;

        public CDragWrapper(ListView listView)
        {
            _listView = listView;
            listView.ItemDrag += ListView_ItemDrag;
        }

        private void ListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var paths = new List<string>();
            foreach (ListViewItem item in _listView.SelectedItems) paths.Add(((CShItem)item.Tag).Path);
            if (paths.Count == 0) return;
            if (DragStart != null) DragStart(this, new DragStartEventArgs(paths.ToArray()));
            _listView.DoDragDrop(new DataObject(DataFormats.FileDrop, paths.ToArray()), DragDropEffects.Copy | DragDropEffects.Move);
        }
    }

    /// <summary>
    /// Makes a list view of CShItems a drop target: files and folders dropped on a folder item, or on the list
    /// itself (the folder in the list view's Tag), are moved into that folder and leave the list.
    /// </summary>
    public class ClvDropWrapper
    {
        private readonly ListView _listView;

        public ClvDropWrapper(ListView listView)
        {
            _listView = listView;
            listView.AllowDrop = true;
            listView.DragOver += (s, e) => e.Effect = GetTarget(e) != null ? DragDropEffects.Move : DragDropEffects.None;
            listView.DragDrop += ListView_DragDrop;
        }

        /// <summary>
        /// The folder a file drop goes to; null when it is not a file drop, or a dropped item is that folder or already in it.
        /// </summary>
        private string GetTarget(DragEventArgs e)
        {
            var paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            Point point = _listView.PointToClient(new Point(e.X, e.Y));
            ListViewItem hit = _listView.GetItemAt(point.X, point.Y);
            var folder = hit != null && ((CShItem)hit.Tag).IsFolder ? (CShItem)hit.Tag : _listView.Tag as CShItem;
            if (paths == null || folder == null) return null;
            foreach (string path in paths)
            {
                if (path == folder.Path || Path.GetDirectoryName(path) == folder.Path) return null;
            }
            return folder.Path;
        }

        private void ListView_DragDrop(object sender, DragEventArgs e)
        {
            string target = GetTarget(e);
            if (target == null) return;
            foreach (string path in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                try
                {
                    string destination = Path.Combine(target, Path.GetFileName(path));
                    if (Directory.Exists(path))
                        Directory.Move(path, destination);
                    else
                        File.Move(path, destination);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                for (int i = _listView.Items.Count - 1; i >= 0; i--)
                {
                    if (((CShItem)_listView.Items[i].Tag).Path == path) _listView.Items.RemoveAt(i);
                }
            }
        }
    }
}
