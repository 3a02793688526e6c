/*
 * Lets a caller raise a Replace notification for an item already in the collection, so bound lists
 * redraw it after its content changed in place.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TorvoNex.Utils
{
    /// <summary>
    /// An ObservableCollection that can tell its lists that one item's content changed.
    /// </summary>
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        public CustomObservableCollection()
        {
        }

        public CustomObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        public void ReportItemChange(T item)
        {
            var index = IndexOf(item);
            // An item not in the collection (index -1) raises nothing; with duplicates only the
            // first match is reported.
            if (index >= 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, index));
        }
    }
}
