/*
 * Sends game log messages to a syslog server. SyslogLoggerCreator's Awake builds a SyslogLogger
 * from its inspector Host and Port and sets it as the static Instance. The static
 * SyslogLogger.Send passes each message to that instance, which maps the game's level to a syslog
 * level, adds the logged-in account name in front and sends it through a SyslogClient created on
 * first use. Message holds one entry's facility, level and text, and UdpClientEx is a UdpClient
 * that closes itself when finalized while still active.
 */
using System.Net;
using Ionic.Syslog;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

namespace Ionic.Syslog
{
    public class Message
    {
        private int _facility;
        private int _level;
        private string _text;

        public Message()
        {

        }

        public Message(int facility, int level, string text)
        {
            _facility = facility;
            _level = level;
            _text = text;
        }

        public int Facility
        {
            get
            {
                return _facility;
            }
            set
            {
                _facility = value;
            }
        }

        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }
    }

    public class UdpClientEx : System.Net.Sockets.UdpClient
    {
        public UdpClientEx()
        {

        }

        public UdpClientEx(IPEndPoint ipe)
            : base(ipe)
        {

        }
        /// <summary>
        /// The finalizer closes the socket only while Active is true, so an already closed client
        /// is not closed again.
        /// </summary>
        ~UdpClientEx()
        {
            if (Active)
            {
                Close();
            }
        }

        /// <summary>
        /// Makes UdpClient's protected Active flag readable from outside the class.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return Active;
            }
        }
    }
}

public class SyslogLoggerCreator : MonoBehaviour
{
    public string Host = "192.168.10.154";
    public int Port = 514;
    /// <summary>
    /// Each Awake replaces Instance, so the last component to wake up is the one used.
    /// </summary>
    public void Awake()
    {
        var instSysLogLogger = new SyslogLogger
                                   {
                                       Host = Host,
                                       Port = Port
                                   };
        SyslogLogger.Instance = instSysLogLogger;
    }
}
public class SyslogLogger
{
    private static SyslogLogger _instance;

    public string Host;

    public int Port;

    private SyslogClient _syslogClient;

    public static SyslogLogger Instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    private void SendLogMessage(Net.Galreto.Warbots.Logger.Log.Levels level, string msg)
    {
        // Host and Port are read only here, when the client is first created, so changing them
        // later does not redirect messages.
        if (_syslogClient == null)
        {
            _syslogClient = new SyslogClient();
            _syslogClient.SysLogServerIp = Host;
            _syslogClient.Port = Port;
        }
        // Trace and Debug both map to Debug, and a value with no case also stays Debug.
        Level lv = Level.Debug;
        switch (level)
        {
            case Log.Levels.Trace:
                lv = Level.Debug;
                break;
            case Log.Levels.Debug:
                lv = Level.Debug;
                break;
            case Log.Levels.Info:
                lv = Level.Information;
                break;
            case Log.Levels.Warning:
                lv = Level.Warning;
                break;
            case Log.Levels.Error:
                lv = Level.Error;
                break;
        }

        // For example, login "pilot" and message "hit" send "pilot hit"; with no account, only
        // "hit" is sent.
        string userName = null;
        if (PlayerContext.Account != null)
        {
            userName = PlayerContext.Account.Login;
        }
        // Every message uses facility 5.
        _syslogClient.Send(new Ionic.Syslog.Message(5, (int)lv, (userName != null ? userName + " " : string.Empty) + msg));
    }

    /// <summary>
    /// Does nothing until Instance is set, so messages sent before SyslogLoggerCreator.Awake are
    /// dropped.
    /// </summary>
    public static void Send(Net.Galreto.Warbots.Logger.Log.Levels level, string msg)
    {
        if (_instance != null)
        {
            _instance.SendLogMessage(level, msg);
        }
    }
}
