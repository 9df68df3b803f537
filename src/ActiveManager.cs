/*
 * Tracks whether the player is using mouse or touch input and reports activity to the game server.
 * Update polls every frame and counts the frames that have input. SendUserActive runs every 5
 * seconds once Init has been called; it uses that count to switch the player between Active and
 * AFK. In the Battle scene it also tells the server the player is active. OnLevelWasLoaded times
 * each scene as a statistics event, separately from the AFK logic.
 */
using System;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

public class ActiveManager : MonoBehaviour
{
    private enum StatePlayer { Active, AFK = 1 }
    private const float MAX_COUNT_SECONDS_TO_AFK = 120;
    private const float MAX_COUNT_SECONDS_TO_DISCONECT = 60 * 30;
    private const int MAX_SECONDS_TO_UPDATE = 5;
    private StatePlayer mStatePlayer;
    private int mCountNotActivePlayer;
    /// <summary>
    /// One slot for each mouse button 0 to 2, overwritten every frame.
    /// </summary>
    private bool[] mMouseDown = new bool[3];
    private bool mTouchDown;
    /// <summary>
    /// Counts frames, not separate clicks: a held button adds one per frame until SendUserActive
    /// resets the count.
    /// </summary>
    private int mCountPlayerClickOrTouch;
    private string _previousLevel = string.Empty;

    public void Init()
    {
        mCountNotActivePlayer = 0;
        mCountPlayerClickOrTouch = 0;
        // The first check runs at once and then every 5 seconds, the same interval as
        // MAX_SECONDS_TO_UPDATE; nothing is checked until Init is called.
        InvokeRepeating("SendUserActive", 0, 5);
    }

    private void OnClick()
    {
        Debug.Log("CLICK");
    }

    void Update()
    {

        for (int i = 0; i < mMouseDown.Length; i++)
        {
            mMouseDown[i] = Input.GetMouseButton(i);
        }

        bool mouseDown = false;
        foreach (var isDown in mMouseDown)
        {
            if (isDown)
            {
                mouseDown = true;
                break;
            }
        }

        mTouchDown = Input.touchCount > 0;

        if (mouseDown || mTouchDown)
        {
            mCountPlayerClickOrTouch++;
        }
    }

    private void SendUserActive()
    {
        Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        if (!connection.IsLogined)
            return;

        // Stays 0 outside Battle, and the AFK step below loads the message scene only when this is
        // non-zero.
        long missionId = -1;

        if (Application.loadedLevelName == "Battle")
            missionId = connection.MissionService.GetMissionId();
        else
            missionId = 0;

        // An AFK player with no new input is left as is; an Active player, or any input, goes on
        // to the checks below.
        if (!(mStatePlayer == StatePlayer.AFK && mCountPlayerClickOrTouch == 0))
        {
            if (mCountPlayerClickOrTouch == 0)
            {
                // The threshold is 120 / 5 = 24 ticks. The counter reaches 24 after 24 quiet
                // ticks, so the 25th quiet tick (about two minutes after the last input) sets AFK.
                if (mStatePlayer == StatePlayer.Active && mCountNotActivePlayer >= MAX_COUNT_SECONDS_TO_AFK / MAX_SECONDS_TO_UPDATE)
                {
                    if (missionId != 0)
                        Application.LoadLevelAdditive("GameMessage");

                    mCountNotActivePlayer = 0;
                    mStatePlayer = StatePlayer.AFK;
                    Debug.Log("Set player AFK");
                }
                else
                {
                    mCountNotActivePlayer++;
                }
            }
            else if (mCountPlayerClickOrTouch > 0)
            {
                mStatePlayer = StatePlayer.Active;
                mCountNotActivePlayer = 0;
                mCountPlayerClickOrTouch = 0;
                if (Application.loadedLevelName == "Battle")
                {
                    Connection connectionGame = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
                    if (connectionGame.IsLogined)
                    {
                        connectionGame.OtherService.SetUserActive(missionId);
                    }
                }
            }
        }
    }

    private void OnLevelWasLoaded(int lv)
    {
        // Underscores are stripped, so a scene "Main_Menu" becomes the event "RoomMainMenu". The
        // previous scene's timed event is closed before the new one opens; on the first load there
        // is nothing to close.
        var level = Application.loadedLevelName.Replace("_", string.Empty);
        if (!string.IsNullOrEmpty(_previousLevel))
        {
            Statistic.EndTimedEvent("Room" + _previousLevel);
        }
        Statistic.LogEvent("Room" + level, true);
        _previousLevel = level;
    }
}
