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

        // The drag amount is reset once, after which the flag stops further resets.
        _panel.SetDragAmount(0, 0, false);
        _updated = true;
    }
}
