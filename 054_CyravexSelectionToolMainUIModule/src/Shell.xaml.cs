/*
 * Main window code that leaves the decision to close to the application termination service. A
 * close attempt is cancelled while the service asks its subscribers. Their answers arrive through
 * OnSubscribersCallback and are kept per sender. Once all have replied, OnAllSubscribersReplied
 * shuts down only if every stored answer allowed it, may store a new edition, and restarts the
 * application when a restart was requested and not vetoed.
 */
namespace Cyravex.SelectionTool.MainUIModule {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Cyravex.DesignPatterns;
    using Cyravex.Windows.ApplicationTermination;
    using Cyravex.Windows.Prism.Popup;
    using Cyravex.Base.Services;
    using Cyravex.Base.Services.Resources;
    using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
    using Cyravex.Base.SelectionTool.Settings;
    using Logging;
    using Reflection;
    using ServiceLocation;

    /// <summary>
    /// Interaction logic for Shell
    /// </summary>
    public partial class Shell {
        /// <summary>
        /// Holds the latest answer of each subscriber; a new answer from the same sender replaces
        /// the old one.
        /// </summary>
        private IList<KeyValuePair<object, bool>> _subscriberResponses;

        private IApplicationTerminationService _terminationService;

        public Shell() {
            try {
                InitializeComponent();

                TerminationService.AllSubscribersReplied += OnAllSubscribersReplied;
                TerminationService.Callback += OnSubscribersCallback;
                // Lets the service raise its callbacks on this window's dispatcher.
                TerminationService.ContextDispatcher = Dispatcher;
                TerminationService.CloseRequested += OnCloseRquested;

                // Returns true when no subscriber has answered false, or when the given subscriber
                // is among those that did; it returns false only when other subscribers refused
                // and this one did not.
                TerminationService.OnCancelationPredicate((subscriber, tuples) => {
                    // Materialized once, so both queries below see the same items.
                    tuples = tuples.ToList();

                    List<Tuple<IAsynchronousSubscriber<bool>, bool>> subscribers =
                        tuples.Where(t => t.Item2 == false).ToList();

                    if (!subscribers.Any()) {
                        return true;
                    }

                    Tuple<IAsynchronousSubscriber<bool>, bool> closeSubscriber =
                        subscribers.FirstOrDefault(t => t.Item1 == subscriber);

                    if (closeSubscriber == null) {
                        return false;
                    }

                    return true;
                });
                

            }
            catch (Exception ex) {
                // Setup errors are logged instead of propagated.
                ServiceLocator.Current.GetInstance<ILogger>().Error(ex, this);
            }
        }

        private void OnCloseRquested() {
            Close();
        }

        private IList<KeyValuePair<object, bool>> SubscriberResponses {
            get { return _subscriberResponses ?? (_subscriberResponses = new List<KeyValuePair<object, bool>>()); }
        }

        private IApplicationTerminationService TerminationService {
            get {
                return _terminationService ??
                       (_terminationService = ServiceLocator.Current.GetInstance<IApplicationTerminationService>());
            }
        }

        public string Version {
            get { return AssemblyHelper.GetEntryAssembly().GetAssemblyVersion(); }
        }


        private void CloseInfoWaitingPopup() {
            var popUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
            popUpService?.StopWaitingPopUp();
        }

        private void OnAllSubscribersReplied() {
            // Any refusal leaves the window open, and the handlers stay attached so a later close
            // attempt can ask again.
            if (!SubscriberResponses.All(sr => sr.Value)) {
                return;
            }

            ServiceLocator.Current.TryGetInstance<IAutoSaveService>()?.Stop();

            TerminationService.AllSubscribersReplied -= OnAllSubscribersReplied;
            TerminationService.Callback += OnSubscribersCallback;

            // at this point all open popups have been closed. so it's save to close the info waiting popup
            CloseInfoWaitingPopup();

            // Shutdown is queued asynchronously, so the edition and restart steps below still run.
            Dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);

            var closeParams = TerminationService.CloseParameters;
            if (closeParams == null) {
                return;
            }

            var settings = ServiceLocator.Current.GetInstance<IAppSettings>();
            if (settings == null) {
                return;
            }

            string editionParameter =
                closeParams.AdditionalStartParameters.FirstOrDefault(param => param.StartsWith("-Edition:"));
            // Example: a parameter "-Edition:Pro" stores "Pro" as the actual edition, even when no
            // restart follows.
            string actualEdition = editionParameter?.Replace("-Edition:", string.Empty);
            if (actualEdition != null) {
                settings.ActualEdition = actualEdition;
            }

            if (!closeParams.NewStart) {
                return;
            }

            // Restart arguments are the stored start parameters followed by the additional ones,
            // joined with single spaces.
            var parameter = settings.StartParameter == null ? new List<string>() : settings.StartParameter.ToList();
            parameter.AddRange(closeParams.AdditionalStartParameters);

            string startArgs = string.Join(" ", parameter);
            Process.Start(Application.ResourceAssembly.Location, startArgs);
        }

        protected override void OnClosing(CancelEventArgs e) {
            // While observers exist, the close is cancelled and the decision moves to
            // OnAllSubscribersReplied.
            if (TerminationService.Observers.Any()) {
                TerminationService.CallSubscribers();
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        private void OnSubscribersCallback(object sender, bool allow) {
            var currentResponse = SubscriberResponses.FirstOrDefault(r => r.Key == sender);
            // A default KeyValuePair has a null Key, which marks that this sender has not answered
            // yet.
            if (currentResponse.Key != null) {
                SubscriberResponses.Remove(currentResponse);
            }

            SubscriberResponses.Add(new KeyValuePair<object, bool>(sender, allow));

            // A single refusal cancels a pending restart.
            if (!allow && TerminationService.CloseParameters != null) {
                TerminationService.CloseParameters.NewStart = false;
            }
        }
    }
}
