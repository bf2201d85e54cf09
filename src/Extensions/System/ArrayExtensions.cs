namespace Extensions.System
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// A new array one longer, with item at the end; the original is left as it was.
        /// </summary>
        public static T[] AppendAndReturn<T>(this T[] array, T item)
        {
            T[] result = new T[array.Length + 1];
            array.CopyTo(result, 0);
            result[array.Length] = item;
            return result;
        }
    }
}
