/*
 * Click handler that logs a line and then kills the Game connection held by the shared connection
 * manager.
 */
using Net.Galreto.Warbots.Logger;
using UnityEngine;
using Net.Galreto.Warbots.Server;

public class KillConnection : MonoBehaviour
{
    public void OnClick()
    {
        Log.Debug("kill connection");
        Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game).KillConnection();
    }
}
