/*
 * Scrapes a game's hub page into a list of server entries, and separately opens a Chrome browser
 * on a web hub through Selenium. GrabServers pairs each live-status block with the join link at
 * the same position, and parses a name and a player count from the status text. The Selenium
 * methods share one static driver field: GrabServersFromSelenium quits any earlier browser before
 * starting another, and QuitSelenium closes it.
 */
using HtmlAgilityPack;
using OpenQA.Selenium.IE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace byond2exe
{
    static class ServerManager
    {
        public static List<ServerModel> GrabServers()
        {
            List<ServerModel> serverCollection = new List<ServerModel>();
            Console.WriteLine("Servers\n" + "======================");
            var web = new HtmlWeb();
            var doc = web.Load("http://www.byond.com/games/Fenvilin/BleachSoulWars");

            var brackets = new char[] { '[', ']' };
            // HtmlAgilityPack returns null from SelectNodes when nothing matches: a page with no
            // live server gives no nodes.
            var nameNodes = doc.DocumentNode.SelectNodes("//div[@class='live_game_status']")?.ToArray() ?? new HtmlNode[0];
            var linkNodes = doc.DocumentNode.SelectNodes("//a[@class='join_link']")?.ToArray() ?? new HtmlNode[0];

            for (int i = 0; i <= nameNodes.Length - 1; i++)
            {
                string statusText = nameNodes[i].InnerText;
                // Both markers become the same separator, so text like "[Alpha] Logged in: 3
                // players" splits into the part before, "3" and an empty tail, and index 1 is the
                // count.
                var playerNumbers = statusText.Replace("Logged in: ", "©").Replace(" players", "©").Replace(" player", "©").Split('©');
                // A missing count, or one that holds a dot, is reported as zero.
                if (playerNumbers[1] == "" || playerNumbers[1].Contains("."))
                {
                    playerNumbers[1] = "0";
                }

                // The name is the text between the first '[' and the next ']', so "[Alpha] ..."
                // gives "Alpha".
                var name = statusText.Split(brackets)[1];

                // Each join link is taken by index, so the i-th status block is matched to the
                // i-th link.
                ServerModel server = new ServerModel
                {
                    ServerLink = linkNodes[i].GetAttributeValue("href", "hi"),
                    ServerName = name,
                    ServerPlayers = playerNumbers[1],
                    ServerType = "PVP"
                };

                serverCollection.Add(server);
            }

            return serverCollection;
        }

        // The browser last opened on the hub; the next call and QuitSelenium quit it.
        private static OpenQA.Selenium.Chrome.ChromeDriver driver;

        /// <summary>
        /// Quitting first means the class holds at most one open browser at a time.
        /// </summary>
        public static void GrabServersFromSelenium()
        {
            QuitSelenium();
            driver = new OpenQA.Selenium.Chrome.ChromeDriver();
            driver.Navigate().GoToUrl("https://webhub.example");

        }

        public static void QuitSelenium()
        {
            driver?.Quit();
            driver = null;
        }
    }

    class ServerModel
    {
        public string ServerName { get; set; }
        public string ServerLink { get; set; }
        public string ServerPlayers { get; set; }
        public string ServerType { get; set; }
    }
}
