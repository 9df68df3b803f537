/*
 * Shows a mission countdown as "MM: SS", starting at MissionTime minus the elapsed time passed to
 * SetTime and ticking down once a second, never below 0.
 */
using UnityEngine;

public class TimeShowBattle : MonoBehaviour {

    public int MissionTime;

    private int _leftTime;

    private UILabel _label;

    void Start () {
        _label = GetComponent<UILabel> ();
    }

    void Update () {
    }

    public void SetTime (int time)
    {
        // A MissionTime of 0 turns the countdown off.
        if (MissionTime != 0) {
            // The old repeat is cancelled first so repeated calls do not stack timers.
            CancelInvoke ("TimeIncrease");
            // For example, MissionTime 600 and time 125 give 475, shown as "07: 55".
            _leftTime = MissionTime - time;
            _label.text= (_leftTime / 60).ToString ("00") + ": " + (_leftTime % 60).ToString ("00");
            InvokeRepeating ("TimeIncrease", 1.1f, 1);
        }
    }

    void TimeIncrease ()
    {
        _leftTime--;
        if (_leftTime < 0) {
            _leftTime = 0;
        }
        _label.text= (_leftTime / 60).ToString ("00") + ": " + (_leftTime % 60).ToString ("00");
    } 
}
