using UnityEngine;

public class NewDragPanelToTop : MonoBehaviour
{

    private UIDraggablePanel _panel;

    private bool _updated = false;

    public void LateUpdate()
    {
        if (_updated)
        {
            return;
        }
        if (_panel == null)
        {
            _panel = GetComponent<UIDraggablePanel>();
        }

        // The drag amount is reset every LateUpdate, because the flag that would stop it is never
        // set.
        _panel.SetDragAmount(0, 0, false);
    }
}
