/*
 * Checks for launcher updates by reading version entries from an XML feed, and finds a BYOND build
 * by scanning a download listing page for links. It also holds the launcher's own version and the
 * fixed addresses these checks use.
 */
using HtmlAgilityPack;
using System;
using System.Linq;
using System.Net;
using System.Xml;

namespace byond2exe
{
    class UpdateController
    {

        public UpdateModel CheckForUpdate(String url)
        {
            UpdateModel updateModel = new UpdateModel();

            XmlDocument doc = new XmlDocument();

            // Load data
            doc.Load(url);
            String contents;

            using (var client = new WebClient())
            {
                contents = client.DownloadString(url);
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources such as a DTD named in
            // the feed.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(contents);
            XmlNodeList versionNodes = xmlDoc.SelectNodes("Updates/Version");

            // Each Version element overwrites the model, so the last one in the feed wins. With
            // none, both fields stay null.
            foreach (XmlElement item in versionNodes)
            {
                 updateModel.LatestVersion = item.SelectSingleNode("Name").InnerText;
                 updateModel.UpdateURL = item.SelectSingleNode("Link").InnerText;
            }

            return updateModel;
        }

        public static string CheckForByondUpdate(string url)
        {
            string byondHtml;

            using (var client = new WebClient())
            {
                byondHtml = client.DownloadString(url);
            }
            var doc = new HtmlAgilityPack.HtmlDocument();

            doc.LoadHtml(byondHtml);

            var hyperlinks = doc.DocumentNode.SelectNodes("//a").ToArray();

            string FoundByondURL = "";

            // The scan runs from the end, so it returns the last link whose text contains
            // "byondexe". It returns that link's text, not its href, and with no match the result
            // is the empty string.
            for (int i = hyperlinks.Length - 1; i >= 0; i--)
            {
                if (hyperlinks[i].InnerText.Contains("byondexe"))
                {
                    FoundByondURL = hyperlinks[i].InnerText;
                    break;
                }
            }

            return FoundByondURL; 
        }



        public string LauncherVersion { get; }  = "2.0.2";
        /// <summary>
        /// Holds the same digits as LauncherVersion, with the dots removed, as a number.
        /// </summary>
        public int version = 202;
        public string UpdateURL { get; } = "https://launcher.example/Content/LauncherUpdate.xml";
        public string LatestFiles { get; } = "https://launcher.example/Content/ZendaRo.zip";
        public static string LatestBYOND { get; } = "http://www.byond.com/download/build/513/";
    }

    class UpdateModel
    {
        public string LatestVersion { get; set; }
        public string UpdateLogs { get; set; }
        public string UpdateURL { get; set; }
    }
}
