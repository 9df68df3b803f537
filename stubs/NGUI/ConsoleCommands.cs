// Stand-in for the device's touch screen and display, as NGUI sees them: the player's console commands
// `click NAME`, `type NAME TEXT`, `slide NAME VALUE` and `screen` (the speaker too: what plays, and how loud).
//
// NAME picks an active object (activeInHierarchy) on screen whose name is NAME or whose path ends with
// "/NAME" (e.g. "OkButton" or "Dialog/OkButton"). Where several match, the most recently created one
// is taken (the newest window is on top; of a parent and child with the same name, the child).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class ConsoleCommands
{
#pragma warning disable CA2255
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        UnityPlayer.Commands["click"] = Click;
        UnityPlayer.Commands["type"] = TypeText;
        UnityPlayer.Commands["slide"] = Slide;
        UnityPlayer.Commands["screen"] = PrintScreen;
    }
#pragma warning restore CA2255

    static List<GameObject> Matches(string name)
    {
        var found = new List<GameObject>();
        foreach (GameObject go in UnityPlayer.LiveObjects())
        {
            if (!go.activeInHierarchy || FarOff(go.transform)) continue;
            string path = UnityPlayer.PathOf(go);
            if (go.name == name || path == name || path.EndsWith("/" + name)) found.Add(go);
        }
        found.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
        return found;
    }

    /// <summary>
    /// A touch on the object, as NGUI's UICamera delivers it: OnPress(true), OnPress(false), OnClick
    /// (its UIEventListener fires onClick; a UICheckbox toggles; its scripts get OnClick).
    /// </summary>
    static void Click(string rest)
    {
        if (rest.Length == 0)
        {
            UnityPlayer.Print("click: give NAME");
            return;
        }
        List<GameObject> found = Matches(rest);
        if (found.Count == 0)
        {
            UnityPlayer.Print("click " + rest + ": no active object of that name");
            return;
        }
        GameObject go = found[found.Count - 1];
        UnityPlayer.Print("click " + UnityPlayer.PathOf(go));
        UICamera.current = Object.FindObjectOfType(typeof(UICamera)) as UICamera;
        // The touch lands on the object's centre as the UI camera sees it (the screen's centre without one).
        Camera[] cameras = UICamera.current != null ? UICamera.current.GetComponents<Camera>() : new Camera[0];
        UICamera.lastTouchPosition = cameras.Length > 0 ? (Vector2)cameras[0].WorldToScreenPoint(go.transform.position)
            : new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Input.Tap(UICamera.lastTouchPosition);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        if (go) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (go) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Sets the text of the object's UIInput (the newest match that has one); a read-only input
    /// refuses. Submitting is left to the screen's own buttons.
    /// </summary>
    static void TypeText(string rest)
    {
        int space = rest.IndexOf(' ');
        string name = space < 0 ? rest : rest.Substring(0, space);
        string text = space < 0 ? "" : rest.Substring(space + 1);
        if (name.Length == 0)
        {
            UnityPlayer.Print("type: give NAME TEXT");
            return;
        }
        List<GameObject> found = Matches(name);
        UIInput input = null;
        for (int i = found.Count - 1; i >= 0 && input == null; --i)
        {
            UIInput[] inputs = found[i].GetComponents<UIInput>();
            if (inputs.Length > 0) input = inputs[0];
        }
        if (input == null)
        {
            UnityPlayer.Print("type " + name + ": " + (found.Count == 0 ? "no active object of that name" : "no input there"));
            return;
        }
        if (input.ReadOnly)
        {
            UnityPlayer.Print("type " + UnityPlayer.PathOf(input.gameObject) + ": read-only");
            return;
        }
        input.text = text;
    }

    /// <summary>
    /// Drags the object's UISlider (the newest match that has one) to VALUE, 0 to 1.
    /// </summary>
    static void Slide(string rest)
    {
        string[] words = rest.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        float value = 0f;
        List<GameObject> found = words.Length == 2 ? Matches(words[0]) : new List<GameObject>();
        UISlider slider = null;
        for (int i = found.Count - 1; i >= 0 && slider == null; --i)
        {
            UISlider[] sliders = found[i].GetComponents<UISlider>();
            if (sliders.Length > 0) slider = sliders[0];
        }
        if (slider == null || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            UnityPlayer.Print("slide: give the NAME of an active slider and a VALUE from 0 to 1");
            return;
        }
        slider.sliderValue = value;
    }

    /// <summary>
    /// Prints what every active object on screen shows, depth first in hierarchy order, one line per enabled
    /// component: label and input text, sprite name, texture name, slider value, checkbox state, buttons
    /// that take a click, HUD texts and bars, audio playing and its volume. Empty labels and sprites show nothing.
    /// </summary>
    static void PrintScreen(string rest)
    {
        int lines = 0;
        foreach (GameObject go in UnityPlayer.LiveObjects())
            if (go.transform.parent == null && go.activeInHierarchy) lines += Show(go.transform);
        if (lines == 0) UnityPlayer.Print("screen: nothing shown");
    }

    static int Show(Transform t)
    {
        int lines = 0;
        string path = null;
        foreach (Behaviour b in t.GetComponents<Behaviour>())
        {
            if (!b.enabled) continue;
            string what = Describe(b);
            if (what == null) continue;
            if (path == null) path = UnityPlayer.PathOf(t.gameObject);
            UnityPlayer.Print(path + ": " + what);
            lines++;
        }
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf && !FarOff(child)) lines += Show(child);
        }
        return lines;
    }

    // NGUI screens hide some objects by moving them far off (WARTools.SetActive): what lies more than ten
    // screens from its root is not on screen.
    static bool FarOff(Transform t)
    {
        Vector3 p = t.root.InverseTransformPoint(t.position);
        return Mathf.Abs(p.x) > 10 * Screen.width || Mathf.Abs(p.y) > 10 * Screen.height;
    }

    static string Describe(Behaviour b)
    {
        if (b is UILabel label)
            return label.text.Length > 0 ? "label " + Quote(label.text) : null;
        if (b is UIInput input)
            return "input " + Quote(input.text) + (input.ReadOnly ? " read-only" : "");
        if (b is UISprite sprite)
            return string.IsNullOrEmpty(sprite.spriteName) ? null : "sprite " + Quote(sprite.spriteName);
        if (b is UITexture texture)
            return texture.mainTexture == null ? null : "texture " + Quote(texture.mainTexture.name);
        if (b is UISlider slider)
            return "slider " + slider.sliderValue.ToString("0.###", CultureInfo.InvariantCulture);
        if (b is UICheckbox checkbox)
            return "checkbox " + (checkbox.isChecked ? "on" : "off");
        if (b is AudioSource audio)
            return audio.isPlaying ? "audio " + Quote(audio.clip.name) + " volume " + audio.volume.ToString("0.###", CultureInfo.InvariantCulture) : null;
        if (b is UIEventListener listener)
            return listener.onClick != null ? "button" : null;
        if (b is HUDText hud)
        {
            var parts = new List<string>();
            foreach (HUDText.Entry e in hud.entries) parts.Add("hud " + Quote(e.text));
            if (!hud.NotShowBars && hud.MaxHealth > 0)
                parts.Add("bars health " + hud.Health + "/" + hud.MaxHealth + (hud.MaxShield > 0 ? " shield " + hud.Shield + "/" + hud.MaxShield : ""));
            return parts.Count > 0 ? string.Join(", ", parts) : null;
        }
        return null;
    }

    static string Quote(string s)
    {
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";
    }
}
