/*
 * Reads an HTTP response body as text and turns the JSON into TData, then passes the response and
 * that value to a stored callback. A body of null or empty text gives default(TData), and a body
 * wrapped in a WebResponse envelope is unwrapped to its DataContent.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Cyravex.Base.Web;
using Cyravex.TstCloud.Business.Web.Models;

namespace Cyravex.SelectionTool.Platform.Services.WebPromises
{
    internal class WebPromiseThen<TData> : IWebPromiseThen
    {
        private readonly Action<HttpWebResponse, TData> _then;

        /// <summary>
        ///   Deserializes a JSON string.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        private static TData Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(TData);
            }

            // The choice rests only on whether the text contains "dataContent" anywhere. For
            // example, {"dataContent":[1,2]} is read as WebResponse<TData> and its DataContent is
            // returned, while [1,2] is read directly as TData.
            var objectType = json.Contains("dataContent") ? typeof(WebResponse<TData>) : typeof(TData); // When response DTO response is wrapped into Cyravex.Base.Web.WebResponse -> list of mall DTO response is wrapped into another Cyravex.Base.Web.WebResponse -> deserialization error
            // When callers ask for WebResponseBase<object> itself, the envelope is kept whole and
            // is not unwrapped, whatever the text contains.
            if (typeof(TData) == typeof(WebResponseBase<object>))
            {
                objectType = typeof(WebResponseBase<object>);
            }

            try
            {
                // Deserialize the response
                object obj;
                using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(json)))
                {
                    // Dictionaries are read as plain JSON objects, and dates must match the "s"
                    // pattern, yyyy-MM-ddTHH:mm:ss.
                    var dataContractJsonSerializer = new DataContractJsonSerializer(objectType, new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true, DateTimeFormat = new DateTimeFormat("s") });
                    obj = dataContractJsonSerializer.ReadObject(ms);
                }

                // Get data content (wrapped in web response)
                return objectType == typeof(WebResponse<TData>) ? ((WebResponse<TData>)obj).DataContent : (TData)obj;
            }
            catch (Exception e)
            {
                // The error message includes the full JSON text, so the failing body can be seen
                // in logs.
                throw new Exception($"There was an error deserializing the object of type {nameof(TData)}{Environment.NewLine}JSON:{Environment.NewLine}{Environment.NewLine}{json}", e);
            }
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="WebPromiseThen" /> class.
        /// </summary>
        /// <param name="then">The success callback.</param>
        public WebPromiseThen(Action<HttpWebResponse, TData> then)
        {
            _then = then;
        }

        public void Invoke(HttpWebResponse response)
        {
            TData responseModel;
            using (var responseStream = response.GetResponseStream())
            {
                if (responseStream == null)
                {
                    // With no stream the callback is not called at all, unlike an empty body,
                    // which still calls it with the default value.
                    return;
                }

                string responseString;
                // Without a charset header the body is read as UTF-8. A charset name that .NET
                // does not know makes GetEncoding throw.
                var encoding = string.IsNullOrEmpty(response.CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(response.CharacterSet);
                using (var streamReader = new StreamReader(responseStream, encoding))
                {
                    responseString = streamReader.ReadToEnd();
                }

                responseModel = Deserialize(responseString);
            }
            _then(response, responseModel);
        }
    }
}
