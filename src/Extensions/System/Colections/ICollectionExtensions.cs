/*
 * Extension methods for non-generic collections: an emptiness test and two ways of joining
 * elements into one string. A null or empty collection joins to an empty string, and null elements
 * print as "null".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Extensions.System.Colections
{
    public static class ICollectionExtensions
    {
        public static bool IsEmpty(this ICollection collection)
        {
            // Unlike ItemListToString, there is no null check here.
            return collection.Count <= 0;
        }

        /// <summary>
        /// Convert a list to a readable string
        /// </summary>
        public static String ItemListToString(this ICollection c, string separator)
        {
            if (c == null)
            {
                return String.Empty;
            }

            if (c.Count == 0)
            {
                return String.Empty;
            }

            StringBuilder buffer = new StringBuilder();

            foreach (object element in c)
            {
                // Each element gets a trailing separator, the last one included; for example, {1,
                // null} with ", " builds "1, null, ".
                buffer.Append((element != null ? element.ToString() + separator : "null" + separator));
            }

            // Cutting separator.Length characters off the end removes that final separator, which
            // gives "1, null".
            return buffer.ToString(0, buffer.Length - separator.Length);
        }

        /// <summary>
        /// Convert a list to a readable string
        /// </summary>
        public static String ItemListToString(this ICollection c, string separator, string prefix, string suffix)
        {
            if (c == null)
            {
                return String.Empty;
            }

            if (c.Count == 0)
            {
                return String.Empty;
            }

            StringBuilder buffer = new StringBuilder(prefix);

            foreach (object element in c)
            {
                buffer.Append((element != null ? element.ToString() + separator : "null" + separator));
            }

            // The prefix is already in the buffer, so only the final separator is trimmed before
            // the suffix is added; for example, {1, 2} with ",", "[", "]" gives "[1,2]".
            return buffer.ToString(0, buffer.Length - separator.Length) + suffix;
        }
    }
}
