// Stand-in for the SmartFox 2X client library: Sfs2X.Entities.Room.
// On the wire a room is an SFSObject {id:int, n:string, ul:SFSArray of users}.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities
{
    /// <summary>
    /// A class here; in SmartFox 2X, Room is an interface that SFSRoom implements.
    /// </summary>
    public class Room
    {
        public Room(int id, string name)
        {
            Id = id;
            Name = name;
            UserList = new List<User>();
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public List<User> UserList { get; private set; }

        public int UserCount
        {
            get { return UserList.Count; }
        }

        public User GetUserByName(string name)
        {
            return UserList.Find(u => u.Name == name);
        }

        public User GetUserById(int id)
        {
            return UserList.Find(u => u.Id == id);
        }

        public ISFSObject ToSFSObject()
        {
            var obj = new SFSObject();
            obj.PutInt("id", Id);
            obj.PutUtfString("n", Name);
            var users = new SFSArray();
            foreach (var u in UserList)
                users.AddSFSObject(u.ToSFSObject());
            obj.PutSFSArray("ul", users);
            return obj;
        }

        public static Room FromSFSObject(ISFSObject obj)
        {
            var room = new Room(obj.GetInt("id"), obj.GetUtfString("n"));
            var users = obj.GetSFSArray("ul");
            for (int i = 0; users != null && i < users.Size(); i++)
                room.UserList.Add(User.FromSFSObject(users.GetSFSObject(i)));
            return room;
        }

        public override string ToString()
        {
            return "[Room: " + Name + ", Id: " + Id + "]";
        }
    }
}
