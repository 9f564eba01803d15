/*
 * Lets the user edit a device whose type id is "OtherDevice". The editable parts are its articles,
 * its network interfaces and their ports, two current values and a graphic. Refresh finds the
 * device from the business state machine and resolves the internal "OtherDeviceArticle". It then
 * reloads every list and subscribes to change tracking, so later model changes call Refresh again.
 * Each command runs a business command object against the solution graph and then rebuilds the
 * affected view-model collection, keeping the previous selection where it still exists. Selecting
 * a network interface rebuilds the port list, so selection setters and loaders depend on each
 * other's order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.IO;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels
{
    /// <summary>
    /// Module master view model.
    /// </summary>
    public class MasterViewModel : ModuleViewModelBase, IObserver
    {
        #region Variables

        /// <summary>
        /// The application module name.
        /// </summary>
        public const string ApplicationModuleName = "OtherDeviceConfigurator";

        /// <summary>
        /// The default network interface type.
        /// </summary>
        private const string DefaultNetworkInterfaceType = "Profinet";

        /// <summary>
        /// The default port type.
        /// </summary>
        private const string DefaultPortType = "PlugType_IE_RJ45";

        /// <summary>
        /// The article resource text key.
        /// </summary>
        private const string Article = "OtherDeviceConfigurator.Article";

        /// <summary>
        /// The dialog filter graphics text key.
        /// </summary>
        private const string DialogFilterGraphics = "Dialog.Filter.Graphics.WithBmp";

        /// <summary>
        /// The dialog filter GSD files text key.
        /// </summary>
        private const string DialogFilterGsd = "Dialog.Filter.Gsd";

        /// <summary>
        /// Minimum value when generating the name of the first network interface.
        /// </summary>
        private const int FirstNetworkInterfaceName = 1;

        /// <summary>
        /// The position of the first network interface.
        /// </summary>
        private const int FirstNetworkInterfacePosition = 0;

        /// <summary>
        /// Minimum value when generating the port name which is a changeable name and not a number.
        /// </summary>
        private const int FirstPortName = 1;

        /// <summary>
        /// Holds the list of current articles.
        /// </summary>
        private ObservableCollection<ArticleViewModel> _articles;

        /// <summary>
        /// The current device.
        /// </summary>
        private Device _currentDevice;

        /// <summary>
        /// The currently used OtherDevice article.
        /// </summary>
        private Article _otherDeviceArticle;

        /// <summary>
        /// The ModuleViewModel of selected article. Null if empty list or nothing selected
        /// </summary>
        private ArticleViewModel _selectedArticle;
        // Backing fields

        private ObservableCollection<NetworkInterfaceViewModel> _networkInterfaces = new ObservableCollection<NetworkInterfaceViewModel>();
        /// <summary>
        /// Backs SelectedNetworkInterface. CreatePortViewModels reads it, so it must be set before
        /// LoadPorts runs.
        /// </summary>
        private NetworkInterfaceViewModel _selectedNetworkInterface;

        /// <summary>
        /// Replaced rather than edited whenever ports are reloaded. LoadPorts detaches handlers
        /// from the old items before swapping in a new collection.
        /// </summary>
        private ObservableCollection<PortViewModel> _ports = new ObservableCollection<PortViewModel>();
        private PortViewModel _selectedPort;

        #endregion

        #region Constructors

        /// <summary>
        /// Returns a the last selected device or null if not existing/removed/not selected.
        /// </summary>
        private static Device GetSelectedDevice()
        {
            // Any other current state means no device. The lookup then tries, in order: a Device
            // among the selected objects, the parent Device of the first selected object, and
            // finally the device of a DevicesSelectedState.
            var state = BusinessStateMachine.GetCurrentState() as SelectionState;
            if (state == null) { return null; }

            var device = state.SelectedObjects.OfType<Device>().FirstOrDefault();

            if (device == null && state.SelectedObjects.Any())
            {
                // Skipped if nothing is selected; with a selection, the device is taken from
                // the parent of the first selected object.
                device = SolutionGraph.GetParent<Device>(state.SelectedObjects.First());
            }

            // This last fallback covers a selection that holds neither a device nor anything with
            // a device parent. Null is returned only when all three lookups fail.
            if (device == null)
            {
                var deviceState = BusinessStateMachine.GetState<DevicesSelectedState>();
                if (deviceState != null)
                {
                    device = deviceState.Device;
                }
            }

            return device;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterViewModel"/> class.
        /// </summary>
        public MasterViewModel()
            : base(ApplicationModuleName)
        {
            // Must run before any selection setter is used, because those setters call
            // RaiseCanExecuteChanged on the command properties and would dereference null
            // otherwise.
            RegisterCommands();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the add article command.
        /// </summary>
        /// <value>
        /// The add article command.
        /// </value>
        public DelegateCommand AddArticleCommand { get; private set; }

        /// <summary>
        /// Gets the add network interface command.
        /// </summary>
        /// <value>
        /// The add network interface command.
        /// </value>
        public DelegateCommand AddNetworkInterfaceCommand { get; private set; }

        /// <summary>
        /// Gets the add port command.
        /// </summary>
        /// <value>
        /// The add port command.
        /// </value>
        public DelegateCommand AddPortCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether or not the port part of the view should be visible.
        /// </summary>
        /// <value>
        /// True if the port part of the view should be visible.
        /// </value>
        public bool ArePortsVisible
        {
            get
            {
                // With no interface selected the port area stays visible. Only an interface whose
                // NetworkType is exactly "AsInterface" hides it.
                return SelectedNetworkInterface == null ||
                       SelectedNetworkInterface.NetworkType != "AsInterface";
            }
        }

        /// <summary>
        /// Gets or sets the list of available articles.
        /// </summary>
        /// <value>
        /// The list of available articles.
        /// </value>
        public ObservableCollection<ArticleViewModel> Articles
        {
            get
            {
                return _articles;
            }

            set
            {
                // Equals on two collection instances is a reference comparison, so assigning a
                // freshly built collection always raises the change notification, even when its
                // contents are identical.
                if (Equals(value, _articles)) { return; }
                _articles = value; RaisePropertyChanged(() => Articles);
            }
        }

        /// <summary>
        /// Gets the state machine for the business region.
        /// </summary>
        public static IStateMachineClientBusiness BusinessStateMachine
        {
            // Resolved from the service locator on every access instead of being cached. The same
            // pattern is used for the locale, product service and solution graph properties below.
            get { return ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>(); }
        }

        /// <summary>
        /// Gets the choose grafic command.
        /// </summary>
        /// <value>
        /// The choose grafic command.
        /// </value>
        public DelegateCommand ChooseGraficCommand { get; private set; }

        /// <summary>
        /// Gets the delete grafic command.
        /// </summary>
        /// <value>
        /// The delete grafic command.
        /// </value>
        public DelegateCommand DeleteGraficCommand { get; private set; }

        /// <summary>
        /// Gets the Graphic of the current device.
        /// </summary>
        /// <value>
        /// The graphic.
        /// </value>
        public BitmapImage Graphic
        {
            // Computed from the current device on every read, so the view only sees a new image
            // after a RaisePropertyChanged for Graphic, as done in LoadData and the graphic
            // commands.
            get { return OtherDeviceHelper.GetGraphic(_currentDevice); }
        }

        /// <summary>
        /// Gets the GSD import command.
        /// </summary>
        /// <value>
        /// The GSD import command.
        /// </value>
        public DelegateCommand GsdImportCommand { get; private set; }

        private static ILocaleAppComponent LocaleAppComponent
        {
            get { return ServiceLocator.Current.GetInstance<ILocaleAppComponent>(); }
        }

        /// <summary>
        /// Gets or sets the list of available network interfaces.
        /// </summary>
        /// <value>
        /// The list of available network interfaces.
        /// </value>
        public ObservableCollection<NetworkInterfaceViewModel> NetworkInterfaces
        {
            get
            {
                return _networkInterfaces;
            }

            set
            {
                if (Equals(value, _networkInterfaces)) { return; }
                _networkInterfaces = value;
                RaisePropertyChanged(() => NetworkInterfaces);
            }
        }

        /// <summary>
        /// Gets or sets the nominal current.
        /// </summary>
        /// <value>
        /// The nominal current.
        /// </value>
        public double NominalCurrent
        {
            get
            {
                // Stored as a device property rather than in a field. A missing property reads as
                // 0, and any other value is converted with the invariant culture, so a stored
                // string such as "2.5" yields 2.5 whatever the UI culture.
                var nominalCurrent = _currentDevice.GetProperty("OtherDeviceNominalCurrent");
                return nominalCurrent == null ? 0 : Convert.ToDouble(nominalCurrent, CultureInfo.InvariantCulture);
            }

            set
            {
                // Compares against the value currently read from the device, so setting the same
                // number again writes nothing and raises no notification.
                if (value.Equals(NominalCurrent)) { return; }
                _currentDevice.SetProperty("OtherDeviceNominalCurrent", value, true);
                RaisePropertyChanged(() => NominalCurrent);
            }
        }

        /// <summary>
        /// Gets or sets the peak current.
        /// </summary>
        /// <value>
        /// The peak current.
        /// </value>
        public double PeakCurrent
        {
            get
            {
                // Follows the same storage and conversion rules as NominalCurrent, using its own
                // device property key.
                var peakCurrent = _currentDevice.GetProperty("OtherDevicePeakCurrent");
                return peakCurrent == null ? 0 : Convert.ToDouble(peakCurrent, CultureInfo.InvariantCulture);
            }

            set
            {
                if (value.Equals(PeakCurrent)) { return; }
                _currentDevice.SetProperty("OtherDevicePeakCurrent", value, true);
                RaisePropertyChanged(() => PeakCurrent);
            }
        }

        /// <summary>
        /// Gets or sets the list of available ports.
        /// </summary>
        /// <value>
        /// The list of available ports.
        /// </value>
        public ObservableCollection<PortViewModel> Ports
        {
            get
            {
                return _ports;
            }

            set
            {
                if (Equals(value, _ports)) { return; }
                _ports = value;
                RaisePropertyChanged(() => Ports);
            }
        }

        private static IProductService ProductService
        {
            get { return ServiceLocator.Current.GetInstance<IProductService>(); }
        }

        /// <summary>
        /// Gets the remove article command.
        /// </summary>
        /// <value>
        /// The remove article command.
        /// </value>
        public DelegateCommand RemoveArticleCommand { get; private set; }

        /// <summary>
        /// Gets the remove network interface command.
        /// </summary>
        /// <value>
        /// The remove network interface command.
        /// </value>
        public DelegateCommand RemoveNetworkInterfaceCommand { get; private set; }

        /// <summary>
        /// Gets the remove port command.
        /// </summary>
        /// <value>
        /// The remove port command.
        /// </value>
        public DelegateCommand RemovePortCommand { get; private set; }

        /// <summary>
        /// Gets or sets the ModuleViewModel of the selected article in the list of available ones.
        /// </summary>
        /// <value>
        /// The selected article.
        /// </value>
        public ArticleViewModel SelectedArticle
        {
            get
            {
                return _selectedArticle;
            }

            set
            {
                // Reference comparison: only a different view-model instance counts as a change,
                // even if it wraps the same article.
                if (ReferenceEquals(_selectedArticle, value)) { return; }
                _selectedArticle = value;
                RaisePropertyChanged(() => SelectedArticle);
                // The remove command's availability depends on whether an article is selected, so
                // the bound button is re-queried here.
                RemoveArticleCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected network interface.
        /// </summary>
        /// <value>
        /// The selected network interface.
        /// </value>
        public NetworkInterfaceViewModel SelectedNetworkInterface
        {
            get
            {
                return _selectedNetworkInterface;
            }

            set
            {
                if (ReferenceEquals(_selectedNetworkInterface, value)) { return; }
                // The field is assigned before LoadPorts, because CreatePortViewModels builds the
                // port list from SelectedNetworkInterface. Reversing these lines would list the
                // old interface's ports.
                _selectedNetworkInterface = value;
                RaisePropertyChanged(() => SelectedNetworkInterface);
                LoadPorts();
                AddPortCommand.RaiseCanExecuteChanged();
                RemoveNetworkInterfaceCommand.RaiseCanExecuteChanged();
                // Visibility depends on the selected interface's network type, so it is re-raised
                // after every selection change.
                RaisePropertyChanged(() => ArePortsVisible);
            }
        }

        /// <summary>
        /// Gets or sets the selected port.
        /// </summary>
        /// <value>
        /// The selected port.
        /// </value>
        public PortViewModel SelectedPort
        {
            get
            {
                return _selectedPort;
            }

            set
            {
                if (ReferenceEquals(_selectedPort, value)) { return; }
                _selectedPort = value;
                RaisePropertyChanged(() => SelectedPort);
                // Removing a port also requires IsPortTypeChooserEnabled on the selected port, so
                // the command re-evaluates on each selection.
                RemovePortCommand.RaiseCanExecuteChanged();
            }
        }

        private static ISolutionGraph SolutionGraph
        {
            get { return ServiceLocator.Current.GetInstance<ISolutionGraph>(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gate used by Refresh: null devices and devices with any other type id leave the view
        /// model on its previous device.
        /// </summary>
        private static bool AllowDeviceAppModule(Device device)
        {
            if (device == null) { return false; }

            return device.DeviceTypeId == "OtherDevice";
        }

        private NetworkInterface CreateNetworkInterface(bool first, string networkType)
        {
            // Defaults give the name "1" at position 0. These are used for the first interface, or
            // when no internal article has been resolved.
            var name = FirstNetworkInterfaceName.ToString(CultureInfo.InvariantCulture);
            var position = FirstNetworkInterfacePosition;

            if (first || _otherDeviceArticle == null)
            {
                return SolutionFactory.CreateNetworkInterface(name, networkType, position, false);
            }

            // Otherwise names and positions are chosen against the interfaces directly on the
            // internal article. For example, existing names "1","2" and positions 0,1 give name
            // "3" and position 2.
            var networkInterfaces = NetworkHelper.GetNetworkInterfaces(SolutionGraph, _otherDeviceArticle, NetworkHelper.ConnectionMode.Direct).ToList();
            name = GetNewNetworkInterfaceName(networkInterfaces);
            position = GetNewNetworkInterfacePosition(networkInterfaces);

            return SolutionFactory.CreateNetworkInterface(name, networkType, position, false);
        }

        private static void CreateNewPort(ISolutionGraph solutionGraph, NetworkInterface networkInterface, string portType, bool fromUndefinedPort)
        {
            // The name is the lowest unused number on this interface. The position comes from the
            // helper's first missing port sort, so gaps left by removed ports are reused.
            var name = GetNewPortName(solutionGraph, networkInterface);
            var position = NetworkHelper.GetFirstMissingPortSort(solutionGraph, networkInterface);
            var port = SolutionFactory.CreatePort(name, networkInterface, portType, position, null);

            // Adding goes through the business command rather than the graph directly.
            // FromUndefinedPort marks ports created from a placeholder row, as OnPortTypeDefined
            // does.
            var command = new AddPortCommand
            {
                NetworkInterface = networkInterface,
                Port = port,
                FromUndefinedPort = fromUndefinedPort
            };

            command.Execute(null);
        }

        private ObservableCollection<PortViewModel> CreatePortViewModels()
        {
            if (SelectedNetworkInterface == null)
            {
                return new ObservableCollection<PortViewModel>();
            }

            // Numbering starts at 1 and runs across real ports first, then placeholders. LoadPorts
            // later uses these numbers to restore the selection.
            var portNumber = 1;
            var ports = NetworkHelper.GetPorts(SolutionGraph, SelectedNetworkInterface.NetworkInterface);
            var portViewModels = new List<PortViewModel>();

            foreach (var port in ports)
            {
                portViewModels.Add(new PortViewModel(SelectedNetworkInterface.NetworkInterface,
                    port, portNumber));
                portNumber++;
            }

            // Placeholder rows are appended for the interface's "UndefinedPortsCount" property.
            // With 2 real ports and a count of 3, rows are numbered 1 and 2 for the real ports and
            // 3, 4, 5 for placeholders, each with a null Port. A missing count adds none.
            var undefinedPortsCount = SelectedNetworkInterface.NetworkInterface.Properties.GetKeyValueAsInt32(
                "UndefinedPortsCount");

            if (undefinedPortsCount != null)
            {
                for (var i = 0; i < undefinedPortsCount; i++)
                {
                    var portViewModel = new PortViewModel(SelectedNetworkInterface.NetworkInterface, null, portNumber);
                    // Only placeholder rows are subscribed. When the user picks a type for one,
                    // OnPortTypeDefined creates a real port. LoadPorts unsubscribes these before
                    // rebuilding.
                    portViewModel.PortTypeDefined += OnPortTypeDefined;
                    portViewModels.Add(portViewModel);
                    portNumber++;
                }
            }

            return new ObservableCollection<PortViewModel>(portViewModels);
        }

        private static string GetMaker(string mlfb)
        {
            // Articles in the "ForeignProduct" group get the maker "Other". Every other identifier
            // gets the second maker string.
            return ProductService.IsMemberOfArticleGroup(mlfb, "ForeignProduct")
                ? "Other"
                : "Siemens";
        }

        private string GetNewArticleText(string mlfb)
        {
            var culture = LocaleAppComponent.CurrentCulture;
            var articleText = ProductService.GetArticleText(mlfb, culture, "OtherDevice");
            // Falls back to a generated name when the product service returns nothing or only
            // echoes the identifier. For identifier "3" the result is the localized article text
            // plus "_3".
            return string.IsNullOrEmpty(articleText) || articleText == mlfb ? TextProvider.GetText(Article) + "_" + mlfb : articleText;
        }

        private string GetNewMlfb()
        {
            string mlfb;
            var index = 1;

            // Produces the smallest positive integer not already used as an Mlfb in Articles. For
            // example, "1","2","4" in use gives "3". Articles must already be loaded, since it is
            // enumerated here.
            do
            {
                mlfb = index.ToString(CultureInfo.InvariantCulture);
                index++;
            }
            while (Articles.Any(article => article.Mlfb == mlfb));

            return mlfb;
        }

        private static string GetNewNetworkInterfaceName(List<NetworkInterface> networkInterfaces)
        {
            string name;
            var number = FirstNetworkInterfaceName;

            // Counts up from 1 until a name no interface uses is found. Names "1" and "3" in use
            // give "2".
            do
            {
                name = number.ToString(CultureInfo.InvariantCulture);
                number++;
            }
            while (networkInterfaces.Any(networkInterface => networkInterface.Name == name));

            return name;
        }

        private static int GetNewNetworkInterfacePosition(List<NetworkInterface> networkInterfaces)
        {
            var position = FirstNetworkInterfacePosition;

            // Finds the lowest free slot from 0 upward. Positions 0,1,3 give 2. An empty list
            // gives 0.
            while (networkInterfaces.Any(networkInterface => networkInterface.PositionInArticle == position))
            {
                position++;
            }

            return position;
        }

        private static string GetNewPortName(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            string name;
            var ports = NetworkHelper.GetPorts(solutionGraph, networkInterface).ToList();
            var number = FirstPortName;

            // Same numbering rule as for interfaces, applied to the ports already on this
            // interface.
            do
            {
                name = number.ToString(CultureInfo.InvariantCulture);
                number++;
            }
            while (ports.Any(port => port.Name == name));

            return name;
        }

        private Article GetOtherDeviceArticle()
        {
            // The internal article is one of the device's direct articles, identified only by its
            // Mlfb. It is null when the device has none, which CreateNetworkInterface treats like
            // the first-interface case.
            var articles = DeviceHelper.GetArticlesDirectlyInDevice<Article>(SolutionGraph, _currentDevice, false);

            return articles.Where(article => article.Mlfb == "OtherDeviceArticle").FirstOrDefault();
        }

        private static int? GetPortsCount(string path)
        {
            try
            {
                // DTDs are skipped and no external resources are resolved while the chosen file is
                // parsed.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                XElement root;
                using (var reader = XmlReader.Create(path, settings))
                {
                    root = XElement.Load(reader);
                }

                // Returns null when no SubslotList element exists anywhere in the file.
                var subslotListElement = GetSubslotListRecursive(root);
                if (subslotListElement == null) { return null; }

                // Counts the direct child elements of the list. Three children give 2 ports, one
                // child gives 0, and an empty list falls through to null.
                var count = subslotListElement.Elements().Count();
                if (count > 0)
                {
                    return count - 1; // The first element defines the device interface and is no physical port.
                }
            }
            catch (Exception)
            {
                // Any read or parse failure, such as a missing file or malformed XML, yields null,
                // which GsdImport turns into a single port.
                return null;
            }

            return null;
        }

        private static XElement GetSubslotListRecursive(XElement element)
        {
            // Depth-first search that descends into each child before trying its next sibling, so
            // the first SubslotList in document order wins. Matching uses the local name, so a
            // namespace prefix does not matter.
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName == "SubslotList")
                {
                    return child;
                }

                var subchild = GetSubslotListRecursive(child);
                if (subchild != null) { return subchild; }
            }

            return null;
        }

        private void GsdImport(string path)
        {
            // The extension comparison is exact and case-sensitive, so only ".xml" takes the
            // file-parsing branch. Any other extension uses the second network type with one port.
            var hasSpecificGsd = new FileInfo(path).Extension == ".xml";
            var networkInterface = CreateNetworkInterface(true, hasSpecificGsd ? DefaultNetworkInterfaceType : "Profibus");
            var portsCount = hasSpecificGsd ? GetPortsCount(path) : 1;
            // When the port count cannot be read from the file, one port is still created.
            if (portsCount == null) { portsCount = 1; }

            // The interface is always created as a first interface (name "1", position 0) and
            // attached to the internal article by the command.
            var command = new GsdImportCommand
            {
                Article = _otherDeviceArticle,
                NetworkInterface = networkInterface,
                PortsCount = (int)portsCount
            };

            command.Execute(null);
        }

        private void LoadArticles()
        {
            // The previous selection is remembered by its underlying article, because the view
            // models are rebuilt and their references change on every reload.
            var lastArticle = SelectedArticle?.Article;
            var articles = DeviceHelper.GetArticlesDirectlyInDevice<Article>(SolutionGraph, _currentDevice, false);
            // The internal "OtherDeviceArticle" is hidden from the list. GetOtherDeviceArticle
            // reaches it separately for interface commands.
            var articleViewModels = articles.Where(article => article.Mlfb != "OtherDeviceArticle").Select(article => new ArticleViewModel(LocaleAppComponent, ProductService, article));
            Articles = new ObservableCollection<ArticleViewModel>(articleViewModels);

            // Reselects the previous article when it survived the reload, otherwise the first
            // article. An empty list sets the selection to null.
            if (lastArticle == null || Articles.All(vm => vm.Article != lastArticle))
            {
                SelectedArticle = Articles.FirstOrDefault();
            }
            else
            {
                SelectedArticle = Articles.First(vm => vm.Article == lastArticle);
            }
        }

        private void LoadData()
        {
            // Interfaces load first, and their selection setter reloads ports. Articles follow,
            // then notifications for the values read straight from the device, which have no
            // backing fields to change.
            LoadNetworkInterfaces();
            LoadArticles();
            RaisePropertyChanged(() => NominalCurrent);
            RaisePropertyChanged(() => PeakCurrent);
            RaisePropertyChanged(() => Graphic);
            // Deleting depends on whether the new device has a graphic, so availability is
            // re-queried.
            DeleteGraficCommand.RaiseCanExecuteChanged();
        }

        private void LoadNetworkInterfaces()
        {
            // As with articles, the previous interface is matched by model reference after the
            // rebuild.
            var lastNetworkInterface = SelectedNetworkInterface?.NetworkInterface;
            // Only interfaces whose type appears in NetworkInterfaceViewModel.NetworkTypes are
            // listed. Others on the device are ignored here.
            var networkInterfaces = NetworkHelper.GetNetworkInterfaces(SolutionGraph, _currentDevice).Where(ni => NetworkInterfaceViewModel.NetworkTypes.Contains(ni.NetworkType));
            var networkInterfaceViewModels = new List<NetworkInterfaceViewModel>();

            foreach (var networkInterface in networkInterfaces)
            {
                var firstProfinetNetworkInterface = IoControllerHelper.GetFirstProfinetNetworkInterface(SolutionGraph, ProductService, _currentDevice);
                // The chooser, and with it removal, is enabled for any interface not of the
                // default type, and for the device's first default-type interface. Later
                // default-type interfaces get it disabled.
                var isNetworkTypeChooserEnabled = networkInterface.NetworkType != DefaultNetworkInterfaceType || networkInterface == firstProfinetNetworkInterface;
                networkInterfaceViewModels.Add(new NetworkInterfaceViewModel(SolutionGraph, networkInterface, isNetworkTypeChooserEnabled));
            }

            NetworkInterfaces = new ObservableCollection<NetworkInterfaceViewModel>(networkInterfaceViewModels);

            // Setting SelectedNetworkInterface here also triggers LoadPorts through the setter,
            // even when the same interface is reselected from the new collection.
            if (lastNetworkInterface == null || NetworkInterfaces.All(vm => vm.NetworkInterface != lastNetworkInterface))
            {
                SelectedNetworkInterface = NetworkInterfaces.FirstOrDefault();
            }
            else
            {
                SelectedNetworkInterface = NetworkInterfaces.First(vm => vm.NetworkInterface == lastNetworkInterface);
            }
        }

        private void LoadPorts()
        {
            // Ports are reselected by Number rather than by reference, because placeholder rows
            // have no Port object to compare.
            int? lastPortNumber = null;
            if (SelectedPort != null)
            {
                lastPortNumber = SelectedPort.Number;
            }

            // Detaches the handler from every row being discarded, so replaced view models no
            // longer call back into this instance.
            foreach (var portViewModel in Ports)
            {
                portViewModel.PortTypeDefined -= OnPortTypeDefined;
            }

            Ports = CreatePortViewModels();

            // If the old number no longer exists, for example after removing the last port, the
            // first row is chosen, or null for an empty list.
            if (lastPortNumber == null || Ports.All(vm => vm.Number != lastPortNumber))
            {
                SelectedPort = Ports.FirstOrDefault();
            }
            else
            {
                SelectedPort = Ports.First(vm => vm.Number == lastPortNumber);
            }
        }

        private static IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
        {
            // The filter passes only subjects that are sequences of object sequences. Anything
            // else becomes null.
            return subject as IEnumerable<IEnumerable<object>>;
        }

        private bool OnAddArticleCommandCanExecute()
        {
            return true;
        }

        private void OnAddArticleCommandExecute()
        {
            // Identifier, text and maker are derived in this order, because the text and maker
            // both look up the new identifier.
            var mlfb = GetNewMlfb();
            var articleText = GetNewArticleText(mlfb);
            var maker = GetMaker(mlfb);

            var command = new CreateArticleCommand
            {
                ProposedOrderQuantity = 1,
                Target = _currentDevice,
                Mlfb = mlfb,
                DeviceType = "OtherDevice",
                Properties =
                {
                    { "ArticleText", articleText },
                    { "Maker", maker }
                }
            };

            // The list is reloaded after the command so that GetNewMlfb sees the new article on
            // the next add.
            command.Execute(null);
            LoadArticles();
        }

        private bool OnAddNetworkInterfaceCommandCanExecute()
        {
            return true;
        }

        private void OnAddNetworkInterfaceCommandExecute()
        {
            // Passing false makes the new interface take the next free name and position on the
            // internal article.
            var networkInterface = CreateNetworkInterface(false, DefaultNetworkInterfaceType);

            var command = new AddNetworkInterfaceCommand
            {
                Article = _otherDeviceArticle,
                NetworkInterface = networkInterface
            };

            command.Execute(null);
            // The rebuild keeps the previously selected interface selected, not the new one.
            LoadNetworkInterfaces();
        }

        private bool OnAddPortCommandCanExecute()
        {
            return SelectedNetworkInterface != null;
        }

        private void OnAddPortCommandExecute()
        {
            // Uses the default port type. Availability requires a selected interface, checked by
            // the can-execute method above.
            CreateNewPort(SolutionGraph, SelectedNetworkInterface.NetworkInterface, DefaultPortType, false);
            LoadPorts();
        }

        private bool OnChooseGraficCommandCanExecute()
        {
            return true;
        }

        private void OnChooseGraficCommandExecute()
        {
            // Returning early on cancel, or on a path that no longer exists, leaves the device's
            // graphic untouched.
            var dlg = ServiceLocator.Current.GetInstance<IDialogService>().CreateOpenFileDialog(string.Empty, string.Empty);
            dlg.Filter = TextProvider.GetText(DialogFilterGraphics);

            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }
            if (!File.Exists(dlg.FileName)) { return; }

            OtherDeviceHelper.SetGraphic(_currentDevice, dlg.FileName);
            // Graphic is read from the device, so both its notification and the delete command's
            // availability must be refreshed after writing it.
            RaisePropertyChanged(() => Graphic);
            DeleteGraficCommand.RaiseCanExecuteChanged();
        }

        private bool OnDeleteGraficCommandCanExecute()
        {
            // Reads the device graphic each time. Callers raise RaiseCanExecuteChanged after every
            // change to keep the button in sync.
            return Graphic != null;
        }

        private void OnDeleteGraficCommandExecute()
        {
            // Writing null clears the graphic, after which the delete command disables itself.
            OtherDeviceHelper.SetGraphic(_currentDevice, null);
            RaisePropertyChanged(() => Graphic);
            DeleteGraficCommand.RaiseCanExecuteChanged();
        }

        private bool OnGsdImportCommandCanExecute()
        {
            return true;
        }

        private void OnGsdImportCommandExecute()
        {
            // The file dialog uses the localized GSD filter and no default extension. GsdImport
            // then decides by the chosen file's extension.
            var dlg = ServiceLocator.Current.GetInstance<IDialogService>().CreateOpenFileDialog(null, null);
            dlg.DefaultExt = null;
            dlg.Filter = TextProvider.GetText(DialogFilterGsd);

            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }
            if (!File.Exists(dlg.FileName)) { return; }

            GsdImport(dlg.FileName);
            // Only interfaces are reloaded after import, which in turn reloads the ports of the
            // selected interface.
            LoadNetworkInterfaces();
        }

        private void OnPortTypeDefined(PortViewModel portViewModel, string portType)
        {
            // The new port is added to the currently selected interface with the chosen type, and
            // FromUndefinedPort is set to true.
            CreateNewPort(SolutionGraph, SelectedNetworkInterface.NetworkInterface, portType, true);
        }

        private bool OnRemoveArticleCommandCanExecute()
        {
            return SelectedArticle != null;
        }

        private void OnRemoveArticleCommandExecute()
        {
            // Removes only the selected article, then reloads. LoadArticles picks the first
            // remaining article, because the removed one is gone.
            var command = new RemoveArticlesCommand
            {
                Articles = { SelectedArticle.Article }
            };

            command.Execute(null);
            LoadArticles();
        }

        private bool OnRemoveNetworkInterfaceCommandCanExecute()
        {
            // Removal follows the chooser rule set in LoadNetworkInterfaces, so disabled
            // interfaces cannot be removed from this view.
            return SelectedNetworkInterface != null && SelectedNetworkInterface.IsNetworkTypeChooserEnabled;
        }

        private void OnRemoveNetworkInterfaceCommandExecute()
        {
            var command = new RemoveNetworkInterfaceCommand
            {
                NetworkInterface = SelectedNetworkInterface.NetworkInterface
            };

            command.Execute(null);
            LoadNetworkInterfaces();
        }

        private bool OnRemovePortCommandCanExecute()
        {
            return SelectedPort != null && SelectedPort.IsPortTypeChooserEnabled;
        }

        private void OnRemovePortCommandExecute()
        {
            // The port's own interface is passed, taken from the port view model rather than the
            // current selection.
            var command = new RemovePortCommand
            {
                NetworkInterface = SelectedPort.NetworkInterface,
                Ports = new List<Port> { SelectedPort.Port }
            };

            command.Execute(null);
            // Reloads the current interface's ports. The selection is restored by number if that
            // number still exists.
            LoadPorts();
        }

        #endregion

        #region Interface implementations

        /// <inheritdoc />
        public override void Refresh()
        {
            base.Refresh();

            // When no suitable device is found, the method returns without touching
            // _currentDevice, so the lists keep showing the previous device's data.
            var device = GetSelectedDevice();
            if (device == null) { return; }
            if (!AllowDeviceAppModule(device)) { return; }

            _currentDevice = device;
            // The internal article must be resolved before LoadData and before any interface
            // command, since those pass it to the business commands.
            _otherDeviceArticle = GetOtherDeviceArticle();
            LoadData();
            // Attaching registers this instance as an observer. Model changes then reach
            // ObserverSubjectUpdated, which calls Refresh again.
            ServiceLocator.Current.GetInstance<IChangeTrackingService>().Manager.Attach(this, NotificationFilter);
        }

        /// <inheritdoc />
        public override void Reset()
        {
            base.Reset();

            // Clearing the device makes the current-value properties unusable until the next
            // Refresh with a valid device.
            _currentDevice = null;
            ServiceLocator.Current.GetInstance<IChangeTrackingService>().Manager.Detach(this);
        }

        #endregion

        #region IObserver implementations

        /// <inheritdoc />
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // Only notifications whose sender is a sequence of object sequences cause a full
            // refresh. Other senders are ignored.
            var notifiedObjects = sender as IEnumerable<IEnumerable<object>>;
            if (notifiedObjects == null) { return; }

            Refresh();
        }

        #endregion

        private void RegisterCommands()
        {
            // Each command pairs an execute handler with a can-execute check. Selection setters
            // and graphic handlers later call RaiseCanExecuteChanged on these instances.
            AddArticleCommand = new DelegateCommand(OnAddArticleCommandExecute, OnAddArticleCommandCanExecute);
            AddNetworkInterfaceCommand = new DelegateCommand(OnAddNetworkInterfaceCommandExecute, OnAddNetworkInterfaceCommandCanExecute);
            AddPortCommand = new DelegateCommand(OnAddPortCommandExecute, OnAddPortCommandCanExecute);
            ChooseGraficCommand = new DelegateCommand(OnChooseGraficCommandExecute, OnChooseGraficCommandCanExecute);
            DeleteGraficCommand = new DelegateCommand(OnDeleteGraficCommandExecute, OnDeleteGraficCommandCanExecute);
            GsdImportCommand = new DelegateCommand(OnGsdImportCommandExecute, OnGsdImportCommandCanExecute);
            RemoveArticleCommand = new DelegateCommand(OnRemoveArticleCommandExecute, OnRemoveArticleCommandCanExecute);
            RemoveNetworkInterfaceCommand = new DelegateCommand(OnRemoveNetworkInterfaceCommandExecute, OnRemoveNetworkInterfaceCommandCanExecute);
            RemovePortCommand = new DelegateCommand(OnRemovePortCommandExecute, OnRemovePortCommandCanExecute);
        }
    }
}
