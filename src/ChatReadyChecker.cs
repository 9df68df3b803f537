/*
 * Polls the game connection every second from the first frame. Once it is connected and logged in,
 * it stops polling and runs the sibling ChatController's Start again.
 */
using UnityEngine;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;

public class ChatReadyChecker : MonoBehaviour
{

	public void Start()
	{
		InvokeRepeating("Check", 0.0f, 1.0f);
	}

	public void Check()
	{
		Net.Galreto.Warbots.Server.Connection.Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		if (connection.IsConnected && connection.IsLogined)
		{
			CancelInvoke("Check");
			GetComponent<ChatController>().Start();
		}

	}
}
