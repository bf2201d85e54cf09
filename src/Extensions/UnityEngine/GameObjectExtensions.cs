using UnityEngine;

namespace Extensions.UnityEngine
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Checks to see if the current gameObject or any of its ancestors has this component
        /// </summary>
        public static T GetComponentInAncestor<T>(this GameObject g) where T : Component
        {
            // A null or destroyed object returns null, because Unity's == treats destroyed objects
            // as null.
            if (g == null)
            {
                return null;
            }

            T comp = g.GetComponent<T>();

            if (comp != null)
            {
                return comp;
            }

            Transform t = g.transform.parent;

            // Climbs one parent per pass and stops at the first match, so the nearest ancestor
            // wins. Returns null if nothing up to the root has the component.
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }

            return comp;
        }

        /// <summary>
        /// Checks if this game object has the chosen component
        /// </summary>
        public static bool HasComponent<T>(this GameObject g) where T : Component
        {
            return g.GetComponent<T>() != null;
        }
    }
}
