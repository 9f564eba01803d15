using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Cyravex.Logging;

namespace Cyravex.Net
{
    /// <summary>
    /// Web helpers around the Windows internet session that the embedded web browser shares:
    /// its cookies, its user agent and its session cache, plus plain HTTP requests.
    /// </summary>
    public static class WebUtility
    {
        private const int InternetCookieHttpOnly = 0x2000;
        private const int InternetOptionEndBrowserSession = 42;
        private const int UrlMonOptionUserAgent = 0x10000001;

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, int flags, IntPtr reserved);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr internet, int option, IntPtr buffer, int bufferLength);

        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int option, string buffer, int bufferLength, int reserved);

        /// <summary>
        /// Sets the user agent the browser of this process sends from now on.
        /// </summary>
        public static void ChangeUserAgent(string userAgent)
        {
            UrlMkSetSessionOption(UrlMonOptionUserAgent, userAgent, userAgent.Length, 0);
        }

        /// <summary>
        /// Ends the browser session of this process, which drops its session cookies and cached
        /// credentials.
        /// </summary>
        public static void ClearCache()
        {
            InternetSetOption(IntPtr.Zero, InternetOptionEndBrowserSession, IntPtr.Zero, 0);
        }

        /// <summary>
        /// The cookies, http-only ones included, that the browser session holds for
        /// <paramref name="uri"/>; null if they cannot be read, which is logged as a warning.
        /// </summary>
        public static CookieContainer GetUriCookieContainer(Uri uri, ILogger logger)
        {
            try
            {
                var size = 0;
                if (!InternetGetCookieEx(uri.AbsoluteUri, null, null, ref size, InternetCookieHttpOnly, IntPtr.Zero) || size <= 0)
                {
                    return null;
                }
                var data = new StringBuilder(size);
                if (!InternetGetCookieEx(uri.AbsoluteUri, null, data, ref size, InternetCookieHttpOnly, IntPtr.Zero))
                {
                    return null;
                }
                var cookies = new CookieContainer();
                // The session returns the cookies as "name=value; name2=value2".
                cookies.SetCookies(uri, data.ToString().Replace(';', ','));
                return cookies;
            }
            catch (Exception exception)
            {
                logger?.Warning(exception, typeof(WebUtility));
                return null;
            }
        }

        /// <summary>
        /// Sends a request and returns the response; <paramref name="postData"/> is sent as form
        /// content. Cookies the server sets are added to <paramref name="cookies"/>.
        /// </summary>
        public static HttpWebResponse SendRequest(string url, WebMethode method, string userAgent, bool allowAutoRedirect, CookieContainer cookies, byte[] postData, int timeout)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method == WebMethode.Post ? "POST" : "GET";
            request.UserAgent = userAgent;
            request.AllowAutoRedirect = allowAutoRedirect;
            request.CookieContainer = cookies;
            request.Timeout = timeout;
            if (postData != null)
            {
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = postData.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
            }
            return (HttpWebResponse)request.GetResponse();
        }
    }
}
