/*
 * Moves Target each frame along a figure-eight in its parent's local space, with t summed from
 * frame time: x = cos(t)·80 spans ±80, and y = sin(2t)/2·80 spans ±40.
 */
using UnityEngine;

public class AnimationPrefabButton : MonoBehaviour
{
    public GameObject Target;

    public float CurrentTime;

    public Vector3 SIZE = Vector3.zero;

    // Use this for initialization

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Target != null)
        {
            CurrentTime += Time.deltaTime;
            SIZE = new Vector3(80f, 80f, 0f);
            float x = Mathf.Cos(CurrentTime)*SIZE.x;
            float y = Mathf.Sin(CurrentTime*2)/2f*SIZE.y;


            Target.transform.localPosition = new Vector3(x, y, 0);
        }
    }
}
