/*
 * Keeps the assistant's result list, and the selection within it, in step with the shared
 * ConfigurationWizardAssistentModel. Refresh computes one performance requirement from the active
 * filter items and rebuilds the list with one item per device type the filter returns. It then
 * carries the former selection over by its identifiable. When the model reports a device chosen in
 * the technical compare, the matching item is selected. The model subscription made in the
 * constructor is removed in Dispose.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.Assistent
{
    /// <summary>
    /// The device types that fit the active filters of the assistant.
    /// </summary>
    public class AssistentResultViewModel : ViewModelBase
    {
        private readonly ConfigurationWizardAssistentModel _configurationWizardAssistentModel;
        /// <summary>
        /// Created on the first read of DeviceTypeList, so that list is never null.
        /// </summary>
        private ObservableCollection<AssistentResultItemViewModel> _deviceTypeList;
        private bool _showCompareBoxes;

        public AssistentResultViewModel(ConfigurationWizardAssistentModel configurationWizardAssistentModel)
        {
            _configurationWizardAssistentModel = configurationWizardAssistentModel;
            _configurationWizardAssistentModel.PropertyChanged += OnConfigurationWizardAssistentModelPropertyChanged;
        }

        public ObservableCollection<AssistentResultItemViewModel> DeviceTypeList
        {
            get { return _deviceTypeList ?? (_deviceTypeList = new ObservableCollection<AssistentResultItemViewModel>()); }
        }

        public bool ShowCompareBoxes
        {
            get { return _showCompareBoxes; }
            // Raises the change even when the new value equals the old one.
            set
            {
                _showCompareBoxes = value;
                RaisePropertyChanged(() => ShowCompareBoxes);
            }
        }

        public override void Dispose()
        {
            // Unhooked first, so a later model change no longer reaches this disposed view model.
            _configurationWizardAssistentModel.PropertyChanged -= OnConfigurationWizardAssistentModelPropertyChanged;
            DeviceTypeList.Clear();
            base.Dispose();
        }

        private void OnConfigurationWizardAssistentModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A device chosen in the technical compare becomes the selected result.
            if (e.PropertyName != nameof(ConfigurationWizardAssistentModel.DeviceSelectedInTechnicalCompare) ||
                string.IsNullOrEmpty(_configurationWizardAssistentModel.DeviceSelectedInTechnicalCompare))
            {
                return;
            }
            // Each device type item is asked to Find the identifier, and the first non-null answer
            // wins; with several matches only the first in list order is selected.
            var item = DeviceTypeList.Select(deviceType => deviceType.Find(_configurationWizardAssistentModel.DeviceSelectedInTechnicalCompare))
                .FirstOrDefault(found => found != null);
            if (item != null)
            {
                // The selection goes through the found item; when no item matches, the selection
                // stays as it was.
                item.IdentifiableIsSelected = true;
            }
        }

        /// <summary>
        /// Lists the device types of the graph that fit the filters. The selected result stays
        /// selected when its identifiable is listed again, otherwise the selection is cleared.
        /// </summary>
        public void Refresh(IList<SelectionOption> filterSelections, IConfigurationWizardAssistantFilter configurationWizardAssistantFilter,
            IXGraph productDefinitionGraph, IConfigurationWizardService configurationWizardService)
        {
            // Taken before the list is rebuilt; the as cast treats any other kind of selection as
            // no selection.
            var selected = _configurationWizardAssistentModel.SelectedDeviceType as AssistentResultItemViewModel;
            // One requirement is computed for the current filter settings and shared by every item
            // built below.
            var performanceRequirement = IpcAssistentPerformanceCalculationHelper.CalculatePerformanceRequirementForFilterSettings(
                configurationWizardAssistantFilter.GetActiveOptionToFilterItemMap(productDefinitionGraph, filterSelections));

            DeviceTypeList.Clear();
            foreach (var deviceType in configurationWizardAssistantFilter.GetDeviceTypesByFilterItems(productDefinitionGraph, filterSelections))
            {
                DeviceTypeList.Add(new AssistentResultItemViewModel(deviceType.Name, deviceType.Name, performanceRequirement,
                    _configurationWizardAssistentModel, configurationWizardService));
            }

            // Example: if the old selection's identifiable is found under some device type in the
            // new list, the item found there becomes the selection. If no new item finds it, or
            // nothing was selected before, the selection is set to null.
            var reselected = selected == null ? null : DeviceTypeList.Select(deviceType => deviceType.Find(selected.Identifiable)).FirstOrDefault(found => found != null);
            _configurationWizardAssistentModel.SelectedDeviceType = reselected;
            // Raised after the selection is stored, so listeners of DeviceTypeList already see the
            // new selection.
            RaisePropertyChanged(() => DeviceTypeList);
        }
    }
}
