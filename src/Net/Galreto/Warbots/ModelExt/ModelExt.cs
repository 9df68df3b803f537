/*
 * Extension methods that turn model coordinate types into Unity Vector2 values and total the
 * counts in a ModulesCount.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace Net.Galreto.Warbots.ModelExt
{
    public static class FloatCoordExt
    {
        /// <summary>
        /// X and Y map directly to the vector's x and y.
        /// </summary>
        public static Vector2 ToVector2(this FloatCoord coord)
        {
            return new Vector2(coord.X, coord.Y);
        }
    }

    public static class ModulesCountExt
    {
        public static int TotalModulesCount(this ModulesCount count)
        {
            // Adds all six module-kind counts. For example, 1 body, 1 chassis, 4 guns, 2 hands, 3
            // internal modules and 1 scanner give 12.
            var sum = count.BodiesCount + count.ChasisCount + count.GunsCount + count.HandsCount + count.InternalModulesCount + count.ScannersCount;

            return sum;
        }
    }

    public static class PointExt
    {
        public static Vector2 ToVector2(this Point point)
        {
            return new Vector2(point.X, point.Y);
        }
    }
}
