namespace Extensions.System
{
    public static class IntExtensions
    {
        /// <summary>
        /// The value kept within min..max, both included.
        /// </summary>
        public static int ClampTo(this int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>
        /// Negative values become 0.
        /// </summary>
        public static int ClampToPositive(this int value)
        {
            return value < 0 ? 0 : value;
        }

        /// <summary>
        /// Remainder in 0..n-1, also for negative values: (-1).Mod(5) is 4, so an index wraps both ways.
        /// </summary>
        public static int Mod(this int value, int n)
        {
            int r = value % n;
            return r < 0 ? r + n : r;
        }
    }
}
