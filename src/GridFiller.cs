/*
 * At Start, fills a UIGrid with Count copies of a prefab, each named Name plus its index. It lays
 * them out, then moves every grid child to a local z of -20.
 */
using UnityEngine;

public class GridFiller : MonoBehaviour {

	public UIGrid Table;
	
	public GameObject Prefab;
	
	public string Name = "item #";
	public int Count = 5;
	
	public void Start(){
		for (int i = 0; i < Count; i++) {
			
			GameObject child = Instantiate(Prefab) as GameObject;
			// The scale is read before reparenting and written back afterwards, so each copy keeps
			// the prefab's own local scale under the grid.
			Vector3 scale = child.transform.localScale;
			child.transform.parent = Table.transform;
			child.name = Name + i;
			child.transform.localScale = scale;
		}
		
		Table.Reposition();

		Transform trans = Table.transform;
		// Runs after Reposition has placed the children, and covers every child of the grid, not
		// only the new ones.
		for (int i=0; i<trans.childCount; i++){
			Transform child = trans.GetChild(i);
			Vector3 pos = child.transform.localPosition;
			child.transform.localPosition = new Vector3(pos.x, pos.y, -20);
		}
	}
}
