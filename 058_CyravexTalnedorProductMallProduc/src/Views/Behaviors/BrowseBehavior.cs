/*
 * Attached properties that control a WPF WebBrowser through bindings. Html shows a string as the
 * page, Website navigates to an absolute URI, and ScriptCall runs a named script after the next
 * completed load. NavigateCommand lets a command take over navigations through the ActiveX
 * BeforeNavigate2 event, and PopupManaged shrinks the browser while popups are open. Each
 * property's change callback attaches handlers to the browser, and several handlers detach
 * themselves so they run only once. Popup subscriptions are kept in a static dictionary keyed by
 * browser: they are added on Loaded and removed on Unloaded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Navigation;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Net;
using System.Reflection;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Cyravex.Windows;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Views.Behaviors
{
	/// <summary>
	/// Dieses Behavior ist ein Hack, ein <see cref="EventTrigger"/> und die Events von 
	/// <see cref="System.Windows.Controls.WebBrowser"/> um weitere Eigenschaften zu erweitern. 
	/// EventTrigger funktionieren nicht da das Event von einem WinForms-Control (IWebBrowser2) ausgelöst wird.
	/// Der Code wurde um die Funktionalität der Html-Eigenschaft erweitert.
	/// </summary>
	public class BrowseBehavior
	{
        #region Properties

        /// <summary>
        /// Resolved on every access and may be null, which is why every use goes through Logger?.
        /// </summary>
        private static ILogger Logger { get { return ServiceLocator.Current.TryGetInstance<ILogger>(); } }

        public static readonly DependencyProperty PopupManagedProperty =
            DependencyProperty.RegisterAttached("PopupManaged", typeof(bool), typeof(BrowseBehavior), new PropertyMetadata(false, OnPopupManagedPropertyChanged));
        /// <summary>
        /// Keeps the exact delegate each browser subscribed to ActiveX popup changes, so Unloaded
        /// can remove that same instance. Dictionary.Add throws if a browser is registered twice.
        /// </summary>
        private static readonly Dictionary<WebBrowser, Action<int>> PopupManagedRegistrations = new Dictionary<WebBrowser, Action<int>>();

        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowseBehavior),
                new FrameworkPropertyMetadata(OnHtmlChanged));

        public static readonly DependencyProperty WebsiteProperty =
            DependencyProperty.RegisterAttached("Website", typeof(string), typeof(BrowseBehavior),
                new FrameworkPropertyMetadata(OnWebsiteChanged));

        public static readonly DependencyProperty ScriptCallProperty =
            DependencyProperty.RegisterAttached("ScriptCall", typeof(string), typeof(BrowseBehavior),
                new FrameworkPropertyMetadata(OnScriptCallChanged));

        public static readonly DependencyProperty NavigateCommandProperty =
            DependencyProperty.RegisterAttached("NavigateCommand", typeof(ICommand), typeof(BrowseBehavior),
                new PropertyMetadata(null, OnNavigateCommandChange));

        /// <summary>
        /// Matches the shape of the ActiveX BeforeNavigate2 event so a delegate can be attached
        /// through dynamic. Setting cancel to true stops the navigation.
        /// </summary>
        private delegate void BeforeNavigate2(object pDisp, ref dynamic url, ref object flags, ref object targetFrameName, ref dynamic postData, ref object headers, ref bool cancel);

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static String GetHtml(WebBrowser d)
        {
            return (String)d.GetValue(HtmlProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static ICommand GetNavigateCommand(DependencyObject source)
        {
            return (ICommand)source.GetValue(NavigateCommandProperty);
        }

        public static bool GetPopupManaged(DependencyObject obj)
        {
            return (bool)obj.GetValue(PopupManagedProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static String GetScriptCall(WebBrowser d)
        {
            return (String)d.GetValue(ScriptCallProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static String GetWebsite(WebBrowser d)
        {
            return (String)d.GetValue(WebsiteProperty);
        }

        private static void OnActivPopupsChanged(WebBrowser webBrowser, int activPopupsCount, IPopupManager popupManager)
        {
            if(webBrowser == null)
            {
                throw new ArgumentNullException(nameof(webBrowser));
            }

            if(popupManager == null)
            {
                throw new ArgumentNullException(nameof(popupManager));
            }

            // A browser inside the topmost popup is left alone, so the popup that is open keeps
            // its content.
            var popupControl = webBrowser.TryFindParent<PopupControl>();
            if(popupControl != null && popupManager.IsTop(popupControl))
            {
                return;
            }

            // Any open popup shrinks the browser to 0 by 0, and NaN restores automatic sizing. For
            // example, a count of 2 gives size 0 and a count of 0 gives NaN. Resizing is used
            // rather than changing Visibility, which the ScriptCall path also sets.
            webBrowser.Height = activPopupsCount > 0 ? 0 : double.NaN;
            webBrowser.Width = activPopupsCount > 0 ? 0 : double.NaN;
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value is ignored, so clearing the binding leaves the current page showing.
            if (e.NewValue == null)
            {
                return;
            }

            // The user agent is set through WebUtility before every Html load, and then the string
            // is rendered as the document.
            WebUtility.ChangeUserAgent("Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; WOW64; Trident/7.0; SLCC2; .NET CLR 2.0.50727; Media Center PC 6.0; .NET4.0C; .NET4.0E; MS-RTC LM 8; .NET CLR 3.5.30729; .NET CLR 3.0.30729)");
            (d as WebBrowser)?.NavigateToString(e.NewValue.ToString());
        }

        /// <summary>
        /// Subscribes OnNavigated, runs the script named by ScriptCall, then detaches itself so the
        /// script runs once. If InvokeScript throws, the detach is skipped, so the handler stays
        /// attached and tries again on the next load.
        /// </summary>
        private static void OnLoadCompleted(object sender, NavigationEventArgs args)
        {
            var webBrowser = sender as WebBrowser;
            if (webBrowser == null)
            {
                return;
            }

            try
            {
                webBrowser.Navigated += OnNavigated;
                var scriptCall = GetScriptCall(webBrowser);
                webBrowser.InvokeScript(scriptCall);
                webBrowser.LoadCompleted -= OnLoadCompleted;
            }
            catch (Exception ex)
            {
                Logger?.Warning(ex, ex);
            }
        }

        private static void OnNavigateCommandChange(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            // A null command is ignored, and any handler attached earlier stays in place.
            var command = args.NewValue as ICommand;
            if (command == null)
            {
                return;
            }

            WebBrowser webBrowser = depObject as WebBrowser;
            if (webBrowser == null)
            {
                return;
            }

            try
            {
                // ActiveXInstance is read through reflection because the property isn't public. If
                // it isn't available yet, the dynamic access below throws and the catch handles
                // it.
                dynamic activeX = typeof(WebBrowser).GetProperty("ActiveXInstance",
                    BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                    .GetValue(webBrowser, null);

                // Silent keeps the underlying browser from showing its own dialogs, such as script
                // error prompts.
                activeX.Silent = true;

                // BeforeNavigate2 Delegate
                BeforeNavigate2 destinationUrl = delegate (object pDisp, ref dynamic url, ref object flags, ref object targetFrameName, ref dynamic postData, ref object headers, ref bool cancel)
                {
                    // A plain navigation has no post body, so an empty array is used and GetString
                    // gets a valid input.
                    if (postData == null)
                        postData = new byte[0];

                    if (url != null)
                    {
                        string urlString = url.ToString();

                        // Item1 is the post body decoded with the system default encoding, and
                        // Item2 is the URL. For example, a GET gives an empty Item1 and the target
                        // URL as Item2.
                        var destUrl = new Tuple<string, string>(Encoding.Default.GetString(postData), urlString);
                        // If the command accepts the navigation, it handles it and the browser's
                        // own navigation is cancelled. Otherwise the browser navigates normally.
                        if (command.CanExecute(destUrl))
                        {
                            command.Execute(destUrl);
                            cancel = true;
                        }
                    }
                };

                // Delegate zuweisen
                activeX.BeforeNavigate2 += destinationUrl;

            }
            catch (Exception ex)
            {
				// A failure is only logged at info level. The browser then works without
				// interception.
				Logger?.Info(new Exception($"regist 'BeforeNavigate2' event failed. Only information. No Error", ex), new BrowseBehavior());
            }
        }

        private static void OnNavigated(object sender, NavigationEventArgs e)
        {
            WebBrowser webBrowser = sender as WebBrowser;
            if (webBrowser == null)
            {
                return;
            }

            // Detaches itself so the browser is made visible only on the first navigation after
            // the script call.
            webBrowser.Navigated -= OnNavigated;
            webBrowser.Visibility = Visibility.Visible;
        }

        private static void OnPopupManagedPropertyChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var webBrowser = depObject as WebBrowser;
            if(webBrowser == null)
            {
                return;
            }

            // Only true attaches handlers. Setting the property back to false doesn't remove them.
            if((bool)args.NewValue)
            {
                webBrowser.Loaded += OnPopupManagedWebBrowserLoaded;
                webBrowser.Unloaded += OnPopupManagedWebBrowserUnloaded;
            }
        }

        private static void OnPopupManagedWebBrowserLoaded(object sender, RoutedEventArgs args)
        {
            var webBrowser = sender as WebBrowser;
            if(webBrowser == null)
            {
                return;
            }

            // Detaches itself so the registration happens once. If no popup manager is found,
            // nothing is registered and later loads don't try again.
            webBrowser.Loaded -= OnPopupManagedWebBrowserLoaded;

            var popupManager = ServiceLocator.Current.TryGetInstance<IPopupService>()?.Manager;
            if(popupManager == null)
            {
                return;
            }

            // The closure captures this browser and this manager, so each browser reacts only to
            // its own manager.
            Action<int> eventHandler = count =>
            {
                OnActivPopupsChanged(webBrowser, count, popupManager);
            };

            PopupManagedRegistrations.Add(webBrowser, eventHandler);
            popupManager.ActivPopupsChanged += eventHandler;
        }

        private static void OnPopupManagedWebBrowserUnloaded(object sender, RoutedEventArgs args)
        {
            var webBrowser = sender as WebBrowser;
            if(webBrowser == null)
            {
                return;
            }

            // If no popup manager is found, the method returns before detaching Unloaded, so it
            // runs again on the next unload.
            var popupManager = ServiceLocator.Current.TryGetInstance<IPopupService>()?.Manager;
            if(popupManager == null)
            {
                return;
            }

            webBrowser.Unloaded -= OnPopupManagedWebBrowserUnloaded;

            Action<int> eventHandler;
            // A browser whose Loaded handler found no manager has no entry here, so there is
            // nothing to remove.
            if(!PopupManagedRegistrations.TryGetValue(webBrowser, out eventHandler))
            {
                return;
            }

            // The handler is unsubscribed before the entry is dropped, so the stored delegate is
            // still available when it is removed from the manager.
            popupManager.ActivPopupsChanged -= eventHandler;
            PopupManagedRegistrations.Remove(webBrowser);
        }

        /// <summary>
        /// Wird aufgerufen wenn der Aufruf eines Scriptes ins Binding gekommen ist.
        /// Registriert das <see cref="OnLoadCompleted(object, NavigationEventArgs)"/> Event an.
        /// </summary>
        /// <param name="depObject"></param>
        /// <param name="args"></param>
        private static void OnScriptCallChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            // Null and empty script names are ignored.
            if (string.IsNullOrEmpty(args.NewValue?.ToString()))
            {
                return;
            }

            var webBrowser = depObject as WebBrowser;
            if (webBrowser == null)
            {
                return;
            }

            // The script only runs after the next LoadCompleted, so the value must be set before
            // the page that defines the script finishes loading.
            webBrowser.LoadCompleted += OnLoadCompleted;
        }

        private static void OnWebsiteChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            Uri website;
            // Only absolute URIs navigate. A relative value such as "page.html" or an invalid
            // string is silently ignored.
            if (!Uri.TryCreate(args.NewValue?.ToString(), UriKind.Absolute, out website))
            {
                return;
            }

            (depObject as WebBrowser)?.Navigate(website.AbsoluteUri);
        }

        /// <summary>
        /// The setters write the dependency properties, which fires the change callbacks above.
        /// This only happens when the value actually changes.
        /// </summary>
        public static void SetHtml(WebBrowser d, String value)
        {
            d.SetValue(HtmlProperty, value);
        }

        public static void SetNavigateCommand(DependencyObject source, ICommand value)
        {
            source.SetValue(NavigateCommandProperty, value);
        }

        public static void SetPopupManaged(DependencyObject obj, bool value)
        {
            obj.SetValue(PopupManagedProperty, value);
        }

        public static void SetScriptCall(WebBrowser d, String value)
        {
            d.SetValue(ScriptCallProperty, value);
        }

        public static void SetWebsite(WebBrowser d, String value)
        {
            d.SetValue(WebsiteProperty, value);
        }
        #endregion
    }
}
