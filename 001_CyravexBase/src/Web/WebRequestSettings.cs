/*
 * Groups optional request options. Reference properties default to null and Timeout is nullable,
 * so an unset value is distinguishable from zero.
 */
using System.Net;

namespace Cyravex.Base.Web
{
    public class WebRequestSettings
    {
        #region Properties

        public string Accept { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public IWebProxy Proxy { get; set; }
        public int? Timeout { get; set; }
        public string UserAgent { get; set; }
        public string Method { get; set; }
        public string ContentType { get; set; }


        #endregion Properties
    }
}
