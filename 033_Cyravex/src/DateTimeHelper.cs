/*
 * Turns epoch-based timestamps and free text into DateTime values.
 */
using System;

namespace Cyravex
{
    public class DateTimeHelper
    {
        public static DateTime UnixTimeStampToDateTime(Double unixTimeStamp)
        {
            // The epoch has Unspecified kind, which ToLocalTime treats as UTC, so the result is
            // that UTC instant shown in local time.
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return dateTime;
        }

        public static DateTime JavaTimeStampToDateTime(Double javaTimeStamp)
        {
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Milliseconds are rounded to whole seconds with Math.Round's round-to-even default,
            // so both 1500 and 2500 become 2 seconds.
            dateTime = dateTime.AddSeconds(Math.Round(javaTimeStamp / 1000d)).ToLocalTime();
            return dateTime;
        }

        public static DateTime? TryParseDateTimeNullable(String dateText)
        {
            DateTime dateTime;
            // Unparseable or null text yields null instead of an exception.
            if (DateTime.TryParse(dateText, out dateTime) == true)
            {
                return dateTime;
            }
            return null;
        }
    }
}
