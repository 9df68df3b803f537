/// <summary>
/// Names two events: navigation and loss of the connection.
/// </summary>
public enum Events
{
	NAVIGATION,
	CONNECTION_LOST
};
