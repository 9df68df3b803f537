using UnityEngine;

public class HangarPropRotation : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Spins the prop around world Y at 40 degrees per second, independent of frame rate.
        Vector3 old = transform.eulerAngles;
        transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * 40);
    }
}
