/*
 * At Start, creates Count prefab copies under a UITable, named Name plus their index and placed at
 * local z -5, then lays out the table.
 */
using UnityEngine;

public class TableFiller : MonoBehaviour {

	public UITable Table;

	public GameObject Prefab;

	public string Name = "item #";
	public int Count = 5;

	public void Start(){
		for (int i = 0; i < Count; i++) {

			GameObject child = Instantiate(Prefab) as GameObject;
			// Read before reparenting and restored afterwards so that each copy keeps the prefab's
			// local scale.
			Vector3 scale = child.transform.localScale;
			child.transform.parent = Table.transform;
			child.name = Name + i;
			child.transform.localScale = scale;

			child.transform.localPosition = new Vector3(0, 0, -5);
		}

		Table.Reposition();
	}
}
