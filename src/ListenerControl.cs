/*
 * Moves this object onto MainCamera's position every frame, position only. Trans caches the
 * Transform after the first lookup.
 */
using UnityEngine;

public class ListenerControl : MonoBehaviour
{
    public Transform MainCamera;

    private Transform _transform;

    public Transform Trans
    {
        get { return _transform ? _transform : _transform = GetComponent<Transform>(); }
    }

    private void Update()
    {
        Trans.position = MainCamera.position;
    }
}
