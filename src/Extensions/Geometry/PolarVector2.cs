/*
 * Converts between polar and Cartesian 2D vectors, in both directions and implicitly, with every
 * azimuth the constructor receives wrapped into the range −π up to, but not including, π.
 * Conversion uses Atan2 and the vector magnitude one way and cosine and sine the other way.
 */
using UnityEngine;
namespace Extensions.Geometry
{
    public struct PolarVector2
    {
        public PolarVector2(float radius, float azimuth)
        {
            this.radius = radius;
            // C# % keeps the sign of the dividend, so 2π is added before the second modulo to make
            // the result non-negative. For example, 3π/2 gives (5π/2 % 2π) = π/2, then (π/2 + 2π)
            // % 2π = π/2, then minus π gives −π/2.
            this.azimuth = ((azimuth + Mathf.PI) % (2 * Mathf.PI) + (2 * Mathf.PI)) % (2 * Mathf.PI) - Mathf.PI;
        }
        public float radius, azimuth;
        public static PolarVector2 CartesianToPolar(Vector2 cartesian)
        {
            return new PolarVector2(cartesian.magnitude, Mathf.Atan2(cartesian.y, cartesian.x));
        }
        public static Vector2 PolarToCartesian(PolarVector2 polar)
        {
            return new Vector2(polar.radius * Mathf.Cos(polar.azimuth), polar.radius * Mathf.Sin(polar.azimuth));
        }
        public static implicit operator Vector2(PolarVector2 v) { return PolarToCartesian(v); }
        public static implicit operator PolarVector2(Vector2 v) { return CartesianToPolar(v); }

        public static readonly PolarVector2 Up = new PolarVector2(1f, Mathf.PI / 2);
        public static readonly PolarVector2 Down = new PolarVector2(1f, -Mathf.PI / 2);
        /// <summary>
        /// The wrapping turns π into −π (2π % 2π is 0), which points the same way.
        /// </summary>
        public static readonly PolarVector2 Left = new PolarVector2(1f, Mathf.PI);
        public static readonly PolarVector2 Right = new PolarVector2(1f, 0);
        public static readonly PolarVector2 Zero = new PolarVector2(0f, 0f);
    }
}
