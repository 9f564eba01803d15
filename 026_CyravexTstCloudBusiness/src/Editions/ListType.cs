/*
 * Serializable list-type reference that carries only its string id.
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Editions
{
    [DataContract]
    public class ListType
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }
    }
}
