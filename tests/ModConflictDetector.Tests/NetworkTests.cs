/*
 * xUnit builds a new instance per test, so each test gets its own StatsServer on a free loopback
 * port. The constructor points the shared AppSettings.Default.ServerAddress at that server, and
 * Dispose stops it and puts the saved address back. The tests call InternetConnection's update
 * check, sign-in and error report against it, and once with no server at all.
 */
using ModConflictDetector.Network;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace ModConflictDetector.Tests
{
    /// <summary>
    /// InternetConnection against the statistics server stand-in, started on a free local port.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the address before
        /// it is replaced.
        /// </summary>
        private readonly string savedAddress = AppSettings.Default.ServerAddress;
        private readonly StatsServer.StatsServer server;

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is released again before the server
            // binds to it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public NetworkTests()
        {
            server = new StatsServer.StatsServer(FreePort(), "2.1.0.0", "http://127.0.0.1/mcd.zip", "Faster scans");
            server.Start();
            AppSettings.Default.ServerAddress = server.Address;
        }

        public void Dispose()
        {
            server.Dispose();
            AppSettings.Default.ServerAddress = savedAddress;
        }

        [Fact]
        public async Task CheckUpdateComparesWithTheNewestVersion()
        {
            var older = await InternetConnection.CheckUpdate("2.0.5.0");
            Assert.False(older.IsError);
            Assert.True(older.Result.IsNewVersion);
            Assert.Equal("2.1.0.0", older.Result.Version);
            Assert.Equal("http://127.0.0.1/mcd.zip", older.Result.URL);
        }

        [Fact]
        public async Task SignInAndErrorReportReachTheServer()
        {
            var signIn = await InternetConnection.Authorization("00AABBCCDDEE", "2.0.0.0");
            Assert.False(signIn.IsError);

            var report = await InternetConnection.SendErrorReport(signIn.Result.IDUser, "error & text", "a=b");
            Assert.False(report.IsError);
            // The ampersand must survive form encoding and come back intact from the server's
            // report list.
            Assert.Equal("error & text", server.Reports[0]["TextError"]);
        }

        [Fact]
        public async Task WithNoServerEveryCallAnswersAnError()
        {
            server.Dispose();
            // After the server stops, the address moves to a port nothing listens on; each call
            // must return an error result with code -1 rather than throw.
            AppSettings.Default.ServerAddress = $"http://127.0.0.1:{FreePort()}/input.php";
            var update = await InternetConnection.CheckUpdate("1.0.0.0");
            var signIn = await InternetConnection.Authorization("00AABBCCDDEE", "1.0.0.0");
            var report = await InternetConnection.SendErrorReport(1, "text", string.Empty);
            Assert.True(update.IsError && signIn.IsError && report.IsError);
            Assert.Equal(new[] { -1, -1, -1 }, new[] { update.ConnectErrorResult.ErrorCode, signIn.ConnectErrorResult.ErrorCode, report.ConnectErrorResult.ErrorCode });
        }
    }
}
