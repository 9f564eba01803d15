/*
 * Holds start-page carousel data for serialization: a list of items, each an image URL with a
 * dictionary of texts, plus a switch interval and the available languages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.StartpageCarousel
{
    [DataContract]
    public class CarouselData
    {
        [DataMember(Name = "carouselItems")]
        public List<CarouselItem> CarouselItems { get; set; }

        [DataMember(Name = "interval")]
        public int Interval { get; set; }

        [DataMember(Name = "availableLanguages")]
        public List<string> AvailableLanguages { get; set; }

        /// <summary>
        /// Sets the interval to 2000 and the item list to empty, so a fresh instance serializes
        /// without a null list. AvailableLanguages stays null until it is assigned.
        /// </summary>
        public CarouselData()
        {
            Interval = 2000; //milliseconds
            CarouselItems = new List<CarouselItem>();
        }
    }

    [DataContract]
    public class CarouselItem
    {
        [DataMember(Name = "imageUrl")]
        public string ImageUrl { get; set; }

        [DataMember(Name = "allTexts")]
        public Dictionary<string, string> AllTexts { get; set; }
    }
}
