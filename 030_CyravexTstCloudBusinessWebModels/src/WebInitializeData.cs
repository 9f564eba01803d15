/*
 * Gathers the start-up state sent to the web client in one serialized object. It covers the
 * application path and version, culture settings, breaking news and carousel content, breadcrumb
 * and selection objects, return and hook URLs, an intranet flag and an order article count. The
 * class only holds these values; nothing here fills or checks them.
 */
using Cyravex.TstCloud.Business.Web.Models.Options;
using Cyravex.TstCloud.Business.Web.Models.StartpageCarousel;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebInitializeData
    {
        [DataMember(Name = "activeProjectView")]
        public string ActiveProjectView
        {
            get;
            set;
        }

        [DataMember(Name = "assemblyVersion")]
        public string AssemblyVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Breadcrumb and selection entries reuse WebBusinessObject, so each carries an id, name,
        /// type and properties. A sequence that is never assigned serializes as null.
        /// </summary>
        [DataMember(Name = "breadCrumbStructure")]
        public IEnumerable<WebBusinessObject> BreadCrumbStructure { get; set; }

        [DataMember(Name = "breakingNews")]
        public WebBreakingNewsData BreakingNews
        {
            get;
            set;
        }

        [DataMember(Name = "carouselData")]
        public CarouselData CarouselData
        {
            get;
            set;
        }

        [DataMember(Name = "currentCultureTwoLetterIso")]
        public string CurrentCultureTwoLetterIso
        {
            get;
            set;
        }

        [DataMember(Name = "applicationPath")]
        public string ApplicationPath { get; set; }

        [DataMember(Name = "isSiemensIntranet")]
        public bool IsSiemensIntranet
        {
            get;
            set;
        }

        [DataMember(Name = "orderArticlesCount")]
        public int OrderArticlesCount
        {
            get;
            set;
        }

        [DataMember(Name = "returnUrl")]
        public string ReturnUrl
        {
            get;
            set;
        }

        [DataMember(Name = "hookUrl")]
        public string HookUrl
        {
            get;
            set;
        }

        [DataMember(Name = "selectedIdentifiables")]
        public IEnumerable<WebBusinessObject> SelectedIdentifiables { get; set; }

        /// <summary>
        /// Supported cultures are sent as WebCulture entries, each with its own IsSelected flag,
        /// next to CurrentCultureTwoLetterIso.
        /// </summary>
        [DataMember(Name = "supportedCultures")]
        public IEnumerable<WebCulture> SupportedCultures
        {
            get;
            set;
        }
    }
}
