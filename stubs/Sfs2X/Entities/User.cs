// Stand-in for the SmartFox 2X client library: Sfs2X.Entities.User. On the wire a user is an SFSObject {id:int, n:string}.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities
{
    public class User
    {
        public User(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public bool IsItMe { get; set; }

        public ISFSObject ToSFSObject()
        {
            var obj = new SFSObject();
            obj.PutInt("id", Id);
            obj.PutUtfString("n", Name);
            return obj;
        }

        public static User FromSFSObject(ISFSObject obj)
        {
            return new User(obj.GetInt("id"), obj.GetUtfString("n"));
        }

        public override string ToString()
        {
            return "[User: " + Name + ", Id: " + Id + "]";
        }
    }
}
