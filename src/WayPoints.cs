/*
 * Declares a waypoint struct and a point-type enum. Its Unity callbacks do nothing.
 */
using UnityEngine;

public class WayPoints : MonoBehaviour {
    struct WayPoint {
        public string Name;
    }
    private enum TypesPoint
    {
        Way,
        Task
    }

    void Start () {
	
	}
	
	void Update () {
	
	}
}
