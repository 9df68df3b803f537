using UnityEngine;

/// <summary>
/// Keeps its object across scene loads under a fixed name.
/// </summary>
public class Service : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
		name = "_Sevice";
		DontDestroyOnLoad(this.gameObject);
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
	}
}
