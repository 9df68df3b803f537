using GameServerStandIn;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using Xunit;

namespace Warbots.Tests
{
    // The project's own Connection and services against the server stand-in, in this process.
    [Collection("Server")]
    public class ConnectionTests
    {
        private readonly int port;

        public ConnectionTests(ServerFixture fixture)
        {
            port = fixture.Server.Port;
        }

        private static Connection Open(int port)
        {
            return new Connection(new SmartFoxConnectionSettings { Host = "127.0.0.1", Port = port });
        }

        // Hands out the connection's events on this thread until done says so.
        private static void Pump(Func<bool> done, params Action[] pumps)
        {
            // One deadline for the whole wait, so a missing answer fails the test instead of
            // hanging it.
            DateTime until = DateTime.UtcNow.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < until, "no answer from the server stand-in");
                foreach (Action pump in pumps) pump();
                Thread.Sleep(5);
            }
        }

        private static Connection LogIn(int port, AuthData auth, Action<string> onError = null)
        {
            Connection conn = Open(port);
            bool done = false;
            // done is set on error as well as on success, so Pump ends either way. The connection
            // is returned in both cases, and callers check IsLogined or the reported error.
            conn.SecurityService.Login(auth, () => done = true, e => { done = true; onError?.Invoke(e); });
            Pump(() => done, conn.ProcessEvents);
            return conn;
        }

        [Fact]
        public void AnAccountIsCreatedLoggedInRegisteredAndReadBack()
        {
            Connection guest = Open(port);
            WarbotAccountDTO created = null;
            // A guest connection only creates the account; it is disconnected and the login goes
            // over a new connection.
            guest.SecurityService.CreateNewEmptyAccount(a => created = a, e => Assert.Fail(e));
            Pump(() => created != null, guest.ProcessEvents);
            guest.Disconnect();

            Connection conn = LogIn(port, new AuthData { Login = created.Login, PasswordHash = created.PasswordHash });
            Assert.True(conn.IsLogined);

            string email = created.Login + "@mail.test";
            string hash = WARTools.GetHASH64FromEMailAndPassword(email, "secret123");
            bool registered = false;
            conn.SecurityService.Register(email, hash, () => registered = true, e => Assert.Fail(e));
            Pump(() => registered, conn.ProcessEvents);

            int version = 0;
            conn.OtherService.GetServerInfo((production, now, v, privileged) => version = v);
            string value = null;
            // Defined and then read on the same connection; Pump waits for both the server info
            // and the variable's answer.
            conn.OtherService.DefineVariable("TUTORIAL_STATE", "7");
            conn.OtherService.GetVariable("TUTORIAL_STATE", (name, v) => value = v);
            Pump(() => version != 0 && value != null, conn.ProcessEvents);
            Assert.Equal(10, version);
            Assert.Equal("7", value);
            conn.Disconnect();

            // Logging in by e-mail with the hash registered above shows the registration was
            // stored.
            Connection byEmail = LogIn(port, new AuthData { Email = email, PasswordHash = hash });
            WarbotAccountDTO info = null;
            byEmail.PlayerService.GetInfo((a, maxNanoBots) => info = a);
            Pump(() => info != null, byEmail.ProcessEvents);
            Assert.Equal(created.Login, info.Login);
            byEmail.Disconnect();

            string error = null;
            // A wrong hash must fail: the error callback fires and the connection stays logged
            // out.
            Connection wrong = LogIn(port, new AuthData { Email = email, PasswordHash = "wrong" }, e => error = e);
            Assert.False(wrong.IsLogined);
            Assert.NotNull(error);
            wrong.Disconnect();
        }

        [Fact]
        public void ALostConnectionReachesTheDisconnectionManager()
        {
            // Its own server on a free port, so stopping it leaves the shared fixture running.
            var server = new GameServer();
            server.Start(0);
            var service = new UnityEngine.GameObject("Service");
            // Context's managers are set as components on one "Service" object, and GetConnection
            // builds its connection from DefaultConnectionSettings.
            Context.ConnectionManager = service.AddComponent<ConnectionManager>();
            Context.DisconnectionManager = service.AddComponent<DisconnectionManager>();
            Context.DefaultConnectionSettings = new SmartFoxConnectionSettings { Host = "127.0.0.1", Port = server.Port };
            Connection conn = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
            WarbotAccountDTO created = null;
            conn.SecurityService.CreateNewEmptyAccount(a => created = a, e => Assert.Fail(e));
            // Pumped through ConnectionManager.FixedUpdate, the path that can notice the lost
            // connection.
            Pump(() => created != null, Context.ConnectionManager.FixedUpdate);

            server.Stop();
            // After the server stops, waits until the disconnection manager has moved to
            // Connecting.
            Pump(() => Context.DisconnectionManager.State == DisconnectionManager.stateProgress.Connecting, Context.ConnectionManager.FixedUpdate);
            // Once the loss is handled, the manager hands out a different Game connection.
            Assert.NotSame(conn, Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game));
        }
    }
}
