using UnityEngine;

/// <summary>
/// Example HUD root script that sets the global instance when it awakens.
/// This script should be attached to an empty game object that contains all of the
/// HUD objects, and it's position and scale should be adjusted instead of doing so
/// to every one of its children.
/// </summary>

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
	/// <summary>
	/// The global instance for easy access.
	/// </summary>

	static public GameObject go;

	/// <summary>
	/// Set in Awake so that ChatParticipant.Start in the same scene can find it.
	/// </summary>
	void Awake () { go = gameObject; }

	/// <summary>
	/// Cleared so later participants remove themselves instead of parenting to a destroyed root.
	/// </summary>
	void OnDestroy () { go = null; }
}
