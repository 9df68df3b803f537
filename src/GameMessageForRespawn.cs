/*
 * Respawn countdown window. ShowWindow stores the seconds in a static and additively loads the
 * scene that holds this component. Start localizes the labels and shows the starting count. Update
 * takes one second off per accumulated second of frame time and destroys the window at zero.
 * HideWindow only clears a shared flag, and the next Update that sees it destroys the window.
 */
using UnityEngine;

public class GameMessageForRespawn : MonoBehaviour
{
    public UILabel TextMessage;
    public UILabel TextTime;
    public UILabel TextSec;

    public GameObject Mask;
    public GameObject Mask2;

    private static int CountSec;
    private float currentTime;
    private static bool IsActive = false;


    void Start()
    {
        TextMessage.text = "[ffffff]" + Localization.Localize("MESSAGE_FOR_RESPAWN_WINDOW_TEXT");
        TextSec.text = "[ffffff]" + Localization.Localize("MESSAGE_WINDOW_TEXT_SEC");
        UIEventListener.Get(Mask).onClick = OnClick;
        UIEventListener.Get(Mask2).onClick = OnClick;
        currentTime = 0f;
        SetTime(CountSec);
        // Start sets the shared flag, so a HideWindow call takes effect only once it has run.
        IsActive = true;
    }

    void OnClickCancel(GameObject go)
    {
        var connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        connection.MissionService.CancelEvacuation();
        Destroy(gameObject);
    }

    private void SetTime(int time)
    {
        string timeString = string.Empty;
        // Zero-pads single digits, e.g. 7 becomes "07" and 12 stays "12".
        if (time < 10) timeString = "0";

        timeString += time;
        TextTime.text = timeString;
    }

    private void OnClick(GameObject go)
    {
    }

    private void UpdateTime()
    {
        CountSec--;
        if (CountSec <= 0)
        {
            CountSec = 0;
            Hide();
            return;
        }
    }

    private void Update()
    {
        if (!IsActive)
        {
            // Resets the flag before hiding, so one HideWindow call closes only the window that
            // sees it.
            IsActive = true;
            Hide();
        }

        currentTime += Time.deltaTime;

        if (currentTime > 1)
        {
            // Subtracting 1 instead of resetting keeps the leftover fraction, e.g. 1.03 leaves
            // 0.03, so the seconds do not drift.
            currentTime -= 1;
            UpdateTime();
        }

        SetTime(CountSec);
    }

    public void Hide()
    {
        // Destroy takes effect at the end of the frame, so the rest of Update still runs. Pushing
        // currentTime far below zero keeps the one-second branch from firing again meanwhile.
        currentTime = -10000f;

        Destroy(gameObject);
    }

    public static void ShowWindow(int time)
    {
        CountSec = time;
        Application.LoadLevelAdditive("GameMessageForRespawn");
    }

    public static void HideWindow()
    {
        IsActive = false;
    }
}
