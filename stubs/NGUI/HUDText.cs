// Stand-in for the NGUI HUD Text add-on, with the project's additions: HUDText (floating texts plus
// health, shield, name and side), UIFollowTarget (with HudGo), ChatManager.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating texts over a unit. Each added entry stays for its stay time plus two seconds of
/// movement, then expires.
/// </summary>
public class HUDText : MonoBehaviour
{
    public class Entry
    {
        public string text;
        public Color color;
        public float time;
        public float stay;
    }

    const float MoveTime = 2f;

    readonly List<Entry> mList = new List<Entry>();

    /// <summary>
    /// Label showing the unit's name (SetName).
    /// </summary>
    public UILabel Name;

    /// <summary>
    /// Hides the health and shield bars.
    /// </summary>
    public bool NotShowBars;

    public int Health { get; private set; }
    public int MaxHealth { get; private set; }
    public int Shield { get; private set; }
    public int MaxShield { get; private set; }

    /// <summary>
    /// The side (pass) whose colours the bars take.
    /// </summary>
    public string Pass { get; private set; }

    /// <summary>
    /// The entries on screen, oldest first.
    /// </summary>
    public IList<Entry> entries
    {
        get { return mList.AsReadOnly(); }
    }

    /// <summary>
    /// Adds a floating text. A number shows with its sign ("+5", "-3"); a zero number adds nothing.
    /// </summary>
    public void Add(object obj, Color c, float stayDuration)
    {
        if (!enabled || obj == null) return;
        string text;
        if (obj is int || obj is float || obj is long || obj is double)
        {
            int v = Mathf.RoundToInt(System.Convert.ToSingle(obj));
            if (v == 0) return;
            text = v > 0 ? "+" + v : v.ToString();
        }
        else
        {
            text = obj.ToString();
        }
        mList.Add(new Entry { text = text, color = c, time = Time.realtimeSinceStartup, stay = stayDuration });
    }

    public void Add(object obj, Color c)
    {
        Add(obj, c, 0f);
    }

    public void SetHealth(int health, int maxHealth)
    {
        Health = health;
        MaxHealth = maxHealth;
    }

    public void SetShieldHealth(int shield, int maxShield, int health, int maxHealth)
    {
        Shield = shield;
        MaxShield = maxShield;
        SetHealth(health, maxHealth);
    }

    public void SetName(string name)
    {
        if (Name != null) Name.text = name;
    }

    public void SetColorForPass(string pass)
    {
        Pass = pass;
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        mList.RemoveAll(e => now > e.time + e.stay + MoveTime);
    }

    void OnDisable()
    {
        mList.Clear();
    }
}

/// <summary>
/// Keeps its object over target: the target's position seen by gameCamera, placed at the same spot
/// of uiCamera's view.
/// </summary>
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;

    /// <summary>
    /// The object carrying the HUD text; this object itself unless set.
    /// </summary>
    public GameObject HudGo;

    void Awake()
    {
        if (HudGo == null) HudGo = gameObject;
    }

    void LateUpdate()
    {
        if (target == null || gameCamera == null || uiCamera == null) return;
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
        pos = uiCamera.ViewportToWorldPoint(pos);
        pos.z = 0f;
        transform.position = pos;
    }
}

public class ChatManager : MonoBehaviour
{
    public static ChatManager instance;

    readonly List<ChatParticipant> mParticipants = new List<ChatParticipant>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void AddParticipant(ChatParticipant p)
    {
        if (!mParticipants.Contains(p)) mParticipants.Add(p);
    }
}
