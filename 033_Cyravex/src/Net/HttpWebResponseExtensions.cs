/*
 * Extension that reads a whole HTTP response body into a string, returning null when there is no
 * response or no body stream.
 */
using System.IO;
using System.Net;

namespace Cyravex.Net
{
    public static class HttpWebResponseExtensions
    {
        /// <summary>
        /// returns the content of the StreamReader as string or null (if response==null)
        /// </summary>
        public static string GetResponseMessage(this HttpWebResponse response)
        {
            if (response == null)
            {
                return null;
            }

            // Both usings dispose the body stream once reading ends. StreamReader without an
            // encoding argument decodes as UTF-8 unless a byte order mark says otherwise.
            using (Stream respStream = response.GetResponseStream())
            {
                if (respStream == null)
                {
                    return null;
                }

                using (StreamReader reader = new StreamReader(respStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
