/*
 * Attached properties that drive a WPF WebBrowser from bindings. Html renders a string, Website
 * navigates to an absolute address, ScriptCall runs a named script when the next load completes,
 * and NavigateCommand intercepts navigations. The command hook reaches the browser's ActiveX
 * object through reflection and subscribes to its BeforeNavigate2 event. When the command accepts
 * a navigation, the command handles it and the browser cancels the load. After a script call, the
 * next Navigated event makes the browser visible and then unsubscribes.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.ServiceLocation;

namespace Cyravex.Talnedor.Product.SitopConfigurator.Views.Behaviors
{
    public class BrowseBehavior
    {
        #region Logger

        /// <summary>
        /// The logger is resolved from the service locator on every access and is not cached.
        /// </summary>
        private static ILogger Logger
        {
            get { return ServiceLocator.Current.GetInstance<ILogger>(); }
        }

        #endregion

        #region Attached Dependency Properties

        public static readonly DependencyProperty HtmlProperty = DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowseBehavior), new FrameworkPropertyMetadata(OnHtmlChanged));

        public static readonly DependencyProperty WebsiteProperty = DependencyProperty.RegisterAttached("Website", typeof(string), typeof(BrowseBehavior), new FrameworkPropertyMetadata(OnWebsiteChanged));

        public static readonly DependencyProperty ScriptCallProperty = DependencyProperty.RegisterAttached("ScriptCall", typeof(string), typeof(BrowseBehavior), new FrameworkPropertyMetadata(OnScriptCallChanged));

        public static readonly DependencyProperty NavigateCommandProperty = DependencyProperty.RegisterAttached("NavigateCommand", typeof(ICommand), typeof(BrowseBehavior), new PropertyMetadata(null, OnNavigateCommandChange));  

        #endregion

        #region Setter & Getter for Attached Properties

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d) => (string)d.GetValue(HtmlProperty);
        
        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static ICommand GetNavigateCommand(DependencyObject source) => (ICommand)source.GetValue(NavigateCommandProperty);
        
        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetScriptCall(WebBrowser d) => (string)d.GetValue(ScriptCallProperty);
        
        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetWebsite(WebBrowser d) => (string)d.GetValue(WebsiteProperty);
        
        public static void SetHtml(WebBrowser d, string value) => d.SetValue(HtmlProperty, value);
        
        public static void SetNavigateCommand(DependencyObject source, ICommand value) => source.SetValue(NavigateCommandProperty, value);
        
        public static void SetScriptCall(WebBrowser d, string value) => d.SetValue(ScriptCallProperty, value);
        
        public static void SetWebsite(WebBrowser d, string value) => d.SetValue(WebsiteProperty, value);

        #endregion

        #region PropertyChangedCallback Delegates

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null is ignored, so clearing the binding keeps the current page, while an empty
            // string is still rendered.
            if (e.NewValue == null) return;

             WebUtility.ChangeUserAgent("Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; WOW64; Trident/7.0; SLCC2; .NET CLR 2.0.50727; Media Center PC 6.0; .NET4.0C; .NET4.0E; MS-RTC LM 8; .NET CLR 3.5.30729; .NET CLR 3.0.30729)");
            (d as WebBrowser)?.NavigateToString(e.NewValue.ToString());
        }

        private static void OnNavigateCommandChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var command = e.NewValue as ICommand;
            // Only a non-null command is hooked, and a handler that is already attached stays
            // subscribed when the property changes later.
            if (command == null) return;

            var browser = d as WebBrowser;
            if (browser == null) return;

            try
            {
                // ActiveXInstance is read by reflection because WebBrowser does not expose the
                // native object's events publicly.
                dynamic activeXServer = typeof(WebBrowser).GetProperty("ActiveXInstance", BindingFlags.NonPublic| BindingFlags.Public | BindingFlags.Instance).GetValue(browser, null);
                // Silent is set before the hook is attached, so it applies even if subscribing
                // fails.
                activeXServer.Silent = true;
                BeforeNavigate2 method = delegate (object pDisp, ref dynamic url, ref object flags, ref object targetFrameName, ref dynamic postData, ref object headers, ref bool cancel)
                {
                    // A missing body is replaced with an empty array, so GetString below yields an
                    // empty string for navigations without post data.
                    if (postData == null)
                        postData = new byte[0];
                    if (url != null)
                    {
                        string urlStr = url.ToString();
                        var resultString = Encoding.Default.GetString(postData);
                        var tuple = new Tuple<string, string>(resultString, urlStr);
                        if (command.CanExecute(tuple))
                        {
                            command.Execute(tuple);
                            // Setting cancel stops the browser from loading the address. If
                            // CanExecute returns false, the navigation proceeds normally.
                            cancel = true;
                        }
                    }
                };
                activeXServer.BeforeNavigate2 += method;
            }
            catch (Exception ex)
            {
                // If reflection or the event subscription throws, the error is logged at Info
                // level and navigation stays unintercepted.
                ServiceLocator.Current.GetInstance<ILogger>()?.Info(new Exception("regist 'BeforeNavigate2' event failed. Only information. No Error", ex), new BrowseBehavior());
            }
            
           
        }

        private static void OnNavigated(object sender, NavigationEventArgs e)
        {
            var browser = sender as WebBrowser;
            if (browser == null)
            {
                return;
            }
            

            // The handler removes itself, so only the first navigation after a script call reveals
            // the browser.
            browser.Navigated -= OnNavigated;
            browser.Visibility = Visibility.Visible;
        }

        private static void OnScriptCallChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // Null and empty values are skipped, so no load handler is registered for them.
            if (String.IsNullOrEmpty(e.NewValue?.ToString()))
                return;

            var wb = d as WebBrowser;
            if (wb == null)
                return;
            // handlerCopy lets the lambda unsubscribe itself. It is assigned before the
            // subscription, so it is already set when the handler runs.
            LoadCompletedEventHandler handlerCopy = null;
            LoadCompletedEventHandler loadCompledHandler = (sender, args) =>
            {
                try
                {
                    wb.Navigated += OnNavigated;
                    // The property value is used as the name of the script function, which is
                    // invoked with no arguments.
                    wb.InvokeScript(e.NewValue.ToString());

                    // Unsubscribing happens only after InvokeScript succeeds, so a script that
                    // throws is attempted again on the next load.
                    if (handlerCopy != null)
                        wb.LoadCompleted -= handlerCopy;
                }
                catch (Exception ex)
                { 
                    Logger.Warning(ex, ex);
                }
            };
            handlerCopy = loadCompledHandler;
            wb.LoadCompleted += loadCompledHandler;
           
        }

        private static void OnWebsiteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var browser = d as WebBrowser;
            // Only an absolute address is loaded; null, relative or malformed values are ignored.
            Uri uri;
            if (browser == null || !Uri.TryCreate(e.NewValue as string, UriKind.Absolute, out uri))
                return;
            browser.Navigate(uri.AbsoluteUri);
        }

        #endregion

        /// <summary>
        /// The parameters are ref so the handler can replace the post data and set cancel to stop
        /// the navigation.
        /// </summary>
        private delegate void BeforeNavigate2(
            object pDisp,
            ref dynamic url,
            ref object flags,
            ref object targetFrameName,
            ref dynamic postData,
            ref object headers, ref bool cancel);
    }
}
