/*
 * At Start, adds five set slots under a UITable, one for each fixed icon sprite name, each
 * starting unselected, then lays out the table.
 */
using UnityEngine;

public class ImpactSetsCreator : MonoBehaviour {

	public UITable Table;
	public GameObject Prefab;


	// Use this for initialization
	public void Start () {
		string[] sprite = new string[]{
			"icon_influence_1_01", "icon_influence_2_01", "icon_influence_3_01", "icon_influence_4_01", "icon_influence_5_01"};

		// The bound of 5 matches the length of the sprite array, and each slot takes the icon at
		// its own index.
		for (int i=0; i<5; i++){
			GameObject child = NGUITools.AddChild(Table.gameObject, Prefab);
			child.name = "set_" + i;

			ImpactSetController setController = child.GetComponent<ImpactSetController>();
			setController.Init(sprite[i], false);
		}
		Table.Reposition();
	}
}
