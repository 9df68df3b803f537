/*
 * Drives the bridge screen: on Start it picks between the tutorial flow and the normal flow, fills
 * a scrollable table with news items, and shows the player's avatar and stats. In tutorial mode,
 * the GOTO_MISSION steps ask the game connection for completed missions, and OnCompletedMissions
 * advances Context.CurrentTutorial before the Wait coroutine initialises the tutorial key. In
 * normal mode it may show a registration window, which Update polls once a second until a login
 * email is stored. It also shows a daily bonus gift window half a second after start. Setting
 * CurrentTutorial also saves tutorial state through the TutorialController on ServiceGO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class BridgeController : MonoBehaviour
{
	public GameObject NewPanel;
	public UITable Container;
	public UIPanel Panel;
	private UIDraggablePanel _draggablePanel;
	public GameObject MessageItemPrefab;
	public PrefabAvatarController PrefabAvatarController;
	public GiftWindowController GiftWindowController;
	public UILabel UserInfo;
	public int DailyBonus;
	public GameObject RegistrationWindow;
	public GameObject RegistrationButton;
	/// <summary>
	/// IsUpdate and timeToUpdate drive the once-a-second registration poll in Update; they are set
	/// only when Start finds no stored login email.
	/// </summary>
	private bool IsUpdate;
	private float timeToUpdate;

	private readonly Dictionary<ChatMessage, MessageItem> _messageItems = new Dictionary<ChatMessage, MessageItem>();

	// Use this for initialization
	void Start()
	{
		Connection conn = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		if (Net.Galreto.Warbots.Context.IsActiveTutorial)
		{
			// Only the four GOTO_MISSION steps need server data; any other tutorial step goes
			// straight to key initialisation.
			if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_1 ||
				Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_2 ||
				Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_3 ||
				Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_4 ) {
				conn.TerminalService.GetCompletedMissions (OnCompletedMissions);
			} else {
				// A zero-second WaitForSeconds still defers InitTutorialKey to a later frame,
				// after Start has returned.
				StartCoroutine(Wait(0f));
			}
			Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().OnActionInitTutorialKey = OnActionInitTutorialKey;
		}
		else
		{
			NewPanel.SetActive(true);
			
			if (AccountPrefs.GetTutorialDisable()){
				// The key is initialised only when AddTutorial returns true for the promocode
				// tutorial.
				if (Context.ServiceGO.GetComponent<TutorialController> ().AddTutorial (Context.ServiceGO.GetComponent<TutorialController> ().Tutorial_Promocode)) {
					StartCoroutine(Wait(0f));
				}
			}
			
			string login = AccountPrefs.GetLoginEMAIL();
			if (string.IsNullOrEmpty(login))
			{
				// Starts the poll in Update that hides the window once registration has stored an
				// email.
				IsUpdate = true;
				timeToUpdate = 0;
				RegistrationWindow.SetActive(true);
				UIEventListener.Get(RegistrationButton).onClick = OnClickRegistrationButton;
			}
			else
			{
				RegistrationWindow.SetActive(false);
			}
		}


		// The daily bonus is skipped during the tutorial and when ServiceGO or its
		// DailyBonusManager is absent.
		if (Net.Galreto.Warbots.Context.ServiceGO != null && Net.Galreto.Warbots.Context.ServiceGO.GetComponent<DailyBonusManager>() && !Context.IsActiveTutorial)
		{
			DailyBonus = Net.Galreto.Warbots.Context.ServiceGO.GetComponent<DailyBonusManager>().GetDayForMyDailyBonus();
			// The day is read before SetDay(0) resets it, so DailyBonus keeps the value that
			// WaitForGift shows after 0.5 seconds.
			Context.ServiceGO.GetComponent<DailyBonusManager>().SetDay(0);
			StartCoroutine(WaitForGift(0.5f));
		}


		List<NewsDescriptionXml> news = NewsXML.GetAllNews();
		foreach (var n in news)
		{
			// Each news entry goes through the private overload, which repositions the table but
			// does not scroll it.
			AddMessage(n.ToDate(), n.ToNews(), n.ToDescription(), true);
		}
		Container.repositionNow = true;

		if (Net.Galreto.Warbots.PlayerContext.Account == null) {
			Debug.LogError ("PlayerContext.Account := " + Net.Galreto.Warbots.PlayerContext.Account);
		}
		PrefabAvatarController.Init(Net.Galreto.Warbots.PlayerContext.Account.AvatarId, PrefabAvatarController.enumAvatar.SMALL);
		UserInfo.text = getUserInfo();
	}

	void Update()
	{
		if (IsUpdate)
		{
			// Time accumulates across frames, and the stored login is checked only when a full
			// second has built up.
			timeToUpdate += Time.deltaTime;
			if (timeToUpdate >= 1f)
			{
				// Subtracting one instead of zeroing keeps the leftover time, so a 1.02 second
				// total leaves 0.02 toward the next check.
				timeToUpdate -= 1;
				string login = AccountPrefs.GetLoginEMAIL();
				if (!string.IsNullOrEmpty(login))
				{
					RegistrationWindow.SetActive(false);
					IsUpdate = false;
					timeToUpdate = 0;
				}
			}
		}
	}

	private void OnClickRegistrationButton(GameObject go)
	{
		SettingsPanelController.ShowRegistrationWindow();
	}

	private string getUserInfo()
	{
		string nickName = Net.Galreto.Warbots.PlayerContext.Account.NickName;
		DateTime timestemp = DateTime.Now;
		var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// CreateTimestamp is read as milliseconds since the Unix epoch in UTC and converted to
		// local time before the difference is taken.
		timestemp = (dt.AddMilliseconds(PlayerContext.Account.CreateTimestamp)).ToLocalTime();
		DateTime date = DateTime.Now;
		TimeSpan delta = date - timestemp;
		// Convert.ToInt16 rounds TotalDays to the nearest whole day, so 2.6 days shows as 3; a
		// span beyond 32767 days throws OverflowException.
		string days = Convert.ToInt16(delta.TotalDays).ToString();

		string rang = PlayerContext.Account.Rate.ToString();
		string pveRate = PlayerContext.Account.PveRating.ToString();
		string pvpRate = PlayerContext.Account.PvpRating.ToString();

		// Each of the five lines pairs a localised caption with a value, and NGUI colour tags give
		// captions and values different colours; the wake-up line appends the localised day word
		// after the count.
		string text = string.Format("[ffd202]{0} : [ffffff]{1}\n" +
		                            "[ffd202]{2} : [ffffff]{3} {4}\n" +
		                            "[ffd202]{5} : [ffffff]{6}\n" +
		                            "[ffd202]{7} : [ffffff]{8}\n" +
		                            "[ffd202]{9} : [ffffff]{10}",
		                            Localization.Localize("COLONIST_NAME"), nickName,
		                            Localization.Localize("COLONIST_WAKEUP"), days, Localization.Localize("COLONIST_DAY"),
		                            Localization.Localize("COLONIST_COUNT"), rang,
		                            Localization.Localize("COLONIST_PVE_COUNT"), pveRate,
		                            Localization.Localize("COLONIST_PVP_COUNT"), pvpRate);
		return text;
	}

	void AddMessage(string time, string label, string text, bool reposition)
	{
		// The item is created as a child of the table from MessageItemPrefab, and its selection is
		// routed to OnMessageSelected.
		GameObject mainMessageItemGO = NGUITools.AddChild(Container.gameObject, MessageItemPrefab);
		MessageNewsItem messageItem = mainMessageItemGO.GetComponent<MessageNewsItem>();
		messageItem.Init(time, label, text);
		messageItem.OnSelected = OnMessageSelected;

		Vector2 oldSize = messageItem.MessageLabel.relativeSize;
		Vector2 size = new Vector2(oldSize.x * messageItem.MessageLabel.transform.localScale.x, oldSize.y * messageItem.MessageLabel.transform.localScale.y);
		UIFont font = messageItem.MessageLabel.font;

		Vector2 origSize = font.CalculatePrintedSize("Добро пожаловать в демо-версию WarBots Online.", true, UIFont.SymbolStyle.Colored);

		// Repositioning lays out the new item at once; Start also sets repositionNow after its
		// loop so that the table is laid out again.
		if (reposition)
		{
			Container.Reposition();

		}
	}

	void ScrollDown()
	{
		// The draggable panel is fetched on the first scroll and cached.
		if (_draggablePanel == null)
		{
			_draggablePanel = Panel.GetComponent<UIDraggablePanel>();
		}
		// A vertical drag amount of 1 moves the view to the far end of its range without updating
		// scrollbars.
		_draggablePanel.SetDragAmount(0, 1, false);
	}

	/// <summary>
	/// Public entry point for new messages: it lays out the table, then scrolls the panel to the
	/// end of its range.
	/// </summary>
	public void AddMessage(string time, string label, string text)
	{
		AddMessage(time, label, text, true);
		ScrollDown();
		Log.Debug("Scroll down...");
	}

	private void OnActionInitTutorialKey()
	{
	}
	private IEnumerator WaitForGift(float time)
	{
		yield return new WaitForSeconds(time);
		// No window appears when the bonus day is zero or negative.
		if (DailyBonus > 0) GiftWindowController.ShowWindow(DailyBonus);
	}
	private IEnumerator Wait(float time)
	{
		yield return new WaitForSeconds(time);
		Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().InitTutorialKey();
	}
	/// <summary>
	/// Each tutorial mission id is searched for in the completed list; FindIndex returns -1 when
	/// the id is absent.
	/// </summary>
	private void OnCompletedMissions(List<string> missions) {
			int bt1 = missions.FindIndex (go => {
				return go == "TUTORIAL_MISSION_1";
			});
			int bt2 = missions.FindIndex (go => {
				return go == "TUTORIAL_MISSION_2";
			});
			int bt3 = missions.FindIndex (go => {
				return go == "TUTORIAL_MISSION_3";
			});
			int bt4 = missions.FindIndex (go => {
				return go == "TUTORIAL_MISSION_4";
			});
			
			Debug.LogError("Find tutorial 1 := "+ bt1);
			Debug.LogError("Find tutorial 2 := "+ bt2);
			Debug.LogError("Find tutorial 3 := "+ bt3);
			Debug.LogError("Find tutorial 4 := "+ bt4);
			
			// Only the branch for the current GOTO_MISSION step can apply: with mission N
			// completed, the step becomes BRIDGE_(N+1), so GOTO_MISSION_2 with TUTORIAL_MISSION_2
			// gives BRIDGE_3. Only GOTO_MISSION_1 has a fallback, to BRIDGE_1; steps 2 to 4 stay
			// unchanged when their mission is missing.
			if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_4 && bt4 != -1) 
				Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_5;
			else
			if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_3 && bt3 != -1) 
				Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_4;
			else
			if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_2 && bt2 != -1) 
				Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_3;
			else
			if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_1 && bt1 != -1) 
				Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_2;
			else
			if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_1 && bt1 == -1) 
				Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_1;
			
		// Key initialisation runs a second later, after the new step has been stored and saved
		// through the CurrentTutorial setter.
		StartCoroutine(Wait(1f));
	}

	public void OnMessageSelected(MessageNewsItem mi)
	{
		Log.Debug("selected message = {0}", mi.MessageLabel.text);
	}

}
