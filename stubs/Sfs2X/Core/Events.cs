// Stand-in for the SmartFox 2X client library: BaseEvent, SFSEvent and EventListenerDelegate (Sfs2X.Core).
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, Hashtable parameters)
        {
            Type = type;
            Params = parameters ?? new Hashtable();
        }

        public string Type { get; private set; }

        public Hashtable Params { get; private set; }

        public override string ToString()
        {
            return Type;
        }
    }

    /// <summary>
    /// This stub defines only nine event names, while the library's SFSEvent also defines others
    /// such as USER_ENTER_ROOM and ROOM_VARIABLES_UPDATE.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string PUBLIC_MESSAGE = "publicMessage";

        public SFSEvent(string type, Hashtable parameters)
            : base(type, parameters)
        {
        }
    }
}
