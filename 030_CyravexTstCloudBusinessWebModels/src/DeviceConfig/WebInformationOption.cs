/*
 * A serializable pair of an Mlfb value and its localized display name, both set by the constructor
 * and written under the keys localizedName and mlfb.
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.DeviceConfig
{
    [DataContract]
    public class WebInformationOption
    {
        public WebInformationOption(string mlfb, string localizedName)
        {
            Mlfb = mlfb;
            LocalizedName = localizedName;
        }

        [DataMember(Name = "localizedName")]
        public string LocalizedName { get; set; }

        [DataMember(Name = "mlfb")]
        public string Mlfb { get; set; }
    }

}
