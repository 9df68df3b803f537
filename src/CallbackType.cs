/// <summary>
/// Marks a callback as one-shot or lasting, with zero meaning unknown.
/// </summary>
public enum CallbackType
{
	UNKNOWN = 0,
	DISPOSABLE = 1,
	PERMANENT = 2
}
