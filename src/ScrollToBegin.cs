/*
 * Resets a draggable panel's scroll to its starting position once. The reset happens in the first
 * FixedUpdate in which the panel exists and is enabled. Start falls back to a UIDraggablePanel on
 * the same object when none is assigned.
 */
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;

public class ScrollToBegin : MonoBehaviour {



    public UIDraggablePanel Panel;

    /// <summary>
    /// Set after the first reset, so later FixedUpdate calls do nothing.
    /// </summary>
    private bool begin = false;

	// Use this for initialization
	void Start () {
        if (Panel == null)
        {
            Panel = GetComponent<UIDraggablePanel>();
            if (Panel != null)
            {
                Log.Debug("Panel found");
            }
            else
            {
                Log.Debug("Panel not found");
            }
        }
	}

    public void FixedUpdate()
    {
        if (!begin)
        {
            if (Panel != null && Panel.enabled)
            {
                // A drag amount of (0, 0) moves the panel to its start.
                Panel.SetDragAmount(0, 0, false);

                begin = true;
                Log.Debug("reposition");
            }
        }
    }
}
