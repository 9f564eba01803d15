/*
 * Carries one client statistics event. The event can arrive as a description string, which the
 * EventDescription setter turns into a StatisticsEventIds value by matching the
 * DescriptionAttribute on each enum member and following Obsolete redirects. Text that matches no
 * member is kept in Parameters. The getter turns EventId back into its description, or gives null
 * when no id is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using static Cyravex.Business.GlobalConstants;

namespace Cyravex.TstCloud.Business.Web.Models.Statistics
{
    [DataContract]
    public class WebTrackingObject
    {
        [DataMember(Name = "eventDescription")]
        public string EventDescription
        {
            get => EventId?.GetDescription();
            set
            {
                // An empty or unmatched description gives MissingStatisticEventId, and the raw
                // text is then stored in Parameters under that id's description. A second
                // unmatched description on the same object throws, because Dictionary.Add rejects
                // a duplicate key.
                EventId = GetEventId(value, StatisticsEventIds.MissingStatisticEventId);

                if (EventId == StatisticsEventIds.MissingStatisticEventId)
                {
                    Parameters.Add(StatisticsEventIds.MissingStatisticEventId.GetDescription(), value);
                }
            }
        }

        [DataMember(Name = "eventId")]
        public StatisticsEventIds? EventId { get; set; }

        [DataMember(Name = "language")]
        public string Language { get; set; }

        [DataMember(Name = "loggedIn")]
        public bool LoggedIn { get; set; }

        [DataMember(Name = "parameters")]
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();

        [DataMember(Name = "recordingTime")]
        public DateTime? RecordingTime { get; set; }

        private static StatisticsEventIds GetEventId(string description, StatisticsEventIds fallback)
        {
            if (string.IsNullOrEmpty(description))
            {
                return fallback;
            }
            
            // Scans every public static member of the enum, which are its values. A value without
            // a DescriptionAttribute that is met before the match makes the lookup throw. When
            // nothing matches, the fallback is returned.
            foreach (var memberInfo in typeof(StatisticsEventIds).GetMembers(BindingFlags.Static | BindingFlags.Public))
            {
                if (!(memberInfo.GetCustomAttribute(typeof(DescriptionAttribute), true) is DescriptionAttribute descriptionAttribute))
                {
                    throw new Exception($"Each value of enum '{nameof(StatisticsEventIds)}' needs an {nameof(DescriptionAttribute)}.");
                }

                if (descriptionAttribute.Description != description)
                {
                    continue;
                }

                // A matching value marked Obsolete redirects to the member named in the
                // attribute's message; for example, [Obsolete(nameof(CreateArticle))] resolves to
                // CreateArticle. Enum.Parse throws if that name is not a member.
                if (!(memberInfo.GetCustomAttribute(typeof(ObsoleteAttribute), true) is ObsoleteAttribute obsoleteAttribute))
                {
                    return (StatisticsEventIds) Enum.Parse(typeof(StatisticsEventIds), memberInfo.Name);
                }

                if (string.IsNullOrEmpty(obsoleteAttribute.Message))
                {
                    throw new Exception("ObsoleteAttribute needs as message with an alternativ statistics event. (Like '[Obsolete(nameof(CreateArticle))]')");
                }

                return (StatisticsEventIds) Enum.Parse(typeof(StatisticsEventIds), obsoleteAttribute.Message);
            }

            return fallback;
        }
    }
}
