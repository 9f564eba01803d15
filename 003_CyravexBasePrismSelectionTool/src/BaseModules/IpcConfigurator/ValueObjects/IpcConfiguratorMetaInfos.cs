/*
 * Defines two property bags for the IPC configurator. IpcConfiguratorPrintMetaInfo carries integer
 * index lists and boolean print switches for one print run. IpcConfiguratorMetaInfos collects the
 * services, the mode and the display flags that IpcConfiguratorPresenterFactory checks and passes
 * to MasterViewModel. Services and flags given to the constructor have private setters and stay
 * fixed. Context such as device, MLFB, graphs, messenger and popup service is set later through
 * public setters.
 */
using System.Collections.Generic;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Data;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects
{
    /// <summary>
    /// Every member is a plain auto-property with no default. The lists are null and the flags are
    /// false until a caller assigns them.
    /// </summary>
    public class IpcConfiguratorPrintMetaInfo
    {
        public IList<int> CollapsedOptionText
        {
            get;
            set;
        }

        public Graph.IXGraph IpcTypeStructure
        {
            get;
            set;
        }

        public IList<int> MlfbPositionRows
        {
            get;set;
        }

        /// <summary>
        /// Unlike the other index lists, this one is typed as the concrete List&lt;int&gt;, so only
        /// a List&lt;int&gt; can be assigned.
        /// </summary>
        public List<int> OpenOptionList
        {
            get;
            set;
        }

        public IList<int> OptionHeaderList
        {
            get;
            set;
        }

        public bool PrintWithPrices
        {
            get;
            set;
        } 

        public bool PrintWithDiscount
        {
            get;
            set;
        }

        public bool IsUserEditIpcPrice
        {
            get;
            set;
        }

        public bool PrintWithSinglePrices
        {
            get;
            set;
        }

        public IList<int> RowsWithPrintedLine
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The presenter factory rejects an instance whose Logger, ProductService, LocaleAppComponent
    /// or IpcType is null. IpcType has a public setter, so it can still become null after
    /// construction and fail that check.
    /// </summary>
    public class IpcConfiguratorMetaInfos
    {
        /// <summary>
        /// The required services come first. Of the optional flags, only the four Show* flags are
        /// copied into properties.
        /// </summary>
        public IpcConfiguratorMetaInfos (ConfiguratorModes configuratorMode, string ipcType, ILogger logger, IProductService productService, ILocaleAppComponent localeAppComponent, IIpcService ipcService, IDialogService dialogService, IStateMachineClientBusiness stateMachineClient,
            ITextProvider<string> textProvider, bool showCustomerPriceEdit = false, bool showAndCheckPriceGroups = false, bool showReductedPrice = false, bool showAbsoluteOptionPrice = false,
            bool walkthroughModeEnable = false, bool technicalCheckEnable = false, bool printEnable = false, bool showPriceAndSales = false)
        {
            ConfiguratorMode = configuratorMode;
            IpcType = ipcType;
            Logger = logger;
            ProductService = productService;
            LocaleAppComponent = localeAppComponent;
            IpcService = ipcService;
            DialogService = dialogService;
            StateMachineClient = stateMachineClient;
            TextProvider = textProvider;
            ShowAndCheckPriceGroups = showAndCheckPriceGroups;
            ShowCustomerPriceEdit = showCustomerPriceEdit;
            ShowReductedPrice = showReductedPrice;
            ShowAbsoluteOptionPrice = showAbsoluteOptionPrice;
        }

        public AssemblyCenter AssemblyCenter
        {
            get;
            set;
        }

        public string CapdFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// The backing list starts empty, so readers can enumerate without a null check.
        /// </summary>
        private IEnumerable<string> _collapsedIpcGroupsIds = new List<string>();

        public IEnumerable<string> CollapsedIpcGroupsIds
        {
            get { return _collapsedIpcGroupsIds; }
            set
            {
                // Assigning null resets the value to a new empty list instead of storing null.
                _collapsedIpcGroupsIds = value ?? new List<string>();
            }
        }

        public ICommercialService CommercialService
        {
            get;
            set;
        }

        public ConfiguratorModes ConfiguratorMode
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Fallback currency for both the getter and the setter.
        /// </summary>
        private const string DefaultCurrency = "EUR";

        private string _currency;

        public string Currency
        {
            get
            {
                // The field is null until the setter runs, so a fresh instance already reports
                // "EUR".
                return _currency ?? DefaultCurrency;
            }
            set 
            {
                // Null or empty input is stored as "EUR". Any other value, for example "USD", is
                // kept exactly as given.
                _currency = string.IsNullOrEmpty(value) ? DefaultCurrency : value;
            }
        }

        public string CurrentMlfb
        {
            get;
            set;
        }

        public Device Device
        {
            get;
            set;
        }

        public IDialogService DialogService
        {
            get;
            set;
        }

        public IPopupService PopupService
        {
            get;
            set;
        }

        /// <summary>
        /// The IPC service can only be supplied through the constructor. Unlike IpcType, it is not
        /// among the members the factory checks.
        /// </summary>
        public IIpcService IpcService
        { 
            get; 
            private set; 
        }

        public string IpcType
        {
            get;
            set;
        }

        public Graph.IXGraph IpcTypeStructure
        {
            get;
            set;
        }

        public ILocaleAppComponent LocaleAppComponent
        {
            get;
            private set;
        }

        public ILogger Logger
        {
            get;
            private set;
        }

        public IMessenger Messenger
        {
            get;
            set;
        }

        public IProductService ProductService
        {
            get;
            private set;
        }

        /// <summary>
        /// This and the three Show* flags below come only from the optional constructor arguments,
        /// which default to false.
        /// </summary>
        public bool ShowAndCheckPriceGroups
        {
            get;
            private set;
        }

        public bool ShowCustomerPriceEdit
        {
            get;
            private set;
        }

        public bool ShowReductedPrice
        {
            get;
            private set;
        }

        public bool ShowAbsoluteOptionPrice
        {
            get;
            private set;
        }

        public ISolutionGraph SolutionGraph
        {
            get;
            set;
        }

        /// <summary>
        /// Set by the constructor, but publicly settable, so a caller can replace the state machine
        /// client later.
        /// </summary>
        public IStateMachineClientBusiness StateMachineClient
        {
            get;
            set;
        }

        /// <summary>
        /// Settable only by the constructor, and the factory does not check it for null.
        /// </summary>
        public ITextProvider<string> TextProvider
        {
            get; 
            private set;
        }
    }
}
