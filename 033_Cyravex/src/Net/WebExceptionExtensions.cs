using System.Net;

namespace Cyravex.Net
{
    public static class WebExceptionExtensions
    {
        /// <summary>
        /// returns the content of the streamReader stored in response. 
        /// (if exeption.Response is null or of invalid type, null is returned)
        /// </summary>
        public static string GetResponseMessage(this WebException exception)
        {
            // The "is" check is false for null, so a missing response also returns null; a null
            // exception throws.
            if (exception.Response is HttpWebResponse == false)
            {
                return null;
            }

            HttpWebResponse errorResponse = (HttpWebResponse)exception.Response;
            // Even when the body reads as null, the result is a non-null string with empty quotes.
            return $"Web-Exception-Content: '{errorResponse.GetResponseMessage()}'";
        }
    }
}
