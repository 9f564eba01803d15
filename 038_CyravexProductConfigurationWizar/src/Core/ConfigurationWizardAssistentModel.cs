using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.Product.ConfigurationWizardAssistent.Core
{
    /// <summary>
    /// State of one assistant run shared by its view models: the services, the product definition
    /// graph of the device family, the project the device goes into, the selected result and the
    /// devices picked for the technical compare. Changes are published through PropertyChanged
    /// under the names of <see cref="ConfigurationWizardAssistentConstants"/>.
    /// </summary>
    public class ConfigurationWizardAssistentModel : BindableBase
    {
        /// <summary>
        /// Name under which a change of <see cref="SelectedDeviceType"/> is published.
        /// </summary>
        public const string SelectedDeviceTypeChanged = ConfigurationWizardAssistentConstants.SelectedDeviceTypeChanged;

        private DeviceFamily _currentDeviceFamily;
        private string _deviceSelectedInTechnicalCompare;
        private bool _isOpenTechnicalComparer;
        private object _selectedDeviceType;

        public ConfigurationWizardAssistentModel(IConfigurationWizardService configurationWizardService, IXGraph productDefinitionGraph,
            IProductService productService, ILogger logger)
        {
            ConfigurationWizardService = configurationWizardService;
            ProductDefinitionGraph = productDefinitionGraph;
            ProductService = productService;
            Logger = logger;
            CompareItems = new ObservableCollection<string>();

            // Executing it publishes the request under its own name; the master view model creates
            // the selected device.
            CreateDeviceTypeCommand = new DelegateCommand(() => OnPropertyChanged(ConfigurationWizardAssistentConstants.CreateDeviceTypeCommand),
                () => SelectedDeviceType != null);
        }

        /// <summary>
        /// Identifiables of the results checked for the technical compare.
        /// </summary>
        public ObservableCollection<string> CompareItems { get; private set; }

        public IConfigurationWizardService ConfigurationWizardService { get; private set; }

        /// <summary>
        /// True when one of the active filters is a performance option, so the results list their
        /// CPU configurations with a rating.
        /// </summary>
        public bool ContainsPerformanceOption { get; set; }

        public DelegateCommand CreateDeviceTypeCommand { get; private set; }

        public DeviceFamily CurrentDeviceFamily
        {
            get { return _currentDeviceFamily; }
            private set
            {
                _currentDeviceFamily = value;
                OnPropertyChanged(ConfigurationWizardAssistentConstants.CurrentDeviceFamilyChanged);
            }
        }

        /// <summary>
        /// Identifiable of the device chosen in the technical compare; empty when none is chosen.
        /// </summary>
        public string DeviceSelectedInTechnicalCompare
        {
            get { return _deviceSelectedInTechnicalCompare; }
            set
            {
                _deviceSelectedInTechnicalCompare = value;
                OnPropertyChanged(nameof(DeviceSelectedInTechnicalCompare));
            }
        }

        public bool IsOpenTechnicalComparer
        {
            get { return _isOpenTechnicalComparer; }
            set
            {
                _isOpenTechnicalComparer = value;
                OnPropertyChanged(nameof(IsOpenTechnicalComparer));
            }
        }

        public ILogger Logger { get; private set; }

        public IXGraph ProductDefinitionGraph { get; private set; }

        public IProductService ProductService { get; private set; }

        /// <summary>
        /// The project the created device is put into.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// The result item currently selected; null when none is.
        /// </summary>
        public object SelectedDeviceType
        {
            get { return _selectedDeviceType; }
            set
            {
                _selectedDeviceType = value;
                OnPropertyChanged(SelectedDeviceTypeChanged);
                CreateDeviceTypeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Counts the device types of the graph that fit all the given filter options.
        /// </summary>
        public int GetFilteredDeviceTypesCount(IConfigurationWizardAssistantFilter configurationWizardAssistantFilter, IEnumerable<SelectionOption> filterOptions)
        {
            return configurationWizardAssistantFilter.GetDeviceTypesByFilterItems(ProductDefinitionGraph, filterOptions).Count();
        }

        /// <summary>
        /// Takes the device family named by the product family of the graph's product definition;
        /// null when the graph has none or the product service knows no such family.
        /// </summary>
        public void SetDeviceFamily()
        {
            var productDefinition = (ProductDefinitionGraph as IProductDefinitionGraph)?.GetProductDefinition();
            if (productDefinition == null)
            {
                CurrentDeviceFamily = null;
                return;
            }
            var familyName = productDefinition.ProductFamily.ToString();
            CurrentDeviceFamily = ProductService.GetAllDeviceFamilies().FirstOrDefault(deviceFamily => deviceFamily.Name == familyName);
        }
    }
}
