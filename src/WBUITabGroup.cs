/*
 * Manages a row of tabs built from WBUICheckbox prefabs under a UITable, keyed by string id. Each
 * tab becomes a radio button rooted at this transform, so checking one unchecks the others. The
 * group turns state changes into OnStateHandle calls for newly active tabs and passes close clicks
 * on to OnCloseHandle. Start must run before Add or Remove, since both use the cached transform
 * and table.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class WBUITabGroup : MonoBehaviour, IElementGroup {

    public System.Action<string> OnStateHandle;

    public System.Action<string> OnCloseHandle;

    private Transform _trans;

    public GameObject PrefabCheckbox;

    private UITable _table;

    private readonly Dictionary<string, WBUICheckbox> _checkboxes = new Dictionary<string, WBUICheckbox>();

    void Start()
    {
        this._trans = transform;
        this._table = GetComponent<UITable>();
    }

	public void SubscribeOnClose (Action<string> action)
	{
        this.OnCloseHandle = action;
	}

	public void SubscribeOnActive (Action<string> action)
	{
		this.OnStateHandle = action;
	}

	public bool Add (string id, string label)
	{

		// Counts every child of the transform, so a fourth tab is refused with false; a duplicate
		// id also returns false.
		if (_trans.childCount < 3) 
		{
			Log.Debug("Add tab '{0}' for '{1}' ", id, label);
			if (_checkboxes.ContainsKey(id)) {
				return false;
			}


            WBUICheckbox checkbox = ((GameObject)Instantiate(PrefabCheckbox)).GetComponent<WBUICheckbox>();

			// Throws when the prefab carries no WBUICheckbox.
			if (checkbox == null)
			{
				throw new Exception("something goes wrong");
			}
            _checkboxes.Add(id, checkbox);

			checkbox.transform.parent = _trans;
			checkbox.transform.localScale = Vector3.one;
			checkbox.transform.localPosition = Vector3.zero;

			checkbox.radioButtonRoot = _trans;
			checkbox.OnStateChangeHandle += OnStateChangeHandler;
            checkbox.OnCloseClickedHandle += OnCloseClickedHandler;

            UILocalize loc = checkbox.GetComponentInChildren<UILocalize>();

			// A UILocalize key is preferred so the label gets localized; otherwise the label is
			// written as plain text.
			if (loc != null) 
			{
				loc.key = label;
			}
			else 
			{
				UILabel lbl = checkbox.GetComponentInChildren<UILabel>();
				lbl.text = label;
			}

			checkbox.Id = id;
			this._table.Reposition();

			return true;
		} 
		else 
		{
			return false;
		}
	}


    public bool Add(string id, int mode)
	{
		throw new NotImplementedException("not using mathod at this class");
	}


    public void SetHealth(string id, float percent)
	{
		throw new NotImplementedException();
	}

    public void SetShield(string id, float percent)
	{
		throw new NotImplementedException();
	}

    public void SetState(string id, bool state)
    {
        // Throws for an unknown id; the state changes without raising OnStateHandle for this tab.
        this._checkboxes[id].SetCheckedManual(state);
    }


	public void Remove (string id)
	{

        if (this._checkboxes.ContainsKey(id))
        {

            WBUICheckbox checkBox = this._checkboxes[id];
            this._checkboxes.Remove(id);
            Destroy(checkBox.gameObject);

            // If no remaining tab is checked, the first one in dictionary order is checked, which
            // raises OnStateHandle for it.
            if (this._table.children.Count > 0)
            {
                bool isActive = false;
                foreach (var keyValuePair in this._checkboxes)
                {
                    if (keyValuePair.Value.isChecked)
                    {
                        isActive = true;
                        break;
                    }
                }
                if (!isActive)
                {
                    foreach (var checkbox in this._checkboxes.Values)
                    {
                        checkbox.isChecked = true;
                        break;
                    }
                }
                
            }
        }

        this._table.Reposition();

    }


	public void SetCloseable (string id, bool state)
	{


		this._checkboxes[id].SetCloseable(state);
	}


	public void SetAutoChecked (bool state)
	{
        foreach (var checkbox in this._checkboxes)
		{
            checkbox.Value.AutoCheked = state;
        }
        
    }


    private void OnCloseClickedHandler(string id)
    {
        if (OnCloseHandle != null)
        {
            OnCloseHandle(id);
        }
    }

	public void OnStateChangeHandler (string id, bool state)
	{

		// Only activations are forwarded; the unchecking events from sibling tabs are dropped.
		if (state && OnStateHandle!=null) 
		{
			OnStateHandle (id);
		}
	}
}
