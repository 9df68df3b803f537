using UnityEngine;

/// <summary>
/// Table row with a title and an ore and gas amount, all filled in through Init.
/// </summary>
public class PrefabTitleAndResources : MonoBehaviour
{
    public UILabel Title;
    public UILabel OreCount;
    public UILabel GasCount;
    public void Init(string title, string ore, string gas)
    {
        Title.text = title;
        OreCount.text = ore;
        GasCount.text = gas;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
