/*
 * Connects a WBUIImpactGroup of impact buttons to the scene. Init must run before AddImpactIcon,
 * because it fetches the group and hooks OnActiveTab into it. AddImpactIcon records each id's
 * ImpactType so clicks can be dispatched, and a duplicate id throws from Dictionary.Add.
 * OnActiveTab treats type 0 as a single click that selects or toggles, and type 1 as a double
 * click.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;

public class ImpactGroupControl : MonoBehaviour
{
    public GameObject GroupContainer;

    private WBUIImpactGroup Group;

    public Dictionary<int, ImpactType> Impacts = new Dictionary<int, ImpactType> ();

    /// <summary>
    /// -1 means no impact is selected.
    /// </summary>
    public int CurrentImpactId = -1;
    public CreateScene Scene;
    private float timeSelect;
    /// <summary>
    /// A shared threshold in seconds that WBUICheckboxImpact uses to tell double clicks apart.
    /// </summary>
    public static float DoubleClickTime = 0.3f;
    // Use this for initialization
    public void Init ()
    {
        Group = GetComponent<WBUIImpactGroup> ();
        Group.SubscribeOnActive (OnActiveTab);
        Group.Init ();
    }

    void Update ()
    {
    }

    public void AddImpactIcon (int id, string type, int cooldown, ImpactType kind)
    {
        Group.Add (id, type, cooldown, kind);
        Impacts.Add (id, kind);
    }

    void OnClickTab (int id)
    {
    }

    void OnActiveTab (int id, bool state, int type)
    {
        Debug.Log ("OnActiveTab type=" + type);
        // On a double click, ENERGY_CARTRIDGE fires at once and then deselects; every other kind
        // only deselects.
        if (type == 1) {
            switch (Impacts [id]) {
            case ImpactType.ENERGY_CARTRIDGE:
                {
                    Scene.ActiveImpactDoubleClick ();
                    Debug.Log ("DOUBLE CLICK");
                    break;
                }
            case ImpactType.NAPALM:
                {
                    DeselectAll ();
                    return;
                }
            default:
                {
                    DeselectAll ();
                    return;
                }

                
            }
            DeselectAll ();
        } else if (type == 0) {
            // Clicking the selected impact again deselects it. An unchecked one gets checked and
            // becomes current, and NAPALM also starts land-target preparation.
            if (CurrentImpactId == id) {
                DeselectAll ();
            } else if (!state) {
                SetState (id, true);
                switch (Impacts [id]) {
                case ImpactType.ENERGY_CARTRIDGE:
                    {
                        // The byte cast cuts ids above 255; for example, 300 becomes 44.
                        CurrentImpactId = (byte)id;
                        break;
                    }
                case ImpactType.NAPALM:
                    {
                        CurrentImpactId = (byte)id;
                        Scene.ActivePrepareImpactLand ();
                        break;
                    }
                default:
                    {
                        CurrentImpactId = (byte) id;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Also cancels any pending impact in the scene.
    /// </summary>
    public void DeselectAll ()
    {
        Group.DeselectAll ();
        CurrentImpactId = -1;
        Scene.CancelImpact ();
    }

    public void SetTimeLeft (int id, int time)
    {
        Group.SetTimeLeft (id, time);
    }

    public void SetCount (int id, int count)
    {
        Group.SetCount (id, count);
    }

    public void SetState (int id, bool state)
    {
        Group.SetState (id, state);
    }
}
