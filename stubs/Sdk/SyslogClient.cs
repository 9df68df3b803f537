// Stand-in for Ionic's SyslogClient: sends a Message (src/Ionic/Syslog/SyslogLogger.cs) over UDP in
// the RFC 3164 form "<PRI>Mmm dd hh:mm:ss HOST TAG: TEXT", PRI = facility * 8 + level.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Ionic.Syslog
{
    public class SyslogClient
    {
        public string SysLogServerIp = "127.0.0.1";
        public int Port = 514;

        private UdpClientEx udp;

        public void Send(Message message)
        {
            string time = DateTime.Now.ToString("MMM ", CultureInfo.InvariantCulture)
                + DateTime.Now.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2)
                + DateTime.Now.ToString(" HH:mm:ss", CultureInfo.InvariantCulture);
            string line = string.Format("<{0}>{1} {2} warbots: {3}",
                message.Facility * 8 + message.Level, time, Dns.GetHostName(), message.Text);
            byte[] data = Encoding.UTF8.GetBytes(line);
            try
            {
                if (udp == null)
                    udp = new UdpClientEx();
                udp.Send(data, data.Length, SysLogServerIp, Port);
            }
            catch (SocketException e)
            {
                // A log line that cannot be sent is dropped; logging must not stop the game.
                Console.Error.WriteLine("syslog send failed: " + e.Message);
            }
        }
    }
}
