/*
 * Saves an HTTP response body to a file at a fixed path, then runs the caller's callback through
 * the base class. An empty or null path is rejected when the object is built, and File.Create
 * replaces any file already at that path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;

namespace Cyravex.SelectionTool.Platform.Services.WebPromises
{
    internal class WebDownloadPromiseThen : WebPromiseThen
    {
        private readonly string _targetPath;

        public WebDownloadPromiseThen(string targetPath, Action<HttpWebResponse> then) : base(then)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                throw new ArgumentNullException(nameof(targetPath));
            }

            _targetPath = targetPath;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public override void Invoke(HttpWebResponse response)
        {
            using (var contentStream = response.GetResponseStream())
            {
                if (contentStream == null)
                {
                    // With no response stream the method returns early, so no file is written and
                    // the callback is never called.
                    return;
                }

                using (var targetStream = System.IO.File.Create(_targetPath))
                {
                    contentStream.CopyTo(targetStream);
                }
            }
            base.Invoke(response);
        }
    }
}
