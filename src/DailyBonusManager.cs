/*
 * Asks the game connection's player service for the player's daily-bonus day and caches the reply
 * for GetDayForMyDailyBonus.
 */
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;

public class DailyBonusManager : MonoBehaviour
{

    private bool IsFirst;
    private int Day;
	// Use this for initialization
	void Start () 
    {
            
	}
	
	void Update () 
    {
	
	}

    public void WhereMyDailyBonus()
    {
        // IsFirst becomes true only when the reply arrives, so each call made before the first
        // reply sends another request.
        if (!IsFirst)
        {
            Connection connection = Context.ConnectionManager.GetConnection(
                ConnectionManager.ConnectionType.Game);//get new connection
            connection.PlayerService.GetDayDailyBonus(OnDayDailyBonus);
        }
    }

    void OnDayDailyBonus(int day)
    {
        SetDay(day);
        IsFirst = true;
    }

    public void SetDay(int day)
    {
        Day = day;
    }

    public int GetDayForMyDailyBonus()
    {
        return Day;
    }
}
