// Stand-in for the SmartFox 2X client library: the requests (Sfs2X.Requests). Each request turns
// into one frame, an SFSObject whose key "a" names the action; the frame keys are listed in SmartFox.cs.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
        ISFSObject ToFrame();
    }

    public class ExtensionRequest : IRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters)
            : this(extCmd, parameters, null)
        {
        }

        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room)
        {
            Cmd = extCmd;
            Params = parameters ?? new SFSObject();
            Room = room;
        }

        public string Cmd { get; private set; }

        public ISFSObject Params { get; private set; }

        public Room Room { get; private set; }

        public ISFSObject ToFrame()
        {
            var frame = new SFSObject();
            frame.PutUtfString("a", "ext");
            frame.PutUtfString("c", Cmd);
            frame.PutSFSObject("p", Params);
            if (Room != null)
                frame.PutInt("rid", Room.Id);
            return frame;
        }
    }

    public class LoginRequest : IRequest
    {
        private readonly string userName;
        private readonly string password;
        private readonly string zoneName;
        private readonly ISFSObject parameters;

        public LoginRequest(string userName, string password, string zoneName)
            : this(userName, password, zoneName, null)
        {
        }

        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            this.userName = userName;
            this.password = password;
            this.zoneName = zoneName;
            this.parameters = parameters;
        }

        public ISFSObject ToFrame()
        {
            var frame = new SFSObject();
            frame.PutUtfString("a", "login");
            frame.PutUtfString("u", userName ?? string.Empty);
            frame.PutUtfString("p", password ?? string.Empty);
            // A null zone is sent as empty text, while the real LoginRequest falls back to the
            // zone set in the loaded configuration.
            frame.PutUtfString("z", zoneName ?? string.Empty);
            if (parameters != null)
                frame.PutSFSObject("prm", parameters);
            return frame;
        }
    }

    public class LogoutRequest : IRequest
    {
        public ISFSObject ToFrame()
        {
            var frame = new SFSObject();
            frame.PutUtfString("a", "logout");
            return frame;
        }
    }

    public class JoinRoomRequest : IRequest
    {
        private readonly object id;

        // id: the room's name (string), its id (int) or the Room itself.
        public JoinRoomRequest(object id)
        {
            this.id = id;
        }

        public ISFSObject ToFrame()
        {
            var frame = new SFSObject();
            frame.PutUtfString("a", "join");
            // Any other id type is sent as a room name via ToString, and a null id throws here;
            // the real request takes only a string, an int or a Room.
            if (id is Room)
                frame.PutInt("rid", ((Room)id).Id);
            else if (id is int)
                frame.PutInt("rid", (int)id);
            else
                frame.PutUtfString("r", id.ToString());
            return frame;
        }
    }

    public class PublicMessageRequest : IRequest
    {
        private readonly string message;
        private readonly ISFSObject parameters;
        private readonly Room room;

        public PublicMessageRequest(string message)
            : this(message, null, null)
        {
        }

        public PublicMessageRequest(string message, ISFSObject parameters)
            : this(message, parameters, null)
        {
        }

        public PublicMessageRequest(string message, ISFSObject parameters, Room targetRoom)
        {
            this.message = message;
            this.parameters = parameters;
            room = targetRoom;
        }

        public ISFSObject ToFrame()
        {
            var frame = new SFSObject();
            frame.PutUtfString("a", "pubmsg");
            frame.PutUtfString("m", message ?? string.Empty);
            if (parameters != null)
                frame.PutSFSObject("prm", parameters);
            if (room != null)
                frame.PutInt("rid", room.Id);
            return frame;
        }
    }
}
