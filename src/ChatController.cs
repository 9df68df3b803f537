/*
 * Drives a chat panel. It registers with a ChatsManager on the shared service object, loads the
 * current room's history on a later frame, and appends messages the manager posts. Text is sent
 * from either the send button or a submit in the input field, and both paths clear the field. Room
 * buttons are laid out in a row under BasePoint, and clicking one switches the manager's current
 * room and reloads history. OnDestroy undoes the registration and the message subscription.
 */
using UnityEngine;
using System.Diagnostics;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using System.Collections.Generic;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Logger;

public class ChatController : MonoBehaviour
{
	public TextMessages ChatMessages;

	public UIInput InputMessage;

	public GameObject SendButton;

	public GameObject CloseButton;

	public GameObject SendInviteButton;

	public GameObject BasePoint;

	public GameObject PrefabButton;

	public List<GameObject> mvButtonChatRooms;

	private bool IsInit = false;

	private bool _isUpdated = false;

	public void Awake()
	{
		//теперь тоже самое и когда все вклбчено по дефолту
		if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<ChatsManager>() != null)
		{
			Context.ServiceGO.GetComponent<ChatsManager>().AddChatController(this);

			// The panel hides itself when the manager reports no active chat, but registration
			// above has already happened.
			if (!Context.ServiceGO.GetComponent<ChatsManager>().IsActiveChat())
			{
				this.gameObject.SetActive(false);
			}
		}
	}

    public void OnDestroy()
    {
        if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<ChatsManager>() != null)
        {
            Context.ServiceGO.GetComponent<ChatsManager>().DelChatController();
            //делаем до удаления все и потом мы уже там проверяем
            Context.ServiceGO.GetComponent<ChatsManager>()._OnPostedMessage -= PostedMessage;

            Context.ServiceGO.GetComponent<ChatsManager>().IsShowChat = false;
        }
    }

	public void Show()
	{
	}

	// Use this for initialization
	public void Start ()
	{
		// Start can run more than once, because ChatReadyChecker calls it again. Assigning onClick
		// and onSubmit replaces the handlers instead of adding them, and resetting IsInit makes
		// the next Update fetch history again.
		UIEventListener.Get(SendButton).onClick = go => OnSendClick();
	
		InputMessage.onSubmit = OnSubmit;

		IsInit = false;
	}

	public void AddRoom(string nameRoom)
	{
		GameObject button = NGUITools.AddChild(BasePoint, PrefabButton);
		button.GetComponent<PrefabButtonChannel>().Init(nameRoom);

		UIEventListener.Get (button).onClick = OnClickRoomButton;

		if (mvButtonChatRooms == null)
		{
			mvButtonChatRooms = new List<GameObject>();
		}

		// Buttons go left to right 250 units apart from x=26. The third button, with two already
		// in the list, lands at 26 + 2*250 = 526.
		button.transform.localPosition = new Vector3(26 + mvButtonChatRooms.Count * 250, -10, 0.0f);

		if (Context.ServiceGO.GetComponent<ChatsManager>().CurrentRoom == nameRoom)
		{
			button.GetComponent<PrefabButtonChannel>().SetActiveButton(true);
		}

		mvButtonChatRooms.Add(button);
	}

	private void OnClickRoomButton(GameObject go)
	{
		// Every button is cleared first, so only the clicked one ends up highlighted.
		foreach(GameObject obj in mvButtonChatRooms)
		{
			obj.GetComponent<PrefabButtonChannel>().SetActiveButton(false);
		}

		string nameRoom = go.GetComponent<PrefabButtonChannel>().RoomName;

		go.GetComponent<PrefabButtonChannel>().SetActiveButton(true);


		// Clicking the room that is already current only refreshes the highlight. History is
		// reloaded only on an actual change.
		if (Context.ServiceGO.GetComponent<ChatsManager>().CurrentRoom != nameRoom)
		{
			Context.ServiceGO.GetComponent<ChatsManager>().SetCurrentRoom(nameRoom);
			
			List<ChatMessage> history = Context.ServiceGO.GetComponent<ChatsManager>().GetHistory();
			
			ChatMessages.Init(history);
		}

	}

	private void PostedMessage(ChatMessage chatMessage)
	{
		ChatMessages.AddMessage(chatMessage);
	}

	//имя комнаты или склонанное имя контакта
	public void RemoveChatRoom(string roomName)
	{
	}

	public void OnCloseClick()
	{
	}


	public void CreatePrivateRoom(Contact contact)
	{
		if (!contact.Id.HasValue)
		{
			Net.Galreto.Warbots.Logger.Log.Debug("companionId not defined");
			return;
		}
	}

	//обработка отправки сообщения
	private void OnSubmit(string inputString)
	{
		SendMessage(inputString);
		// The submit path leaves the keyboard as it is, while the send button also hides it.
		InputMessage.text = string.Empty;
	}

	public void OnSendClick()
	{
		SendMessage(InputMessage.text);
		InputMessage.text = string.Empty;
		InputMessage.ActiveKeyBoard(false);
	}

	// Update is called once per frame
	void Update ()
	{
		// History loading and the PostedMessage subscription wait for the first Update after
		// Start, and IsInit makes them run once until Start resets it.
		if (!IsInit) 
		{
			IsInit = true;

			if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<ChatsManager>() != null)
			{
				List<ChatMessage> history = Context.ServiceGO.GetComponent<ChatsManager>().GetHistory();

				ChatMessages.Init(history);

				Context.ServiceGO.GetComponent<ChatsManager>()._OnPostedMessage += PostedMessage;
			}

		}
	}

	private void SendMessage(string text)
	{
		// This private method hides Component.SendMessage(string). Both send paths pass the text
		// through unchanged, including an empty string.
		if (Context.ServiceGO.GetComponent<ChatsManager>() != null)
		{
			Context.ServiceGO.GetComponent<ChatsManager>().SendMessage(text);

			return;
		}
	}
}
