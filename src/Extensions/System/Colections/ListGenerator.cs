/*
 * Builds lists of one repeated item or of evenly stepped numbers.
 */
using System.Collections.Generic;

namespace Extensions.System.Colections
{
	public static class ListGenerator
	{
		public static List<T> Repeat<T> (T item, int count)
		{
			List<T> ret = new List<T>(count);
			for (int i = 0; i < count; i++) {
				ret.Add (item);
			}
			return ret;
		}

		public static List<int> IntegerRange (int start, int end, int step = 1)
		{
			List<int> ret = new List<int>();
			// The end is exclusive: IntegerRange(0, 5, 2) yields 0, 2, 4, and if start is at or
			// past end the list is empty.
			for (int i = start; i < end; i += step) {
				ret.Add (i);
			}
			return ret;
		}

		public static List<float> FloatRange (float start, float end, float step = 1f)
		{
			List<float> ret = new List<float>();
			// The step is added again on each pass, so float rounding can build up over many
			// steps.
			for (float i = start; i < end; i += step) {
				ret.Add (i);
			}
			return ret;
		}
	}
}
