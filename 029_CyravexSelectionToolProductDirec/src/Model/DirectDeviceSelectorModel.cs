using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel;
using Cyravex.Windows.Prism;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.View;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.Model
{
    /// <summary>
    /// Model that holds the necessary data for the direct device selection.
    /// </summary>
    public class DirectDeviceSelectorModel
        :
        INotifyPropertyChanged,
        IDisposable
    {
        private IList<DeviceFamily> _deviceFamilies;
        private DeviceFamily _currentDeviceFamily;
        private ICommercialService _commercialService;
        private DeviceType _currentDeviceType;
        private string _selectedArticleMlfb;
        private string _currentDeviceTypeId;
        private ILocaleAppComponent _localeAppComponent;
        private INonPersistentProductService _nonPersistentProductService;

        /// <summary>
        /// Name of the <see cref="DeviceFamilies"/> property.
        /// </summary>
        public const string DeviceFamiliesChanged = "DeviceFamilies";

        /// <summary>
        /// Name of the <see cref="CurrentDeviceFamily"/> property.
        /// </summary>
        public const string CurrentDeviceFamilyChanged = "CurrentDeviceFamily";

        /// <summary>
        /// Name of the <see cref="CurrentDeviceType"/> property.
        /// </summary>
        public const string CurrentDeviceTypeChanged = "CurrentDeviceType";

        /// <summary>
        /// Name of the create device type command association that is to executed in the view treeview control.
        /// </summary>
        public const string CreateDeviceTypeCommand = "CreateDeviceTypeCommand";

        /// <summary>
        /// Notifies a change, that the selected identifiable could have been changed.
        /// </summary>
        public const string SelectedIdentifiableChanged = "SelectedIdentifiableChanged";

        /// <summary>
        /// Notifies a change, that the selected device's id could have changed.
        /// </summary>
        public const string CurrentDeviceTypeIdChanged = "CurrentDeviceTypeIdChanged";

        /// <summary>
        /// Creates a new instance of the <see cref="DirectDeviceSelectorModel"/>.
        /// </summary>
        /// <param name="logger">Logger service instance.</param>
        /// <param name="productService">Product service instance.</param>
        /// <param name="messenger">Messenger service instance.</param>
        /// <param name="dialogService">Dialog service instance.</param>
        /// <param name="statisticsService">Statistics service instance.</param>
        public DirectDeviceSelectorModel(ILogger logger, IProductService productService, IMessenger messenger, IDialogService dialogService, IStatisticsService statisticsService)
        {
            Logger = logger;
            ProductService = productService;
            Messenger = messenger;
            DialogService = dialogService;
            StatisticsService = statisticsService;
            
            // Families are loaded in the constructor, so ProductService must be usable at
            // construction time.
            GetDeviceFamilies();
        }

        /// <summary>
        /// Creates the requested device in the current project.
        /// </summary>
        /// <param name="productService">IProductService instance.</param>
        /// <param name="project">Project instance, the device will be created.</param>
        /// <param name="deviceType">Desired device type name.</param>
        /// <param name="articleMlfb">The used article or null.</param>
        private bool CreateConcreteDevice(IProductService productService, Project project, string deviceType, string articleMlfb)
        {
            // A null or empty type, which includes a cancelled type dialog, creates nothing and
            // returns false, so the window stays open.
            if (string.IsNullOrEmpty(deviceType))
            {
                return false;
            }

            CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(productService, project, deviceType, articleMlfb);
            return true;
        }

        /// <summary>
        /// Creates a new instance of a product with selected device type.
        /// </summary>
        /// <param name="parentViewModel">Active window view model needed for dialog calls.</param>
        public bool CreateDevice(ModuleViewModelBase parentViewModel)
        {
            var productService = ProductService;
            var project = Project;

            var deviceTypeName = CurrentDeviceTypeId;
            var articleId = SelectedArticleMlfb;
            // The selected MLFB may name a catalog node that is not an article; only real articles
            // are passed on, otherwise null.
            if (!productService.IdIsArticle(articleId))
            {
                articleId = null;
            }

            // An AS-Interface master is not created directly; the concrete type is taken from the
            // article's types or asked for in a dialog.
            if (deviceTypeName == "AsInterfaceMaster")
            {
                deviceTypeName = GetDeviceTypeForAsiMaster(articleId, parentViewModel); // dialog
                return CreateConcreteDevice(productService, project, deviceTypeName, articleId);
            }

            // An article can map to another device type; that type is used only when it is set and
            // differs from the selected one.
            var articleToCreateType = SolutionProductHelper.GetAlternativeArticleDeviceType(ProductService, deviceTypeName, articleId);
            if (!string.IsNullOrEmpty(articleToCreateType) && articleToCreateType != deviceTypeName)
            {
                return CreateConcreteDevice(productService, Project, articleToCreateType, articleId);
            }

            return CreateConcreteDevice(productService, Project, deviceTypeName, articleId);
        }

        /// <summary>
        /// Gets all available device types, excluding the ignored device types.
        /// </summary>
        /// <param name="articleDeviceTypes">Device types valid for the current article.</param>
        private static IEnumerable<DeviceType> GetAvailableDeviceTypes(IEnumerable<DeviceType> articleDeviceTypes)
        {
            // The generic AS-Interface types are removed so only concrete master types are
            // offered.
            return
                articleDeviceTypes.Where(
                    deviceType =>
                        deviceType.Name != "AsInterface" && deviceType.Name != "AsInterfaceAccessories" && deviceType.Name != "AsInterfaceMaster");
        }

        /// <summary>
        /// Gets the master device type for As-Interface as selected in a dialog by the user.
        /// </summary>
        /// <param name="articleMlfb">Currently selected MLFB.</param>
        /// <param name="parentViewModel">Active window view model needed for dialog calls.</param>
        /// <returns>Target device type name for As-Interface devices.</returns>
        private string GetDeviceTypeForAsiMaster(string articleMlfb, ModuleViewModelBase parentViewModel)
        {
            var availableAsiDeviceTypes = GetAvailableDeviceTypes(ProductService.GetDeviceTypesForArticle(articleMlfb)).ToList();
            var availableAsiDeviceTypeNames = availableAsiDeviceTypes.Select(deviceType => deviceType.Name);
            // With exactly one candidate it is used without a dialog. With none the dialog still
            // opens, with an empty list.
            if (availableAsiDeviceTypes.Count <= 1)
            {
                var defaultDeviceType = availableAsiDeviceTypes.FirstOrDefault();
                if (defaultDeviceType != null)
                {
                    return defaultDeviceType.Name;
                }
            }

            var dialogViewModel = new TargetDeviceTypeSelectorViewModel(parentViewModel.ModuleNameId, availableAsiDeviceTypeNames);
            DialogService.ShowModalDialog<TargetDeviceTypeSelectorWindow>(parentViewModel, dialogViewModel);

            // Empty only when cancelled before finishing; CreateConcreteDevice then refuses it.
            if (dialogViewModel.ExitSignal == CommandSignals.Cancel && !dialogViewModel.IsFinished)
            {
                return string.Empty;
            }

            // May be null if the dialog closed without a choice; CreateConcreteDevice then returns
            // false.
            return dialogViewModel.SelectedDeviceType;
        }

        /// <summary>
        /// Gets the device families available.
        /// </summary>
        private void GetDeviceFamilies()
        {
            DeviceFamilies = ProductService.GetDeviceFamilies(EditionsFilterMode.Use);
        }

        /// <summary>
        /// Returns all available device families.
        /// </summary>
        public IList<DeviceFamily> DeviceFamilies
        {
            get { return _deviceFamilies; }
            set
            {
                _deviceFamilies = value;
                OnPropertyChanged(DeviceFamiliesChanged);
            }
        }

        /// <summary>
        /// Instance of the currently selected device family.
        /// </summary>
        public DeviceFamily CurrentDeviceFamily
        {
            get { return _currentDeviceFamily; }
            set
            {
                _currentDeviceFamily = value;
                OnPropertyChanged(CurrentDeviceFamilyChanged);
            }
        }

        /// <summary>
        /// Returns the commercial service instance.
        /// </summary>
        public ICommercialService CommercialService
        {
            // Resolved lazily from the service locator on first use and cached for later calls.
            get { return _commercialService ?? (_commercialService = ServiceLocator.Current.GetInstance<ICommercialService>()); }
        }

        /// <summary>
        /// Returns the non-persistent products service instance.
        /// </summary>
        public INonPersistentProductService NonPersistentProductService
        {
            get { return _nonPersistentProductService ?? (_nonPersistentProductService = ServiceLocator.Current.GetInstance<INonPersistentProductService>()); }
        }

        /// <summary>
        /// Returns the currently selected device instance.
        /// </summary>
        public DeviceType CurrentDeviceType
        {
            get { return _currentDeviceType; }
            set
            {
                _currentDeviceType = value;
                OnPropertyChanged(CurrentDeviceTypeChanged);
            }
        }
        /// <summary>
        /// Notify this model, if any property within has changed a value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Service that handles logging.
        /// </summary>
        public ILogger Logger { get; private set; }
        
        /// <summary>
        /// Component that handles specific language and localization.
        /// </summary>
        public ILocaleAppComponent LocaleAppComponent
        {
            get { return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>()); }
        }

        /// <summary>
        /// Service that handles cache.
        /// </summary>
        public INonPersistentProductService CacheAppComponent 
            => _nonPersistentProductService ?? (_nonPersistentProductService = ServiceLocator.Current.GetInstance<INonPersistentProductService>());

        /// <summary>
        /// Service that handles all product requests.
        /// </summary>
        public IProductService ProductService { get; private set; }
        
        /// <summary>
        /// Service that handles the communication between several modules and components.
        /// </summary>
        public IMessenger Messenger { get; private set; }

        /// <summary>
        /// Service that handles the display of several dialogs.
        /// </summary>
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Service that records usage statistics.
        /// </summary>
        public IStatisticsService StatisticsService { get; }

        /// <summary>
        /// Selected project.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Executes the desired device creation command on program start.
        /// </summary>
        public void CreateDeviceTypeExecute()
        {
            // Not a real property; this name is a signal that DirectDeviceSelectorViewModel turns
            // into device creation.
            OnPropertyChanged(CreateDeviceTypeCommand);
        }

        /// <summary>
        /// Calls the <see cref="PropertyChanged"/> events if there are any registered handlers.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so an unsubscription between the check and the call cannot cause a
            // null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Releases used resources.
        /// </summary>
        public void Dispose()
        {
            // The setters raise notifications, so subscribers still attached see the family and
            // type go to null.
            CurrentDeviceFamily = null;
            CurrentDeviceType = null;
            DeviceFamilies = null;
            Logger = null;
            Messenger = null;
            ProductService = null;
            Project = null;
            // The field is set directly, so no selection notification is raised while disposing.
            _selectedArticleMlfb = null;
        }

        /// <summary>
        /// Holds the mlfb from the selected article, when an article is selected.
        /// </summary>
        public string SelectedArticleMlfb
        {
            get { return _selectedArticleMlfb; }
            set
            {
                _selectedArticleMlfb = value;
                // Raised under a custom name rather than the property name, and subscribers switch
                // on that name.
                OnPropertyChanged(SelectedIdentifiableChanged);
            }
        }

        /// <summary>
        /// Gets or sets the id of the selected device type.
        /// </summary>
        public string CurrentDeviceTypeId
        {
            get { return _currentDeviceTypeId; }
            set
            {
                _currentDeviceTypeId = value;
                // Raised under a custom name rather than the property name; subscribers use it to
                // recompute the create state and details.
                OnPropertyChanged(CurrentDeviceTypeIdChanged);
            }
        }

        /// <summary>
        /// Flag, if the current selection is cascaded with device families. If found, the selected device family is adjusted.
        /// </summary>
        /// <param name="basisIdentifiableName">Name of the selected identifiable.</param>
        public bool UseArticleForDeviceCreation(string basisIdentifiableName)
        {
            if (string.IsNullOrEmpty(basisIdentifiableName))
            {
                return false;
            }

            // Reads the "NeedArticleForDeviceCreation" property; an empty name is false without a
            // lookup.
            return ProductService.GetArticlePropertyValue(basisIdentifiableName, "NeedArticleForDeviceCreation").AsBool();
        }
       
        /// <summary>
        /// True when the catalog entry has "CanNotBeCreatedAsDevice" set; the tree leaves such
        /// entries out.
        /// </summary>
        public bool IgnoreInDirectDeviceSelector(string deviceType)
        {
            return ProductService.GetArticlePropertyValue(deviceType, "CanNotBeCreatedAsDevice").AsBool();
        }
    }
}
