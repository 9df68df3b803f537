/*
 * Drives one stat row: an icon texture loaded by name from Resources, a description label and a
 * value label over an optional background. Extra helpers set the drawing depth, the label scale
 * and the background width relative to the background's x offset.
 */
using UnityEngine;

public class PrefabModuleStatInfoController : MonoBehaviour
{
    public UITexture TextureIcon;
    public UISprite Background;
    public UILabel TextStats;
    public UILabel TextCountStats;

	void Start ()
	{
	}
	
	void Update () {
	
	}

    public void Init(string nameIcon, bool viewBackground, string text, string stats)
    {
        // Icons are loaded from UI/Atlass/ModuleStatsIcon/ by name. A missing resource, or one
        // that is not a Texture, leaves mainTexture null.
        TextureIcon.mainTexture = Resources.Load("UI/Atlass/ModuleStatsIcon/" + nameIcon) as Texture;
        if (!viewBackground)
        {
            // False makes the background fully transparent, while true leaves its current alpha
            // unchanged.
            Background.alpha = 0;
        }
        TextStats.text = text;
        TextCountStats.text = stats;
        TextStats.color = new Color32(102, 200, 190, 255);
    }

    public void SetDepth(int depth)
    {
        TextureIcon.depth = depth;
        Background.depth = depth;
        // The labels sit one depth above the icon and background so the text draws on top.
        TextStats.depth = depth + 1;
        TextCountStats.depth = depth + 1;
    }

    public void SetFontSize(int size)
    {
        // Font size is applied as the label scale on x and y.
        TextCountStats.transform.localScale = new Vector3(size, size, 1);
        TextStats.transform.localScale = new Vector3(size, size, 1);
    }

    public void SetLengthPrefab(float widthComponent)
    {
        Vector3 localScale = Background.transform.localScale;
        float xScale = Background.transform.localPosition.x;
        // Width is the requested width minus the background's x offset minus 30. For example, 520
        // with x = 10 gives 480.
        Background.transform.localScale = new Vector3(widthComponent - xScale - 30, localScale.y, localScale.y);
    }
}
