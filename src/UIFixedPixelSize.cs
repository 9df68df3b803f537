/*
 * Places and sizes a sprite as if the screen were a fixed design resolution of MaxWidthScreen by
 * MaxHeightScreen, measured from the top-left corner. Each FixedUpdate fits that design aspect to
 * the current screen and works out the scale. It then moves this transform to the top-left of the
 * fitted area plus the scaled PositionX and PositionY, and scales ButtonSprite from Width and
 * Height. Exceptions are logged rather than rethrown.
 */
using Net.Galreto.Warbots.Logger;
using System;
using UnityEngine;

public class UIFixedPixelSize : MonoBehaviour
{
    // Позиция x в пикселях
    public float PositionX;
    // Позиция y в пикселях
    public float PositionY;
    // Ширина
    public float Width;
    // Высота
    public float Height;
    // Изображение
    public UISprite ButtonSprite;

    // Максимальная ширина экрана
    public float MaxWidthScreen = 1920;
    // Максимальная высота экрана
    public float MaxHeightScreen = 1200;

    void FixedUpdate() 
    {
        try
        {
            if (ButtonSprite == null)
                return;

            float maxScreenX = MaxWidthScreen;
            float maxScreenY = MaxHeightScreen;

            float screenW = Screen.width;
            float screenH = Screen.height;
            float sizeRatio = maxScreenX / maxScreenY;
            float windowRatio = screenW / screenH;
            Vector3 sizeOfGUI = new Vector3(0, 0, 0);

            // Example: a 1920x1200 design (ratio 1.6) on a 1280x960 screen (ratio 1.33). The
            // design is wider, so the GUI area keeps the screen height and widens to the design
            // aspect, giving 1536x960.
            if (sizeRatio > windowRatio)
            {
                float tempScreenW = sizeRatio * screenH;
                sizeOfGUI = new Vector3(tempScreenW, screenH, 0);
            }
            else
            {
                float tempScreenH = screenW / sizeRatio;
                sizeOfGUI = new Vector3(screenW, tempScreenH, 0);
            }

            // Continuing the example, ratioX is 1920/1536 = 1.25, so a PositionX of 100 design
            // pixels becomes 80 units.
            float ratioX = MaxWidthScreen / sizeOfGUI.x;   
            float ratioY = MaxHeightScreen / sizeOfGUI.y;

            // устанавливает координаты в верхний левый угол экрана (0,0)
            this.transform.localPosition = new Vector3(-sizeOfGUI.x / 2, sizeOfGUI.y / 2);
            // устанавливает координаты x,y относительно начала координат (анкер левый верхний угол)
            this.transform.localPosition = this.transform.localPosition + new Vector3(PositionX / ratioX, -PositionY / ratioY);
            this.ButtonSprite.transform.localScale = new Vector3(Width / ratioX, Height / ratioX);
        }
        catch (Exception e)
        {
            Net.Galreto.Warbots.Logger.Log.Error("err = " + e.Message);
        }
    }
}
