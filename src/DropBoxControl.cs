/*
 * Scene component for a bonus box record: Id reads through InfoBox.Box, and CashTransform looks up
 * the Transform once and then reuses it.
 */
using UnityEngine;

public class DropBoxControl : MonoBehaviour
{
    public CharacterManager.MyBox InfoBox;

    private Transform _transform;

    public int Id
    {
        get { return InfoBox.Box.Id; }
    }

    public Transform CashTransform
    {
        get { return _transform ? _transform : _transform = GetComponent<Transform>(); }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
