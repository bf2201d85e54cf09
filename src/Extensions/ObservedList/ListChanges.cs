/*
 * Holds one list change: its kind and copies of the added and removed items. The item properties
 * are handed out as read-only wrappers, so handlers cannot alter what other handlers see.
 */
using System.Collections.Generic;
namespace Extensions.ObservedList
{
    public class ListChanges<T>
    {
        public ListChanges(ListChangeType changeType, IList<T> addedItems, IList<T> removedItems)
        {
            this.changeType = changeType;
            addedItemList = new List<T>(addedItems);
            removedItemList = new List<T>(removedItems);
        }

        private ListChangeType changeType;
        private List<T> addedItemList;
        private List<T> removedItemList;

        public ListChangeType ChangeType
        {
            get { return changeType; }
        }

        public IList<T> AddedItems
        {
            get { return addedItemList.AsReadOnly(); }
        }

        public IList<T> RemovedItems
        {
            get { return removedItemList.AsReadOnly(); }
        }
    }
}
