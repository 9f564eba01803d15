/*
 * Describes one culture offered to the web client: a display name, its two-letter ISO language
 * code, and whether it is the selected one.
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.Options
{
    [DataContract]
    public class WebCulture
    {
        [DataMember(Name = "displayName")]
        public string DisplayName { get; set; }

        [DataMember(Name = "isSelected")]
        public bool IsSelected { get; set; }

        [DataMember(Name = "twoLetterIsoLanguageName")]
        public string TwoLetterIsoLanguageName { get; set; }
    }
}
