using UnityEngine;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Service;

/// <summary>
/// класс служит для отправки лог сообщений с клиента на сервер
/// </summary>
public class SendLogFromServer : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    // посылка лога на сервер
    public void SendLogToServer(string msg)
    {
        // Sends through the game connection without checking login state.
        OtherService service = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game).OtherService;
        service.SendLog(msg);       
    }
}
