using UnityEngine;

/// <summary>
/// Example chat participant. Upon start, the participant will register itself with the chat manager.
/// </summary>

[AddComponentMenu("NGUI/Examples/Chat Participant")]
public class ChatParticipant : MonoBehaviour
{
	/// <summary>
	/// Game object to instantiate when the chat participant gets created.
	/// </summary>

	public GameObject prefab;
	public Transform lookAt;
	
	HUDText mText;

	/// <summary>
	/// HUD Text component it's using for display.
	/// </summary>

	public HUDText hudText { get { return mText; } }

	void Start ()
	{
		// Without a HUD root there is nowhere to parent the label, so this component removes
		// itself and never registers with the chat manager.
		if (HUDRoot.go == null)
		{
			Destroy(this);
			return;
		}

		// The spawned label sits under the HUD root, and UIFollowTarget keeps it over this object.
		GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);
		mText = go.GetComponentInChildren<HUDText>();
		UIFollowTarget follow = go.AddComponent<UIFollowTarget>();
		follow.target = transform;

		if (ChatManager.instance != null)
			ChatManager.instance.AddParticipant(this);
	}
}
