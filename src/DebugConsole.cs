/*
 * Shows logged errors and exceptions in an on-screen label. The first instance becomes a
 * persistent singleton, hooks AddMessage into Unity's log callback and flips its children once;
 * later instances destroy themselves. Update skips everything on the production server. Otherwise
 * it drops the oldest entry while the label is taller than the screen and rebuilds the text when
 * the queue length changes. Releasing Space with both mouse buttons held, or two quick
 * three-finger releases, toggles the children.
 */
using System.Collections;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
    public static DebugConsole Instance;
    static Queue<string> Messages = new Queue<string>();

    public UILabel Label;
    private Transform _transLabel;

    public Transform Camera;
    int _countMessages = 0;

    private Transform _trans;

    /// <summary>
    /// Only errors and exceptions are kept, each followed by its stack trace. Past 15 entries two
    /// are dropped, so a 16th entry leaves 14.
    /// </summary>
    public static void AddMessage(string str, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Messages.Enqueue(str + "\n" + stackTrace);

            if (Messages.Count > 15)
            {
                Messages.Dequeue();
                Messages.Dequeue();
            }
        }
    }

    private void Start()
    {
        if (Instance == null)
        {
            _transLabel = Label.transform;
            Instance = this;
            DontDestroyOnLoad(gameObject);

            _trans = transform;

            Switch();
            Application.RegisterLogCallback(AddMessage);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (PlayerContext.IsProductionServer) return;

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(Camera, _transLabel);

        if (bounds.size.y > UnityEngine.Screen.height)
        {
            Messages.Dequeue();
            UpdateConsole();
        }

        if (_countMessages != Messages.Count)
        {
            UpdateConsole();
        }

        if (UnityEngine.Input.GetKeyUp(KeyCode.Space) && UnityEngine.Input.GetMouseButton(0) && UnityEngine.Input.GetMouseButton(1))
        {
            Switch();
        }

        if(Input.touchCount == 3)
        {
            Touch t0 = Input.GetTouch(0);
            Touch t1 = Input.GetTouch(1);
            Touch t2 = Input.GetTouch(2);

            if (t0.phase == TouchPhase.Ended || t1.phase == TouchPhase.Ended || t2.phase == TouchPhase.Ended)
            {
                // The first three-finger release only records the time; a second one within one
                // second toggles the children.
                if(Time.time - _timeTouch < 1f)
                    Switch();

                _timeTouch = Time.time;
            }
        }
    }

    float _timeTouch = 0;

    private void Switch()
    {
        for (int i = 0; i < _trans.childCount; i++)
        {
            Transform trans = _trans.GetChild(i);
            trans.gameObject.SetActive(!trans.gameObject.activeSelf);
        }
    }

    private void UpdateConsole()
    {
        string txt = string.Empty;

        foreach (string str in Messages)
        {
            txt += str + "\n";
        }

        Label.text = txt;

        _countMessages = Messages.Count;
    }
}
