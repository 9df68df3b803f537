/// <summary>
/// Contract for a group of elements keyed by string id, which callers add, remove and update, and
/// which reports activation and closing through subscribed callbacks that receive the id.
/// </summary>
public interface IElementGroup
{
	void Remove (string id);
	void SetState (string id, bool state);
	void SetAutoChecked (bool state);
	void SubscribeOnActive (System.Action<string> action);
	bool Add (string id, string label);
	void SetCloseable (string id, bool state);
	void SubscribeOnClose (System.Action<string> action);

	bool Add (string id, int mode);
	void SetHealth (string id, float percent);
	void SetShield (string id, float percent);
}
