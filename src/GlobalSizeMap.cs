/*
 * Static map size in tiles and tile size. The derived properties give world extents, e.g. 34 tiles
 * times 30 gives 1020 units, and the aspect ratio.
 */
using UnityEngine;

public class GlobalSizeMap : MonoBehaviour
{
    public static int SizeMapY = 34;
    public static int SizeMapX = 34;
    public static float SizeTile = 30;

    public static float SizeCoordX
    {
        get { return SizeMapX * SizeTile; }
    }

    public static float SizeCoordY
    {
        get { return SizeMapY * SizeTile; }
    }

    public static float MapAspect
    {
        // Casting before dividing keeps the fraction, e.g. 34/34 gives 1.0.
        get { return (float) SizeMapX/(float) SizeMapY; }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
