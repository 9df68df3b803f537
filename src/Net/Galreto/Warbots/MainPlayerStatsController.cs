/*
 * Drives the main panel's top bar: it shows the account's nick, score, resources and ratings,
 * wires navigation buttons to scene loads, runs developer tool buttons against the game server,
 * limits buttons during the tutorial and colors a ping indicator. The static UpdateStats asks the
 * game connection's PlayerService for account info. Its reply handler, UpdateAccountInfo, stores
 * the nanobot limits and PlayerContext.Account, refreshes the instance that Start registered on
 * MainPanelObject, and then runs the caller's callbacks once. Start must run first: it builds the
 * button lists that the tutorial, backdoor and ActiveAllButton code walk. OnDestroy clears the
 * registration.
 */
using UnityEngine;

using System;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Model;
using System.Collections.Generic;
using MessagesInGame;

namespace Net.Galreto.Warbots{
		public class MainPlayerStatsController:MonoBehaviour{
				public UILabel			Gold;
				public UILabel			Gas;
				public UILabel			Ore;
				public UILabel			Nano;
				public UILabel			Nick;
				public UILabel			Score;
				public UILabel			CurrentTime;
				public UITable			Container1;
				public UITable			Container2;
				
				private bool _timeInited;
				
				public GameObject helpButton;
				public GameObject SettingButton;
				public GameObject PlayerSetting;
				public GameObject FullScreenButton;
	

				public GameObject ShopButton;
				public GameObject WarehouseButton;
				public GameObject ProductionButton;
				public GameObject ArenaButton;
				public GameObject ResearchButton;
				public GameObject TerminalButton;
				public GameObject HangarButton;
				public GameObject ChatButton;
				
				public GameObject BackDoorButton;
				public GameObject SelectServerButton;
				public GameObject AddDetailButton;
				public GameObject AddResourcesButton;
				public GameObject AddTimeButton;
				public GameObject AddWarbotButton;
				public GameObject DeveloperModeButton;
				public GameObject HealthWarbotButton;
				public GameObject FailMissionButton;
				public GameObject NewGameButton;
		
				public GameObject PvERating;
				public GameObject PvPRating;
				
				
				//chat
				public GameObject Chat;
				
				
				//Background Bridge
				public GameObject Background;
				public GameObject DirectionLight;
				public UITable PanelButton;
				
				/// <summary>
				/// Holds the callbacks of the latest UpdateStats call. Each call replaces the
				/// array, and UpdateAccountInfo nulls it after running them, so a callback runs at
				/// most once.
				/// </summary>
				private static Action<WarbotAccountDTO>[] _onUpdateAccountCallbacks;
				
				/// <summary>
				/// Developer tool buttons. Start fills this list and ActiveBackDoor shows or hides
				/// all of them together.
				/// </summary>
				private List<GameObject> mvBackdoorButton;
				/// <summary>
				/// Starts false, so the first backdoor click calls SetActive(true) on every tool
				/// button.
				/// </summary>
				private bool IsActiveBackdoorButton=false;
				/// <summary>
				/// The eight navigation buttons, BackDoorButton included, built in Start. The
				/// tutorial gating and ActiveAllButton walk this list.
				/// </summary>
				private List<GameObject> mvButton;
				
				public MessageNira MessageNira;
				/// <summary>
				/// Static default of 10000 until the first server reply overwrites it. It is passed
				/// to NanoController.Init as the maximum.
				/// </summary>
				public static long MaxNanoBots = 10000;
				/// <summary>
				/// Replaced on every account reply by
				/// StaticPropertiesItem.GetNanobotsGenerateSpeed(), then passed as the third
				/// argument of NanoController.Init.
				/// </summary>
				public static double maxUpdatenanoBotsForUpdate = 1.0f;
				
				//Ping
				public PingToServer PingToServer;
				public UISprite PingImage;
				public Ping ping;

				//NanoBots
				public NanoController NanoController;
				
				/// <summary>
				/// Calling this with no arguments stores an empty array, which UpdateAccountInfo
				/// skips. The reply arrives later, through UpdateAccountInfo, and not before this
				/// method returns.
				/// </summary>
				public static void UpdateStats(params Action<WarbotAccountDTO> [] callbacks) {
					Log.Debug("update player stats");
					_onUpdateAccountCallbacks = callbacks;
					PlayerService service = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game).PlayerService;
					service.GetInfo(UpdateAccountInfo);
				}

				/// <summary>
				/// Reply handler for GetInfo. The statics and PlayerContext.Account are set before
				/// the refresh, so UpdatePlayerInfo and NanoController.Init read the new maximum,
				/// generation speed and account, not the previous ones.
				/// </summary>
				private static void UpdateAccountInfo(WarbotAccountDTO account, long maxNanoBots)
				{
						MaxNanoBots = maxNanoBots;
						maxUpdatenanoBotsForUpdate = StaticPropertiesItem.GetNanobotsGenerateSpeed();
						PlayerContext.Account = account;
						// A panel instance exists only between its Start and OnDestroy. Without
						// one, only the statics and PlayerContext are updated, and the callbacks
						// still run.
						if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<MainPanelObject>() != null && Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController != null){
								Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController.UpdatePlayerInfo();
						}
						
						if(_onUpdateAccountCallbacks!=null && _onUpdateAccountCallbacks.Length>0){
						    foreach (var callback in _onUpdateAccountCallbacks) {
									callback(account);
							}
						}
						
						// Cleared so that a later reply, for example from a no-argument
						// UpdateStats, does not run these callbacks again.
						_onUpdateAccountCallbacks = null;
				}
				
				/// <summary>
				/// Drops the MainPanelObject registration so that later account replies do not call
				/// into a destroyed component. It also detaches the ping handler, which points at
				/// this instance.
				/// </summary>
				private void OnDestroy(){
						if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<MainPanelObject>() != null) {
								Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController = null;
						}
						if(PingToServer!=null){
								PingToServer.onPingChange = null;
						}
				}
		
		
				// Use this for initialization
				private void Start () {
				
						// Registering here lets the static UpdateAccountInfo find this instance
						// and refresh its labels.
						if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<MainPanelObject>() != null) {
								Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController = this;
						}
						
						// With a cached account, the labels are filled at once and then a fresh
						// copy is requested. Without one, the labels stay as authored until some
						// later reply refreshes the registered instance.
						if(PlayerContext.Account != null){
								Net.Galreto.Warbots.Logger.Log.Debug("PlayerAccount defiened");
								UpdatePlayerInfo();
								UpdateStats();
						}
						
						helpButton.GetComponent<PrefabButtonPanels>().OnClick=OnClickHelpButton;
						SettingButton.GetComponent<PrefabButtonPanels>().OnClick = OnClickSettingButton;
						PlayerSetting.GetComponent<PrefabButtonPanels>().OnClick = OnClickPlayerSetting;
						// Toggles chat through MainPanelObject.ActiveChat. The argument is the
						// inverse of isShowChat, which only ShowChat and HideChat change.
						ChatButton.GetComponent<PrefabButtonPanels>().OnClick = go => Context.ServiceGO.GetComponent<MainPanelObject>().ActiveChat(!isShowChat);
						
						
						
						// Array add Buttons
						mvButton = new List<GameObject>();
						// Every button in this list gets the same OnClickLocation handler, which
						// picks the action from each button's own Buttons value.
						mvButton.Add(ShopButton);
						mvButton.Add(WarehouseButton);
						mvButton.Add(ProductionButton);
						mvButton.Add(ArenaButton);
						mvButton.Add(ResearchButton);
						mvButton.Add(TerminalButton);
						mvButton.Add(HangarButton);
						mvButton.Add(BackDoorButton);
			
			
						// Forces the UITable to lay out its children now rather than on a later
						// frame.
						PanelButton.repositionNow = true;
						PanelButton.Reposition();
						
						
						foreach (GameObject mvGO in mvButton)
						{
								mvGO.GetComponent<PrefabButtonPanels>().OnClick=OnClickLocation;
						}
                       
                       
						// Highlights the button of the scene that is loaded. The arena button
						// matches the "Rating" scene. In the "Hangar" scene the bridge background
						// and directional light are also destroyed.
						if(Application.loadedLevelName == "Shop"){
								ShopButton.GetComponent<PrefabButtonPanels>().SetSelected();
						}else if(Application.loadedLevelName == "Warehouse"){
								WarehouseButton.GetComponent<PrefabButtonPanels>().SetSelected();
						}else if(Application.loadedLevelName == "Research"){
								ResearchButton.GetComponent<PrefabButtonPanels>().SetSelected();
						}else if(Application.loadedLevelName == "Production"){
								ProductionButton.GetComponent<PrefabButtonPanels>().SetSelected();
						}else if(Application.loadedLevelName == "Rating"){
								ArenaButton.GetComponent<PrefabButtonPanels>().SetSelected();
						}else if(Application.loadedLevelName == "Terminal"){
								TerminalButton.GetComponent<PrefabButtonPanels>().SetSelected();
						}else if(Application.loadedLevelName == "Hangar"){
								HangarButton.GetComponent<PrefabButtonPanels>().SetSelected();
								
								//Delete Background and DirectionLight
								Destroy(Background);
                                Destroy(DirectionLight);
						}
						
						
						
						// Array add Buttons
						mvBackdoorButton = new List<GameObject>();
						// The tool buttons also use OnClickLocation. Their Buttons values reach
						// the cases that forward to ActiveFunctional.
						mvBackdoorButton.Add(SelectServerButton);
						mvBackdoorButton.Add(AddDetailButton);
						mvBackdoorButton.Add(AddResourcesButton);
						mvBackdoorButton.Add(AddTimeButton);
						mvBackdoorButton.Add(AddWarbotButton);
						mvBackdoorButton.Add(DeveloperModeButton);
						mvBackdoorButton.Add(HealthWarbotButton);
                        mvBackdoorButton.Add(FailMissionButton);
						mvBackdoorButton.Add(NewGameButton);
						
						//Back Door Button
						foreach (GameObject mvGO in mvBackdoorButton)
						{
								mvGO.GetComponent<PrefabButtonPanels>().OnClick=OnClickLocation;
						}
						
						
						//Rating Account
						if (PlayerContext.Account != null) {
								// Ratings are set only here, once, from the cached account. Later
								// account replies go through UpdatePlayerInfo, which does not
								// touch them.
								PvERating.GetComponent<UILabel> ().text = PlayerContext.Account.PveRating.ToString();
								PvPRating.GetComponent<UILabel> ().text = PlayerContext.Account.PvpRating.ToString();
						}
						
						//Delete Back Door
						if(!PlayerContext.IsDeveloper && PlayerContext.IsProductionServer)
						{
								// The backdoor stays visible for developers on any server and for
								// anyone on a non-production server. Only a non-developer on a
								// production server loses it.
								BackDoorButton.SetActive(false);
						}
						
						// Lays the table out again so that the hidden backdoor leaves no gap.
						PanelButton.repositionNow=true;
						PanelButton.Reposition();
						
						
						// Must run after the OnClick assignments above, because it overwrites them
						// for the buttons the current tutorial step locks.
						CheckButtonForTutorial();
						
						
						//Check Ping To Server
						if(Context.ServiceGO!=null){
								// The ping component lives on the shared service object, and this
								// hook recolors PingImage on each change.
								PingToServer = Context.ServiceGO.GetComponent<PingToServer>();
								PingToServer.onPingChange=OnPingChange;
								
								
						}

				}
				
				public bool isShowChat = false;
				
				private float timeUpdateNanoBots;
				
				private void OnPingChange(Color color)
				{
						PingImage.color = color;
				}
				
				
				void Update () {
				}
				
				/// <summary>
				/// Clicking the button of the scene already loaded does not reload it. Instead it
				/// closes the chat if the chat is open, so the button returns from chat to the
				/// current scene.
				/// </summary>
				private void LoadLevel(string nameLevel){
						
						if(Application.loadedLevelName==nameLevel){
								if(isShowChat)
								{
										HideChat();
								}
						}else{
								Application.LoadLevel(nameLevel);
						}
						
				}
				
				private void OnClickFullScreenButton(GameObject go){
						if(!Screen.fullScreen)
						{
								FullScreenButton.GetComponent<PrefabButtonPanels>().SetSelected();
						}else
						{
								FullScreenButton.GetComponent<PrefabButtonPanels>().UnSelected();		
						
						}
						
						WARTools.SetFullScreenOrNot(); 
				}
				
				/// <summary>
				/// Navigation values map to scene names, backdoor_Button toggles the tool buttons,
				/// and each tool value is passed on unchanged to ActiveFunctional. A value with no
				/// case does nothing.
				/// </summary>
				private void OnClickLocation(GameObject gameObject)
				{
						PrefabButtonPanels.EnumButtons mvButton = gameObject.GetComponent<PrefabButtonPanels>().Buttons;
						switch(mvButton)
						{
								case(PrefabButtonPanels.EnumButtons.Arena_Button):
										LoadLevel("Rating");
								break;
								
								case(PrefabButtonPanels.EnumButtons.Hangar_Button):
										LoadLevel("Hangar");
								break;
								
								case(PrefabButtonPanels.EnumButtons.Terminal_Button):
										LoadLevel("Terminal");
								break;
								
								case(PrefabButtonPanels.EnumButtons.Production_Button):
										LoadLevel("Production");
								break;
								
								case(PrefabButtonPanels.EnumButtons.Research_Button):
										LoadLevel("Research");
								break;
								
								case(PrefabButtonPanels.EnumButtons.Warehouse_Button):
										LoadLevel("Warehouse");
								break;
								case(PrefabButtonPanels.EnumButtons.Shop_Button):
										LoadLevel("Shop");
								break;
								case(PrefabButtonPanels.EnumButtons.backdoor_Button):
										ActiveBackDoor();
								break;
								
								//BackDoor
								case(PrefabButtonPanels.EnumButtons.SelectServer_Button):
								{
									ActiveFunctional(mvButton);
								}
								break;
								
								case(PrefabButtonPanels.EnumButtons.AddDetail_Button):
								{
									ActiveFunctional(mvButton);
								}
								
								break;
								case(PrefabButtonPanels.EnumButtons.AddWarbot_Button):
								{
									ActiveFunctional(mvButton);
								}
								break;
								
								case(PrefabButtonPanels.EnumButtons.AddResources_Button):
								{
									ActiveFunctional(mvButton);
								}
								break;
								
								case(PrefabButtonPanels.EnumButtons.AddTime_Button):
								{
									ActiveFunctional(mvButton);
								}
								break;
								
								case(PrefabButtonPanels.EnumButtons.DeveloperMode_Button):
								{
										ActiveFunctional(mvButton);
								}
								break;
								
								case(PrefabButtonPanels.EnumButtons.HealthWarbot_Button):
								{
										ActiveFunctional(mvButton);
								}
								break;
								
								case(PrefabButtonPanels.EnumButtons.FailMission_Button):
                                {
                                        ActiveFunctional(mvButton);
                                }
                                break;
								
								case(PrefabButtonPanels.EnumButtons.NewGame_Button):
								{
										ActiveFunctional(mvButton);
								}
								break;
						}
						
				}
				
				/// <summary>
				/// Each tool case except SelectServer and the tutorial toggle sends one request
				/// through the game connection's OtherService. The connection is fetched before the
				/// switch, even for cases that do not use it.
				/// </summary>
				private void ActiveFunctional(PrefabButtonPanels.EnumButtons buttons)
				{
						var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
						
						switch (buttons)
						{
								case (PrefabButtonPanels.EnumButtons.SelectServer_Button):
										{
											// Raises the connection-lost flow with "Disconnection"
											// and false.
											Context.ConnectionManager.ConnectionLostEvents("Disconnection",false);
										}
										break;
								
								case (PrefabButtonPanels.EnumButtons.AddDetail_Button):
										{
												connection.OtherService.GetAddAllModules();
										}
                                        break;
								
								case (PrefabButtonPanels.EnumButtons.AddResources_Button):
										{
												connection.OtherService.GetAddResources();
												// Requests an account refresh right after the
												// resource request. The labels show whatever the
												// server returns to that second request.
												UpdateStats();
										}
                                        break;
								
								case (PrefabButtonPanels.EnumButtons.AddTime_Button):
										{
												connection.OtherService.GetToggleForceResearch();
										}
                                        break;
								
								case (PrefabButtonPanels.EnumButtons.AddWarbot_Button):
										{
												connection.OtherService.CreateOneWarbot();
										}
                                        break;
								
								case (PrefabButtonPanels.EnumButtons.DeveloperMode_Button):
										{
												connection.OtherService.CreateArtifact();
										}
                                        break;
								
								case (PrefabButtonPanels.EnumButtons.HealthWarbot_Button):
								{
										connection.OtherService.HealthWarbot();
								}
                                 break;
                                 
                                 // Flips the locally saved tutorial-disabled flag and saves it. It
                                 // then reads the flag back to pick the message text, so the
                                 // message reports the new state.
                                 case (PrefabButtonPanels.EnumButtons.FailMission_Button):
                                        {
                                                String msg = string.Empty;
                                                
                                                AccountPrefs.SetTutorialDisable(!AccountPrefs.GetTutorialDisable());
                                                AccountPrefs.Save();
                                                if(AccountPrefs.GetTutorialDisable())
                                                {
                                                        msg = "Tutorial Disable";
                                                }else
                                                {
                                                        msg = "Tutorial Activate";
                                                }
                                                
                                                // Shows the text through the MessageNira component
                                                // with -1 as the second argument.
                                                MessageNira.SetNextMessage(msg,-1);
                                        }
                                        break;
                                
                                case (PrefabButtonPanels.EnumButtons.NewGame_Button):
								{
										// Sends the account removal request and then raises the
										// connection-lost flow with "Reconnection".
										connection.OtherService.GetRemoveMyAccount();
										Context.ConnectionManager.ConnectionLostEvents("Reconnection",false);
								}
								break;
						}
				}
				
				/// <summary>
				/// Each call flips the shared flag and applies it to every tool button, so two
				/// clicks restore the earlier visibility.
				/// </summary>
				private void ActiveBackDoor()
				{
						IsActiveBackdoorButton = !IsActiveBackdoorButton;
						
						foreach (GameObject mvGO in mvBackdoorButton)
						{
								mvGO.SetActive(IsActiveBackdoorButton);
						}
						
						
						// Lays the table out again so the buttons shift to fill or make room for
						// the tool buttons.
						PanelButton.repositionNow=true;
						PanelButton.Reposition();
				}
				
				/// <summary>
				/// The player button opens the "Bridge" scene through LoadLevel. If "Bridge" is
				/// already loaded, it only closes the chat.
				/// </summary>
				private void OnClickPlayerSetting(GameObject gameObject)
				{
						Debug.Log("Click to Player");
						LoadLevel("Bridge");
				}
				
				private void OnClickSettingButton(GameObject gameObject)
				{
						ShowSettings();
				}
				
				/// <summary>
				/// Logs a "ShowHelp" event with the current scene name under "Room". It then opens
				/// the help text chosen by that scene name, and hides the dialog and chat overlays
				/// behind the box.
				/// </summary>
				private void OnClickHelpButton(GameObject gameObject)
				{
						var eventName = "ShowHelp";
						Dictionary<string, string> mRoom = new Dictionary<string, string>();
						mRoom.Add("Room",Application.loadedLevelName);
						Statistic.LogEvent(eventName, mRoom);
						
						
						
						HelpBox.Show(HelpXML.GetDescriptionBySceneName(Application.loadedLevelName), MsgBoxButtons.CANCEL, null, HelpBox.EnumWindowSizeHelpBox.HELP_BOX);
						HideAllElementGUI(true);
				}
				
				/// <summary>
				/// Requires PlayerContext.Account to be set, since it is dereferenced at once. In
				/// this component it is only called after an account is cached or received.
				/// </summary>
				public void UpdatePlayerInfo()
				{
						WarbotAccountDTO account = PlayerContext.Account;
						Nick.text = account.NickName;
						Score.text = account.Rate.ToString();
						
						// The long count is widened to double and also passed as the current value
						// to NanoController.Init.
						CountNanoBots = account.NanoBotUnitsCount;
						
						Log.Debug("acount = {0}", account != null);
						Log.Debug("acount: NanoBots = {3}, OreCount = {0}, GasCount = {1}, GoldCount = {2}", account.OreCount, account.GasCount, account.GoldCount, account.NanoBotUnitsCount);
						SetResourcesInfo(account.GoldCount, account.OreCount, account.GasCount, account.NanoBotUnitsCount);
						
						// Restarts the nanobot display with the server maximum, the current count
						// and the generation speed, all from the latest reply.
						NanoController.Init(MaxNanoBots,CountNanoBots,maxUpdatenanoBotsForUpdate); 
				}
				
				/// <summary>
				/// Writes only the gold, ore and gas labels.
				/// </summary>
				public void SetResourcesInfo(long gold, long ore, long gas, long nano)
				{
						Gold.text = gold.ToString();
						Ore.text = ore.ToString ();
						Gas.text = gas.ToString ();
				}
				
				/// <summary>
				/// Stays -1 until the first UpdatePlayerInfo.
				/// </summary>
				private double CountNanoBots = -1;
				
				/// <summary>
				/// The overlays are hidden on every call, whether the panel opens or closes, and
				/// HideSettings shows them again. The "ShowSettings" event is logged only when the
				/// panel is about to open.
				/// </summary>
				public void ShowSettings(){
						HideAllElementGUI(true);
						if (!SettingsPanelController.IsShown) {
								Statistic.LogEvent("ShowSettings");
						}
						SettingsPanelController.Toggle();
				}
			
				/// <summary>
				/// Needs Context.ServiceGO to be set. Passing true deactivates the dialog
				/// controller, and also the chat controller when the chat is open. Passing false
				/// shows them again.
				/// </summary>
				public void HideAllElementGUI(bool hide)
				{
						
						if(Context.ServiceGO.GetComponent<MainPanelObject> ().GameDialogController != null)
						{
								Context.ServiceGO.GetComponent<MainPanelObject> ().GameDialogController.gameObject.SetActive(!hide);
						}
						
						// The chat controller is toggled only while isShowChat is true, so a
						// closed chat is never shown by HideAllElementGUI(false).
						if(isShowChat && Context.ServiceGO.GetComponent<ChatsManager>().ChatController != null)
						{
								Context.ServiceGO.GetComponent<ChatsManager> ().ChatController.gameObject.SetActive(!hide);
						}
				}
				
				public void HideSettings(){
						HideAllElementGUI(false);
				}
				
				/// <summary>
				/// Sets the flag that LoadLevel, the chat button toggle and HideAllElementGUI read.
				/// It hides the scene through SaveSceneName when that component exists, and
				/// highlights the chat button.
				/// </summary>
				public void ShowChat()
				{
						isShowChat = true;
						if(Context.ServiceGO != null && Context.ServiceGO.GetComponent<SaveSceneName>() !=null)
						{
								Context.ServiceGO.GetComponent<SaveSceneName>().HideScene();
						}
						
						ChatButton.GetComponent<PrefabButtonPanels>().SetSelected();
						
				}
				
				/// <summary>
				/// Mirror of ShowChat: it clears the flag, shows the scene again and removes the
				/// chat button highlight.
				/// </summary>
				public void HideChat()
				{
						isShowChat = false;
						
						if(Context.ServiceGO != null && Context.ServiceGO.GetComponent<SaveSceneName>() !=null)
						{
								Context.ServiceGO.GetComponent<SaveSceneName>().ShowScene();
						}
						
						ChatButton.GetComponent<PrefabButtonPanels>().UnSelected();
				}
				
				/// <summary>
				/// With no tutorial running, this returns at once. Any running tutorial hides the
				/// chat, and the finish and promocode steps stop there. For other steps, every
				/// navigation button is faded, the backdoor is brought back, and the terminal and
				/// player buttons stop responding. The step then reveals its buttons, and the last
				/// loop removes clicks from any button still marked IsAlpha.
				/// </summary>
				private void CheckButtonForTutorial()
				{
						
						if(!Context.IsActiveTutorial)
						{
								return;
						}
						
						
						// Done before the step check, so the chat is hidden even in the finish and
						// promocode steps.
						NGUITools.SetActive(Chat,false);
						
						if(Context.CurrentTutorial == TutorialController.eTutorial.TUTORIAL_FINISH ||  Context.CurrentTutorial == TutorialController.eTutorial.PROMOCODE_TUTORIAL )
						{
								return;
						}
						
						TutorialController.eTutorial mCurrentTutorial = Context.CurrentTutorial;
						
						foreach (GameObject mvGO in mvButton)
						{
								mvGO.GetComponent<FlashButtonControll>().SetInvise(true);
						}
						// BackDoorButton is part of mvButton, so it is faded with the others above
						// and shown again here.
						BackDoorButton.GetComponent<FlashButtonControll>().SetInvise(false);
						
						TerminalButton.GetComponent<PrefabButtonPanels>().OnClick = null;
						PlayerSetting.GetComponent<PrefabButtonPanels>().OnClick = null;
						
						switch(mCurrentTutorial)
						{
								case(TutorialController.eTutorial.BRIDGE_2_SHOW_WINDOW_NIRA):
								{
										//All Visible
								}
								break;
								
								// Most of the cases below show their buttons but also null their
								// OnClick. For the hangar steps, the hangar button is visible and
								// highlighted-looking yet has no click action.
								case(TutorialController.eTutorial.HANGAR_1):
								case(TutorialController.eTutorial.HANGAR_1_SELECT_WARBOT):
								case(TutorialController.eTutorial.HANGAR_1_OPEN_CONSTRUCTOR):
								case(TutorialController.eTutorial.HANGAR_1_OPEN_WEAPON_TAB):
								case(TutorialController.eTutorial.HANGAR_1_SELECT_WEAPON_SLOT):
								case(TutorialController.eTutorial.HANGAR_1_SELECT_WEAPON_WAREHOUSE):
								case(TutorialController.eTutorial.HANGAR_1_INSTAL_WEAPON):
								case(TutorialController.eTutorial.HANGAR_1_COMPLETE_WARBOT):
								case(TutorialController.eTutorial.HANGAR_1_SHOW_NIRA_DIALOG_1):
								case(TutorialController.eTutorial.GOTO_MISSION_2):
								{
										//Hangar Visible
										HangarButton.GetComponent<FlashButtonControll>().SetInvise(false);
										HangarButton.GetComponent<PrefabButtonPanels>().OnClick = null;
								}
								break;
								
								// Example: in BRIDGE_3, Hangar and Terminal are shown and both
								// OnClick handlers are cleared here. The remaining buttons lose
								// theirs in the final loop if IsAlpha is set, so no navigation
								// button keeps OnClickLocation.
								case(TutorialController.eTutorial.BRIDGE_3):
								case(TutorialController.eTutorial.BRIDGE_3_1):
								{
										//Hangar And Terminal Visible
										HangarButton.GetComponent<FlashButtonControll>().SetInvise(false);
										TerminalButton.GetComponent<FlashButtonControll>().SetInvise(false);
										
										HangarButton.GetComponent<PrefabButtonPanels>().OnClick = null;
										TerminalButton.GetComponent<PrefabButtonPanels>().OnClick = null;
								}
								break;
								
								case(TutorialController.eTutorial.BRIDGE_4):
								{
										//Hangar, Production And Terminal Visible
										HangarButton.GetComponent<FlashButtonControll>().SetInvise(false);
										ProductionButton.GetComponent<FlashButtonControll>().SetInvise(false);
										TerminalButton.GetComponent<FlashButtonControll>().SetInvise(false);
										
										HangarButton.GetComponent<PrefabButtonPanels>().OnClick = null;
										ProductionButton.GetComponent<PrefabButtonPanels>().OnClick = null;
										TerminalButton.GetComponent<PrefabButtonPanels>().OnClick = null;
								}
								break;
								
								case(TutorialController.eTutorial.RESEARCH_1):
								case(TutorialController.eTutorial.RESEARCH_1_SELECT):
								case(TutorialController.eTutorial.RESEARCH_1_START_RESEARCH):
								case(TutorialController.eTutorial.RESEARCH_1_MESSAGE_NIRA_1):
								case(TutorialController.eTutorial.RESEARCH_1_MESSAGE_NIRA_2):
								{
										//Hangar, Research, Production And Terminal Visible
										HangarButton.GetComponent<FlashButtonControll>().SetInvise(false);
										TerminalButton.GetComponent<FlashButtonControll>().SetInvise(false);
										ResearchButton.GetComponent<FlashButtonControll>().SetInvise(false);
										ProductionButton.GetComponent<FlashButtonControll>().SetInvise(false);
										
										
										HangarButton.GetComponent<PrefabButtonPanels>().OnClick = null;
										ProductionButton.GetComponent<PrefabButtonPanels>().OnClick = null;
										ResearchButton.GetComponent<PrefabButtonPanels>().OnClick = null;
										
								}
								break;
								
								// Terminal is shown here but its OnClick is not cleared. It was
								// already nulled at the top of the method, so it stays without a
								// click action.
								case(TutorialController.eTutorial.PRODUCTE_1):
								case(TutorialController.eTutorial.PRODUCTE_1_SELECT):
								case(TutorialController.eTutorial.PRODUCTE_1_SELECT_WEAPON):
								case(TutorialController.eTutorial.PRODUCTE_1_SELECT_ENGENER_TAB):
								case(TutorialController.eTutorial.PRODUCTE_1_SELECT_ENGENER_WEAPON):
								case(TutorialController.eTutorial.PRODUCTE_1_SELECT_COMPLETE):
								case(TutorialController.eTutorial.PRODUCTE_1_PRODUCTE):
								
								case(TutorialController.eTutorial.PRODUCTE_1_GOTO_CONSTRUCTOR):
								case(TutorialController.eTutorial.HANGAR_2):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_CREATE_BOT):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS_AND_CLICK):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_BODY):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_BODY_AND_CLICK):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_ALL_DETAIL):
								case(TutorialController.eTutorial.HANGAR_2_CLICK_WEAPON_TAB):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON):
								case(TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON_AND_CLICK):
								case(TutorialController.eTutorial.HANGAR_2_COMPLETE_CONSTRUCTOR):
								case(TutorialController.eTutorial.GOTO_MISSION_3):
								
								case(TutorialController.eTutorial.BRIDGE_5):
								case(TutorialController.eTutorial.BRIDGE_5_MESSAGE_NIRA):
								case(TutorialController.eTutorial.HANGAR_4):
								case(TutorialController.eTutorial.HANGAR_4_SELECT_WARBOT):
								case(TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_TAB):
								case(TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_SLOT):
								case(TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_WAREHOUSE):
								case(TutorialController.eTutorial.HANGAR_4_COMPLETE_CONSTRUCTOR):
								
								case(TutorialController.eTutorial.HANGAR_4_MESSAGE_NIRA):
								case(TutorialController.eTutorial.TERMINAL_1):
								case(TutorialController.eTutorial.TERMINAL_1_DIALOG_KAVANI):
								case(TutorialController.eTutorial.TERMINAL_1_MESSAGE_NIRA):
								case(TutorialController.eTutorial.TERMINAL_1_SELECT_MISSION):
								
								case(TutorialController.eTutorial.PREPARATION_MISSION_1):
								case(TutorialController.eTutorial.PREPARATION_MISSION_1_MESSAGE_NIRA):
								case(TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_IMPACT):
								case(TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_WARBOT):
								case(TutorialController.eTutorial.PREPARATION_MISSION_1_END_TUTORIAL):
								case(TutorialController.eTutorial.PREPARATION_MISSION_1_SELECT_WARBOT):
								case(TutorialController.eTutorial.PREPARATION_MISSION_1_IMPACT_ADD):
								{
										//Hangar, Production And Terminal Visible
										HangarButton.GetComponent<FlashButtonControll>().SetInvise(false);
										TerminalButton.GetComponent<FlashButtonControll>().SetInvise(false);
										ProductionButton.GetComponent<FlashButtonControll>().SetInvise(false);
										
										
										HangarButton.GetComponent<PrefabButtonPanels>().OnClick = null;
										ProductionButton.GetComponent<PrefabButtonPanels>().OnClick = null;
								}
								break;
								
								
								
								// Buttons are revealed here without clearing OnClick. Hangar,
								// Research and Production therefore keep OnClickLocation unless
								// IsAlpha is still set. Terminal stays unclickable from the top of
								// the method.
								case(TutorialController.eTutorial.RESEARCH_1_MESSAGE_NIRA_3):
								case(TutorialController.eTutorial.HANGAR_3):
								case(TutorialController.eTutorial.HANGAR_3_MESSAGE_NIRA):
								case(TutorialController.eTutorial.GOTO_MISSION_4):
								{
										//Hangar, Research, Production And Terminal Visible
										HangarButton.GetComponent<FlashButtonControll>().SetInvise(false);
										TerminalButton.GetComponent<FlashButtonControll>().SetInvise(false);
										ResearchButton.GetComponent<FlashButtonControll>().SetInvise(false);
										ProductionButton.GetComponent<FlashButtonControll>().SetInvise(false);
										
								}
								break;
								
						}
						
						// Final pass: any navigation button still marked IsAlpha loses its click
						// action, whatever the step's case did.
						foreach (GameObject mvGO in mvButton)
						{
								if(mvGO.GetComponent<FlashButtonControll>().IsAlpha)
								{
										mvGO.GetComponent<PrefabButtonPanels>().OnClick = null;
								}
						}
				}
				
				/// <summary>
				/// Undoes the tutorial gating. It shows every navigation button and restores the
				/// player button's handler and OnClickLocation on each of them, including Terminal
				/// and the backdoor. The chat object hidden by CheckButtonForTutorial is not
				/// reactivated here.
				/// </summary>
				public void ActiveAllButton()
				{
						PlayerSetting.GetComponent<PrefabButtonPanels>().OnClick = OnClickPlayerSetting;
						foreach (GameObject mvGO in mvButton)
						{
								mvGO.GetComponent<FlashButtonControll>().SetInvise(false);
								mvGO.GetComponent<PrefabButtonPanels>().OnClick = OnClickLocation;
						}
				}
		}
}
