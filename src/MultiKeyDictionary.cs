/*
 * Two-level dictionary from a first key to an inner dictionary of second keys and values. Reading
 * the indexer creates a missing inner dictionary on demand.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// If Key not exists a new sub-dictioanry is created
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> dict;
            TryGetValue(key, out dict);
            return dict;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        // Uses TryGetValue rather than the indexer, so this check never adds an empty inner
        // dictionary; a missing first key leaves dict null and returns false.
        Dictionary<T2, T3> dict;
        TryGetValue(key1, out dict);
        if (dict == null)
            return false;
        return dict.ContainsKey(key2);
    }
}
