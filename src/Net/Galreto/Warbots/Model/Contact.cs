/*
 * A contact entry: optional numeric id, nickname, login and ignored flag.
 */
namespace Net.Galreto.Warbots.Model
{
    public class Contact
    {
        public long? Id;
        public string Nickname;
        public string Login;
        public bool IsIgnored;
    }
}
