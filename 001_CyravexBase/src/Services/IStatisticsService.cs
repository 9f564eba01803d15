/*
 * Records statistics events by StatisticsEventIds, with parameters as a dictionary or a single
 * pair, an optional language and an optional logged-in flag, in synchronous and Async forms; the
 * service is IDisposable.
 */
using System;
using System.Collections.Generic;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Services
{
    /// <summary>
    ///   interface encapsulating webclient access to selection tool server statistics services
    /// </summary>
    public interface IStatisticsService : IDisposable
    {
        void Record(StatisticsEventIds eventId, Dictionary<string, string> parameters = null,
            string language = null, bool? loggedIn = null);

        void Record(StatisticsEventIds eventId, KeyValuePair<string, string> parameters,
            string language = null, bool? loggedIn = null);

        /// <summary>
        /// RecordAsync returns void, so callers cannot await it or observe when it finishes.
        /// </summary>
        void RecordAsync(StatisticsEventIds eventId, Dictionary<string, string> parameters = null,
            string language = null, bool? loggedIn = null);

        void RecordAsync(StatisticsEventIds eventId, KeyValuePair<string, string> parameters,
            string language = null, bool? loggedIn = null);


        void RecordOrderListExportAsync(StatisticsEventIds eventId,
            string language = null, bool? loggedIn = null);

    }
}
