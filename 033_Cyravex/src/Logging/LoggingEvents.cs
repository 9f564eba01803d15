/*
 * Declares a delegate type that takes a signature string and a message string.
 */
using System;

namespace Cyravex.Logging
{
    public class LoggingEvents
    {
        public delegate void LoggingEvent(String signature, String message);
    }
}
