/*
 * Plain data for one chat room: its name, privacy and status flags, server room, contact and
 * message list, which Init creates afresh.
 */
using System.Security.Policy;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities;
using System.Collections.Generic;

public class ChatRoom
{
	private string _name;

	public bool IsPrivate;
	public bool? Status;

	public string Name
	{
		get { return _name; }
		set
		{
			_name = value;
		}
	}

	public Room SfsRoom;
	public Contact Contact;
	public List<ChatMessage> mvMessage;

	public void Init(string name)
	{
		mvMessage = new List<ChatMessage>();
		Name = name;
	}
}
