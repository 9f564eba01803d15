/*
 * Creates devices of the software controller type and fills them through the user-selection
 * configurator instead of racks and slots. AddArticle(mlfb) wires a
 * SoftwareControllerConfiguratorFactory, a FactoryUserSelectionService bound to the current Device
 * and a UserSelectionConfiguratorCore whose persistence is tied to that Device. It then writes
 * values into the configurator's option graph: the mlfb goes into the software option, and when
 * the device already has a "SoftwareControllerIpc" connection, the IPC options are set to
 * associate with that connection's target. The created article is then fetched by mlfb through the
 * base class, and each option writer skips quietly when its option is not in the model.
 */
using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Factory
{
    /// <inheritdoc />
    /// <summary>
    /// Device factory for device type "S7_1500_Software_Controller".
    /// </summary>
    internal class SoftwareControllerDeviceFactory : DeviceFactory
    {
        /// <summary>
        /// These services are only handed on to the configurator built in AddArticle; the rest of
        /// the class does not read them.
        /// </summary>
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly ILogger _logger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;

        /// <summary>
        /// Factory device type "S7_1500_Software_Controller".
        /// </summary>
        /// <param name="localeAppComponent">Locale component</param>
        /// <param name="accessoryTypeService">Accessory type service</param>
        /// <param name="productService">Product service</param>
        /// <param name="solutionGraph">Solution</param>
        /// <param name="textAppComponent">Text component</param>
        /// <param name="stateMachineClientBusiness">State machine service</param>
        /// <param name="changeTrackingService">Change tracking service</param>
        /// <param name="stateMachineClientApplication">State machine service</param>
        /// <param name="logger">Logger</param>
        /// <param name="waitingPopUpService">Waiting popup service</param>
        /// <param name="commercialService">Commercial service</param>
        /// <param name="dialogService">Dialog service</param>
        /// <param name="modifyExistingDevice">True if existing device should be modified</param>
        public SoftwareControllerDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService, ISolutionGraph solutionGraph,
            ITextAppComponent textAppComponent, IStateMachineClientBusiness stateMachineClientBusiness, IStateMachineClientApplication stateMachineClientApplication,
            IChangeTrackingService changeTrackingService, ILogger logger, IInfoWaitingPopUpService waitingPopUpService, ICommercialService commercialService, IDialogService dialogService, bool modifyExistingDevice) : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
            _textAppComponent = textAppComponent;
            _stateMachineClientBusiness = stateMachineClientBusiness;
            _stateMachineClientApplication = stateMachineClientApplication;
            _changeTrackingService = changeTrackingService;
            _logger = logger;
            _waitingPopUpService = waitingPopUpService;
            _commercialService = commercialService;
            _dialogService = dialogService;
        }

        /// <inheritdoc />
        protected override string DeviceType
        {
            get
            {
                // This string must match the one SoftwareControllerDeviceFactoryPlugin yields in
                // SupportedDeviceTypes, and it is also the type passed to
                // SolutionFactory.CreateDevice in CreateDeviceInternal.
                return "S7_1500_Software_Controller";
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Adds the given article (as software) to the device.
        /// </summary>
        /// <param name="mlfb">Software mlfb to add</param>
        /// <returns>Created software article</returns>
        public override Article AddArticle(string mlfb)
        {
            // A new configurator stack is built on every call, so no option state carries over
            // between articles; the same factory object fills two constructor parameters of the
            // configurator core below.
            SoftwareControllerConfiguratorFactory factory = new SoftwareControllerConfiguratorFactory(new ProductsConfiguratorMetaInfos(SolutionGraph, ProductService, LocaleAppComponent, _textAppComponent, _stateMachineClientApplication, _stateMachineClientBusiness, _changeTrackingService, _logger));
            // Bound to Device, so the options and their persisted values belong to the device this
            // factory is working on; the same instance is given to the persistence manager and to
            // the core.
            FactoryUserSelectionService configuratorService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);
            UserSelectionConfiguratorCore configurator = new UserSelectionConfiguratorCore(UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, Device, configuratorService),
                _changeTrackingService, factory, factory, _textAppComponent, _commercialService, _waitingPopUpService, LocaleAppComponent, _dialogService, configuratorService);
            // The software selection is written before the IPC options; each Try method returns
            // without change when its option is missing from configurator.Model, so a missing
            // option leaves that selection unset instead of throwing.
            TrySetSoftwareControllerArticle(configurator.Model, mlfb);
            TrySetIpcDevice(configurator.Model);
            // The returned article is looked up by mlfb through the base class rather than taken
            // from the configurator.
            return GetCreatedArticle(mlfb);
        }

        /// <inheritdoc />
        /// <summary>
        /// This method is not implemented for the software controller device. You have to use
        /// the add article method without rack and slot information.
        /// </summary>
        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            // Software controller devices have no racks, so this overload always throws; callers
            // must use AddArticle(mlfb).
            throw new NotImplementedException("Device has not racks.");
        }

        /// <inheritdoc />
        /// <summary>
        /// Generates the software controller device based on the given data.
        /// </summary>
        public override Device CreateDeviceInternal(Project project, string name)
        {
            // The device is created with DeviceType, registered in the project through
            // ProjectHelper and flagged with IsOrder set to true before it is returned.
            Device device = SolutionFactory.CreateDevice(name, DeviceType);
            ProjectHelper.AddDevice(SolutionGraph, project, device);
            device.IsOrder = true;
            return device;
        }

        private static void SetAssociateWithIpcOption(IGraph model)
        {
            UserSelectionConfiguratorOptionalBool associateWithIpcOption = SoftwareControllerConfiguratorStructureHelper.GetAssociateWithIpc(model);
            if (associateWithIpcOption == null)
            {
                return;
            }

            associateWithIpcOption.Value = true;
        }

        /// <summary>
        /// Selects the connection's target as the existing IPC; Target must implement
        /// IIdentifiable&lt;string&gt;, otherwise the cast throws InvalidCastException.
        /// </summary>
        private static void SetExistingIpcOption(IGraph model, Connection connection)
        {
            UserSelectionConfiguratorOptionalString existingIpcOption = SoftwareControllerConfiguratorStructureHelper.GetExistingIpcOption(model);
            if (existingIpcOption == null)
            {
                return;
            }

            // FirstOrDefault returns the equal entry from AvailableValues or null, and the
            // fallback writes the raw Id, so the written value equals the target Id either way:
            // with Id "ipc2" and available values "ipc1" and "ipc2" the list entry is used, and
            // with an empty list "ipc2" is still written.
            string availableValue = existingIpcOption.AvailableValues.FirstOrDefault(value => value == ((IIdentifiable<string>)connection.Target).Id);
            existingIpcOption.Value = availableValue ?? ((IIdentifiable<string>)connection.Target).Id;
        }

        /// <summary>
        /// Sets the new-IPC option to false, the counterpart of choosing an existing IPC in
        /// TrySetIpcDevice.
        /// </summary>
        private static void SetNewIpcOption(IGraph model)
        {
            UserSelectionConfiguratorOptionalBool newIpcOption = SoftwareControllerConfiguratorStructureHelper.GetNewIpcOption(model);
            if (newIpcOption == null)
            {
                return;
            }

            newIpcOption.Value = false;
        }

        private void TrySetIpcDevice(IGraph model)
        {
            // Only the first connection of type "SoftwareControllerIpc" is used; with none, all
            // three IPC options keep their current values.
            Connection connection = ConnectionHelper.GetConnections(SolutionGraph, Device, false, null).FirstOrDefault(conn => conn.ConnectionType == "SoftwareControllerIpc");
            if (connection == null)
            {
                return;
            }

            // Order of the writes: association switched on, new IPC switched off, then the
            // existing IPC set to the connection target.
            SetAssociateWithIpcOption(model);
            SetNewIpcOption(model);
            SetExistingIpcOption(model, connection);
        }

        /// <summary>
        /// The mlfb is written as given, without checking it against the option's available values.
        /// </summary>
        private static void TrySetSoftwareControllerArticle(IGraph model, string mlfb)
        {
            UserSelectionConfiguratorOptionalString softwareOption = SoftwareControllerConfiguratorStructureHelper.GetSoftwareOption(model);
            if (softwareOption == null)
            {
                return;
            }

            softwareOption.Value = mlfb;
        }
    }
}
