using GameServerStandIn;
using Xunit;

namespace Warbots.Tests
{
    // The game server stand-in on a free port, shared by the job tests, which run one at a time;
    // the program started by Player.Run is pointed at it through its own copy of Scenes.txt.
    public sealed class ServerFixture : IDisposable
    {
        public readonly GameServer Server = new GameServer();

        public ServerFixture()
        {
            Server.Start(0);
            Player.ServerPort = Server.Port;
        }

        public void Dispose()
        {
            Player.ServerPort = 0;
            Server.Stop();
        }
    }

    [CollectionDefinition("Server", DisableParallelization = true)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
