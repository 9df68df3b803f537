/*
 * Renders a one-time snapshot of the whole map into a texture and hands it to both minimap
 * widgets. On enable it centres the camera over the map, sizes its view to the map, renders once,
 * deactivates its object, enables the minimap collider and removes itself.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour {

	public BoxCollider BoxColliderMiniMap;
	public UITexture BigMiniMap;
	public UITexture MiniMap;

	int _sizeTex = 2048;
	
	// Use this for initialization
	void Start ()
	{
		
	}

    void OnEnable()
    {
        transform.position = new Vector3(GlobalSizeMap.SizeMapX * GlobalSizeMap.SizeTile / 2f, 400, GlobalSizeMap.SizeMapY * GlobalSizeMap.SizeTile / 2f);
        camera.orthographicSize = GlobalSizeMap.SizeMapY * GlobalSizeMap.SizeTile / 2f;
        camera.aspect = (float)GlobalSizeMap.SizeMapX / (float)GlobalSizeMap.SizeMapY;


        // The height keeps the map's aspect ratio at a fixed 2048-pixel width; for example, a 64
        // by 32 tile map gives 2048 * 32 / 64 = a 2048x1024 texture.
        camera.targetTexture = new RenderTexture(_sizeTex, _sizeTex * GlobalSizeMap.SizeMapY / GlobalSizeMap.SizeMapX, 24, RenderTextureFormat.RGB565);
        camera.Render();

        BigMiniMap.mainTexture = camera.targetTexture;
        MiniMap.mainTexture = camera.targetTexture;

        // The camera object is switched off after the single Render call, so the texture keeps
        // that frame and later scene changes do not update it.
        gameObject.SetActive(false);

        BoxColliderMiniMap.enabled = true;
        Destroy(this);
    }
    void SwitchOff()
	{
        
	}
	// Update is called once per frame
	void Update () {	
	}

	
}
