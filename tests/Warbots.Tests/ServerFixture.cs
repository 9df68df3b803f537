using GameServerStandIn;
using Xunit;

namespace Warbots.Tests
{
    // The game server stand-in on the port that _Start's Startup uses, shared by the job tests,
    // which run one at a time.
    public sealed class ServerFixture : IDisposable
    {
        public const int Port = 9933;

        public readonly GameServer Server = new GameServer();

        public ServerFixture()
        {
            Server.Start(Port);
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    [CollectionDefinition("Server", DisableParallelization = true)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
