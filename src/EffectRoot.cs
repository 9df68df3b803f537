/*
 * Gives static access to one shared "EffectRoot" GameObject and its Transform, and creates one on
 * first access when none is registered. An instance placed in a scene registers itself in Awake.
 * The setters only store a value while the field is empty, so the first registration wins until
 * the fields are cleared.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Effect Root")]
public class EffectRoot : MonoBehaviour
{
    private static GameObject _go;
    private static Transform _cashTransform;

    public static GameObject Go
    {
        get
        {
            if (_go == null) CreateNew();
            return _go;
        }
        set
        {
            if (_go == null) _go = value;
        }
    }

    public static Transform CashTransform
    {
        get
        {
            if (_cashTransform == null) CreateNew();
            return _cashTransform;
        }
        set
        {
            if (_cashTransform == null) _cashTransform = value;
        }
    }

    private static void CreateNew()
    {
        _go = new GameObject("EffectRoot");
        // AddComponent runs Awake at once. Awake's setters keep the _go already assigned and fill
        // _cashTransform, so the assignment on the next line finds that field set and changes
        // nothing.
        _go.AddComponent<EffectRoot>();
        CashTransform = _go.transform;
    }

    private void Awake()
    {
        Go = gameObject;
        CashTransform = transform;
    }

    private void OnDestroy()
    {
        Go = null;
        CashTransform = null;
    }
}
