namespace Cyravex
{
    /// <summary>
    /// Provides some string format constants.
    /// </summary>
    public struct DateTimeStringFormat
    {
        /// <summary>
        /// Simple string format for sortable date times (ISO 8601) usage:
        /// dateTime.ToString(DateTimeStringFormat.Iso8601) or better
        /// dateTime.ToString(DateTimeStringFormat.Iso8601, DateTimeFormatInfo.InvariantInfo).
        /// 
        /// This is not the correct format for UTC dates: appending a 'Z' is required to be able
        /// to parse it as universal time.
        /// </summary>
        public const string Iso8601 = "s";
    }
}
