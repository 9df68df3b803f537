// Stand-in for the game server: the entry point. `dotnet run --project stubs/GameServer [-- PORT]`
// listens on 127.0.0.1 (port 9933 by default) until the process is ended.
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new GameServer();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 9933);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
