/*
 * Names the query-string keys the web layer reads and carries their values in a string dictionary,
 * which is serialized under the name mallParameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebQueryStringParameters
    {
        /// <summary>
        /// The keys use mixed casing, such as LANGUAGE, Region and shareId. The dictionary from the
        /// field initializer compares keys case-sensitively, so lookups in it must use the exact
        /// constant.
        /// </summary>
        public const string Language = "LANGUAGE";
        public const string Region = "Region";
        public const string ConfigId = "CONFIGID";
        public const string HookUrl = "HOOKURL";
        public const string HookTarget = "HOOKTARGET";
        public const string Kmat = "KMAT";
        public const string Node = "NODE";
        public const string ReturnUrl = "RETURNURL";
        public const string ReturnTarget = "RETURNTARGET";
        public const string ShareId = "shareId";
        public const string Edition = "edition";
        public const string Search = "search";
        public const string Debug = "debug";

        public WebQueryStringParameters()
        {
        }

        public WebQueryStringParameters(Dictionary<string, string> parameters)
        {
            // Replaces the initializer's dictionary with the caller's own, keeping that
            // dictionary's comparer; passing null leaves Parameters null.
            Parameters = parameters;
        }

        [DataMember(Name = "mallParameters")]
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
    }
}
