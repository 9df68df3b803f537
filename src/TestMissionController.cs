/*
 * Starts a mission in automatic mode for the logged-in player through a chain of callbacks. Init
 * takes the game connection's services and asks for hangar info. HangarInfo picks ready bots with
 * health left and asks the briefing service to start the mission. OnStart asks for the mission
 * type and stores the mission id, and OnMissionTypeReceived stores the type and passes the stored
 * id to the caller's callback. When the start is refused, each restriction reported is shown in
 * its own message box.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
public class TestMissionController
{
	public string IdMission;
	public int CountWarbots;

	BriefingService _briefSvc;
	HangarService _hangarService;
	TerminalService _terminalService;

	System.Action<long?> OnStartMission;

	public TestMissionController()
	{

	}

	public void Init(string idMission, int countWarbot, System.Action<long?> onStartMission)
	{
		OnStartMission = onStartMission;
		Connection connection = Net.Galreto.Warbots.Context.ConnectionManager
		                         .GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
		
		// Fails before any service is fetched, so a failed Init leaves the three service fields
		// unset.
		if (!connection.IsLogined)
			throw new System.SystemException("not logined");
		
		_briefSvc = connection.BriefingService;
		_hangarService = connection.HangarService;
		_terminalService = connection.TerminalService;
		_hangarService.GetHangarInfo(HangarInfo);

		IdMission = idMission;
		CountWarbots = countWarbot;
	}
	
	
	void HangarInfo(int count, List<Warbot> warbots, List<WarbotInfo> warbotInfos)
	{
		List<WarbotInfo> warbsToSend = new List<WarbotInfo>();
		foreach(WarbotInfo warbInfo in warbotInfos)
		{
			// A bot qualifies only if its status is READY and its current HP is above zero.
			if((warbInfo.Status == WarbotStatus.READY) && (warbInfo.CurrentHp > 0))
			{
				warbsToSend.Add(warbInfo);
				// The check runs after adding, so a CountWarbots of 0 or less still sends one bot
				// when any is ready. With CountWarbots 3 and five ready bots, the first three in
				// list order are sent.
				if(warbsToSend.Count >= CountWarbots)
					break;
			}
		}
		List<GlobalBotInfo> gBots = new List<GlobalBotInfo>();
		foreach (var warbInfo in warbsToSend)
		{
			if (warbInfo == null)
				continue;
			GlobalBotInfo gBot = new GlobalBotInfo();
			gBot.BotName = warbInfo.Name;
			gBot.OwnerAccountId = PlayerContext.Account.Id;
			gBots.Add(gBot);
		}
		
		
		NewMissionDTO mission = new NewMissionDTO();
		mission.MissionTypeId = IdMission;
		mission.BotsToPlay = gBots;
		mission.AccountId = PlayerContext.Account.Id;
		// The account id is taken from PlayerContext both here and for each bot's owner, so all
		// bots are sent as the current account's own.
		mission.AutoMode = true;
		_briefSvc.StartMission(mission, OnStart, OnMissionStartError);
	}

	void OnMissionStartError(List<MissionRestriction> rests)
	{
		foreach(MissionRestriction r in rests)
		{
			MsgBox.ShowInfo(Localization.Localize(r.Type.ToString()), MsgBoxButtons.OK, null);
		}
	}
	
	void OnStart(CurrentMissionDTO startedMission)
	{
		_terminalService.GetMissionType(startedMission.MissionTypeId, OnMissionTypeReceived);
		// OnMissionTypeReceived reads this id back from TempStorage to hand it to the caller.
		TempStorage.Put_MissionId(startedMission.MissionId);
	}
	
	void OnMissionTypeReceived(MissionTypeDTO missionTypeDto)
	{
		TempStorage.Put_MissionTypeDTO(missionTypeDto);
		// The callback is optional. Without one, the mission type and id are only left in
		// TempStorage.
		if(OnStartMission != null)
		{
			OnStartMission(TempStorage.Get_MissionId());
		}
	}
}
