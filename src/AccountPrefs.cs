/*
 * Static wrapper over PreviewLabs PlayerPrefs that reads and writes the player's account, server
 * choice, audio volumes, graphics levels, tutorial progress and saved impacts under fixed string
 * keys. The GAME_LOGIN_* values are stored per server. Each of their getters and setters passes
 * the key through PlusServerName, which appends Startup.ServerUrlNotPrefix, so the server set
 * before the call decides which entry is touched. Setters do not flush; Save, or SaveAccount which
 * calls it, runs PlayerPrefs.Flush. Getters return a default when a key is absent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using PreviewLabs;

public class AccountPrefs
{
    /// <summary>
    /// The login, nickname and awaked keys are not server-scoped. GetAccount, SetAccount, the OLD
    /// login methods and DeleteAccount all share them, so SetOLDLogin changes the login that
    /// GetAccount returns.
    /// </summary>
    private const string LoginPref = "LOGIN";

    private const string NicknamePref = "NICKNAME";

    private const string AwakedPref = "AWAKED";

    private const string ServerPref = "SERVER";

	private const string SoundVolume = "SOUNDVOLUME";

	private const string MusicVolume = "MUSICVOLUME";

    private const string SaveImpacts = "SAVEIMPACTS";

	private const string SoundAndMusicVolume = "SoundAndMusicVolume";

	private const string GraphicsSettings = "GraphicsSettings";

    private const string OptimizationGraphics = "OptimizationGraphics";

    private const string TUTORIAL_STATE = "TUTORIAL_STATE";

    private const string TUTORIAL_KEY = "TUTORIAL_KEY";

    private const string TUTORIAL_DISABLE = "TUTORIAL_DISABLE";

    /// <summary>
    ///  The last was an account registered through the game 
    ///  center, you still need to connect to the game center
    /// </summary>
    private const string IS_PREV_ACCOUNT_FROM_GAME_CENTER = "IS_PREV_ACCOUNT_FROM_GAME_CENTER";

    //Сервер для авторизации в игре
    private const string GAME_LOGIN_UID = "GAME_LOGIN_UID";

    private const string GAME_LOGIN_UID_MODULUS = "GAME_LOGIN_UID_MODULUS";
    
    private const string GAME_LOGIN_UID_EXPONENTA = "GAME_LOGIN_UID_EXPONENTA";
    
    private const string GAME_LOGIN_EMAIL = "GAME_LOGIN_EMAIL";
    
    private const string GAME_LOGIN_HASH = "GAME_LOGIN_HASH";

    /// <summary>
    /// Example: with ServerUrlNotPrefix set to localhost, GAME_LOGIN_UID becomes the key
    /// GAME_LOGIN_UID-localhost, so each server keeps its own login values.
    /// </summary>
    public static string PlusServerName(string constName)
    {
        return constName + "-" + Startup.ServerUrlNotPrefix;
    }

    public static void SetLoginUID(string GameLoginUID)
    {
        PlayerPrefs.SetString(PlusServerName(GAME_LOGIN_UID), GameLoginUID);
    }

    public static string GetLoginUID()
    {
        return PlayerPrefs.GetString(PlusServerName(GAME_LOGIN_UID), string.Empty);
    }

    public static void SetLoginUIDModulus(string m)
    {
        PlayerPrefs.SetString(PlusServerName(GAME_LOGIN_UID_MODULUS), m);
    }

    public static string GetLoginUIDModulus()
    {
        return PlayerPrefs.GetString(PlusServerName(GAME_LOGIN_UID_MODULUS), string.Empty);
    }
    
    public static void SetLoginUIDExponenta(string e)
    {
        PlayerPrefs.SetString(PlusServerName(GAME_LOGIN_UID_EXPONENTA), e);
    }

    public static string GetLoginUIDExponenta()
    {
        return PlayerPrefs.GetString(PlusServerName(GAME_LOGIN_UID_EXPONENTA), string.Empty);
    }

    public static void SetLoginEMAIL(string email)
    {
        PlayerPrefs.SetString(PlusServerName(GAME_LOGIN_EMAIL), email);
    }

    public static string GetLoginEMAIL()
    {
        return PlayerPrefs.GetString(PlusServerName(GAME_LOGIN_EMAIL), string.Empty);
    }

    public static void SetLoginHASH(string hash)
    {
        PlayerPrefs.SetString(PlusServerName(GAME_LOGIN_HASH), hash);
    }

    public static string GetLoginHASH()
    {
        return PlayerPrefs.GetString(PlusServerName(GAME_LOGIN_HASH), string.Empty);
    }

    /// <summary>
    /// Returns null when no non-empty login is stored. Otherwise the nickname and awaked flag are
    /// read alongside it, whatever those keys hold.
    /// </summary>
    public static WarbotAccountDTO GetAccount()
    {
        WarbotAccountDTO account = null;

        string login = PlayerPrefs.GetString(LoginPref);

        if (!string.IsNullOrEmpty(login))
        {
            account = new WarbotAccountDTO();
            account.Login = login;
            account.NickName = PlayerPrefs.GetString(NicknamePref);
            account.Awaked = PlayerPrefs.GetBool(AwakedPref);
        }

        return account;
    }

    public static string GetOLDLogin()
    {
        return PlayerPrefs.GetString(LoginPref, string.Empty);
    }

    public static void SetOLDLogin(string account)
    {
        PlayerPrefs.SetString(LoginPref, account);
    }

    /// <summary>
    /// A null account throws before anything is written, and nothing is flushed here.
    /// </summary>
    public static void SetAccount(WarbotAccountDTO account)
    {
        PlayerPrefs.SetString(LoginPref, account.Login);
        PlayerPrefs.SetString(NicknamePref, account.NickName);
        PlayerPrefs.SetBool(AwakedPref, account.Awaked);
    }

    public static string GetServer()
    {
        return PlayerPrefs.GetString(ServerPref);
    }

    public static void SetServer(string server)
    {
        PlayerPrefs.SetString(ServerPref, server);
    }

    /// <summary>
    /// Any stored string shorter than two characters gives an empty list, so a lone one-character
    /// entry does not survive a round trip. Otherwise the string is split on every '#'.
    /// </summary>
    public static List<string> GetSaveImpacts()
    {
        string impacts = PlayerPrefs.GetString(SaveImpacts);
        if(impacts == null || impacts.Length <= 1)
        {
            return new List<string>();
        }
        else
        {
            string[] buffer = Regex.Split(impacts, "#");
            return buffer.ToList();      
        }
    }

    /// <summary>
    /// Joins entries with '#' between them: a, b, c becomes a#b#c, and an empty list becomes an
    /// empty string. An entry that contains '#' comes back as several entries.
    /// </summary>
    public static void SetSaveImpacts(List<string> impacts)
    {
        string resultImpact = string.Empty;
        for(int i=0; i<impacts.Count; i++)
        {
            resultImpact += impacts[i];
            if(i+1 < impacts.Count)
            {
                resultImpact += "#";
            }
        }            

        PlayerPrefs.SetString(SaveImpacts, resultImpact);
    }

    /// <summary>
    /// The defaults 0.8, 0.1078 and 0.4 in these volume getters apply only while nothing has been
    /// stored under the key.
    /// </summary>
    public static float GetSoundAndMusicVolume(){
		return PlayerPrefs.GetFloat (SoundAndMusicVolume, 0.8f);
	}

	public static void SetSoundAndMusicVolume(float volume){
		PlayerPrefs.SetFloat (SoundAndMusicVolume, volume);
	}


	public static float GetMusicVolume(){
		return PlayerPrefs.GetFloat (MusicVolume, 0.1078f);
	}

	public static void SetMusicVolume(float volume){
		PlayerPrefs.SetFloat (MusicVolume, volume);
	}

	public static float GetSoundVolume(){
		return PlayerPrefs.GetFloat (SoundVolume, 0.4f);
	}

	public static void SetSoundVolume(float volume){
		PlayerPrefs.SetFloat (SoundVolume, volume);
	}

    /// <summary>
    /// Set and Get here share the OptimizationGraphics key. As with GetGraphicsSetting, 1 is
    /// returned until a value is set.
    /// </summary>
    public static void SetOptimisationGraphics(int optimization)
    {
        PlayerPrefs.SetInt(OptimizationGraphics, optimization);
    }

    public static int GetoptimizationGraphics()
    {
        return PlayerPrefs.GetInt(OptimizationGraphics, 1);
    }

	public static void SetGraphicsSetting(int setting){
		PlayerPrefs.SetInt (GraphicsSettings, setting);
	}

	public static int GetGraphicsSetting(){
		return PlayerPrefs.GetInt (GraphicsSettings, 1);
	}

    public static void SetTutorialState(int tutorialState)
    {
        PlayerPrefs.SetInt(TUTORIAL_STATE, tutorialState);
    }

    public static int GetTutorialState()
    {
        return PlayerPrefs.GetInt(TUTORIAL_STATE, 0);
    }

    public static void SetTutorualKey(string key)
    {
        PlayerPrefs.SetString(TUTORIAL_KEY, key);
    }

    public static string GetTutorialKey()
    {
        return PlayerPrefs.GetString(TUTORIAL_KEY, string.Empty);
    }

    public static void SetTutorialDisable(bool disable)
    {
        PlayerPrefs.SetBool(TUTORIAL_DISABLE, disable);
    }

    public static bool GetTutorialDisable()
    {
        return PlayerPrefs.GetBool(TUTORIAL_DISABLE, false);
    }

	/// <summary>
	/// Writes pending PlayerPrefs changes. ChatPrefs.Save calls the same PlayerPrefs.Flush.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.Flush();
	}

    /// <summary>
    /// Stores the account, logs it, then flushes, so the three account keys are persisted together.
    /// </summary>
    public static void SaveAccount(WarbotAccountDTO account)
    {
        SetAccount(account);

        Net.Galreto.Warbots.Logger.Log.Info("--- save account ---");
        Net.Galreto.Warbots.Logger.Log.Info("Login: '{0}', Nick: '{1}', Awaked: '{2}'", account.Login, account.NickName, account.Awaked);
        Net.Galreto.Warbots.Logger.Log.Info("--------------------");

        Save();
    }

    public static bool IsPrevAccountFromGameCenter()
    {
        return PlayerPrefs.GetBool(IS_PREV_ACCOUNT_FROM_GAME_CENTER, false);
    }

    public static void SetPrevAccountFromGameCenter(bool val)
    {
        PlayerPrefs.SetBool(IS_PREV_ACCOUNT_FROM_GAME_CENTER, val);
    }

    /// <summary>
    /// Removes only the three global account keys. The per-server GAME_LOGIN_* values and all other
    /// settings stay, and nothing is flushed here.
    /// </summary>
    public static void DeleteAccount()
    {
        PlayerPrefs.DeleteKey(LoginPref);
        PlayerPrefs.DeleteKey(NicknamePref);
        PlayerPrefs.DeleteKey(AwakedPref);
    }
}
