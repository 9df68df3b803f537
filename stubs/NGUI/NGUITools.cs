// Stand-in for NGUI 2.x helpers: NGUITools (children, activation, layers, widgets) and NGUIMath (widget bounds).
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A new empty child of parent, at the parent's origin, on its layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject("GameObject");
        Attach(parent, go);
        return go;
    }

    /// <summary>
    /// A copy of prefab (Object.Instantiate, so placeholder copies stay placeholders) under parent.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>
    /// A new child carrying a T widget, drawn above every widget already under go.
    /// </summary>
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        GameObject child = AddChild(go);
        child.name = typeof(T).Name;
        T widget = child.AddComponent<T>();
        widget.depth = depth;
        return widget;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// One more than the highest depth of the widgets under go (inactive ones included).
    /// </summary>
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
            depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    /// <summary>
    /// Activates or deactivates go. On activation, if none of its children is active, they are
    /// activated too, down the hierarchy.
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        int count = t.childCount;
        for (int i = 0; i < count; ++i)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < count; ++i)
            Activate(t.GetChild(i));
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, imax = t.childCount; i < imax; ++i)
            SetLayer(t.GetChild(i).gameObject, layer);
    }

    /// <summary>
    /// Destroys obj; a game object is first taken out of its parent so that tables and grids stop
    /// counting it at once.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        var go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void DestroyImmediate(Object obj)
    {
        if (obj != null) Object.DestroyImmediate(obj);
    }

    /// <summary>
    /// The topmost object above go (go itself if it has no parent).
    /// </summary>
    public static GameObject GetRoot(GameObject go)
    {
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    /// <summary>
    /// The nearest T on go or above it. If there is none, go.GetComponent&lt;T&gt;() answers (a
    /// placeholder object adds one).
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T[] found = t.GetComponents<T>();
            if (found.Length > 0) return found[0];
        }
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The first enabled camera whose culling mask holds the layer.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
            if (cam.enabled && (cam.cullingMask & mask) != 0) return cam;
        return null;
    }
}

public static class NGUIMath
{
    /// <summary>
    /// Bounds of the active widgets under content, in content's local space.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform content)
    {
        return CalculateRelativeWidgetBounds(content, content);
    }

    /// <summary>
    /// Bounds of the active, enabled widgets under content, in relativeTo's local space. A widget
    /// covers relativeSize (placed by its pivot) scaled by its transform. No widget: empty bounds at
    /// the origin.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        bool any = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            Vector2 size = w.relativeSize;
            Vector2 offset = w.pivotOffset;
            float x0 = offset.x * size.x;
            float y0 = offset.y * size.y;
            Transform wt = w.cachedTransform;
            for (int i = 0; i < 4; ++i)
            {
                var corner = new Vector3(x0 + (i % 2) * size.x, y0 - (i / 2) * size.y, 0f);
                Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(corner));
                if (!any)
                {
                    min = max = p;
                    any = true;
                }
                else
                {
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
            }
        }
        var b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }
}
