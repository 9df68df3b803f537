/*
 * Keeps ContactItem rows inside a UITable, keyed by contact id, and allows one selection at a
 * time. Init rebuilds all rows from a list, AddContact appends one, and Activate selects a row by
 * contact. Every selection goes through OnActivated, which clears the previous row, marks the new
 * one and raises OnContactSelect.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;

using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server.Connection;

using Net.Galreto.Warbots.Server;

using Net.Galreto.Warbots;

public class ContactItems : MonoBehaviour
{
	/// <summary>
	/// Keys come from contact.Id.Value, so each contact needs an Id, and a repeated id makes Add
	/// throw.
	/// </summary>
	private Dictionary<long, ContactItem> _contactItems = new Dictionary<long, ContactItem>();
	
	public UITable Container;
	public GameObject ContactItemPrefab;
	private ContactItem _prevActivated;
	public System.Action<Contact> OnContactSelect;
	
	public void Init(List<Contact> contacts)
	{
		_contactItems.Clear();
		// Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
		// and every old child is reached.
		for (int i = 0; i < Container.transform.childCount; ++i)
		{
			Destroy(Container.transform.GetChild(i).gameObject);
		}
		foreach (Contact contact in contacts)
		{
			GameObject contactItemGo = NGUITools.AddChild(Container.gameObject, ContactItemPrefab);
			ContactItem ci  = contactItemGo.GetComponent<ContactItem>();
			ci.Init(contact);

			ci.OnSelected = OnActivated;
			_contactItems.Add(contact.Id.Value, ci);
		}
		// repositionNow defers layout to the table's next update, after the destroyed children are
		// gone. AddContact instead repositions at once.
		Container.repositionNow = true;
	}

	public void AddContact(Contact contact)
	{
		GameObject contactItemGo = NGUITools.AddChild(Container.gameObject, ContactItemPrefab);
		ContactItem ci  = contactItemGo.GetComponent<ContactItem>();
		ci.Init(contact);
		
		ci.OnSelected = OnActivated;
		_contactItems.Add(contact.Id.Value, ci);

		Container.Reposition();
	}
	
	
	public void OnActivated(ContactItem contactItem)
	{
		Log.Debug("need activate {0}", contactItem._contact.Nickname);
		// Activating the row that is already selected does nothing and raises no event.
		if (_prevActivated != contactItem)
		{
			if (_prevActivated != null)
			{
				_prevActivated.Selected = false;
			}
			contactItem.Selected = true;
			_prevActivated = contactItem;
			
			Log.Debug("activate {0}", contactItem._contact.Nickname);
			if (OnContactSelect != null)
			{
				OnContactSelect(contactItem._contact);
			}
		}
	}
	
	public void Activate(Contact contact)
	{
		// The indexer throws for a contact whose row was never added.
		ContactItem ci = _contactItems[contact.Id.Value];
		OnActivated(ci);
	}
	
	public Contact getActivatedContact()
	{
		if (_prevActivated == null)
		{
			return null;
		}
		return _prevActivated._contact;
	}

	public void Clear()
	{
		for (int i = 0; i < Container.transform.childCount; ++i)
		{
			Transform child = Container.transform.GetChild(i);
			Destroy(child.gameObject);
		}
		// _prevActivated is left as is, so getActivatedContact still returns the last selection
		// after Clear or Init.
		_contactItems.Clear();
		
		Container.repositionNow = true;
	}
}
