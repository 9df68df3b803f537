using UnityEngine;

public class MovieIntro : MonoBehaviour {
	float time;
	// Use this for initialization
	void Start () 
    {
        // Replaces all open scenes with UploadingFile as soon as this object starts.
        Application.LoadLevel("UploadingFile");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
