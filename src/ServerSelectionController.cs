/*
 * Lets the player pick the game server from a popup list or a typed address, then saves it and
 * loads the Enter scene. Start marks the current host in the popup with NGUI color markup, so
 * picked entries are mapped back by index to plain names.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;

public class ServerSelectionController : MonoBehaviour
{
    public PopupController ServerSelector;

    public UIInput ServerAddress;

    public GameObject OkBtn;

    private string _selected;
    private List<string> items = new List<string>()
    {
        "game-server01.server.example",
        "dev.server.example",
        "alpha.server.example",
        "192.168.10.154",
        "192.168.10.150",
        "localhost"
    };

    private List<string> ServerSelectListItems;

    /// <summary>
    /// Runs before Start, so ServerSelectListItems keeps the unmarked names in the same order as
    /// items, and index i in one matches index i in the other.
    /// </summary>
    public ServerSelectionController()
    {
        ServerSelectListItems = new List<string>();
        ServerSelectListItems.AddRange(items);
    }

    private static bool Inited = false;

    public void Start()
    {
        int serverIndex = 0;

        // If the default host is not in the list, serverIndex stays 0 and the first entry is
        // preselected.
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i] == Context.DefaultConnectionSettings.Host)
            {
                serverIndex = i;
                items[i] = "[f3b844]" + items[i] + "[ffffff]";
                break;
            }
        }
        
        if (string.IsNullOrEmpty(_selected))
        {
            _selected = items[0];
        }
        else if (!items.Contains(_selected))
        {
            items.Add(_selected);
        }

        Debug.Log("Host := " + Context.DefaultConnectionSettings.Host);
        Debug.Log("_Selected := " + items[serverIndex]);
        ServerSelector.Items = items;
        ServerSelector.Selected = items[serverIndex];
        ServerSelector.onClickPopupController += OnClickServerSelect;

        UIEventListener.Get(OkBtn).onClick = onOkClick;

        // On a production server, non-developers skip the choice. The starting host is used at
        // once, and the Enter scene loads from Start.
        if (PlayerContext.IsProductionServer && !PlayerContext.IsDeveloper)
        {
            StartServer(IPToConnection.EnumToString(Context.StartingHost));
        }
    }

    private void onOkClick(GameObject go)
    {
        string customUrl = ServerAddress.text;
        if (!string.IsNullOrEmpty(customUrl))
        {
            _selected = customUrl;
        }
        else {
            _selected = ServerSelector.Selected;
        }

        string prevUrl = AccountPrefs.GetServer();

        if (!string.IsNullOrEmpty(prevUrl) && !prevUrl.Equals(_selected))
        {
        }

        //Find the real adress
        var index = items.FindIndex((string g) => { return g == _selected; });

        Debug.Log("Server URL := " + _selected);
        if (index < 0 || index >= ServerSelectListItems.Count)
        {
            StartServer(_selected);
            return;
        }

        Debug.Log("Server IRL Fix := " + ServerSelectListItems[index]);
        
        StartServer(ServerSelectListItems[index]);
    }

    private void StartServer(string serverName)
    {
        // Setting ServerUrlNotPrefix here also switches which per-server GAME_LOGIN_* keys
        // AccountPrefs reads afterwards.
        Startup.ServerUrl = IPToConnection.AddPrefix(serverName);
        Startup.ServerUrlNotPrefix = serverName;

        AccountPrefs.SetServer(Startup.ServerUrl);
        AccountPrefs.Save();
        Context.DefaultConnectionSettings.Host = Startup.ServerUrl;
        Application.LoadLevel("Enter");
    }

    private void OnClickServerSelect(bool isClick)
    {
        NGUITools.SetActive(OkBtn, !isClick);
        NGUITools.SetActive(ServerAddress.gameObject, !isClick);
    }
}
