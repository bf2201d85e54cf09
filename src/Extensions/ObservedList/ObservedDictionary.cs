/*
 * Forwards every read and write to a private Dictionary and raises one DictionaryChanges event for
 * each successful mutation. Lookups, key and value views, enumeration and CopyTo pass straight
 * through without events. Each mutator updates the dictionary, or captures the pairs it will
 * remove, before raising the event. A failed mutation, such as a duplicate key in Add or a missing
 * item in Remove, raises nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace Extensions.ObservedList
{
    /// <summary>
    /// Wraps a Dictionary and raises OnDictionaryChanged after Add, the indexer, Remove and Clear
    /// change the contents, so handlers already see the new state.
    /// </summary>
    public class ObservedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        public ObservedDictionary()
        {
            currentDictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// The empty default handler lets the event be invoked without a null check.
        /// </summary>
        public event Action<DictionaryChanges<TKey, TValue>> OnDictionaryChanged = (a) => { };

        private Dictionary<TKey, TValue> currentDictionary;

        public TValue this[TKey key]
        {
            get { return currentDictionary[key]; }
            set
            {
                // A new key is an Insertion; a new value for a key is a Change, announced only
                // when it differs, as in ObservedList.
                TValue previous;
                bool existed = currentDictionary.TryGetValue(key, out previous);
                currentDictionary[key] = value;
                if (!existed || !EqualityComparer<TValue>.Default.Equals(previous, value))
                {
                    // For a Change, RemovedItems holds the old pair and AddedItems the new one.
                    // For an Insertion, RemovedItems is empty.
                    OnDictionaryChanged(new DictionaryChanges<TKey, TValue>(
                        existed ? DictionaryChangeType.Change : DictionaryChangeType.Insertion,
                        new List<KeyValuePair<TKey, TValue>>() { new KeyValuePair<TKey, TValue>(key, value) },
                        existed ? new List<KeyValuePair<TKey, TValue>>() { new KeyValuePair<TKey, TValue>(key, previous) } : new List<KeyValuePair<TKey, TValue>>()));
                }
            }
        }

        public int Count
        {
            get { return currentDictionary.Count; }
        }

        public bool IsReadOnly
        {
            // Dictionary reports false here, so this wrapper is writable.
            get { return ((IDictionary<TKey, TValue>)currentDictionary).IsReadOnly; }
        }

        public ICollection<TKey> Keys
        {
            // Returns the inner dictionary's live key view. It reflects later changes, and changes
            // while enumerating it make enumeration throw.
            get { return currentDictionary.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return currentDictionary.Values; }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            // Dictionary.Add throws on an existing key before the event line, so a duplicate
            // produces no notification.
            currentDictionary.Add(item.Key, item.Value);
            DictionaryChanges<TKey, TValue> change = new DictionaryChanges<TKey, TValue>(
                DictionaryChangeType.Insertion,
                new List<KeyValuePair<TKey, TValue>>() { item },
                new List<KeyValuePair<TKey, TValue>>());
            OnDictionaryChanged(change);
        }

        /// <summary>
        /// Same path as the pair overload: a duplicate key throws and raises nothing.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            currentDictionary.Add(key, value);
            DictionaryChanges<TKey, TValue> change = new DictionaryChanges<TKey, TValue>(
                DictionaryChangeType.Insertion,
                new List<KeyValuePair<TKey, TValue>>() { new KeyValuePair<TKey, TValue>(key, value) },
                new List<KeyValuePair<TKey, TValue>>());
            OnDictionaryChanged(change);
        }

        public void Clear()
        {
            // The pairs are snapshotted before Clear because afterwards the dictionary has nothing
            // left to report.
            List<KeyValuePair<TKey, TValue>> removedItems = new List<KeyValuePair<TKey, TValue>>(currentDictionary.Count);
            foreach (TKey key in currentDictionary.Keys)
            {
                removedItems.Add(new KeyValuePair<TKey, TValue>(key, currentDictionary[key]));
            }
            // An already empty dictionary still raises a Deletion event, with an empty
            // RemovedItems list.
            DictionaryChanges<TKey, TValue> change = new DictionaryChanges<TKey, TValue>(
                 DictionaryChangeType.Deletion,
                 new List<KeyValuePair<TKey, TValue>>(),
                 removedItems);
            currentDictionary.Clear();
            OnDictionaryChanged(change);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((IDictionary<TKey, TValue>)currentDictionary).Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            return currentDictionary.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((IDictionary<TKey, TValue>)currentDictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return ((IDictionary<TKey, TValue>)currentDictionary).GetEnumerator();
        }

        /// <summary>
        /// Removal through the collection interface succeeds only if the key is present and its
        /// stored value equals item.Value. The change object is built in advance but raised only on
        /// success.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            DictionaryChanges<TKey, TValue> change = new DictionaryChanges<TKey, TValue>(
                DictionaryChangeType.Deletion,
                new List<KeyValuePair<TKey,TValue>>(),
                new List<KeyValuePair<TKey, TValue>>() { item });
            bool removed = ((IDictionary<TKey, TValue>)currentDictionary).Remove(item);
            if (removed)
            {
                OnDictionaryChanged(change);
            }
            return removed;
        }

        /// <summary>
        /// The current value is read before removal so the event can report the full pair. A
        /// missing key returns false without an event.
        /// </summary>
        public bool Remove(TKey key)
        {
            if (currentDictionary.ContainsKey(key))
            {
                DictionaryChanges<TKey, TValue> change = new DictionaryChanges<TKey, TValue>(
                    DictionaryChangeType.Deletion,
                    new List<KeyValuePair<TKey, TValue>>(),
                    new List<KeyValuePair<TKey, TValue>>() { new KeyValuePair<TKey, TValue>(key, currentDictionary[key]) });
                currentDictionary.Remove(key);
                OnDictionaryChanged(change);
                return true;
            }
            return false;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return currentDictionary.TryGetValue(key, out value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return currentDictionary.GetEnumerator();
        }
    }
}
