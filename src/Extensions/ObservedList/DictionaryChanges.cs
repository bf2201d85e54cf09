/*
 * Holds one dictionary change: its kind plus the key/value pairs that were added and removed. The
 * constructor copies both lists, so later edits to the caller's lists do not show through. The
 * properties return read-only wrappers over those copies. Passing a null list makes the List
 * constructor throw.
 */
using System.Collections.Generic;
namespace Extensions.ObservedList
{
    public class DictionaryChanges<TKey, TValue>
    {
        public DictionaryChanges(DictionaryChangeType changeType, IList<KeyValuePair<TKey, TValue>> addedItems,
            IList<KeyValuePair<TKey, TValue>> removedItems)
        {
            this.changeType = changeType;
            addedItemList = new List<KeyValuePair<TKey, TValue>>(addedItems);
            removedItemList = new List<KeyValuePair<TKey, TValue>>(removedItems);
        }

        private DictionaryChangeType changeType;
        private List<KeyValuePair<TKey, TValue>> addedItemList;
        private List<KeyValuePair<TKey, TValue>> removedItemList;

        public DictionaryChangeType ChangeType
        {
            get { return changeType; }
        }

        public IList<KeyValuePair<TKey, TValue>> AddedItems
        {
            get { return addedItemList.AsReadOnly(); }
        }

        public IList<KeyValuePair<TKey, TValue>> RemovedItems
        {
            get { return removedItemList.AsReadOnly(); }
        }
    }
}
