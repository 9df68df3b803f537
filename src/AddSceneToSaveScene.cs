using UnityEngine;
using Net.Galreto.Warbots;

/// <summary>
/// Registers this object with SaveSceneName on the service object when both exist.
/// </summary>
public class AddSceneToSaveScene : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Does nothing when the service object or its SaveSceneName component is missing.
		if(Context.ServiceGO != null)
		{
			if(Context.ServiceGO.GetComponent<SaveSceneName>() != null)
			{
				Context.ServiceGO.GetComponent<SaveSceneName>().SaveScene(gameObject);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
