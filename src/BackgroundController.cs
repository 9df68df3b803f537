/*
 * Sets the UI background from the loaded level's name. It asks BackgroundsConfig for a texture
 * name and falls back to the hangar default when none is given. Then it loads the texture from
 * Resources under UI/Backgrounds.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    private const string DefaultBackgroundName = "background_hangar_00";

    public UITexture BackgroundTexture;

    public void Start()
    {
        string lvlName = Application.loadedLevelName;
        string backgroundName = BackgroundsConfig.GetBackgroundName(lvlName);

        if (string.IsNullOrEmpty(backgroundName))
        {
            backgroundName = DefaultBackgroundName;
        }

        Texture tex = Resources.Load("UI/Backgrounds/" + backgroundName) as Texture;

        // A missing texture, including a missing default, throws instead of leaving the background
        // empty.
        if (tex == null)
        {
            throw new System.SystemException(string.Format("background texture for level '{0}' not defined", lvlName));
        }

        BackgroundTexture.mainTexture = tex;
    }
}
