// Stand-in for the Unity-Android helper DisplayMetricsAndroid. Off Android the metrics are 0, so callers fall back to Screen.
public static class DisplayMetricsAndroid
{
    public static int DensityDPI { get; set; }
    public static int HeightPixels { get; set; }
    public static int WidthPixels { get; set; }
}
