/*
 * Data contract that carries the login user name, serialized as "userName".
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.Authentication
{
    [DataContract]
    public class LoginData
    {
        [DataMember(Name = "userName")]
        public string UserName { get; set; }
    }
}
