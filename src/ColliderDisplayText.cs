using UnityEngine;

/// <summary>
/// Example script that demonstrates how to display some Text when the mouse hovers over a collider.
/// </summary>

[AddComponentMenu("NGUI/Examples/Collider - Display Text")]
public class ColliderDisplayText : MonoBehaviour
{
	/// <summary>
	/// HUD text used for the hover message.
	/// </summary>
	public HUDText mText;
	bool mHover = false;
}
