/*
 * Provides the view model for the software controller "MainPage". Its option properties are bound
 * by attribute to the option names that the triggered actions fill and clear. It offers two
 * commands. One creates a new IPC of the selected compatible type, linked to the current software
 * controller device, inside the current project. The other opens the configuration of a chosen
 * existing IPC. It also acts as an observer of the change tracking manager: `Refresh` attaches it
 * and `Reset` detaches it. While attached, every notification refreshes the page as long as a
 * composition model is present.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Microsoft.Practices.Prism.Commands;
using System.Linq;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.DesignPatterns;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.ViewModels
{
    public class MainPageViewModel : PageViewModel, IObserver
    {
        private readonly ProductsConfiguratorMetaInfos _metaInfos;

        #region ... Ctor ...

        /// <summary>
        /// Binds to the core's "MainPage" page. The "SoftwareControllerConfigurator" string matches
        /// the trigger that `InitializeMainPage` reacts to.
        /// </summary>
        public MainPageViewModel(IUserSelectionConfiguratorCore core, ProductsConfiguratorMetaInfos metaInfos) : base(core, core.GetPage("MainPage"), "SoftwareControllerConfigurator", null)
        {
            _metaInfos = metaInfos;
            // The create command is enabled only while compatible IPC types are offered. Its
            // can-execute check reads `CompatibleIpcOptionOption`, which the option attributes
            // bind.
            CreateNewIpcCommand = new DelegateCommand(OnCreateNewIpcCommandExecute, OnCreateNewIpcCommandCanExecute);
            GotToIpcConfiguratorCommand = new DelegateCommand<string>(OnGotToIpcConfiguratorCommandExecute);
        }

        #endregion ... Ctor ...

        #region ... Properties ...

        [UserSelectionBoolOption("AssociateWithIpc")]
        public YesNoOptionViewModel AssociateWithIpcOption { get; set; }

        /// <summary>
        /// Shown as dynamic radio buttons, filled by `CompatibleIpcsChanged` and
        /// `InitializeMainPage`. Its selected value supplies the device type for
        /// `CreateNewIpcCommand`.
        /// </summary>
        [UserSelectionTextOption("CompatibleIpc", OptionStringDisplayTypes.DynamicRadioButtons)]
        public TextOptionViewModel CompatibleIpcOptionOption { get; set; }

        public DelegateCommand CreateNewIpcCommand { get; private set; }

        [UserSelectionTextOption("DownloadOrDvd")]
        public TextOptionViewModel DownloadOrDvdOption { get; set; }

        /// <summary>
        /// Its values are device ids, not types, as produced by `GetExistingIpc`. An id is passed
        /// to `GotToIpcConfiguratorCommand`.
        /// </summary>
        [UserSelectionTextOption("ExistingIpc", OptionStringDisplayTypes.DynamicRadioButtons)]
        public TextOptionViewModel ExistingIpcOptionOption { get; set; }

        public DelegateCommand<string> GotToIpcConfiguratorCommand { get; private set; }

        /// <summary>
        /// Shown as a hypertext hint. Its visibility is set by `IsIpcConfigurationValidVisibility`.
        /// </summary>
        [UserSelectionTextOption("IsIpcConfigurationValid", OptionStringDisplayTypes.Hypertext)]
        public TextOptionViewModel IsIpcConfigurationValidOption { get; set; }

        [UserSelectionBoolOption("NewIpc")]
        public YesNoOptionViewModel NewIpcOption { get; set; }

        #endregion ... Properties ...

        /// <summary>
        /// The project is found as the graph parent of the software controller device currently
        /// being configured.
        /// </summary>
        private Project GetCurrentProject()
        {
            Device device = Core.GetCurrentDevice();
            return _metaInfos.SolutionGraph.GetParent<Project>(device);
        }

        #region ... Interface IObserver ...

        /// <summary>
        /// Any notification from the change tracking manager refreshes the page, but only once a
        /// composition model exists.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            if (null != CompositionModel)
            {
                Refresh();
            }
        }

        #endregion ... Interface IObserver ...

        #region ... Commands ...

        /// <summary>
        /// Enabled as soon as at least one compatible IPC type is offered.
        /// </summary>
        private bool OnCreateNewIpcCommandCanExecute()
        {
            return CompatibleIpcOptionOption.AvailableValues.Any();
        }

        /// <summary>
        /// The new IPC gets the selected compatible type, is linked to the current software
        /// controller device and is placed in the project that contains that device.
        /// </summary>
        private void OnCreateNewIpcCommandExecute()
        {
            CreateIpcToSoftwareControllerCommand createIpcToSoftwareControllerCommand = new CreateIpcToSoftwareControllerCommand();
            createIpcToSoftwareControllerCommand.DeviceType = CompatibleIpcOptionOption.SelectedValue;
            createIpcToSoftwareControllerCommand.SoftwareController = Core.GetCurrentDevice();
            createIpcToSoftwareControllerCommand.Target = GetCurrentProject();
            createIpcToSoftwareControllerCommand.Execute(null);
        }

        /// <summary>
        /// Silently does nothing for an empty id or for an id that no longer resolves to a device
        /// in the solution graph.
        /// </summary>
        private void OnGotToIpcConfiguratorCommandExecute(string existingIpc)
        {
            if (string.IsNullOrEmpty(existingIpc))
            {
                return;
            }

            Device device = _metaInfos.SolutionGraph.GetIdentifiable<Device>(existingIpc);
            if (null == device)
            {
                return;
            }

            new ConfigureDeviceCommand
            {
                Device = device
            }.Execute(null);
        }

        #endregion ... Commands ...

        #region ... Overrides ...

        public override void Refresh()
        {
            base.Refresh();
            // Attaching after the base refresh means that change notifications start only once the
            // page has been refreshed.
            _metaInfos.ChangeTrackingService.Manager.Attach(this);
        }

        public override void Reset()
        {
            // Detaching before the base reset stops change notifications from triggering a
            // `Refresh` while the page is being reset.
            _metaInfos.ChangeTrackingService.Manager.Detach(this);
            base.Reset();
        }

        #endregion ... Overrides ...
    }
}
