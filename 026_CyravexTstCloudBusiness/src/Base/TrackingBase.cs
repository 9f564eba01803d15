/*
 * Base class that gives tracking records an integer Id, generated by the database on insert and
 * serialized as "id".
 */
#region

using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

#endregion

namespace Cyravex.TstCloud.Business.Base
{
    [DataContract]
    public class TrackingBase
    {
        [DataMember(Name = "id")]
        [DatabaseGenerated( DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
    }
}
