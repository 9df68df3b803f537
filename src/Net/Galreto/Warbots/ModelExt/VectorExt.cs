/*
 * Converts between 2D vectors and the 3D ground plane. A Vector2's y becomes the Vector3's z, so
 * height lives in y.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.ModelExt
{
    public static class VectorExt
    {
        public static Vector3 ToVector3(this Vector2 vec)
        {
            return new Vector3(vec.x, 0, vec.y);
        }

        public static Vector3 ToVector3(this Vector2 vec, float y)
        {
            // The given height goes into y; the one-argument overload uses 0.
            return new Vector3(vec.x, y, vec.y);
        }

        /// <summary>
        /// Drops the height: (3, 5, 7) becomes (3, 7).
        /// </summary>
        public static Vector2 ToVector2(this Vector3 vec)
        {
            return new Vector2(vec.x, vec.z);
        }
    }
}
