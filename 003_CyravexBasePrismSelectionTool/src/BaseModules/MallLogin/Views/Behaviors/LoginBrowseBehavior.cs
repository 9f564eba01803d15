/*
 * Runs a web login inside a WPF WebBrowser through an attached property, and reports the outcome
 * through MallLoginLogoutData.RaiseLoginLogoutChanged. Setting the property sets the user agent,
 * navigates to LoginUri, and hooks LoadCompleted plus a BeforeNavigate2 handler on the ActiveX
 * browser that keeps the first posted form body in the static _postData. The first LoadCompleted
 * hides scrollbars, prefills stored credentials, sizes the parent, and only then hooks Navigating
 * and Navigated. Navigating reports Verifying. Navigated checks for the SSO_WhatEver cookie and
 * reports Failed or Success; at FinalRedirect it parses _postData into encoded credentials in
 * IAppSettings. _postData is static, so every browser using this behavior shares it.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.ValueObjects;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.ServiceLocation;

using WebUtility = Cyravex.Net.WebUtility;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.Views.Behaviors
{
    /// <summary>Event - Behavior for Mall-Login</summary>
    public class LoginBrowseBehavior
    {
        /// <summary>Event for Mall-Login</summary>
        public static readonly DependencyProperty LoginLogoutDataProperty =
            DependencyProperty.RegisterAttached(
                "LoginLogoutData",
                typeof(MallLoginLogoutData),
                typeof(LoginBrowseBehavior),
                new PropertyMetadata(OnLoginLogoutDataChanged));

        /// <summary>
        /// Filled on first access through the Logger property.
        /// </summary>
        private static Cyravex.Logging.ILogger _logger;

        /// <summary>
        /// Holds the first form body posted by any browser using this behavior; the BeforeNavigate2
        /// handler ignores new bodies while this is non-null, so consumers reset it to null once
        /// they have read it or failed.
        /// </summary>
        private static byte[] _postData;

        /// <summary>
        /// Includes '=' so the Contains match in GetUserAndWord needs the field name directly
        /// followed by its value; UserWordKey has no '=' and matches any field whose text contains
        /// it.
        /// </summary>
        private const string UserNameKey = "TextSiemensLogin=";

        private const string UserWordKey = "TextPassword";

        /// <summary>
        /// Element ids of the login form inputs that FillWithUserAndWord writes the stored values
        /// into.
        /// </summary>
        private const string FormularFieldName = "ContentPlaceHolder1_TextSiemensLogin";

        private const string FormularFieldPassword = "ContentPlaceHolder1_TextPassword";

        /// <summary>Handler-Signatur des BeforeNavigate2-Events des ActiveX-Browsers.</summary>
        private delegate void BeforeNavigate2(
            object pDisp,
            ref object url,
            ref object flags,
            ref object targetFrameName,
            ref object postData,
            ref object headers,
            ref bool cancel);

        /// <summary>
        /// Resolves the logger from the service locator on the first read and reuses that instance
        /// afterwards.
        /// </summary>
        private static Cyravex.Logging.ILogger Logger
        {
            get
            {
                return _logger
                       ?? (_logger =
                               ServiceLocator.Current
                               .GetInstance<Cyravex.Logging.ILogger>());
            }
        }

        /// <summary>
        ///     Prüfen ob der Cooki mit den Zugangsdaten existiert.
        /// </summary>
        /// <param name="url">Url, zu der der Cook gehört</param>
        /// <param name="cookies">Cooks</param>
        /// <returns><c>true</c> wenn Cook vorhanden, sonst <c>false</c></returns>
        private static bool ExistSooWhatEver(string url, CookieContainer cookies)
        {
            // Both guards throw ArgumentNullException, also for an empty url.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            if (cookies == null)
            {
                throw new ArgumentNullException("cookies");
            }

            // new Uri throws UriFormatException for a malformed url.
            var cookieHeader = cookies.GetCookieHeader(new Uri(url));

            // A substring test on the whole Cookie header, so a matching text in any cookie name
            // or value counts as found.
            return cookieHeader.Contains("SSO_WhatEver");
        }

        /// <summary>
        /// Takes the page document as dynamic, decodes the stored user and word, and writes them
        /// into the two form inputs.
        /// </summary>
        private static void FillWithUserAndWord(dynamic document)
        {
            var appSettings = ServiceLocator.Current.TryGetInstance<IAppSettings>();
            // Without app settings the form stays empty.
            if (appSettings == null)
            {
                return;
            }

            // Any failure, including a decode error or a dynamic call on a missing element, is
            // caught and logged, leaving the form partly or not filled.
            try
            {
                var name = CredentialHelper.Decode(appSettings.CredentialsUser);
                var word = CredentialHelper.Decode(appSettings.CredentialsWord);

                document.GetElementById(FormularFieldName).SetAttribute("value", name);
                document.GetElementById(FormularFieldPassword).SetAttribute("value", word);
            }
            catch (Exception exception)
            {
                Logger.Error(
                    new Exception("Name oder Word could not restore", exception),
                    new LoginBrowseBehavior());
            }
        }

        /// <summary>The get login logout data.</summary>
        /// <param name="obj">Object mit AttachedProperty auf MallLoginLogoutData.</param>
        /// <returns>Data object</returns>
        public static MallLoginLogoutData GetLoginLogoutData(DependencyObject obj)
        {
            // Returns null when the property was never set on obj.
            return (MallLoginLogoutData)obj.GetValue(LoginLogoutDataProperty);
        }

        /// <summary>
        ///     Cooke holen, der die Zugangsdaten enthält.
        /// </summary>
        /// <param name="url">Zugehörige Url</param>
        /// <param name="cookies">Gesuchter Cook oder <c>null</c></param>
        /// <returns></returns>
        private static string GetSooWhatEver(string url, CookieContainer cookies)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            if (cookies == null)
            {
                throw new ArgumentNullException("cookies");
            }

            // Takes the first cookie whose name equals SSO_WhatEver exactly; the result is null
            // when no such cookie exists for the url.
            var cookie =
                cookies.GetCookies(new Uri(url)).Cast<Cookie>()
                    .FirstOrDefault(storedCookie => storedCookie.Name == "SSO_WhatEver");
            return cookie?.Value;
        }

        /// <summary>
        /// Decodes the captured body with Encoding.Default and splits it at '&amp;' into fields.
        /// The password field is stored encoded even when no user field follows. Only the user name
        /// is returned, or null when no user field is found.
        /// </summary>
        private static string GetUserAndWord(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The same Encoding.Default is used for the bytes and for the UrlDecode below, so
            // non-ASCII values decode consistently.
            var postDataResult = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(postDataResult))
            {
                return null;
            }

            var appSettings = ServiceLocator.Current.TryGetInstance<IAppSettings>();
            if (appSettings == null)
            {
                return null;
            }

            var formularFields = postDataResult.Split('&').ToList();
            if (!formularFields.Any())
            {
                return null;
            }

            var rawWord = formularFields.FirstOrDefault(item => item.Contains(UserWordKey));
            if (!string.IsNullOrEmpty(rawWord))
            {
                // Takes the text between the first and second '='. Example: "TextPassword=p%21x"
                // gives "p%21x", which decodes to "p!x" before being encoded for storage.
                var word = HttpUtility.UrlDecode(rawWord.Split('=')[1], Encoding.Default);
                appSettings.CredentialsWord = CredentialHelper.Encode(word);
            }

            // A field matches when it contains UserNameKey anywhere; the value after '=' is
            // decoded, stored encoded, and returned as the name.
            var rawUser = formularFields.FirstOrDefault(item => item.Contains(UserNameKey));
            if (!string.IsNullOrEmpty(rawUser))
            {
                var name = HttpUtility.UrlDecode(rawUser.Split('=')[1], Encoding.Default);
                appSettings.CredentialsUser = CredentialHelper.Encode(name);
                return name;
            }

            return null;
        }

        /// <summary>
        /// True only when settings exist and both the stored user and word are non-empty.
        /// </summary>
        private static bool HasCachedLoginData()
        {
            var appSettings = ServiceLocator.Current.TryGetInstance<IAppSettings>();

            if (string.IsNullOrEmpty(appSettings?.CredentialsUser))
            {
                return false;
            }

            if (string.IsNullOrEmpty(appSettings.CredentialsWord))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Führt die Prüfung für authentifizierte Url nach dem Login durch.
        /// </summary>
        /// <param name="sender">WebBrowser der im ValueObject hinterlegt ist.</param>
        /// <param name="args">Parameter von NavigatedEventHandler.</param>
        private static void OnCheckLoginFinshed(object sender, NavigationEventArgs args)
        {
            // Runs after every completed navigation once WebBrowserLoadCompleted has hooked it.
            var browser = sender as WebBrowser;
            if (browser == null)
            {
                return;
            }

            var loginLogoutData = GetLoginLogoutData(browser);
            if (loginLogoutData == null)
            {
                return;
            }

            // Reads the cookies the browser holds for LoginUri, so the check sees the session of
            // this login.
            var cookies = WebUtility.GetUriCookieContainer(loginLogoutData.LoginUri, Logger);
            var sooWhatEver = GetSooWhatEver(loginLogoutData.LoginUri.AbsoluteUri, cookies);
            // Logs only counts and lengths of the cookie and post data, not their contents.
            Logger.Info(
                "Login-Infos:\n" + $"cookies-length:{cookies?.Count}\n"
                + $"sooWhatEver-length:{sooWhatEver?.Length}\n" + $"args-uri:{args?.Uri}\n" + $"final-redirect:{loginLogoutData.FinalRedirect}\n"
                + $"post-data-length:{_postData?.Length}",
                new object());

            // Without the SSO cookie the result is Failed and the captured body is dropped; the
            // handlers stay attached, so the next navigation is checked again.
            if (string.IsNullOrEmpty(sooWhatEver))
            {
                loginLogoutData.RaiseLoginLogoutChanged(LoginStatus.Failed, null, null);
                _postData = null;
                return;
            }

            string nameFromService = null;
            // Only at FinalRedirect is the captured body parsed for the name and stored
            // credentials, and the authentication cache cleared. Any earlier navigation that
            // already has the cookie reports Success with a null name.
            if (args?.Uri == loginLogoutData.FinalRedirect)
            {
                nameFromService = _postData != null ? GetUserAndWord(_postData) : null;
                _postData = null;

                dynamic document = browser.Document;
                // Clears the browser's authentication cache through the document command, then
                // clears the cache through WebUtility.
                document.ExecCommand("ClearAuthenticationCache", false, null);
                WebUtility.ClearCache();
            }

            loginLogoutData.RaiseLoginLogoutChanged(LoginStatus.Success, nameFromService, cookies);

            // After the first Success the status handlers are removed, so later navigations report
            // nothing; Unloaded stays hooked until the control unloads.
            browser.Navigated -= OnCheckLoginFinshed;
            browser.Navigating -= OnCheckLoginRun;
        }

        /// <summary>
        ///     Verändert den Status des WebBrowsers, wenn so funktionen "Navigate" ausgelöst wurden.
        /// </summary>
        /// <param name="sender">WebBrowser der im ValueObject hinterlegt ist.</param>
        /// <param name="e">Parameter von NavigatingCancelEventHandler.</param>
        private static void OnCheckLoginRun(object sender, NavigatingCancelEventArgs e)
        {
            var browser = sender as WebBrowser;
            if (browser == null)
            {
                return;
            }

            // Reports Verifying for each navigation that starts after the login page has loaded.
            GetLoginLogoutData(browser)?.RaiseLoginLogoutChanged(LoginStatus.Verifying, null, null);
        }

        /// <summary>
        /// Acts only on a WebBrowser with valid data; a null or invalid new value does nothing and
        /// unhooks nothing. Each valid assignment adds another Unloaded, LoadCompleted and
        /// BeforeNavigate2 subscription and starts a fresh navigation.
        /// </summary>
        private static void OnLoginLogoutDataChanged(DependencyObject dObject, DependencyPropertyChangedEventArgs args)
        {
            var browser = dObject as WebBrowser;
            if (browser == null)
            {
                return;
            }

            var data = args.NewValue as MallLoginLogoutData;
            if (data == null || !data.IsValid())
            {
                return;
            }

            browser.Unloaded += OnUnloadedBrowser;

            // Sets the user agent before Navigate so the login request is sent with it.
            WebUtility.ChangeUserAgent(data.UserAgent);
            browser.Navigate(data.LoginUri);
            RegistBrowserEvents(browser);
        }

        /// <summary>
        ///     Event-Handling bei remove auf Control.
        ///     Soll eine evtl. Speicherlicke verhindern.
        /// </summary>
        /// <param name="sender">WebBrowser der im ValueObject hinterlegt ist.</param>
        /// <param name="e"></param>
        private static void OnUnloadedBrowser(object sender, RoutedEventArgs e)
        {
            // Also called directly with null args from WebBrowserLoadCompleted. Removing a handler
            // that was never added has no effect, so repeated calls are harmless.
            var browser = sender as WebBrowser;
            if (browser == null)
            {
                return;
            }

            browser.Navigated -= OnCheckLoginFinshed;
            browser.Navigating -= OnCheckLoginRun;
            browser.Unloaded -= OnUnloadedBrowser;
        }

        /// <summary>
        ///     Browser Events werden zur Authentifizierung registriert
        /// </summary>
        /// <param name="webBrowser">WebBrowser der Events bekommen soll</param>
        private static void RegistBrowserEvents(WebBrowser webBrowser)
        {
            if (webBrowser == null)
            {
                return;
            }

            // Runs once: the handler removes itself when it fires.
            webBrowser.LoadCompleted += WebBrowserLoadCompleted;

            try
            {
                // Reads the non-public ActiveXInstance property by reflection and drives the COM
                // browser through dynamic calls; Silent = true stops the browser from showing
                // script error dialogs.
                dynamic activeXComObject =
                    typeof(WebBrowser).GetProperty(
                            "ActiveXInstance",
                            System.Reflection.BindingFlags.NonPublic
                            | System.Reflection.BindingFlags.Instance
                            | System.Reflection.BindingFlags.Public).GetValue(
                                webBrowser,
                                null);
                activeXComObject.Silent = true;

                BeforeNavigate2 handler = (object pDisp,
                                           ref object url,
                                           ref object flags,
                                           ref object targetFrameName,
                                           ref object postData,
                                           ref object headers,
                                           ref bool cancel) =>
                                              {
                                                  // Keeps only the first navigation that carries a
                                                  // body; navigations without a body, or while one is
                                                  // already held, are ignored.
                                                  if (url == null || postData == null || _postData != null)
                                                  {
                                                      return;
                                                  }

                                                  _postData = (byte[])postData;
                                              };

                activeXComObject.BeforeNavigate2 += handler;
            }
            catch (Exception exception)
            {
                // The login still runs if this fails, but no body is captured, so
                // OnCheckLoginFinshed passes a null name.
                ServiceLocator.Current.GetInstance<Cyravex.Logging.ILogger>()?.Info(
                    new Exception(
                        "regist 'BeforeNavigate2' event failed. Only information. No Error",
                        exception),
                    new LoginBrowseBehavior());
            }
        }

        /// <summary>Update the data for the login behavior</summary>
        /// <param name="obj">Dependency Object</param>
        /// <param name="value">Login and logout data</param>
        public static void SetLoginLogoutData(DependencyObject obj, MallLoginLogoutData value)
        {
            // Assigning a value triggers OnLoginLogoutDataChanged, which starts the login
            // navigation.
            obj.SetValue(LoginLogoutDataProperty, value);
        }

        /// <summary>
        ///     Validierung von Login mittel Klasse WebRequest
        ///     Führt einen Request "ohne" Browser Control durch und analysiert, ob der Login erfolgreich war.
        ///     Wird zum initialen Login verwendet wenn noch keine Daten hinterlegt sind.
        ///     Prinzip:
        ///     1. Request anfordern (speichert die Cookies, wird an den nächsten Request weitergegebn
        ///     2. Prüft, ob sich im Cookie der entscheidende Key SSO_WhatEver befindet -&gt; Login erfolgreich
        /// </summary>
        /// <param name="loginUrl">Url, die aufgerufen wird (Login in der Datenbank zu finden</param>
        /// <param name="userAgent">UserAgent, der für den Request mitgesendet wird</param>
        /// <returns>Ein <see cref="Tuple{T1,T2}"/> mit <see cref="CookieContainer"/> und dem Namen des Nutzers.  <c>null</c> wenn Fehler aufgetreten ist.</returns>
        private static Tuple<CookieContainer, string> ValidateLogin(string loginUrl, string userAgent)
        {
            // Checks a login without a browser: a GET that collects cookies, then a POST of the
            // captured body with the same container, each with timeout 3000. It succeeds only when
            // the SSO_WhatEver cookie appears. It returns the cookies and the parsed user name; it
            // returns null on a missing cookie or any exception, which is logged as a warning.
            HttpWebResponse responseSetCookies = null;
            HttpWebResponse responseVefiyLogin = null;

            try
            {
                var cookies = new CookieContainer();
                // The empty using block only disposes the response stream; the response itself is
                // closed later.
                responseSetCookies = WebUtility.SendRequest(loginUrl, WebMethode.GET, userAgent, false, cookies, null, 3000); //// in RSP wird anfordert und Cookie gesetzt
                {
                    // ergebnis brauchen wir nicht, dient aber zum Schließen der Connection
                    using (responseSetCookies.GetResponseStream())
                    {
                    }
                }

                responseVefiyLogin = WebUtility.SendRequest(loginUrl, WebMethode.POST, userAgent, false, cookies, _postData, 3000);

                if (!ExistSooWhatEver(loginUrl, cookies))
                {
                    return null;
                }

                // With a null _postData this throws ArgumentNullException, which the catch turns
                // into a null result.
                var userFromService = GetUserAndWord(_postData);

                // Closed here on success and again in finally; the second Close has no further
                // effect.
                responseSetCookies.Close();
                responseVefiyLogin.Close();

                return new Tuple<CookieContainer, string>(cookies, userFromService);
            }
            catch (Exception exception)
            {
                Logger.Warning(exception, exception.Message);
            }
            finally
            {
                // Clears the captured body on every outcome, so the BeforeNavigate2 handler can
                // capture again.
                _postData = null;

                if (responseSetCookies != null)
                {
                    responseSetCookies.Close();
                    responseSetCookies.Dispose();
                }

                if (responseVefiyLogin != null)
                {
                    responseVefiyLogin.Close();
                    responseVefiyLogin.Dispose();
                }
            }

            return null;
        }

        /// <summary>
        ///     Schreibt Css in das IFrame, um Scroll-Bars zu entfernen.
        /// </summary>
        /// <param name="sender">
        ///     WebBrowser muss zur folgenden Behandlung an die Instanz weitergereicht werden.
        /// </param>
        /// <param name="e">LoadCompletedEventArgs, aus dem der Parent extrahiert wird</param>
        private static void WebBrowserLoadCompleted(object sender, NavigationEventArgs e)
        {
            // Hides the page scrollbars through execScript, then removes itself so later page
            // loads keep their layout untouched.
            var view = sender as WebBrowser;
            if (view == null)
            {
                return;
            }

            view.InvokeScript("execScript", new object[] { "document.body.style.overflow ='hidden'", "JavaScript" });
            view.LoadCompleted -= WebBrowserLoadCompleted;

            var element = view.Parent as FrameworkElement;
            if (element == null)
            {
                return;
            }

            //// falls die Prüfung des Logins bereits erfolgt ist, jedoch notwendig ist, dass die Eingabefelder des Logins angezeigt sind
            dynamic document = view.Document;
            if (document.body != null && document.body.innerText != null)
            {
                // A body whose text is exactly "succeeded" detaches the status handlers and
                // reports Failed, and the form is not shown or sized.
                if (document.body.innerText.ToString() == "succeeded")
                {
                    OnUnloadedBrowser(view, null); //// soll helfen, dass die Speicherhalter sich selbst beenden
                    GetLoginLogoutData(view)?.RaiseLoginLogoutChanged(LoginStatus.Failed, null, null);
                    return;
                }

                // Prefills the form only when both a user and a word are stored.
                if (HasCachedLoginData())
                {
                    FillWithUserAndWord(document);
                }
            }

            //// das Browser Control wird an den Inhalt angepasst
            element.Visibility = Visibility.Visible;
            // Sizes the parent to the page's scroll size plus a margin of 30; for example,
            // scrollHeight 400 gives Height 430.
            element.Height = (int)document.body.scrollHeight + 30;
            element.Width = (int)document.body.scrollWidth + 30;

            // Hooked only after the login page has loaded, so the initial load neither reports
            // Verifying nor runs the cookie check.
            view.Navigated += OnCheckLoginFinshed;
            view.Navigating += OnCheckLoginRun;
        }
    }
}
