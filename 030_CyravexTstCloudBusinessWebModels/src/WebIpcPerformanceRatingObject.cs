/*
 * Pairs an article Mlfb and its localized name with a numeric performance rating. The only
 * constructor sets all three, and it takes the name as already localized.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    [DebuggerDisplay("Name={LocalizedName}")]
    public class WebIpcPerformanceRatingObject
    {
        public WebIpcPerformanceRatingObject(string mlfb, string name, double performanceRating)
        {
            Mlfb = mlfb;
            LocalizedName = name;
            PerformanceRating = performanceRating;
        }

        [DataMember(Name = "localizedName")]
        public string LocalizedName { get; set; }

        [DataMember(Name = "mlfb")]
        public string Mlfb { get; set; }

        [DataMember(Name = "performanceRating")]
        public double PerformanceRating { get; set; }
    }
}
