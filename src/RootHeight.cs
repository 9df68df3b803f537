/*
 * Sets the UIRoot's manualHeight from the screen's aspect ratio. Start uses Startup.GDR when it is
 * positive. Otherwise it divides the long side by the short side, reading sizes from the Android
 * display metrics with Screen as the fallback, and applies Ratio_13 at once if width, height or
 * DPI comes out zero. The ratio is then mapped to one of five serialized heights, all 1220 by
 * default.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using UnityEngine;
using UILogger = Net.Galreto.Warbots.Logger.Log;

// Скрипт ресайза UIRoot
public class RootHeight : MonoBehaviour
{
    private const float DEFAULT_DPI = 160f;

    public int Ratio_17 = 1220;
    // Размер экрана 16:10
    public int Ratio_16 = 1220;
    public int Ratio_15 = 1220;
    public int Ratio_14 = 1220;
    public int Ratio_13 = 1220;

    private void Start()
    {
        float displayRatio = Startup.GDR;

        if (displayRatio <= 0)
        {
            float widthScreen = GetScreenWidth();
            float heightScreen = GetScreenHeight();
            float dpi = GetDPI();
            if (widthScreen == 0 || heightScreen == 0 || dpi == 0)
            {
                GetComponent<UIRoot>().manualHeight = this.Ratio_13;
                return;
            }

            // Dividing the larger side by the smaller makes the ratio independent of orientation:
            // 1920x1200 and 1200x1920 both give 1.6.
            if (widthScreen > heightScreen)
            {
                displayRatio = widthScreen / heightScreen;
            }
            else
            {
                displayRatio = heightScreen / widthScreen;
            }
            UILogger.Debug("screen ratio = {0} inch, w = {1}, h = {2}, dpi = {3}", displayRatio, widthScreen, heightScreen, dpi);
        }

        UILogger.Debug("display ratio = {0}", displayRatio);

        int manualHeight = 0;

        // The thresholds are checked from widest down. A ratio of 1.6 lands in Ratio_16, 1.45 in
        // Ratio_14, and anything under 1.4, such as 4:3 at 1.33, in Ratio_13.
        if (displayRatio >= 1.7f)
        {
            manualHeight = this.Ratio_17;
        }
        else if (displayRatio >= 1.6f)
        {
            manualHeight = this.Ratio_16;
        }
        else if (displayRatio >= 1.5f)
        {
            manualHeight = this.Ratio_15;
        }
        else if (displayRatio >= 1.4f)
        {
            manualHeight = this.Ratio_14;
        }
        else
        {
            manualHeight = this.Ratio_13;
        }
        UILogger.Debug("manual height = {0}", manualHeight);
        UIRoot uiroot = GetComponent<UIRoot>();
        uiroot.manualHeight = manualHeight;
    }

    public static float GetDPI()
    {
        float dpi = 0;
        dpi = DisplayMetricsAndroid.DensityDPI;
        if (dpi == 0)
            dpi = DEFAULT_DPI;
        if (dpi == 0)
            dpi = Screen.width / Screen.height;
        return dpi;
    }

    public static int GetScreenHeight()
    {
        int screenheight = 0;
        // A zero from DisplayMetricsAndroid is treated as unavailable and replaced by Unity's
        // Screen value; GetScreenWidth does the same for width.
        screenheight = DisplayMetricsAndroid.HeightPixels;
        if (screenheight == 0)
            screenheight = Screen.height;
        return screenheight;
    }

    public static int GetScreenWidth()
    {
        int screenwidth = 0;
        screenwidth = DisplayMetricsAndroid.WidthPixels;
        if (screenwidth == 0)
            screenwidth = Screen.width;
        return screenwidth;
    }
}
