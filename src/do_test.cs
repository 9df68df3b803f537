/*
 * Copies the shared material's _Cutoff value into Cutoff every frame, in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class do_test : MonoBehaviour
{
    public float Cutoff;

    void Start()
    {
    }

    void Update()
    {
        Cutoff = renderer.sharedMaterial.GetFloat("_Cutoff");
    }
}
