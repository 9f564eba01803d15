using System;
using System.Net;
using Cyravex.Base.Web;

namespace Cyravex.SelectionTool.Platform.Services.WebPromises
{
    /// <summary>
    /// Plain success handler that passes the response unchanged to its callback.
    /// </summary>
    internal class WebPromiseThen : IWebPromiseThen
    {
        private readonly Action<HttpWebResponse> _then;

        /// <summary>
        ///   Initializes a new instance of the <see cref="WebPromiseThen" /> class.
        /// </summary>
        /// <param name="then">The success callback.</param>
        /// <exception cref="System.ArgumentNullException">then</exception>
        public WebPromiseThen(Action<HttpWebResponse> then)
        {
            // Rejecting null here means Invoke needs no null check.
            if (then == null)
            {
                throw new ArgumentNullException(nameof(then));
            }

            _then = then;
        }

        /// <summary>
        ///   Called when HTTP request is finished.
        /// </summary>
        /// <param name="response">The response.</param>
        public virtual void Invoke(HttpWebResponse response)
        {
            // Virtual so WebDownloadPromiseThen can write the file before this callback runs.
            _then(response);
        }
    }
}
