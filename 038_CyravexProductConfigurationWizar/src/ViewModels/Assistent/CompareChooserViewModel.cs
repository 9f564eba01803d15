/*
 * Hosts a technical compare area for the model's current device family and keeps it in step with
 * the model's compare items while the additional-info panel is open. Refresh builds the area on a
 * worker task. A continuation on the captured UI scheduler then disposes the previous area and
 * installs the new one. Opening the panel subscribes to the model's CompareItems collection, so
 * each change is forwarded to the area's Refresh. Closing it, through the close command or by
 * picking a device in the compare view, unsubscribes and mirrors the closed state into the model.
 */
using Cyravex.Base.AppComponents;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.Assistent
{
    public class CompareChooserViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced only in DefineCompareAreaAsync's continuation on the UI scheduler; the old
        /// instance is disposed before each replacement and again in Dispose.
        /// </summary>
        private ITechnicalCompareArea _compareArea;

        //Boolean Field hold the Additional Info state.
        private bool _isAdditionalInfoOpen;

        private readonly ConfigurationWizardAssistentModel _configurationWizardAssistentModel;

        /// <summary>
        /// Captured when the view model is constructed, so construction must happen on the UI
        /// thread. The same scheduler is also handed to the factory in the area's argument list;
        /// Dispose sets it to null.
        /// </summary>
        private TaskScheduler _currentTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareChooserViewModel" /> class.
        /// </summary>
        public CompareChooserViewModel(ConfigurationWizardAssistentModel configurationWizardAssistentModel)
        {
            _configurationWizardAssistentModel = configurationWizardAssistentModel;
            // CloseCommand exists from construction until Dispose calls UnregistCommands.
            RegistCommands();
        }

        /// <summary>
        /// Gets the close technical details command.
        /// </summary>
        /// <value>The close technical details command.</value>
        public DelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// Gets or sets the region compare area.
        /// </summary>
        /// <value>The region compare area.</value>
        public ITechnicalCompareArea CompareArea
        {
            get
            {
                return _compareArea;
            }
            set
            {
                _compareArea = value;
                RaisePropertyChanged(() => CompareArea);
            }
        }

        public bool IsAdditionalInfoOpen
        {
            get { return _isAdditionalInfoOpen; }
            // The setter has no equality check, so every assignment raises PropertyChanged and
            // calls RegistEvents or UnregistEvents. The model's IsOpenTechnicalComparer mirrors
            // the new value.
            set
            {
                _isAdditionalInfoOpen = value;
                if (_configurationWizardAssistentModel != null)
                {
                    _configurationWizardAssistentModel.IsOpenTechnicalComparer = _isAdditionalInfoOpen;
                }
                if (_isAdditionalInfoOpen)
                    RegistEvents();
                else
                    UnregistEvents();
                RaisePropertyChanged(() => IsAdditionalInfoOpen);
            }
        }
     
        /// <summary>
        /// Defines the compare area.
        /// </summary>
        /// <param name="deviceFamily">The device family.</param>
        private ITechnicalCompareArea DefineCompareArea(DeviceFamily deviceFamily)
        {
            if (null == deviceFamily)
                return null;
            // Families are matched by their Name string. Panel, PowerSupplies and
            // IndustrialCommunication share one area kind, built with true and only the scheduler,
            // and report to ArticleSelectedAction. Ipc is built with false, the model's
            // CurrentDeviceFamily and the scheduler, and reports to DeviceSelectedAction. Any
            // other name yields null, which leaves CompareArea empty. This runs on a worker
            // thread, so the model is read off the UI thread here.
            switch (deviceFamily.Name)
            {
                case "Panel":
                case "PowerSupplies":
                case "IndustrialCommunication":
                    {
                        return TechnicalCompareFactory.GetTechnicalCompareArea(true,
                                             new List<object>
                        {
                            _currentTaskScheduler
                        }, ArticleSelectedAction);
                    }
                case "Ipc":
                    {
                        return TechnicalCompareFactory.GetTechnicalCompareArea(false,
                                  new List<object>
                                   {
                                      _configurationWizardAssistentModel.CurrentDeviceFamily,
                                      _currentTaskScheduler
                                   }, DeviceSelectedAction);
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Called back by the Ipc compare area. A non-empty device name is stored on the model; an
        /// empty one is not, but the panel closes either way, which also unsubscribes from
        /// CompareItems.
        /// </summary>
        private void DeviceSelectedAction(string selectedDevice)
        {
            if (!string.IsNullOrEmpty(selectedDevice))
            {
                _configurationWizardAssistentModel.DeviceSelectedInTechnicalCompare = selectedDevice;
            }
            IsAdditionalInfoOpen = false;
        }

        private void ArticleSelectedAction(string selectedMlfb)
        {
        }
        /// <summary>
        /// Defines the compare area asynchron.
        /// </summary>
        /// <param name="deviceFamily">The device family.</param>
        private void DefineCompareAreaAsync(DeviceFamily deviceFamily)
        {
            if (null == deviceFamily)
                return;
            // If DefineCompareArea throws, the continuation still disposes and clears the old
            // area, then reading taskResult.Result rethrows the error wrapped in an
            // AggregateException.
            Task.Factory.StartNew(()=>DefineCompareArea(deviceFamily)).ContinueWith((taskResult) =>
            {
                // The previous area is disposed and cleared here on the UI thread; a null area
                // (unknown family) leaves CompareArea cleared.
                if (CompareArea is IDisposable)
                    CompareArea.Dispose();
                CompareArea = null;
                if (null == taskResult?.Result)
                {
                    return;
                }
                CompareArea = taskResult.Result;
            }, _currentTaskScheduler);
         }

        /// <summary>
        /// Discards all data to free memory as soon as possible
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            UnregistCommands();
            // The CompareItems subscription is not touched here; it is removed only when
            // IsAdditionalInfoOpen becomes false.
            if (CompareArea is IDisposable)
            CompareArea.Dispose();
            CompareArea = null;
            _currentTaskScheduler = null;
        }

        /// <summary>
        /// Determines whether the close command can execute.
        /// </summary>
        private bool OnCloseCommandCanExecute()
        {
            return true;
        }

        private void OnCloseCommandExceute()
        {
            IsAdditionalInfoOpen = false;
        }

        /// <summary>
        /// Maps one collection change onto the area's Refresh. An event with only new items sends
        /// them as additions, and one with only old items sends them as deletions. A Replace
        /// carries both lists and so arrives as an empty refresh. Only string entries are passed
        /// on. For example, adding "A" calls Refresh(["A"], [], false, false).
        /// </summary>
        private void OnCompareItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (null == CompareArea)
                return;
            var newItems = new List<string>();
            var deletedItems = new List<string>();
            var reset = false;

            if (e.NewItems != null && e.OldItems == null)
                newItems.AddRange(e.NewItems.OfType<string>());

            if (e.NewItems == null && e.OldItems != null)
                deletedItems.AddRange(e.OldItems.OfType<string>());

            // On a reset the compare area is told to clear; later changes are still forwarded.
            if (e.NewItems == null && e.OldItems == null && e.Action == NotifyCollectionChangedAction.Reset)
            {
                reset = true;
            }

            CompareArea.Refresh(newItems, deletedItems, reset,false);
        }

        public override void Refresh()
        {
            base.Refresh();
            if (null == _configurationWizardAssistentModel)
                return;
            // Returns before the new area exists; CompareArea changes later, on the UI scheduler.
            DefineCompareAreaAsync(_configurationWizardAssistentModel.CurrentDeviceFamily);
        }

        private void RegistCommands()
        {
            CloseCommand = new DelegateCommand(OnCloseCommandExceute, OnCloseCommandCanExecute);
        }

        private void RegistEvents()
        {
            if (_configurationWizardAssistentModel != null)
                _configurationWizardAssistentModel.CompareItems.CollectionChanged += OnCompareItemsChanged;
        }

        internal void UnregistCommands()
        {
            CloseCommand = null;
        }

        private void UnregistEvents()
        {
            if (_configurationWizardAssistentModel != null)
                _configurationWizardAssistentModel.CompareItems.CollectionChanged -= OnCompareItemsChanged;
        }
    }
}
