/*
 * Holds references to a module object, a Surf transform and a Track material.
 */
using UnityEngine;

public class WarbotModuleData : MonoBehaviour
{
    public GameObject Module;
    public Transform Surf;
    public Material Track;
}
