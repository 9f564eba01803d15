/*
 * Data contract for one row of an industrial WLAN distance calculator result, serialized with
 * camelCase names. It holds text, extra text and an integer status for each of two participants,
 * an index-column label with its extra data, and a flag that hides the row.
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.DeviceConfig.IndustrialWlanDistanceCalculator
{
    [DataContract]
    public class WebIndustrialWlanResult
    {
        [DataMember(Name = "participantOneData")]
        public string ParticipantOneData { get; set; }

        [DataMember(Name = "participantOneAdditionalData")]
        public string ParticipantOneAdditionalData { get; set; }

        [DataMember(Name = "participantOneStatus")]
        public int ParticipantOneStatus { get; set; }

        [DataMember(Name = "participantTwoData")]
        public string ParticipantTwoData { get; set; }

        [DataMember(Name = "participantTwoAdditionalData")]
        public string ParticipantTwoAdditionalData { get; set; }

        [DataMember(Name = "participantTwoStatus")]
        public int ParticipantTwoStatus { get; set; }

        [DataMember(Name = "indexColumn")]
        public string IndexColumn { get; set; }

        [DataMember(Name = "indexColumnAdditionalData")]
        public string IndexColumnAdditionalData { get; set; }

        [DataMember(Name = "hideRow")]
        public bool HideRow { get; set; }
    }
}
