/*
 * Shows a properties view for the single object selected in the configurator and keeps that view
 * current. When the core reports a selection change, a properties view model is built on a worker
 * thread through the core. The result is applied on the scheduler captured at construction: null
 * clears the view, the same instance is refreshed, and a different instance replaces the old view
 * after resetting it. As a change-tracking observer, the class narrows notifications to network
 * graph element kinds and asks the current view to refresh when a changed element still exists in
 * the solution graph. Reset unsubscribes from both sources and clears the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Tasks;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.DesignPatterns;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties;
using Cyravex.Transaction;
using IObserver = Cyravex.DesignPatterns.IObserver;

#pragma warning disable 1591 // we don't need the additional information of a master view model

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation
{
    public class MasterPropertiesViewModel : InformationBaseViewModel, IObserver
    {
        private InformationBaseViewModel _currentPropertiesView;

        /// <summary>
        /// Captured when the field is initialized, so the instance must be created on the UI thread
        /// for continuations to run there. FromCurrentSynchronizationContext throws if the
        /// constructing thread has no synchronization context.
        /// </summary>
        private TaskScheduler _currentTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();


        public InformationBaseViewModel CurrentPropertiesView
        {
            get { return _currentPropertiesView; }
            // Moves the DeleteMe subscription from the old view to the new one, so only the view
            // currently shown can clear itself through OnCurrentPropertiesViewDeleteMe.
            set
            {
                if (_currentPropertiesView != null)
                {
                    _currentPropertiesView.DeleteMe -= OnCurrentPropertiesViewDeleteMe;
                }

                _currentPropertiesView = value;

                if (_currentPropertiesView != null)
                {
                    _currentPropertiesView.DeleteMe += OnCurrentPropertiesViewDeleteMe;
                }

                RaisePropertyChanged(() => CurrentPropertiesView);
            }
        }


        public MasterPropertiesViewModel(ConfiguratorCore configuratorCore) : base(configuratorCore, "NetworkingViewer.Details.Properties")
        {
            // Both subscriptions made here are undone in Reset.
            ConfiguratorCore.SelectedObjectsChanged += OnSelectedObjcetChanged;
            ConfiguratorCore.ChangeTracking.Manager.Attach(this, NotificationFilter);
        }

        public override void Dispose()
        {
            base.Dispose();

            Reset();
            _currentTaskScheduler = null;

            if (_currentPropertiesView != null)
            {
                _currentPropertiesView.DeleteMe -= OnCurrentPropertiesViewDeleteMe;
            }
            _currentPropertiesView = null;
        }

        /// <summary>
        /// Only elements that are IIdentifiable&lt;string&gt; and still exist in the solution graph
        /// are passed to RefreshIfSameObject; the current view decides whether the element is the
        /// one it shows.
        /// </summary>
        private void InvestigateChangedObject(IEnumerable<object> identifiables)
        {
            foreach (var graphElement in identifiables)
            {
                if (graphElement is IIdentifiable<string>
                    && ConfiguratorCore.SolutionGraph.ExistsIdentifiable((IIdentifiable<string>)graphElement))
                {

                    // With no current view, the method returns at the first qualifying element and
                    // skips the rest.
                    if (CurrentPropertiesView == null)
                        return;

                    CurrentPropertiesView.RefreshIfSameObject(graphElement);
                }
            }
        }

        /// <summary>
        /// Given to the change-tracking manager on Attach. It keeps each inner sequence whose first
        /// item is a Device, Network, NetworkInterface, ITransmissionMedium, Port or Connection.
        /// For example, a subject of [[network, a], [port], ["text"]] yields the first two
        /// sequences.
        /// </summary>
        public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
        {
            var collection = subject as IEnumerable<IEnumerable<object>>;
            if (collection != null)
            {
                var interestedGraphElements = new List<IEnumerable<object>>();
                foreach (var currentItem in collection)
                {
                    var current = currentItem.ToList();
                    var tmpDevice = current[0] as Device;
                    if (tmpDevice != null) interestedGraphElements.Add(current);
                    var tmpNetwork = current[0] as Network;
                    if (tmpNetwork != null) interestedGraphElements.Add(current);
                    var tmpNetworkInterface = current[0] as NetworkInterface;
                    if (tmpNetworkInterface != null) interestedGraphElements.Add(current);
                    var tmpTransmissionMedium = current[0] as ITransmissionMedium;
                    if (tmpTransmissionMedium != null) interestedGraphElements.Add(current);
                    var tmpPort = current[0] as Port;
                    if (tmpPort != null) interestedGraphElements.Add(current);
                    var tmpConnection = current[0] as Connection;
                    if (tmpConnection != null) interestedGraphElements.Add(current);
                }
                // When nothing matched, or the subject is not a sequence of sequences, the method
                // returns null rather than an empty list.
                if (0 < interestedGraphElements.Count)
                    return
                        new List<IEnumerable<object>>(
                            interestedGraphElements.Where(e => 0 < e.Count()));
            }

            return null;
        }

        private void OnSelectedObjcetChanged(IEnumerable<object> selectedObjects)
        {
            // The argument is ignored; the selection is read again from
            // ConfiguratorCore.SelectedObjects.
            UpdateMasterPropertiesAysnc(ConfiguratorCore.SelectedObjects);
        }

        private void ReplacePropertiesView(InformationBaseViewModel newView)
        {
            if (CurrentPropertiesView != null)
            {
                // The outgoing view is reset before the swap, so a replaced view does not keep its
                // own state alive.
                CurrentPropertiesView.Reset();
            }

            CurrentPropertiesView = newView;
        }

        public override void Reset()
        {
            if (ConfiguratorCore != null)
            {
                ConfiguratorCore.SelectedObjectsChanged -= OnSelectedObjcetChanged;
                // A failed Detach is logged as a warning and does not throw, so the rest of the
                // reset still runs.
                if (!ConfiguratorCore.ChangeTracking.Manager.Detach(this))
                    ConfiguratorCore.Logger.Warning(new NetworkConfiguratorException("Detach from ChangedTracking failed."), this);
            }

            base.Reset();

            CurrentPropertiesView?.Reset();

            CurrentPropertiesView = null;
            
        }

        /// <summary>
        /// Runs on a worker thread. A null sequence is treated as empty, and any count other than
        /// one returns null. For example, two selected objects give null, and the view is cleared.
        /// An element that is not identifiable or is no longer in the solution graph also gives
        /// null.
        /// </summary>
        private object UpdateMasterProperties(IEnumerable<object> objects)
        {
            var elements = objects != null ? objects.ToList() : null;
            if(elements == null)
                elements = new List<object>();

            var selectedElements = elements;

            if (selectedElements.Count != 1)
                return null;

            var selectedElement = selectedElements.First();
            var identifiable = selectedElement as IIdentifiable<string>;
            if (identifiable == null || !ConfiguratorCore.SolutionGraph.ExistsIdentifiable(identifiable))
                return null;

            return ConfiguratorCore.CreatePropertiesViewModel(ConfiguratorCore, selectedElement);
        }

        private void UpdateMasterPropertiesAysnc(IEnumerable<object> objects)
        {
            // The build runs on the default scheduler, and the continuation runs on the captured
            // UI scheduler. The "as" cast turns any result that is not an InformationBaseViewModel
            // into null, which clears the view.
            Task.Factory.StartNew(() => UpdateMasterProperties(objects))
                .ContinueWith(taskResult => UpdatePropertiesView(objects, taskResult.Result as InformationBaseViewModel), _currentTaskScheduler)
                .ExceptionHandler(ConfiguratorCore.Logger, this);
        }

        /// <summary>
        /// If the core returns the instance already shown, that view is refreshed with the single
        /// selected object instead of being reset and replaced.
        /// </summary>
        private void UpdatePropertiesView(IEnumerable<object> objects, InformationBaseViewModel newViewModel)
        {
            if (newViewModel == null)
            {
                ReplacePropertiesView(null);
            }
            else if (CurrentPropertiesView == newViewModel)
            {
                CurrentPropertiesView.Refresh(objects.First());
            }
            else
            {
                ReplacePropertiesView(newViewModel);
            }
        }

        /// <summary>
        /// Raised by the shown view through OnDeleteMe. The setter detaches the handler, and the
        /// view is not reset here.
        /// </summary>
        private void OnCurrentPropertiesViewDeleteMe()
        {
            CurrentPropertiesView = null;
        }

        /// <summary>
        /// Takes the first item of each changed sequence, keeps the same six element kinds as
        /// NotificationFilter, and removes duplicates with Distinct, so an element reported several
        /// times triggers only one refresh check.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            if (!(sender is IEnumerable<IEnumerable<object>>))
                return;
            var collection = sender as IEnumerable<IEnumerable<object>>;
            var objects = new List<object>();
            foreach (var currentItem in collection)
            {
                var current = currentItem.First();
                if (current is Device || current is Network || current is NetworkInterface || current is ITransmissionMedium || current is Port || current is Connection)
                    objects.Add(current);
            }
            if(objects.Any())
                InvestigateChangedObject(objects.Distinct().ToList());
        }
    }
}
