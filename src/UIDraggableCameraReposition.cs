/*
 * Keeps a draggable camera, an anchor and a table in step. Start checks the references and makes
 * sure the table carries a NewTableStretch. Reposition arms a counter, and the next Update runs
 * the camera, stretch and anchor steps that many times before putting the table back at the
 * origin.
 */
using UnityEngine;
using System;

public class UIDraggableCameraReposition : MonoBehaviour
{
   public UIAnchor
        Anchor
        ;
    public UIDraggableCamera
        DCamera
        ;
    public UITable
        TableContainer
        ;

    public bool AddTableStrech = true;

    private NewTableStretch _newTableStretch;

   private int _needToRepositionCounter;

   private bool _first;

    public void Start()
    {
        if (Anchor == null || DCamera == null || TableContainer == null)
        {
            // Any missing reference stops Start with an exception, so the component never runs
            // half configured.
            throw new SystemException("Check params, plz!");
        }

        if (AddTableStrech)
        {
            // An existing NewTableStretch is reused; one is added only if absent.
            var strech = TableContainer.GetComponent<NewTableStretch>();
            if (strech == null)
            {
              strech =  TableContainer.gameObject.AddComponent<NewTableStretch>();
            }
            _newTableStretch = strech;
        }
    }

    public void Reposition()
    {
        // Ten passes are queued, and Update's loop runs all of them within one frame.
        _needToRepositionCounter = 10;
        _first = true;
    }

    private void RepositionOnce()
    {
        DCamera.RepositionNow();
        if (_newTableStretch != null)
        {
            // The stretch and the anchor are switched on only around their calls and off again
            // afterwards, so they move things only during these passes.
            _newTableStretch.enabled = true;
            _newTableStretch.Reposition();
            _newTableStretch.enabled = false;
        }
        Anchor.enabled = true;
        Anchor.Update();
        Anchor.enabled = false;
        // The table goes back to the origin after the anchor has moved things.
        TableContainer.transform.localPosition = Vector3.zero;
    }

    public void Update()
    {
        while (_needToRepositionCounter > 0)
        {
            RepositionOnce();
            _needToRepositionCounter--;
        }
    }
   }
