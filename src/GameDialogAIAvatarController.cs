/*
 * Shows an NPC portrait and name in the dialog.
 */
using UnityEngine;

public class GameDialogAIAvatarController : MonoBehaviour 
{
    public GameObject Avatar;
    public UILabel Label;
    
	public void Init(string avatarID, string name)
	{
        // The texture comes from NpcXML by avatar id. The fixed 200x200 scale set after
        // MakePixelPerfect overrides the size that call computed.
        Avatar.GetComponent<UITexture>().mainTexture = NpcXML.GetAvatarImageToId(avatarID);
        Avatar.GetComponent<UITexture>().depth = 9;
        Avatar.GetComponent<UITexture>().MakePixelPerfect();
        Avatar.GetComponent<UITexture>().transform.localScale = new Vector3(200, 200, 1);
        Label.text = name;
	}

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
