/*
 * Each click flips the active state of the target, if one is set.
 */
using UnityEngine;

public class WBUIButtonToogleActive : MonoBehaviour
{
    public GameObject target;

    void OnClick ()
    {
        if (target != null) {
            NGUITools.SetActive (target, !NGUITools.GetActive (target));
        } 
    }
}
