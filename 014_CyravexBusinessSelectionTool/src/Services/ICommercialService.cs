/*
 * Declares the contract for commercial lookups and the online mall session: commercial data per
 * mlfb in blocking and callback forms, cart export, support URLs and connection state.
 * MallConnectionChanging and MallConnectionChanged carry no arguments, so a handler that needs the
 * new state has to query IsConnected or IsConnectionBroken itself. Progress is reported
 * separately, through ProgessChanged with a CommercialChangedEventArgs payload.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services.Commercial;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface ICommercialService
    {
        event Action MallConnectionChanged;

        event Action MallConnectionChanging;

        event Action<CommercialChangedEventArgs> ProgessChanged;

        /// <summary>
        /// A CookieContainer can be assigned to outgoing HTTP requests, which lets callers send the
        /// cookies this service holds.
        /// </summary>
        CookieContainer CommercialCookies { get; }

        bool IsSiemensIntranet { get; }

        /// <summary>
        /// orderListDictionary maps each mlfb string to an int, and openFile is a plain flag chosen
        /// by the caller.
        /// </summary>
        void AddToCartOffline(string file, Dictionary<string, int> orderListDictionary, bool openFile);

        bool AllCommercialDatasExistInCache(IEnumerable<string> mlfbs);

        bool CheckInternetConnection();

        /// <summary>
        /// cookies is typed as object, so the implementation decides how to read the session data
        /// the caller passes.
        /// </summary>
        void ConnectWithMall(object cookies, CultureInfo currentCulture, string username);

        void DisconnectWithMall(string logoutUrl);

        IDictionary<string, int> GetApiUrls(string language, params string[] mlfbs);

        string GetCartFilePath();

        string GetCatalogMode();

        /// <summary>
        /// Content for several mlfbs comes back as one Stream rather than one stream per mlfb.
        /// </summary>
        Stream GetCaxContentStream(IEnumerable<string> mlfbs, CultureInfo culture);

        /// <summary>
        /// This overload and the next return the same kind of result, one from an IArticle and one
        /// from a raw mlfb string; context defaults to null.
        /// </summary>
        CommercialData GetCommercialData(IArticle article, object context = null);

        CommercialData GetCommercialData(string mlfb, object context = null);

        /// <summary>
        /// The method returns void, so the result reaches the caller only through the action
        /// callback.
        /// </summary>
        void GetCommercialDataAsync(string mlfb, Action<CommercialData> action);

        IEnumerable<CommercialData> GetCommercialDatas(IEnumerable<string> mlfbs);

        /// <summary>
        /// cancellationToken is nullable and defaults to null, so a caller that omits it has no way
        /// to stop the request.
        /// </summary>
        void GetCommercialDatasAsync(
            IEnumerable<string> mlfbs,
            Action<IEnumerable<CommercialData>> callback,
            object context = null,
            CancellationToken? cancellationToken = null);

        /// <summary>
        /// Uses the same callback and cancellation contract as the mlfb overload, but starts from
        /// IArticle instances.
        /// </summary>
        void GetCommercialDatasAsync(
            IEnumerable<IArticle> articles,
            Action<IEnumerable<CommercialData>> callback,
            object context = null,
            CancellationToken? cancellationToken = null);

        string GetCurrency();

        /// <summary>
        /// Each support URL builder has one overload with an explicit language string and one
        /// without it.
        /// </summary>
        string GetServiceSupportSearchUrl(string mlfb, string language);

        string GetServiceSupportSearchUrl(string mlfb);

        string GetServiceSupportUrl(string mlfb);

        string GetServiceSupportUrl(string mlfb, string language);

        /// <summary>
        /// GetSupportUrl and the Open methods below take a CultureInfo rather than a language
        /// string.
        /// </summary>
        string GetSupportUrl(string mlfb, CultureInfo currentCulture);

        string GetUserAgent();

        string GetUsername();

        bool IsConnected();

        bool IsConnectionBroken();

        bool IsMember();

        void KeepAlive();

        /// <summary>
        /// KeepAliveAsync returns void, so unlike a Task-returning method it gives the caller no
        /// completion signal.
        /// </summary>
        void KeepAliveAsync();

        void OpenAdditionalInfoUrl(string url, CultureInfo currentCulture);

        void OpenCertificateSupportUrl(string mlfb, CultureInfo currentCulture);

        void OpenSupportSearchUrl(string mlfb, CultureInfo currentCulture);

        void OpenSupportUrl(string mlfb, CultureInfo currentCulture);

        void SetCommercialData(string mlfb, double price);
    }
}
