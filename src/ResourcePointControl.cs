/*
 * Stores a resource point's id, optional resource type and capacity; the component has no
 * behaviour of its own.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;
using UnityEngine;

public class ResourcePointControl : MonoBehaviour
{
    public byte PointId;
    public ResourceType? Type;
    public int Capacity;

	void Start () {
	    
	}

    void Update()
    {

    }
}
