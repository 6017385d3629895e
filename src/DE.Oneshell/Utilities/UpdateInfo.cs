using System.Xml;

namespace DE.Oneshell.Utilities
{
    /// <summary>
    /// Die Antwort des Aktualisierungsservers, ein kleines XML-Dokument:
    /// &lt;update&gt;&lt;version&gt;2.1.5&lt;/version&gt;&lt;download&gt;address&lt;/download&gt;&lt;whatsnew&gt;address&lt;/whatsnew&gt;&lt;/update&gt;
    /// </summary>
    public static class UpdateInfo
    {
        public static string Version;
        public static string DownloadUrl;
        public static string WhatIsNewUrl;

        /// <summary>
        /// Reads the answer and returns false for text that is no such answer.
        /// </summary>
        public static bool Parse(string answer)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(answer);
            }
            catch (XmlException)
            {
                return false;
            }

            XmlElement update = document.DocumentElement;
            if (update.Name != "update" || update["version"] == null || update["download"] == null || update["whatsnew"] == null)
            {
                return false;
            }

            Version = update["version"].InnerText.Trim();
            DownloadUrl = update["download"].InnerText.Trim();
            WhatIsNewUrl = update["whatsnew"].InnerText.Trim();
            return true;
        }
    }
}
