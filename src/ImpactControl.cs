/*
 * Component with empty Start and Update; it adds no behavior of its own.
 */
using UnityEngine;

public class ImpactControl : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
