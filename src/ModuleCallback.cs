/*
 * Highlights the clicked module green and returns the previously clicked one to white, tracked in
 * a static field shared by all instances, then passes Own to Callback.
 */
using UnityEngine;

public class ModuleCallback : MonoBehaviour {

	public System.Action<TargetModule> Callback = null;
	public TargetModule Own;
	static GameObject PrevModule;
	static Texture tex;
	
	void OnClick () {
		Debug.Log("CLICK on module" + Own);
		if (PrevModule != null) {
			foreach(Material mat in PrevModule.renderer.sharedMaterials)
				mat.color = Color.white;
		}
		PrevModule = gameObject;
		foreach(Material mat in renderer.materials)
			mat.color = Color.green;
		
		if(Callback!=null)
		{
			Callback(Own);
		}
	}
}
