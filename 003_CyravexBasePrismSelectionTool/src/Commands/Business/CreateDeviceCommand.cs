namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Exceptions;

    using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
    using Cyravex.Base.Windows.SelectionTool;
    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Messaging;
    using Cyravex.Transaction;

    /// <summary>
    /// Create a new device with <see cref="DeviceType"/> below <see cref="Target"/>.
    /// Goes to the properties of the created device afterwards.
    /// </summary>
    public class CreateDeviceCommand : BusinessCommand
    {
        #region Constants

        private const string CreateDeviceErrorText = "SolutionGraphCommands.CreateDevice.ErrorText";
        private const string CreateDeviceErrorTitle = "SolutionGraphCommands.CreateDevice.ErrorTitle";
        private const string DeviceCreate = "SGA.DeviceCreate";

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the action context.
        /// </summary>
        /// <value>
        /// The action context.
        /// </value>
        protected override string CommandActionContext => $"create device of type '{this.DeviceType}'";

        /// <summary>
        /// Gets the created device. Available after execute the command.
        /// </summary>
        /// <value>The created device.</value>
        public Device CreatedDevice { get; private set; }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the optional text identifier that is used as the title . Set this property of a complex device to override the title, which represents the subgraph of this device.
        /// </summary>
        public string OptionalTextId { get; set; }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public Project Target { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Action after the transaction context
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
            var application = ServiceLocator.GetInstance<IProductApplicationService>();
            GoToAppModuleHelper.GoToDeviceProperties(this, this.CreatedDevice, this.SolutionGraph, application, this.StateMachineClientBusiness, this.StateMachineClientApplication);
        }

        /// <summary>
        /// Determines whether this instance can execute internal the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// Determine whether the command can execute.
        /// </returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Checks the execute parameter.
        /// </summary>
        /// <returns>
        /// Check command relevant parameters.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
            if (null == this.Target)
            {
                // A missing project is logged, not thrown; the command falls back to the default
                // project.
                this.Logger.Error(new CommandException("project not set as command property"), this);
                var solution = this.SolutionGraph.GetDefaultProject();

                if (null == solution)
                {
                    this.Logger.Error(new CommandException("solution could not be found"), this);
                    this.DialogService.ShowLocalizedMessageBox(
                        this.TextProvider,
                        CreateDeviceErrorText,
                        CreateDeviceErrorTitle,
                        string.Empty,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);

                    // Returning false stops execution without an exception after the user has been
                    // shown the error dialog.
                    return false;
                }

                // Setting Target here means a later run of the same instance reuses this project.
                this.Target = solution;
            }

            if (null == this.Target)
            {
                throw new CommandException("target is null");
            }

            if (string.IsNullOrEmpty(this.DeviceType))
            {
                throw new CommandException("device type not set as command property");
            }

            if (null == this.ProductService.GetDeviceFamily(this.DeviceType))
            {
                throw new CommandException($"Unknown device type '{this.DeviceType}' in create device command.");
            }

            return true;
        }

        /// <summary>
        /// Executes the internal command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// The execution result of the command.
        /// </returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            var deviceName = BusinessCommandHelper.CreateDeviceName(
                this.ProductService,
                this.SolutionGraph,
                this.Target,
                this.DeviceType,
                this.LocaleAppComponent.CurrentCulture,
                this.OptionalTextId);
            // The name is adjusted after the base name is built so that it does not clash with
            // existing devices in the target.
            var adjustedDeviceName = BusinessCommandHelper.AdjustDeviceName(this.SolutionGraph, this.Target, deviceName, string.Empty);

            this.CreateDevice(adjustedDeviceName);

            // update last write time
            BusinessCommandHelper.UpdateLastWriteTime(this.SolutionGraph, this.CreatedDevice);

            var context = new TransactionContext(
                DeviceCreate,
                new DevicesCreatedMessage(this, new[] { this.CreatedDevice }),
                new DevicesRemovedMessage(this, new[] { this.CreatedDevice }));

            // CreatedDevice is always listed first; derived classes add their facts after it
            // through GetAdditionalFacts.
            return new CommandResult { Facts = new[] { this.CreatedDevice }.Concat(this.GetAdditionalFacts()), TransactionContext = context };
        }

        /// <summary>
        /// CreatedDevice must be set before OnDeviceCreated so that overrides can read it.
        /// ActionAfterTransactionContextAction also needs it to open the device properties.
        /// </summary>
        private void CreateDevice(string prepairedDeviceName)
        {
            var factory = this.DeviceFactoryService.GetFactory(this.DeviceType, this.SolutionGraph);
            var device = factory.CreateDevice(this.Target, prepairedDeviceName);
            this.CreatedDevice = device;
            this.OnDeviceCreated(factory);
        }

        /// <summary>
        /// Gets the additional facts.
        /// </summary>
        /// <returns>All additional facts of this command.</returns>
        protected virtual IEnumerable<Identifiable> GetAdditionalFacts()
        {
            // The base command reports only the created device.
            return Enumerable.Empty<Identifiable>();
        }

        /// <summary>
        /// Occurs when a device got created in <see cref="ExecuteInternal"/>.
        /// </summary>
        /// <param name="factory">The used factory.</param>
        protected virtual void OnDeviceCreated(IDeviceFactory factory)
        {
        }

        #endregion
    }
}
