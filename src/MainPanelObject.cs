/*
 * Routes in-game UI requests from this panel to whichever controller is assigned. Nira messages go
 * to the player stats controller's MessageNira. Chat toggling goes first to the shared
 * ChatsManager and then to either the stats controller or the battle GUI.
 */
using Net.Galreto.Warbots;

using UnityEngine;

using Color = UnityEngine.Color;
using Component = UnityEngine.Component;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using MessagesInGame;

public class MainPanelObject : MonoBehaviour
{
    public MainPlayerStatsController MainPlayerStatsController { get; set; }
    
    public BattleGuiController BattleGuiController { get; set; }
    public GameDialogController GameDialogController { get; set; }

    public MainPanelObject() { }

    // Use this for initialization
    void Start() { }

    // Update is called once per frame
    void Update() { }

    public void SendMessageNira(string msg, int time, System.Action<MessagesInGame.MessageNira.StateMessageNira> action = null)
    {
        // Without a stats controller or its MessageNira, both the message and the state callback
        // are dropped without notice.
        if (MainPlayerStatsController != null && MainPlayerStatsController.MessageNira != null)
        {
            MainPlayerStatsController.MessageNira.SetNextMessage(msg, time);
            MainPlayerStatsController.MessageNira.OnStateMessageNira = action;
        }
    }

    public void ActiveChat(bool active)
    {
        // ChatsManager is looked up on Context.ServiceGO on each call. The stats controller takes
        // precedence, and the battle GUI is used only when no stats controller is set.
        Net.Galreto.Warbots.Context.ServiceGO.GetComponent<ChatsManager>().ActiveChat(active);
        if (MainPlayerStatsController != null)
        {
            if (active)
            {
                MainPlayerStatsController.ShowChat();
            }
            else
            {
                MainPlayerStatsController.HideChat();
            }
        }
        else if (this.BattleGuiController != null)
        {
            this.BattleGuiController.ActiveChat(active);
        }
    }
}
