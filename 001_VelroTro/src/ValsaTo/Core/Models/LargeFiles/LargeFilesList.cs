/*
 * Keeps the bindable large-file list and narrows it by file type. Setting Filter snapshots all
 * items into _unfiltered and rebuilds the visible list from that snapshot by extension. A null or
 * unknown filter restores everything and drops the snapshot. Removal, clearing and change
 * notifications keep the snapshot in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ProgramUninstaller;

namespace ValsaTo.Core.Models.LargeFiles
{
    /// <summary>Класс коллекции списка больших файлов</summary>
    internal sealed class LargeFilesList : SortableBindingList<LargeFilesListItem>, IBindingListView
    {
        /// <summary>Коллекция всех элементов без фильтрации</summary>
        readonly List<LargeFilesListItem> _unfiltered = new List<LargeFilesListItem>();

        /// <summary>Строка фильтрации выдачи элементов</summary>
        private string _filter;

        /// <summary>Свойство строки фильтра</summary>
        public string Filter
        {
            get
            {
                return this._filter;
            }
            set
            {
                // Setting the same value does nothing, so repeated resets to null from other
                // members return here.
                if (this._filter == value) return;

                // Events stay off during the rebuild so bound controls get one Reset at the end.
                this.RaiseListChangedEvents = false;
                // The snapshot is taken only when it is empty, so switching straight from one
                // filter to another reuses it and items hidden by the first filter are not lost.
                if (_unfiltered.Count == 0)
                {
                    foreach (LargeFilesListItem item in this)
                        this._unfiltered.Add(item);
                }

                this._filter = value;

                // Only the enum names pick an extension list; any other value, including null,
                // means show all.
                string[] extensionsList = null;
                if (this._filter == LargeFilesFilter.Compressed.ToString())
                    extensionsList = new[] { ".zip", ".7z", ".rar", ".cab", ".iso", ".tar", ".sfx" };
                else if (this._filter == LargeFilesFilter.Images.ToString())
                    extensionsList = new[] { ".png", ".jpg", ".gif", ".bmp", ".jpeg", ".psd" };
                else if (this._filter == LargeFilesFilter.Music.ToString())
                    extensionsList = new[] { ".mp3", ".wav", ".flac", ".ogg", ".wma" };
                else if (this._filter == LargeFilesFilter.Videos.ToString())
                    extensionsList = new[] { ".avi", ".mp4", ".mpg", ".mkv", ".vob", ".mov", ".m4v", ".mpeg", ".wmv" };

                // Calls the base version so this class's override does not reset Filter and wipe
                // the snapshot.
                base.ClearItems();

                foreach (LargeFilesListItem item in _unfiltered)
                {
                    // Lowercasing lets "Movie.MKV" give ".mkv" and pass the Videos filter.
                    if (extensionsList == null || extensionsList.Contains(Path.GetExtension(item.FilePath).ToLower()))
                    {
                        this.Items.Add(item);
                    }
                }

                // With everything back in view the snapshot is dropped, so the next filter
                // snapshots the current items afresh.
                if (extensionsList == null) 
                    this._unfiltered.Clear();

                if (base.IsSortedCore)
                    base.ApplySortCore(base.SortPropertyCore, base.SortDirectionCore);

                this.RaiseListChangedEvents = true;
                // Raised through base so the override, which resets Filter, is bypassed.
                base.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        /// <summary>Поддерживает ли филтрацию</summary>
        public bool SupportsFiltering { get { return true; } }

        /// <summary>Поддерживает ли сортировку</summary>
        public bool SupportsAdvancedSorting { get { return false; } }

        /// <summary>Свойсство правил сортировки</summary>
        public ListSortDescriptionCollection SortDescriptions { get { throw new NotImplementedException(); } }

        protected override Comparison<LargeFilesListItem> GetComparer(PropertyDescriptor prop)
        {
            // FilePath sorts in ordinal, case-sensitive order, FileSize numerically, and other
            // IComparable properties through their reflected values; anything else compares as
            // equal.
            if (prop.Name == "FilePath")
            {
                return (p1, p2) => String.Compare(p1.FilePath, p2.FilePath, StringComparison.Ordinal);
            }
            else if (prop.Name == "FileSize")
                return (p1, p2) =>
                { 
                    // Compares the ulong sizes directly, so 100 against 200 gives -1.
                    if (p1.FileSize < p2.FileSize) return -1; else if (p1.FileSize > p2.FileSize) return 1; else return 0;
                };
            else if (prop.PropertyType.GetInterface("IComparable") != null)
            {
                return delegate(LargeFilesListItem p1, LargeFilesListItem p2)
                    {
                        return ((IComparable)prop.GetValue(p1)).CompareTo(prop.GetValue(p2));
                    };
            }

            return (p1, p2) => 0;
        }

        /// <summary>Осуществляет сортировку на основе правил сортировки</summary>
        /// <param name="sorts">Правила сортировки</param>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            throw new NotImplementedException();
        }

        /// <summary>Снимает фильтрацию</summary>
        public void RemoveFilter()
        {
            this.Filter = null;
        }

        /// <summary>Переопределение имплементации события изменения данных в списке</summary>
        /// <param name="e">Аргументы события</param>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // Any change reported here first clears an active filter so the full list is shown.
            this.Filter = null;
            base.OnListChanged(e);
        }

        /// <summary>
        /// Removes all elements from the collection. 
        /// </summary>
        protected override void ClearItems()
        {
            // The filter reset brings the full list back before the snapshot and items are
            // cleared.
            this.Filter = null;
            this._unfiltered.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove. </param>
        protected override void RemoveItem(int index)
        {
            // Also removed from the snapshot so the item does not reappear when the filter
            // changes.
            this._unfiltered.Remove(this.Items[index]);
            base.RemoveItem(index);
        }
    }
}
