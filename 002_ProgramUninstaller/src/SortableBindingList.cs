using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ProgramUninstaller
{
    /// <summary>
    /// A binding list that sorts in place. Subclasses may supply the comparison for each property; by default
    /// values compare as in OnComparison.
    /// </summary>
    public abstract class SortableBindingList<T> : BindingList<T> where T : class
    {
        protected SortableBindingList()
        {
        }

        private ListSortDirection _sortDirection = ListSortDirection.Ascending;
        private bool _isSorted;
        private PropertyDescriptor _sortProperty;

        protected virtual Comparison<T> GetComparer(PropertyDescriptor prop)
        {
            _sortProperty = prop;
            return OnComparison;
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }

        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }            
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }            
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        protected override void RemoveSortCore()
        {
            _sortDirection = ListSortDirection.Ascending;
            _sortProperty = null;
            _isSorted = false;
        }

        /// <summary>
        /// Only properties whose type implements IComparable are reordered, but every request is
        /// still reported as sorted. Descending order is the ascending result reversed. A Reset
        /// tells bound views to show the new order; it skips subclass overrides of OnListChanged.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            var items = Items as List<T>;

            if (prop.PropertyType.GetInterface("IComparable") != null)
            {
                Comparison<T> comparer = GetComparer(prop);
                items.Sort(comparer);
                if (direction == ListSortDirection.Descending)
                {
                    items.Reverse();
                }
            }

            _isSorted = true;
            _sortProperty = prop;
            _sortDirection = direction;
            if (RaiseListChangedEvents)
                base.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        private int Compare(T lhs, T rhs)
        {
            var result = OnComparison(lhs, rhs);
            if (_sortDirection == ListSortDirection.Descending)
                result = -result;
            return result;
        }
        /// <summary>
        /// Null items or values sort first. Values that are not IComparable and not equal compare
        /// by their string form.
        /// </summary>
        private int OnComparison(T lhs, T rhs)
        {
            object lhsValue = lhs == null ? null : _sortProperty.GetValue(lhs);
            object rhsValue = rhs == null ? null : _sortProperty.GetValue(rhs);

            if (lhsValue == null)
            {
                return (rhsValue == null) ? 0 : -1;
            }

            if (rhsValue == null)
            {
                return 1;
            }

            if (lhsValue is IComparable)
            {
                return ((IComparable)lhsValue).CompareTo(rhsValue);
            }

            if (lhsValue.Equals(rhsValue))
            {
                return 0;
            }

            return lhsValue.ToString().CompareTo(rhsValue.ToString());
        }
    }
}
