/*
 * Then, Catch and DownloadFile each return an IWebPromise, so calls chain on one request handle,
 * and RunAsync returns a Task for callers to await.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Cyravex.Base.Web
{
    public interface IWebPromise
    {
        IWebPromise Catch(Func<Exception, bool> exceptionHandler);

        IWebPromise DownloadFile(string targetPath, Action<HttpWebResponse> successCallback);

        Task RunAsync();

        IWebPromise Then(Action<HttpWebResponse> successCallback);

        IWebPromise Then<TData>(Action<HttpWebResponse, TData> successCallback);
    }

    /// <summary>
    /// Wraps a single response callback as an Invoke method.
    /// </summary>
    public interface IWebPromiseThen
    {
        void Invoke(HttpWebResponse response);
    }
}
