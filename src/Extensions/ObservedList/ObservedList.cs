/*
 * Forwards to a private List and raises one ListChanges event per mutation. Each event carries the
 * added and removed items but no index. Every event is raised after the list is updated, so
 * handlers see the new contents. The indexer setter is the only mutator that stays silent, and it
 * does so when the new value equals the old.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace Extensions.ObservedList
{
    public class ObservedList<T> : IList<T>
    {
        public ObservedList()
        {
            currentList = new List<T>();
        }
        public ObservedList(int capacity)
        {
            currentList = new List<T>(capacity);
        }
        public ObservedList(IEnumerable<T> collection)
        {
            currentList = new List<T>(collection);
        }

        /// <summary>
        /// The empty default handler means invoking the event needs no null check.
        /// </summary>
        public event Action<ListChanges<T>> OnListChanged = (a) => { };

        private List<T> currentList;

        public T this[int index]
        {
            get { return currentList[index]; }
            set
            {
                // The old value is read first, both for the equality test and for RemovedItems. An
                // out-of-range index throws before anything changes.
                T previous = currentList[index];
                currentList[index] = value;
                if(!EqualityComparer<T>.Default.Equals(previous, value))
                {
                    OnListChanged(new ListChanges<T>(
                        ListChangeType.Change,
                        new List<T>() { value },
                        new List<T>() { previous }));
                }
            }
        }

        public int Count
        {
            get { return currentList.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((IList<T>)currentList).IsReadOnly; }
        }

        public void AddRange(IEnumerable<T> collection)
        {
            // The items are read once, then all added, then a single Insertion event lists them
            // together.
            List<T> addedItems = new List<T>(collection);
            // Copying first also means that passing this list as its own source does not enumerate
            // the inner list while it grows.
            foreach (var item in addedItems)
            {
                currentList.Add(item);
            }
            // An empty source still raises an Insertion event, with an empty AddedItems list.
            OnListChanged(new ListChanges<T>(
                        ListChangeType.Insertion,
                        addedItems,
                        new List<T>()));
        }

        /// <summary>
        /// Returns a new array, so writing to it does not touch the list or raise events.
        /// </summary>
        public T[] ToArray()
        {
            T[] array = new T[currentList.Count];
            for (int i = 0; i < currentList.Count; i++)
            {
                array[i] = currentList[i];
            }
            return array;
        }

        public void Add(T item)
        {
            currentList.Add(item);
            OnListChanged(new ListChanges<T>(
                        ListChangeType.Insertion,
                        new List<T>() { item },
                        new List<T>()));
        }
        
        public void Clear()
        {
            // The removed items are copied before clearing. Clearing an empty list still raises a
            // Deletion event with no items.
            List<T> removedItems = new List<T>(currentList);
            currentList.Clear();
            OnListChanged(new ListChanges<T>(
                        ListChangeType.Deletion,
                        new List<T>(),
                        removedItems));
        }

        public bool Contains(T item)
        {
            return currentList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            currentList.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return currentList.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return currentList.IndexOf(item);
        }

        /// <summary>
        /// The event gives the item but not the index it was inserted at.
        /// </summary>
        public void Insert(int index, T item)
        {
            currentList.Insert(index, item);
            OnListChanged(new ListChanges<T>(
                        ListChangeType.Insertion,
                        new List<T>() { item },
                        new List<T>()));
        }

        public bool Remove(T item)
        {
            // List.Remove deletes only the first equal item, and the event is raised only if one
            // was found.
            bool removed = currentList.Remove(item);
            if (removed)
            {
                OnListChanged(new ListChanges<T>(
                        ListChangeType.Deletion,
                        new List<T>(),
                        new List<T>() { item }));
            }
            return removed;
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so it can be reported. An invalid index throws here,
            // before any change.
            T item = currentList[index];
            currentList.RemoveAt(index);
            OnListChanged(new ListChanges<T>(
                        ListChangeType.Deletion,
                        new List<T>(),
                        new List<T>() {item}));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return currentList.GetEnumerator();
        }
    }
}
