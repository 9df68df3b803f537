/*
 * Drives the NGUI popup for arena PvP matchmaking. Init lays out the sprite, labels and buttons
 * for the dialog type and wires the buttons to the OnAccept and OnReject callbacks. Up, Center and
 * Down set a slide target that Update animates. After a slide-out, IsDelete is raised for the
 * owner to act on. Update also counts down the invite for Accept dialogs and animates the waiting
 * dots.
 */
using UnityEngine;
using System;

public class PrefabAcceptDialogController : MonoBehaviour
{
	public UISprite background;
	public UILabel text;
	public UILabel time;
	public WBUIImageButton Accept;
	public WBUIImageButton Cancel;

	private InviteToParty mInviteToParty;

	public TypeDialog CurentType { get; set; }

	public void Init(TypeDialog type, long t = 0)
	{
		CurentType = type;
		// Init clears the party, so SetParty must follow it for Accept dialogs: Update reads the
		// party's TimeOut every frame.
		mInviteToParty = null;		
		if (type == TypeDialog.Search)
		{			
			background.spriteName = "message_field1_00";

			text.text = string.Empty;
            time.text = Localization.Localize("ARENA_SEARCH_PVP")+ "...";
			time.pivot = UIWidget.Pivot.Left;
			time.transform.localPosition = new Vector3(-55f, -45f);
			time.transform.localScale = new Vector3(20f, 20f);
			// Only Search sets the show position. Other types keep whatever value was set last,
			// which starts at zero.
			mPositionShow = new Vector3(0f, 94f, 0f);
			NGUITools.SetActive(Accept.gameObject, false);
			NGUITools.SetActive(Cancel.gameObject, false);
		}
		else if (type == TypeDialog.Accept)
		{
			background.spriteName = "message_field2_00";
			text.text = Localization.Localize("ARENA_INVITE_TO_PVP");
			// The initial time is shown as given. Later SetTime calls convert it to seconds.
			time.text = t.ToString();
			time.pivot = UIWidget.Pivot.Center;
			time.transform.localPosition = new Vector3(0f, -40f);
			time.transform.localScale = new Vector3(40f, 40f);
			NGUITools.SetActive(Accept.gameObject, true);
			NGUITools.SetActive(Cancel.gameObject, true);
		}
		else if (type == TypeDialog.Wait)
		{
			background.spriteName = "message_field1_00";
			text.text = string.Empty;
            time.text = Localization.Localize("ARENA_SEARCH_PVP") + "...";
			time.pivot = UIWidget.Pivot.Left;
			time.transform.localPosition = new Vector3(-55f, -45f);
			time.transform.localScale = new Vector3(20f, 20f);
			NGUITools.SetActive(Accept.gameObject, false);
			NGUITools.SetActive(Cancel.gameObject, false);
		}
		else if (type == TypeDialog.Disband)
		{
			background.spriteName = "message_field1_00";
			text.text = "Извините, игра не состоялась.\nНет соперников.";
			time.text = string.Empty;
			NGUITools.SetActive(Accept.gameObject, false);
			NGUITools.SetActive(Cancel.gameObject, false);
		}

		// Assigns the handlers instead of adding them, so calling Init again does not stack
		// clicks.
		UIEventListener.Get(Accept.gameObject).onClick = AcceptButton;
		UIEventListener.Get(Cancel.gameObject).onClick = CancelButton;
		IsMoving = false;
		IsDelete = false;
		IsMovingDelete = false;
	}

	public void SetParty(InviteToParty party)
	{
		mInviteToParty = party;
	}

	private void CancelButton(GameObject go)
	{	
		if (OnReject != null)
		{
			OnReject();	
		}
	}

	private void AcceptButton(GameObject go)
	{
		if (OnAccept != null)
		{
			OnAccept();
		}
	}

	public void SetTime(long t)
	{
		if (t < 0) t = 0;
		if (CurentType == TypeDialog.Accept)
		{
			// Milliseconds are truncated to whole seconds, and negative values clamp to 0. For
			// example, 4500 shows 4.
			this.time.text = ((int) (t / 1000.0f)).ToString();
		}
	}

	public void Up()
	{
		Debug.Log("UP");
		IsMoving = true;
		this.gameObject.transform.localPosition = mPositionShow;
		// Slides from the show position toward y 200. On arrival, IsMovingDelete raises IsDelete.
		LastPosition = new Vector3(0f, 200f, 0f);
		StartTime = Time.time;
		IsMovingDelete = true;
	}

	public void Center()
	{
		IsMoving = false;
		this.gameObject.transform.localPosition = mPositionShow;
        LastPosition = mPositionShow;
		StartTime = Time.time;
		IsMovingDelete = false;
	}

	public void Down()
	{
		IsMoving = true;
		// Starts at y 200 and slides into the show position.
		this.gameObject.transform.localPosition = new Vector3(0f, 200f, 0f);
		LastPosition = mPositionShow;
		StartTime = Time.time;
		IsMovingDelete = false;
	}
	private Vector3 LastPosition;
	private float StartTime;

	public bool IsMovingDelete = false;
	public bool IsMoving = false;
	public bool IsDelete = false;

	public System.Action OnAccept;
	public System.Action OnReject;

	private Vector3 mPositionShow = new Vector3(0f, 0f, 0f);
	// Use this for initialization
	void Start () {

	}
	private float mTimeOneSec;
	private string Wait;
	private int waitDot;
	// Update is called once per frame
	void Update ()
	{
		if (IsMoving)
		{			
			var cur = this.gameObject.transform.localPosition;
			// Lerps from the current position each frame with t as the elapsed seconds. This eases
			// out and reaches the target by one second. Within 2 units it snaps and stops.
			var pos = Vector3.Lerp(cur, LastPosition, Time.time - StartTime);
			this.gameObject.transform.localPosition = pos;
			if (Vector3.Distance(pos, LastPosition) <= 2f)
			{
				IsMoving = false;
				this.gameObject.transform.localPosition = LastPosition;
				if (IsMovingDelete)
				{
					IsDelete = true;
				}
			}
		}
		// время
		if (CurentType == TypeDialog.Accept)
		{
			var t = mInviteToParty.TimeOut;
			var now = DateTimeExt.ToUnixTime(DateTime.UtcNow);
			// Time left until the invite times out, passed on as milliseconds.
			var dt = t - now;
			SetTime(dt);
		}

		if (CurentType == TypeDialog.Wait || CurentType == TypeDialog.Search)
		{			
			mTimeOneSec += Time.deltaTime;
			if (mTimeOneSec >= 1f)
			{
				mTimeOneSec -= 1;				
				// waitDot cycles 0..3 once per second. The text is padded with spaces to three
				// characters, so waitDot 2 gives two dots and one space and the label keeps its
				// width.
				waitDot ++;
				if (waitDot > 3)
				{
					waitDot = 0;
				}
				Wait = string.Empty;
				for (int i = 0; i < 3; i ++)
				{
					if (waitDot > i)
					{
						Wait += ".";
					}
					else
					{
						Wait += " ";
					}
				}
				this.time.text = Localization.Localize("ARENA_SEARCH_PVP") + Wait;
			}	
		}
	}

	public enum TypeDialog
	{
		None,
		Search,
		Accept,
		Wait,
		Disband
	}
}
