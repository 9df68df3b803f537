/*
 * A static key/value store that passes objects between scenes. Put overwrites any earlier value,
 * and Rem on a missing key does nothing. Get returns null for a missing key. The typed accessors
 * pair Put and Get with fixed keys. Their 'as' casts also give null when a key holds a value of
 * another type.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots;
using UnityEngine;

public class UnsupportedOperationException : System.SystemException
{
    public UnsupportedOperationException() { }
    public UnsupportedOperationException(string message) : base(message) { }
}

public class TempStorage
{
    private const string WARBOT = "warbot";
    private const string MISSION_INFO = "mission_info";
    private const string MISSION_ID = "mission_id";
    private const string MISSION_TYPE_ID = "mission_type_id";
    private const string LIVE_CHATROOM = "live_chatroom";
    private const string TRANSFER_ACCONT_TO_GC = "transferAccountToGameCenter";
    private const string PREFERRED_NAME_FOR_NEW_CHARACTER = "preferred_name_for_new_character";

    /// <summary>
    /// One dictionary shared by every caller; entries stay until removed.
    /// </summary>
    private static Dictionary<string, System.Object> _storage = new Dictionary<string, System.Object>();

    public static void Put(string key, System.Object value)
    {
        
        _storage[key] = value;
    }

    public static System.Object Get(string key)
    {
        System.Object value = null;
        // TryGetValue leaves value null when the key is absent.
        _storage.TryGetValue(key, out value);

        return value;
    }

    public static void Rem(string key)
    {
        _storage.Remove(key);
    }

    public static void Put_Transfer_Account_To_GameCenter(bool? val)
    {
        Put(TRANSFER_ACCONT_TO_GC, val);
    }

    public static bool? Get_Transfer_Account_To_GameCenter()
    {
        // Null means either never stored, stored as null, or stored as something other than a
        // bool.
        return Get(TRANSFER_ACCONT_TO_GC) as bool?;
    }

    public static string Get_MissionTypeId()
    {
        return Get(MISSION_TYPE_ID) as string;
    }

    public static void Put_MissionTypeId(string obj)
    {
        Put(MISSION_TYPE_ID, obj);
    }

    public static void Rem_MissionTypeId()
    {
        Rem(MISSION_TYPE_ID);
    }

    public static MissionTypeDTO Get_MissionTypeDTO()
    {
        return Get(MISSION_INFO) as MissionTypeDTO;
    }

    public static void Put_MissionTypeDTO(MissionTypeDTO MissionTypeDTO)
    {
        Put(MISSION_INFO, MissionTypeDTO);
    }

    public static void Rem_MissionTypeDTO()
    {
        Rem(MISSION_INFO);
    }

    public static long? Get_MissionId()
    {
        // A boxed long stored by Put_MissionId comes back as long?; an absent key or a non-long
        // value gives null.
        return Get(MISSION_ID) as long?;
    }

    public static void Put_MissionId(long? missionId)
    {
        Put(MISSION_ID, missionId);
    }

    public static void Put_Warbot(Warbot warbot)
    {
        Put(WARBOT, warbot);
    }

    public static Warbot Get_Warbot()
    {
        return Get(WARBOT) as Warbot;
    }

    public static void Put_LiveChatRoom(string chatroomName)
    {
        Put(LIVE_CHATROOM, chatroomName);
    }

    public static string Get_LiveChatRoom()
    {
        return Get(LIVE_CHATROOM) as string;
    }

    public static void Put_PrefferedNameForNewCharacter(string prefferedName)
    {
        Put(PREFERRED_NAME_FOR_NEW_CHARACTER, prefferedName);
    }

    public static string Get_PrefferedNameForNewCharacter()
    {
        return Get(PREFERRED_NAME_FOR_NEW_CHARACTER) as string;
    }
}
