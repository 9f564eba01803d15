/*
 * Launches a URL through Process.Start. If starting the process throws, it logs a warning that
 * wraps the original exception and names the URL, and does not rethrow.
 */
using System;
using System.Diagnostics;
using Cyravex.Logging;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public static class ApplicationCommandHelper
    {
        #region methods
        public static void StartUrl(ILogger logger, string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception exception)
            {
                logger.Warning(new Exception(string.Format("Could not start {0}", url), exception), url);
            }
        }
        #endregion
    }
}
