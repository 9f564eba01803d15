/*
 * Serializable reference to a device type, holding only its id.
 */
#region

using System.Runtime.Serialization;

#endregion

namespace Cyravex.TstCloud.Business.Editions
{
    [DataContract]
    public class DeviceType
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }
    }
}
