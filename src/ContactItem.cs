/*
 * One row of a contact list. It shows the contact's nickname, a background sprite chosen from
 * selection and conversation state, and an online or offline indicator. After Init it asks the
 * game connection's OtherService for the contact's status once a second. The callback sets
 * LineStatus, which swaps the indicator sprite and repositions the enclosing table. A click is
 * forwarded to OnSelected only while the row is not selected.
 */
using UnityEngine;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server.Service;

public class ContactItem : MonoBehaviour
{
	public UISprite Base;
	public UITable Container;
	public UISprite Status;
	public UILabel Title;

	public Contact _contact;
	
	private ConversationState _state;
	private bool _selected;
	/// <summary>
	/// null means unknown, and it hides the indicator entirely.
	/// </summary>
	private bool? _lineStatus;
	public System.Action<ContactItem> OnSelected;
	
	public ConversationState State
	{
		get { return _state; }
		set
		{
			_state = value;
			UpdateBaseSprite();
		}
	}
	
	public bool Selected
	{
		get { return _selected; }
		set
		{
			_selected = value;
			UpdateBaseSprite();
		}
	}
	
	public bool? LineStatus
	{
		get { return _lineStatus; }
		set
		{
			_lineStatus = value;
			UpdateLineStatus();
		}
	}

	private void UpdateLineStatus()
	{
		if (_lineStatus.HasValue)
		{
			if (_lineStatus.Value)
			{
				Status.spriteName = "online_indicator_00";
			}
			else
			{
				Status.spriteName = "offline_indicator_00";
			}
			NGUITools.SetActiveSelf(Status.gameObject, true);
		}
		else
		{
			NGUITools.SetActiveSelf(Status.gameObject, false);
		}
		// Showing or hiding the indicator changes the row's layout, so the table is laid out again
		// when one is attached.
		if (Container != null)
		{
			Container.Reposition();
		}
	}
	
	private void UpdateBaseSprite()
	{
		// Selection wins over conversation state. A state not listed in the switch leaves the
		// sprite as it was.
		if (_selected)
		{
			Base.spriteName = "list_active_00";
		}
		else
		{
			switch (_state)
			{
				case ConversationState.NewMessage:
					Base.spriteName = "list_select_00";
					break;
				case ConversationState.Normal:
					Base.spriteName = "list_main_00";
					break;
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Start writes the fields directly and bypasses the setters, so no sprite changes here.
		_state = ConversationState.Normal;
		_lineStatus = null;
	}
	
	public void OnClick()
	{
		if (!_selected && OnSelected != null)
		{
			OnSelected(this);
		}
	}

	public void Init(Contact contact)
	{
		_contact = contact;

		Title.GetComponent<UILabelTripleDot>().OriginalText = _contact.Nickname.ToUpper();

		State = ConversationState.Normal;
		if (_contact != null)
		{
			// The first status request goes out at once, then one every second until OnDestroy
			// cancels the repeats.
			InvokeRepeating("DefineLineStatus", 0.0f, 1.0f);
		}
	}

	public void OnDestroy()
	{
		OtherService os = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game).OtherService;
		
		os.RemoveCheckingUserStatus(_contact);

		CancelInvoke();
	}
	
	private void DefineLineStatus()
	{
		Contact contacrt = _contact;
		if (contacrt != null)
		{
			OtherService os = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game).OtherService;
			os.GetUserStatus(contacrt, UpdateLineStatus); //запрос статуса логина
		}
	}

	private void UpdateLineStatus(string login, bool status)
	{
		// The callback must be for this row's contact; any other login throws.
		if (!login.Equals(_contact.Login))
		{
			throw new System.SystemException();
		}

		LineStatus = status;
	}
}
