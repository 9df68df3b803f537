/*
 * Plain holder for the values a SmartFox connection needs: login user, password, zone name, host,
 * port and a debug flag, all starting at their type defaults until set.
 */
using Net.Galreto.Warbots.Logger;

namespace Net.Galreto.Warbots.Server.Connection
{
    public class SmartFoxConnectionSettings {

		public SmartFoxConnectionSettings()
		{
		}

        // login
        public string User { get; set; }

        // password
        public string Password { get; set; }

        // zone name
        public string ZoneName { get; set; }

        // host
        public string Host { get; set; }

        // port
        public int Port { get; set; }

        // debug
        public bool DebugEnable { get; set; }

    }
}
