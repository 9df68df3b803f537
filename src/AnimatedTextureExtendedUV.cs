using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour
{
    public int colCount = 4;
    public int rowCount = 4;
    public int rowNumber = 0; //zero indexed
    public int colNumber = 0; //zero indexed
    public int totalCells = 4;

    public int fps = 10;

    private Vector2 offset;

    // Update is called once per frame
    private void Update()
    {
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    /// <summary>
    /// Frame index comes from elapsed time. At fps 10 and t = 2.35 s, the index is 23, and 23 % 4 =
    /// 3.
    /// </summary>
    private void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        // Calculate index
        int index = (int) (Time.time*fps);
        // Repeat when exhausting all cells
        index = index%totalCells;

        // Size of every cell
        float sizeX = 1.0f/colCount;
        float sizeY = 1.0f/rowCount;
        var size = new Vector2(sizeX, sizeY);

        // The column wraps at colCount and carries into the row, so frames run left to right, then
        // downward.
        int uIndex = index%colCount;
        int vIndex = index/colCount;

        // split into horizontal and vertical index
        // build offset
        // v coordinate is the bottom of the image in opengl so we need to invert.
        float uOffset = (uIndex + colNumber)*size.x;
        // UV origin is the bottom edge, so rows count from the top. With rowCount 4 and row 0,
        // vOffset = 1 - 0.25 - 0 = 0.75.
        float vOffset = 1.0f - size.y - (vIndex + rowNumber)*size.y;
        var offset = new Vector2(uOffset, vOffset);

        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
