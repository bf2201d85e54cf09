using UnityEngine;

namespace Extensions.UnityEngine
{
    /// <summary>
    /// Draws from UnityEngine.Random, so seeding the engine's generator repeats the results.
    /// </summary>
    public static class RandomUtil
    {
        /// <summary>
        /// Gaussian with the range midpoint as mean and half the width as sigma; values may fall outside.
        /// </summary>
        public static float NextGaussianRanged(float min, float max)
        {
            float rand1 = 1f - global::UnityEngine.Random.value;
            float rand2 = global::UnityEngine.Random.value;
            float gauss = Mathf.Sqrt(-2f * Mathf.Log(rand1)) * Mathf.Sin(2f * Mathf.PI * rand2);
            return (min + max) * 0.5f + Mathf.Abs(max - min) * 0.5f * gauss;
        }

        /// <summary>
        /// One of the items, each as likely.
        /// </summary>
        public static T NextInRange<T>(params T[] items)
        {
            return items[global::UnityEngine.Random.Range(0, items.Length)];
        }
    }
}
