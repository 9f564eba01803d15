using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Product.Assistent.Model
{
    /// <summary>
    /// State of one assistant run shared by its view models: the services, the decision graph of the
    /// current device family, the project the device goes into, the selected result and the results
    /// checked for the technical compare. Changes are published through PropertyChanged, some under
    /// the names given below instead of the property names.
    /// </summary>
    public class AssistentModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Name under which a change of <see cref="SelectedDeviceType"/> is published.
        /// </summary>
        public const string SelectedDeviceTypeChanged = "SelectedDeviceTypeChanged";

        /// <summary>
        /// Not a property: the master view model turns this name into the creation of the selected
        /// device.
        /// </summary>
        public const string CreateDeviceTypeCommand = "CreateDeviceTypeCommand";

        private ICommercialService _commercialService;
        private DeviceFamily _currentDeviceFamily;
        private bool _isOpenTechnicalComparer;
        private ILocaleAppComponent _localeAppComponent;
        private INonPersistentProductService _nonPersistentProductService;
        private object _selectedDeviceType;

        public AssistentModel(ILogger logger, IProductService productService, IMessenger messenger, IDialogService dialogService,
            IStatisticsService statisticsService, INavigationManager navigationManager,
            IDecisionGraphEvaluationService decisionGraphEvaluationService, ITextProvider<string> textProvider)
        {
            Logger = logger;
            ProductService = productService;
            Messenger = messenger;
            DialogService = dialogService;
            StatisticsService = statisticsService;
            NavigationManager = navigationManager;
            DecisionGraphEvaluationService = decisionGraphEvaluationService;
            TextProvider = textProvider;
            CompareItems = new ObservableCollection<string>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with true when the technical compare opens and with false when it closes.
        /// </summary>
        public event Action<bool> TechnicalComparerDisplayedChanged;

        /// <summary>
        /// Resolved from the service locator on first use, as the direct device selector does.
        /// </summary>
        public ICommercialService CommercialService
        {
            get { return _commercialService ?? (_commercialService = ServiceLocator.Current.GetInstance<ICommercialService>()); }
        }

        /// <summary>
        /// Identifiables of the results checked for the technical compare.
        /// </summary>
        public ObservableCollection<string> CompareItems { get; private set; }

        /// <summary>
        /// Setting a family reads its decision graph from the product service and whether all its
        /// results share one device type; null clears both.
        /// </summary>
        public DeviceFamily CurrentDeviceFamily
        {
            get { return _currentDeviceFamily; }
            set
            {
                _currentDeviceFamily = value;
                DecisionGraph = null == value ? null : ProductService.CreateDecisionGraph(value);
                bool singleDeviceType = false;
                if (null != DecisionGraph)
                {
                    DecisionGraphEvaluationService.GetIdentifiables(DecisionGraph, value, out singleDeviceType);
                }

                SingleDeviceType = singleDeviceType;
                OnPropertyChanged(nameof(CurrentDeviceFamily));
            }
        }

        public IDecisionGraph DecisionGraph { get; private set; }

        public IDecisionGraphEvaluationService DecisionGraphEvaluationService { get; private set; }

        public IList<DeviceFamily> DeviceFamilies { get; private set; }

        /// <summary>
        /// While false, the result list is not rebuilt when the decision graph changes.
        /// </summary>
        public bool DeviceResultCanRefresh { get; private set; }

        public IDialogService DialogService { get; private set; }

        public bool IsOpenTechnicalComparer
        {
            get { return _isOpenTechnicalComparer; }
            set
            {
                _isOpenTechnicalComparer = value;
                TechnicalComparerDisplayedChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Identifiable picked in the technical compare; empty or null when none is.
        /// </summary>
        public string ItemSelectedInTechnicalCompare { get; set; }

        public ILocaleAppComponent LocaleAppComponent
        {
            get { return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>()); }
        }

        public ILogger Logger { get; private set; }

        public IMessenger Messenger { get; private set; }

        public INavigationManager NavigationManager { get; private set; }

        public INonPersistentProductService NonPersistentProductService
        {
            get { return _nonPersistentProductService ?? (_nonPersistentProductService = ServiceLocator.Current.GetInstance<INonPersistentProductService>()); }
        }

        public IProductService ProductService { get; private set; }

        /// <summary>
        /// The project the created device is put into.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// The results of the current decision graph, one device per suggested device type.
        /// </summary>
        public ISolutionGraph ResultAssistentSubGraph { get; set; }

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
            }
        }

        /// <summary>
        /// Identifiable of the selected result.
        /// </summary>
        public string SelectedItem { get; set; }

        /// <summary>
        /// True when all results of the family share one device type, so each result article is
        /// grouped under that type.
        /// </summary>
        public bool SingleDeviceType { get; private set; }

        public IStatisticsService StatisticsService { get; private set; }

        public ITextProvider<string> TextProvider { get; private set; }

        /// <summary>
        /// Ends a run: the selection, the compare and the results are dropped; the family and its
        /// decision graph stay.
        /// </summary>
        public void Clean()
        {
            SelectedDeviceType = null;
            SelectedItem = null;
            ItemSelectedInTechnicalCompare = null;
            CompareItems.Clear();
            ResultAssistentSubGraph = null;
        }

        /// <summary>
        /// Asks the master view model to create the selected device.
        /// </summary>
        public void CreateDeviceTypeExecute()
        {
            OnPropertyChanged(CreateDeviceTypeCommand);
        }

        /// <summary>
        /// Allows or stops rebuilding the result list.
        /// </summary>
        public void DeviceResultRefresh(bool canRefresh)
        {
            DeviceResultCanRefresh = canRefresh;
        }

        public void GetDeviceFamilies()
        {
            DeviceFamilies = ProductService.GetDeviceFamilies(EditionsFilterMode.Use);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
