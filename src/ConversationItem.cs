/*
 * Conversation is a plain title-and-status pair. ConversationItem is a list row for a chat room
 * with the same background and indicator rules as the contact row: selection wins over state, and
 * a null line status hides the indicator. Init shows the room's own status first. For rooms with a
 * contact, it then polls that contact's status once a second through the game connection's
 * OtherService.
 */
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Service;
public class Conversation
{
	public string Title;
	public bool? Status;
}
public class ConversationItem : MonoBehaviour
{

	public UISprite Base;
	
	public UITable Container;
	
	public UISprite Status;
	
	public UILabel Title;

	public ChatRoom _room;
	
	private ConversationState _state;
	private bool _selected;
	private bool? _lineStatus;
	public System.Action<ConversationItem> OnSelected;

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
		if (Container != null)
		{
			Container.Reposition();
		}
	}

	private void UpdateBaseSprite()
	{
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
		_state = ConversationState.Normal;
		_lineStatus = null;
	}
	
	public void OnClick()
	{
		if (!_selected && OnSelected != null)
		{
			Log.Debug("selected");
			OnSelected(this);
		}
	}
	
	public void Init(ChatRoom room)
	{
		_room = room;

		// The title comes from a fixed localization key, not from the room.
		Title.GetComponent<UILabelTripleDot>().OriginalText = Localization.Localize("none").ToUpper();

		// Assigning through the property updates the indicator right away: shown when the room has
		// a status, hidden when it is null.
		LineStatus = _room.Status;
		
		State = ConversationState.Normal;
		// Rooms without a contact never poll, so their indicator keeps the room's initial status.
		if (_room.Contact != null)
		{
			InvokeRepeating("DefineLineStatus", 0.0f, 1.0f);
		}
	}

	private void DefineLineStatus()
	{
		// The contact is read again on each tick, so if it becomes null the repeats keep running
		// but send no request.
		Contact contact = _room.Contact;
		if (contact != null)
		{
			OtherService os = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game).OtherService;
			os.GetUserStatus(contact, UpdateLineStatus); //запрос статуса логина
		}
	}

	private void UpdateLineStatus(string login, bool status)
	{
		// A reply for any login other than the room contact's throws.
		if (!login.Equals(_room.Contact.Login))
		{
			throw new System.SystemException();
		}
		
		LineStatus = status;
	}
}
