using System.Collections.Generic;
using UnityEngine;

namespace Extensions.UnityEngine
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The T of each direct child, in child order; children without one are skipped.
        /// </summary>
        public static T[] ChildrenAsComponents<T>(this Transform transform) where T : Component
        {
            List<T> components = new List<T>();
            for (int i = 0; i < transform.childCount; i++)
            {
                T component = transform.GetChild(i).GetComponent<T>();
                if (component != null)
                {
                    components.Add(component);
                }
            }
            return components.ToArray();
        }
    }
}
