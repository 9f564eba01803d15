/*
 * Contract for web access. It checks connectivity and the environment, builds root URLs, and
 * supplies cookies and a user agent. It also starts GET and POST requests, each of which returns
 * an IWebPromise so handlers can be chained. ConnectionChanging and ConnectionChanged tell
 * listeners when the connection changes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


namespace Cyravex.Base.Web
{
    public interface IConnectionService
    {
        bool CheckInternetConnection();

        void FillCookiesContainer(CookieContainer container);

        CookieContainer GetCookieContainer();

        WebConstants.Environments GetEnvironment();

        string GetRootUrlPath(string apiAction = null, bool preferSiemensEnvironment = false);

        string GetTstCloudUrl(string apiAction = null);

        string GetUserAgent();

        bool IsIntranet();

        bool IsSiemensEnvironment();

        IWebPromise MakeGet(string url, IDictionary<string, string> datas = null, WebRequestSettings settings = null);

        IWebPromise MakePost(string url, string datas = null, WebRequestSettings settings = null);

        /// <summary>
        /// This generic overload takes a typed payload, while the other overload takes a
        /// preformatted string.
        /// </summary>
        IWebPromise MakePost<TData>(string url, TData data, WebRequestSettings settings = null);

        /// <summary>
        /// Its parameters match the .NET RemoteCertificateValidationCallback delegate, so it can be
        /// passed wherever that delegate is expected for TLS certificate checks.
        /// </summary>
        bool RemoteCertificateValidationCallback(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslpolicyerrors);

        event Action ConnectionChanged;

        event Action ConnectionChanging;
    }
}
