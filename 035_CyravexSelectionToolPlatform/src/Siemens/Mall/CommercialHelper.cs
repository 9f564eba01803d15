/*
 * Builds an HTML page whose hidden form posts a comma-separated list of article numbers to a given
 * URL and submits itself by script as soon as it loads, handing the markup back as a stream. A
 * separate method checks intranet reachability with a single ping. The only shared state is the
 * ping host constant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml.Linq;
using Cyravex.Logging;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
    /// <summary>
    /// Defines methods that allow interaction with CA01 and frontFlexURL for open projects in S&amp;T
    /// </summary>
    public static class CommercialHelper
    {
        #region Constants

        private const String IntranetPingAddress = "proxy.corp-intranet.example";

        #endregion
        #region Private Methods

        /// <summary>
        /// The script in the div finds the form by its name, SUBMITFORM, so the form name and the
        /// script text must be changed together.
        /// </summary>
        private static XElement DefineCaxFileContent(String mlfbContent, String caxManagerUrl)
        {
            var document = new XElement("html");
            var body = new XElement("body");
            // The body is hidden, so the page shows nothing while it posts itself.
            body.SetAttributeValue("style", "display:none;");
            document.Add(body);

            var mainSection = new XElement("div");
            body.Add(mainSection);

            var form = new XElement("form");
            form.SetAttributeValue("name", "SUBMITFORM");
            form.SetAttributeValue("method", "post");
            form.SetAttributeValue("ENCTYPE", "application/x-www-form-urlencoded");
            form.SetAttributeValue("action", caxManagerUrl);
            // With target _top, the server's response replaces the whole browser window rather
            // than a frame.
            form.SetAttributeValue("target", "_top");
            mainSection.Add(form);

            var mlfbContentSection = new XElement("input");
            mlfbContentSection.SetAttributeValue("type", "text");
            mlfbContentSection.SetAttributeValue("name", "mlfb");
            mlfbContentSection.SetAttributeValue("value", mlfbContent);
            form.Add(mlfbContentSection);

            var submitSection = new XElement("input");
            submitSection.SetAttributeValue("type", "submit");
            submitSection.SetAttributeValue("value", "go");
            form.Add(submitSection);

            var scriptSection = new XElement("script");
            scriptSection.SetAttributeValue("language", "JavaScript");
            scriptSection.Value = "document.SUBMITFORM.submit();";
            mainSection.Add(scriptSection);

            return document;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Execute a mlfb export for CA01. After exporting the cax file can be found in the temp folder
        /// </summary>
        /// <param name="articleNumbers">Article number as a list which should be exported</param>
        /// <param name="url">Url of the active front flex instance</param>
        public static Stream GenerateCaxExportContent(IEnumerable<String> articleNumbers, String url)
        {
            // Materializing once means the input sequence is enumerated only once, not separately
            // by Any and foreach.
            var list = articleNumbers.ToList();

            if (!list.Any())
            {
                throw new ArgumentNullException("articleNumbers");
            }

            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            var mlfbContent = new StringBuilder();

            foreach (var entry in list)
            {
                // Each entry is followed by a comma, and the trailing one is trimmed below. For
                // example, "A","B" becomes "A,B," and then "A,B".
                mlfbContent.Append(entry + ",");
            }
            return DefineCaxFileContent(mlfbContent.ToString().TrimEnd(","), url).ToString().ToStream();
        }

        /// <summary>
        /// Test if we have intranet access
        /// </summary>
        public static bool IsStartedInIntranet(ILogger logger)
        {
            try
            {
                var ping = new Ping();
                // The timeout is 1000 ms. A null reply or any status other than Success yields
                // false.
                return ping.Send(IntranetPingAddress, 1000)?.Status == IPStatus.Success;
            }
            catch (Exception ex)
            {
                // Any exception thrown by the ping is logged at info level and reported as not
                // being in the intranet.
                logger.Info("Ping test on intranet failed. This exception is valid and permitted.", ex);
                return false;
            }
        }
        #endregion
    }
}
