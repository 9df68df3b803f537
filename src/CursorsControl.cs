/*
 * Keeps two pools of screen-edge cursors and 3D markers, one for main and one for secondary
 * mission targets, matched to lists of PointerInfo. Each pass marks every pooled item hidden. It
 * then reuses or creates one item per entry by index and binds it to a live aborigine or bonus box
 * transform if one is found, else to the entry's position. Last, it destroys the items left
 * unmarked. Main items get cyan colours and "mission_target_00", secondary ones get blue and
 * "mission_target_01".
 */
using UnityEngine;
using System.Collections.Generic;
using static Net.Galreto.Warbots.Mission.MissionDiff;
using Net.Galreto.Warbots.Model;

public class CursorsControl : MonoBehaviour
{
    public GameObject PrefadCursor;
    public WarBotCamera WBCamera; 

    public GameObject PrefadAddmarker;
    private Transform _trans;

    /// <summary>
    /// Index i in each pool pairs with the i-th pointer of the latest list.
    /// </summary>
    private List<CursorControl> MainTargets = new List<CursorControl> ();
    private List<CursorControl> SecondTargets = new List<CursorControl> ();

    private List<Marker3DController> MainAddMarkers = new List<Marker3DController> ();
    private List<Marker3DController> SecondAddMarkers = new List<Marker3DController> ();
    public Transform ParentAddMarkers;


    void Start ()
    {
        _trans = transform;
    }

    public void UpdateCursors (List<PointerInfo> mainTargets, List<PointerInfo> secondTargets)
    {
        UpdateCursors (mainTargets, true);
        UpdateCursors (secondTargets, false);
    }

    private void UpdateCursors (List<PointerInfo> targets, bool isMain)
    {
        List<CursorControl> refTargets = (isMain) ? MainTargets : SecondTargets;
        List<Marker3DController> refAddMarkers = (isMain) ? MainAddMarkers : SecondAddMarkers;

        // Show works as a mark-and-sweep flag. It is cleared here, set again for each used entry,
        // and the RemoveAll calls at the end destroy what stayed false.
        foreach (var control in refTargets) {
            control.Show = false;
        }

        foreach (var addMarker in refAddMarkers) {
            addMarker.Show = false;
        }

        if (targets != null) {
            for (int i = 0; i < targets.Count; i++) {
                PointerInfo point = targets [i];
                CursorControl control;
                
                if (refTargets.Count > i ){
                    control = refTargets[i];
                    // A reused cursor may have turned itself off through SetTarget(null) or its
                    // Update, so it is reactivated here.
                    control.gameObject.SetActive(true);
                } else {
                    control = NGUITools.AddChild (gameObject, PrefadCursor).GetComponent<CursorControl>();
                    control.GetComponent<UISprite>().spriteName = (isMain)? "mission_target_00": "mission_target_01"; 
                    control.GetComponent<UISprite>().MakePixelPerfect ();
                    control.GetComponent<UISprite>().depth = 90;
                    refTargets.Add (control);
                }

                Marker3DController addmarker;
                if (refAddMarkers.Count > i ) {
                    addmarker = refAddMarkers[i];
                } else {
                    addmarker = ((GameObject) Instantiate (PrefadAddmarker)).GetComponent<Marker3DController>();
                    addmarker.Ground.renderer.material.color = (isMain)? new Color32 (0, 255, 255, 255) : new Color32 (94, 154, 255, 255);
                    addmarker.Arrow.renderer.material.color = (isMain)? new Color32 (0, 255, 255, 255) : new Color32 (94, 154, 255, 255);
                    refAddMarkers.Add (addmarker);
                }

                if (point.TargetType == DynamicObjectType.ABORIGINE) {
                    var aborigine = CreateScene.Instance.CharactersManager.GetAborigine (point.TargetId);
                    // A missing or dead aborigine falls back to the static position in the
                    // pointer.
                    if (aborigine != null && !aborigine.IsCorpse){
                        // Bounds are looked up by model id plus "_1"; when none is found, a 5-unit
                        // cube at the origin is used.
                        Bounds bounds = ObjectsSize.GetBounds (aborigine.ModelId + "_1") ?? new Bounds (Vector3.zero, Vector3.one * 5);

                        control.SetTarget (aborigine.CashTrans);
                        addmarker.SetTarget (aborigine.CashTrans, bounds);
                    } else {
                        addmarker.SetTargetPos (point.Pos);
                        control.SetTargetPos(point.Pos);
                    }
                } else if (point.TargetType == DynamicObjectType.BOX_SPAWN) {
                    var box = CreateScene.Instance.CharactersManager.GetBonusBox (point.TargetId);
                    if (box != null) {

                        // Bounds default to zero size. A found renderer's world bounds are shifted
                        // to be relative to the box; for example, a centre at (10,1,5) with the
                        // box at (10,0,5) becomes (0,1,0).
                        Bounds bounds = new Bounds (Vector3.zero, Vector3.zero);
                        var renderer = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindFirstChildRenderer (box.transform);
                        if (renderer != null) {
                            bounds = renderer.renderer.bounds;
                            bounds.center -= box.CashTransform.position;
                        }
                        control.SetTarget (box.CashTransform);
                        addmarker.SetTarget (box.CashTransform, bounds);
                    } else {
                        addmarker.SetTargetPos (point.Pos);
                        control.SetTargetPos(point.Pos);
                    }
                } else {
                    control.SetTargetPos(point.Pos);
                    addmarker.SetTargetPos (point.Pos);
                }

                control.Show = true;
                // The camera is reassigned on every pass, including for a cursor created in this
                // call.
                control.WBCamera = WBCamera;
                addmarker.Show = true;
                addmarker.WBCamera = WBCamera.CashTrans;
            }
        }

        // RemoveAll keeps order, so indices still line up. For example, with a pool of 5 and a new
        // list of 3, items 3 and 4 are destroyed.
        refTargets.RemoveAll (control => {
            if (control.Show == false) {
                NGUITools.Destroy (control.gameObject);
                return true;
            }
            return false;
        });

        refAddMarkers.RemoveAll (addMarker => {
            if (addMarker.Show == false) {
                NGUITools.Destroy (addMarker.gameObject);
                return true;
            }
            return false;
        });
    }
}
