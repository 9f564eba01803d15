/*
 * Shows an article chooser limited to AsInterface devices and adds the chosen article as a new
 * device connected to an AsInterface network. Each public constructor sets exactly one of a
 * network or a network interface, and that choice decides where the device is placed and which
 * network it joins. The chooser presenter reports through Finished and Aborted, and both paths
 * close the popup. On Finished, the device is built in a throwaway graph and then added to the
 * real solution as connected subgraphs by a single AddConnectedSubGraphsCommand. Refreshing the
 * layout replaces the presenter and moves the handlers to the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Microsoft.Practices.Prism.Commands;
using NetworkHelper = Cyravex.Business.SelectionTool.Model.Network.NetworkHelper;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups

{
    /// <summary>
    /// A popup view model which shows all possible Smart Modules and handles the connection of one of them with the selected network.
    /// </summary>
    internal class AsiChooserPopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Supplies the services and the real solution graph used for lookups, naming, device
        /// factories and navigation.
        /// </summary>
        private readonly ConfiguratorCore _core;

        /// <summary>
        /// Set only when the popup was opened for a network; it is null when it was opened for a
        /// network interface.
        /// </summary>
        private readonly Network _network;

        /// <summary>
        /// Set only when the popup was opened for a network interface; it is null when it was
        /// opened for a network.
        /// </summary>
        private readonly NetworkInterface _networkInterface;

        /// <summary>
        /// The presenter currently subscribed to with OnFinished and OnAborted; RefreshInternal
        /// moves these subscriptions whenever it replaces it.
        /// </summary>
        private IArticlesChooserPresenter _content;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsiChooserPopupViewModel"/> class.
        /// </summary>
        /// <param name="configuratorCore">The configurator core.</param>
        /// <param name="network">The currently selected network.</param>
        /// <exception cref="ArgumentNullException">Thrown if at least one argument is null.</exception>
        /// <exception cref="NetworkConfiguratorException">Thrown if the given network is no AsInterface network.</exception>
        public AsiChooserPopupViewModel(ConfiguratorCore configuratorCore, Network network)
            : this(configuratorCore, network, null)
        {
            // The private constructor stores the fields and builds the chooser before these checks
            // run.
            if (configuratorCore == null)
            {
                throw new ArgumentNullException("configuratorCore");
            }

            if (null == network)
            {
                throw new ArgumentNullException("network");
            }

            // Only AsInterface networks are accepted, because the chooser and the connection logic
            // handle only that network type.
            if (network.NetworkType != "AsInterface")
            {
                throw new NetworkConfiguratorException("Network is not of type AsInterface");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsiChooserPopupViewModel" /> class.
        /// </summary>
        /// <param name="configuratorCore">The configurator core.</param>
        /// <param name="networkInterface">The currently selected network interface.</param>
        /// <exception cref="ArgumentNullException">Thrown if at least one argument is null.</exception>
        /// <exception cref="NetworkConfiguratorException">Thrown if the given network interface is not an AsInterface network interface.</exception>
        public AsiChooserPopupViewModel(ConfiguratorCore configuratorCore, NetworkInterface networkInterface)
            : this(configuratorCore, null, networkInterface)
        {
            if (configuratorCore == null)
            {
                throw new ArgumentNullException("configuratorCore");
            }

            if (null == networkInterface)
            {
                throw new ArgumentNullException("networkInterface");
            }

            // The same type rule applies to the interface, since ConnectWithNetwork looks up or
            // creates an AsInterface network from it.
            if (networkInterface.NetworkType != "AsInterface")
            {
                throw new NetworkConfiguratorException("NetworkInterface is not of type AsInterface");
            }
        }

        private AsiChooserPopupViewModel(ConfiguratorCore configuratorCore, Network network, NetworkInterface networkInterface)
            : base("NetworkViewer.AsiChooserPopup.Name")
        {
            _network = network;
            _networkInterface = networkInterface;
            _core = configuratorCore;

            // Builds the first presenter at once so Content is set before the view binds to it.
            RefreshInternal();
        }

        /// <summary>
        /// Gets the article chooser presenter or the currently used content.
        /// </summary>
        /// <value>The content.</value>
        public IArticlesChooserPresenter Content
        {
            get
            {
                return _content;
            }

            private set
            {
                // Skips the assignment and the change notification when the same presenter is set
                // again.
                if (Equals(value, _content))
                {
                    return;
                }

                _content = value;
                RaisePropertyChanged(() => Content);
            }
        }

        private void ConnectWithNetwork(Device device, AddConnectedSubGraphsCommand command, ISolutionGraph localGraph, Solution localSolution)
        {
            // Only the device's first AsInterface interface is connected; a device without one is
            // still added by the command, just without a connection.
            var networkInterface = NetworkHelper.GetNetworkInterfaces(localGraph, device).FirstOrDefault(ni => ni.NetworkType == "AsInterface");
            if (null == networkInterface)
            {
                return;
            }

            // Opened for an interface: either join the network that interface already belongs to,
            // or create a new network that both interfaces join.
            if (null == _network)
            {
                // The lookup uses the real solution graph, because _networkInterface lives there
                // and not in the temporary graph.
                var existingNetwork = NetworkHelper.GetNetwork(_core.SolutionGraph, _networkInterface);
                if (null != existingNetwork)
                {
                    command.Connections.Add(SolutionFactory.CreateLogicalConnection(networkInterface, existingNetwork));
                }
                else
                {
                    // The new network is created in the temporary graph, and its name is derived
                    // from the real graph and the current culture.
                    var network = SolutionFactory.CreateNetwork("AsInterface");
                    network.Name = SolutionProductHelper.CreateNetworkName(_core.SolutionGraph, _core.ProductService, "AsInterface", _core.LocaleAppComponent.CurrentCulture);
                    SolutionHelper.AddNetwork(localGraph, localSolution, network);

                    var solution = _core.SolutionGraph.GetSolution();
                    // Networks are rooted at the real solution rather than a project, so this
                    // subgraph targets the solution returned by GetSolution.
                    var metaInfo = CreateSubGraphMetaInfo(network, localGraph, solution);
                    command.SubGraphMetaInfos.Add(metaInfo);

                    // Both links point at the new network: one from the existing interface and one
                    // from the new device's interface.
                    command.Connections.Add(SolutionFactory.CreateLogicalConnection(_networkInterface, network));
                    command.Connections.Add(SolutionFactory.CreateLogicalConnection(networkInterface, network));
                }
            }
            else
            {
                // Opened for a network: only the new device's interface has to be linked to it.
                command.Connections.Add(SolutionFactory.CreateLogicalConnection(networkInterface, _network));
            }
        }

        private Device CreateDevice(ISolutionGraph targetGraph, Project target, ArticleChooserResult result, string deviceType, string deviceName)
        {
            // The factory chosen by the device type builds the device in the given graph, adds the
            // main article and then attaches the accessories to that article.
            var factory = _core.DeviceFactoryService.GetFactory(deviceType, targetGraph);
            var device = factory.CreateDevice(target, deviceName);
            var mainArticle = factory.AddArticle(result.MainArticleMlfb);
            factory.AddAccessories(mainArticle, result.AccessoryMlfbs);

            return device;
        }

        private string CreateDeviceName(Project target)
        {
            // The name is computed against the real graph and project, so it is based on the
            // devices that exist there and not on the temporary graph.
            return BusinessCommandHelper.CreateDeviceName(_core.ProductService, _core.SolutionGraph, target, "AsInterface", _core.LocaleAppComponent.CurrentCulture, null);
        }

        private static SubGraphMetaInfo CreateSubGraphMetaInfo(Identifiable root, ISolutionGraph localGraph, Identifiable target)
        {
            // Wraps the subgraph under root in the local graph and pairs it with the object it
            // should be attached to in the real solution.
            var subGraph = ResultCalculationHelper.GetSubGraphMetaInfo(root, localGraph, target);

            return new SubGraphMetaInfo
            {
                SubGraph = subGraph,
                Target = target,
            };
        }

        private bool Filter(CatalogItem item)
        {
            // Non-article catalog items always pass the filter; articles pass only when the
            // product service gives them type "M".
            if (!item.IsArticle)
            {
                return true;
            }

            return _core.ProductService.GetArticleType(item.Mlfb) == "M";
        }

        private Project GetTargetProject()
        {
            // Fallback order: the project holding the interface, then the project of the first
            // device on the network, then the solution's default project.
            if (null != _networkInterface)
            {
                var project = _core.SolutionGraph.GetParent<Project>(_networkInterface);
                if (null != project)
                {
                    return project;
                }
            }

            if (null != _network)
            {
                // Only the first connected device is checked; if it has no parent project, the
                // default project is used.
                var connectedProject = NetworkHelper.GetConnectedDevices(_core.SolutionGraph, _network).Select(d => _core.SolutionGraph.GetParent<Project>(d)) .FirstOrDefault();
                if (null != connectedProject)
                {
                    return connectedProject;
                }
            }

            return SolutionHelper.GetDefaultProject(_core.SolutionGraph);
        }

        private void OnAborted()
        {
            ((DelegateCommand<object>)ClosePopupCommand).Execute(null).Wait();
        }

        private void OnFinished(ArticleChooserResult result)
        {
            // The popup closes in both branches; an empty main article means nothing was chosen,
            // so nothing is added.
            if (string.IsNullOrEmpty(result.MainArticleMlfb))
            {
                ((DelegateCommand<object>)ClosePopupCommand).Execute(null).Wait();
            }
            else
            {
                ((DelegateCommand<object>)ClosePopupCommand).Execute(null).Wait();

                // The device is first assembled in a separate graph so that the command can move
                // it into the real solution along with its connections.
                var temporarySolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", "tempProject");
                var temporarySolution = temporarySolutionGraph.GetSolution();
                var temporaryProject = temporarySolutionGraph.GetProjects(temporarySolution).First();

                var realProject = GetTargetProject();

                var name = CreateDeviceName(realProject);
                var asiDevice = CreateDevice(temporarySolutionGraph, temporaryProject, result, "AsInterface", name);

                var command = new AddConnectedSubGraphsCommand();
                // The device's subgraph targets the real project, even though the device itself
                // was created in the temporary project.
                command.SubGraphMetaInfos.Add(CreateSubGraphMetaInfo(asiDevice, temporarySolutionGraph, realProject));

                ConnectWithNetwork(asiDevice, command, temporarySolutionGraph, temporarySolution);

                // The selection is copied before the command runs, so navigation back restores the
                // selection from before the device was added.
                var selectedObjects = new List<object>(_core.SelectedObjects);
                command.Execute(null);

                _core.NavigateBack(selectedObjects, "LogicalNetworkConfigurator");
            }
        }

        private void RefreshInternal()
        {
            if (Content != null)
            {
                // The handlers are detached from the old presenter first, so it can no longer
                // trigger OnFinished or OnAborted after it is replaced.
                Content.Finished -= OnFinished;
                Content.Aborted -= OnAborted;
            }

            // The chooser is limited to the AsInterface device type, and Filter further narrows
            // which articles it shows.
            var metaInfo = new ArticleChooserMetaInfos
            {
                LocaleAppComponent = _core.LocaleAppComponent,
                ProductService = _core.ProductService,
                Logger = _core.Logger,
                AccessoryTypeService = _core.AccessoryTypeService,
                MlfbSearchService = _core.MlfbSearchService,
                ConfigurationWizardService = _core.ConfigurationWizardService,
                DeviceTypeId = "AsInterface",
                Filter = Filter
            };

            // Assigning through the property raises PropertyChanged, so the view switches to the
            // new presenter.
            Content = ArticleChooserPresenterFactory.GetSelectorPresenter(metaInfo);

            Content.Finished += OnFinished;
            Content.Aborted += OnAborted;
        }

        private void RefreshPopupContent()
        {
            // Handler for ConfiguratorLayoutHelper.RefreshPopup, which rebuilds the chooser when
            // the layout asks for a refresh.
            RefreshInternal();
        }

        #region Overrides of BasePopupViewModel

        /// <summary>
        /// Registers for events outside of the popup which are not direct user interactions.
        /// </summary>
        public override void RegistEvents()
        {
            // Subscribes to the static RefreshPopup event, which keeps a reference to this view
            // model until UnregistEvents removes it.
            ConfiguratorLayoutHelper.RefreshPopup += RefreshPopupContent;
        }

        /// <summary>
        /// Unregisters the events again. Called if the popup is closed.
        /// </summary>
        /// <example>
        /// The best use of this method is to perform an <code>-=</code> on all events on which the <see cref="BasePopupViewModel.RegistEvents" /> method performed a <code>+=</code>
        /// .
        /// </example>
        public override void UnregistEvents()
        {
            // Detaches the static event and the presenter handlers, so a closed popup does not
            // react to refreshes or chooser results.
            ConfiguratorLayoutHelper.RefreshPopup -= RefreshPopupContent;
            Content.Finished -= OnFinished;
            Content.Aborted -= OnAborted;
        }

        #endregion
    }
}
