/*
 * On click, passes the assigned Own module to Callback, if set.
 */
using UnityEngine;

public class ArrowCallback : MonoBehaviour {
	
	public System.Action<TargetModule> Callback = null;
	public TargetModule Own;
	
	void OnClick () {
		if(Callback!=null)
		{
			Callback(Own);
		}
	}
}
