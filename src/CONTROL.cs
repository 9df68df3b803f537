/*
 * Sets up a tab group on startup and wires its close and activate events back to this component,
 * so closing a tab removes it and activating one marks it checked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;

public class CONTROL : MonoBehaviour
{
    public GameObject GroupContainer;
    private IElementGroup Group;

    // Use this for initialization
	void Start () {
        // Every MonoBehaviour on the container is checked; if several implement IElementGroup, the
        // last one found is the one used.
        foreach (var com in GroupContainer.GetComponents<MonoBehaviour>()) if (com is IElementGroup) this.Group = (IElementGroup)com;

        this.Group.Add("1", "chat");
        this.Group.Add("2", "battle");
        this.Group.Add("3", "Speak");
        this.Group.SetCloseable("2", true);

        this.Group.SubscribeOnClose(this.OnCloseTab);
        this.Group.SubscribeOnActive(this.OnActiveTab);
        this.Group.SetAutoChecked(true);


	}

    // Update is called once per frame
    void Update()
    {
        
	}

    void OnCloseTab(String id)
    {
        this.Group.Remove(id);
        Log.Debug("Remove id=" + id);
    }

    void OnActiveTab(String id)
    {
        Log.Debug("Active id=" + id);
        this.Group.SetState(id, true);
    }

}
