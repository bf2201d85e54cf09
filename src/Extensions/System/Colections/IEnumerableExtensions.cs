/*
 * Both methods copy the sequence into a new List<T>, and ToArray then copies that list into an
 * array.
 */
using System.Collections.Generic;
using System.Linq;

namespace Extensions.System.Colections
{
    public static class IEnumerableExtensions
    {
        public static T[] ToArray<T>(this IEnumerable<T> enumerableSet)
        {
            return new List<T>(enumerableSet).ToArray();
        }

        public static IList<T> ToList<T>(this IEnumerable<T> enumerableSet)
        {
            return new List<T>(enumerableSet);
        }
    }
}
