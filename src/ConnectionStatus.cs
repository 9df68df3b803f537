/*
 * Shows a running log of connection checks on a UILabel attached to the same object. Start wires
 * the three buttons through UIEventListener, takes the Game connection from the shared context and
 * reports whether it is logged in. The buttons then kill that connection, request the account info
 * as a round-trip test, or open a message box whose answer is logged. Start must run before the
 * kill and test handlers, because they use the stored connection.
 */
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;

public class ConnectionStatus : MonoBehaviour
{
    private UILabel Status;

    public GameObject KillConnBtn;
    public GameObject TestConnBtn;
    public GameObject TestMsgBoxBtn;

    private Connection _conn;

    public void Start()
    {
        UpdateStatus("scene loaded");

        UIEventListener.Get(KillConnBtn).onClick = KillConn;
        UIEventListener.Get(TestConnBtn).onClick = TestConn;
        UIEventListener.Get(TestMsgBoxBtn).onClick = TestMsgBox;

        _conn = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);

        if (!_conn.IsLogined)
        {
            UpdateStatus("not logined");
            return;
        }

        UpdateStatus("logined");
    }

    public void TestMsgBox(GameObject go)
    {
        MsgBox.ShowInfo("info message here", MsgBoxButtons.OK_CANCEL, MsgInfoSubmit);
    }

    public void MsgInfoSubmit(bool submit)
    {
        UpdateStatus("user selected " + submit);
    }

    public void UpdateStatus(string text)
    {
        if (Status == null)
        {
            // Fetched on the first call and cached in Status.
            Status = this.GetComponent<UILabel>();
        }

        // Each entry goes on a new line below the previous text, so the label keeps growing.
        Status.text += "\n";
        Status.text += text;
    }

    public void KillConn(GameObject go)
    {
        UpdateStatus("try to kill conn");

        _conn.KillConnection();
    }

    public void TestConn(GameObject go)
    {
        SecurityService service = _conn.SecurityService;

        UpdateStatus("testing");
        service.GetMyAccountInfo(OnTestRespReceived);
    }

    public void OnTestRespReceived(Net.Galreto.Warbots.Model.WarbotAccountDTO acc)
    {
        if (acc != null)
        {
            UpdateStatus("test successful");
        }
        else
        {
            UpdateStatus("test failed");
        }
    }
}
