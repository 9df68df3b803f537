using UnityEngine;

public class GameDialogPlayerAvatarController : MonoBehaviour 
{
    public PrefabAvatarController PrefabAvatarController;
    public UILabel Label;
    
	/// <summary>
	/// Label.depth 9 matches the depth the AI avatar uses.
	/// </summary>
	public void Init(string name, string idAvatar)
	{
        PrefabAvatarController.Init(idAvatar, PrefabAvatarController.enumAvatar.SMALL);
        Label.text = name;
        Label.depth = 9;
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
