/*
 * Logs every impact description when the scene starts, one debug line each with its id, type,
 * name, description and icon.
 */
using Net.Galreto.Warbots.Logger;
using UnityEngine;


public class ImpactTester : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    var lst = Impacts.GetAllImpactDescriptions();

	    foreach (ImpactDescription desc in lst)
	    {
            Log.Debug("id = {0}, type = {1}, name = {2}, descr = {3}, icon = {4}",
                desc.Id,
                desc.Type,
                desc.Name,
                desc.Description,
                desc.Icon);
	    }
	}
}
