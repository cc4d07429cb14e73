/*
 * Tests ServerManager's hub scraping by making a local PageServer the process-wide default proxy,
 * so the hub page request is answered with test HTML. The parsed fields of each server are then
 * checked. The last test starts the real browser driver and counts chromedriver processes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Xunit;

namespace byond2exe.Tests
{
    public class ServerManagerTests
    {
        /// <summary>
        /// Restoring the old proxy in finally matters because DefaultWebProxy is shared by the
        /// whole process and would redirect later tests even after a failed assertion.
        /// </summary>
        private static List<ServerModel> GrabServersFrom(string body)
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            using (var hub = new PageServer("<html><body>" + body + "</body></html>"))
            {
                WebRequest.DefaultWebProxy = new WebProxy(hub.Url);
                try
                {
                    List<ServerModel> servers = ServerManager.GrabServers();
                    // A request sent through a proxy carries the absolute URL on its request line;
                    // the trailing space shows the path ends there, and Single checks exactly one
                    // request was made.
                    Assert.StartsWith("GET http://www.byond.com/games/Fenvilin/BleachSoulWars ", hub.RequestLines.Single());
                    return servers;
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                }
            }
        }

        [Fact]
        public void GrabServers_ReadsEachLiveServer()
        {
            List<ServerModel> servers = GrabServersFrom(
                "<div class='live_game_status'>[Alpha] Logged in: 5 players</div><a class='join_link' href='byond://alpha'>Join</a>"
                + "<div class='live_game_status'>[Beta] Logged in: 1 player</div><a class='join_link' href='byond://beta'>Join</a>"
                + "<div class='live_game_status'>[Gamma] Logged in: <b></b> players</div><a class='join_link' href='byond://gamma'>Join</a>");

            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, servers.Select(s => s.ServerName));
            // Gamma has no number between "Logged in:" and "players", and its count is expected to
            // read "0".
            Assert.Equal(new[] { "5", "1", "0" }, servers.Select(s => s.ServerPlayers));
            Assert.Equal(new[] { "byond://alpha", "byond://beta", "byond://gamma" }, servers.Select(s => s.ServerLink));
            Assert.All(servers, s => Assert.Equal("PVP", s.ServerType));
        }

        [Fact]
        public void GrabServers_PageWithNoLiveServerGivesNone()
        {
            Assert.Empty(GrabServersFrom("<p>No servers are live.</p>"));
        }

        [Fact]
        public void GrabServersFromSelenium_OpensHubInChromeAndQuitsThePreviousOne()
        {
            ServerManager.GrabServersFromSelenium();
            ServerManager.GrabServersFromSelenium();
            // One chromedriver after two calls shows the second call quits the first session; none
            // after QuitSelenium shows it ends the last.
            Assert.Single(Process.GetProcessesByName("chromedriver"));
            ServerManager.QuitSelenium();
            Assert.Empty(Process.GetProcessesByName("chromedriver"));
        }
    }
}
