/*
 * Makes a click on its own game object open the production screen for one fixed item identifier.
 */
using UnityEngine;

public class CheckTransitFromResearchToProduction : MonoBehaviour {

	// Use this for initialization
	void Start () {
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go) {
            Transit();
        };
	}
	
	public void Transit() {
        Production.ShowProduction("robo_base_type1_level1");
	}

}
