/*
 * Reports behavior errors through the ILogger resolved from the service locator, wrapping the
 * message as the inner exception of a generic error; any failure while resolving or logging is
 * swallowed.
 */
using System;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Windows.Behaviors.Helpers
{
    internal static class LogGuiHelper
    {
        internal static void Log(string message, object exceptionSource)
        {
            try
            {
                var logger = ServiceLocator.Current.GetInstance<ILogger>();
                logger.Error(
                    new Exception("errors exist in behaviors. See at inner exception.", new Exception(message)),
                    exceptionSource);
            }
            catch (Exception)
            {
                // ignored (maybe the logging service is not registered)
            }
        }
    }
}
