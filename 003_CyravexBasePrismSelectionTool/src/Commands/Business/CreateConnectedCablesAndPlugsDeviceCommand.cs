using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Creates the connected cables and plugs device.
    /// </summary>
    public class CreateConnectedCablesAndPlugsDeviceCommand : BusinessCommand
    {
        protected override string CommandActionContext { get; } = "CreateConnectedCablesAndPlugsDeviceCommand";

        /// <summary>
        /// Gets or sets the current device.
        /// </summary>
        /// <value>The current device.</value>
        public Device SourceDevice { get; set; }

        /// <summary>
        /// Nothing to do since the execution did not create any changes.
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
            //Since the execution did not create any changes, there is nothing to do.
        }

        /// <summary>
        /// Determines whether this instance can execute in its current state.
        /// </summary>
        /// <param name="parameter">Additional parameter for the execute process.</param>
        /// <returns><c>True</c> if the command can be executed, otherwise <c>False</c>.</returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            // The same check is used for CanExecute, so the command is disabled instead of
            // throwing.
            return CheckExecuteParameter();
        }

        /// <summary>
        /// Checks the parameters.
        /// </summary>
        /// <returns><c>True</c> if the parameters are correct, otherwise <c>False</c>.</returns>
        protected override bool CheckExecuteParameter()
        {
            if (null == SourceDevice)
            {
                return false;
            }

            var project = SolutionGraph.GetProject(SourceDevice);

            var devices = SolutionGraph.GetDevices(project);

            // A project holds at most one cables-and-plugs device; the command is unavailable once
            // one exists.
            return devices.All(s => s.DeviceTypeId != "CableAndPlug");
        }

        /// <summary>
        /// Adds one device cables and plugs device to project.
        /// </summary>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            var project = SolutionGraph.GetProject(SourceDevice);
            var deviceFactory = DeviceFactoryService.GetFactory("CableAndPlug", SolutionGraph);

            var initialMessage = BusinessCommandHelper.CreateDeviceName(ProductService, SolutionGraph, project, "CableAndPlug", LocaleAppComponent.CurrentCulture, null);
            // The generated name is adjusted against the project so it does not clash with
            // existing device names.
            var deviceName = BusinessCommandHelper.AdjustDeviceName(SolutionGraph, project, initialMessage);
            var device = deviceFactory.CreateDevice(project, deviceName);
            
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, device);

            return new CommandResult
            {
                Facts = new List<object> { device },
                TransactionContext = new TransactionContext(CommandActionContext)
            };
        }
    }
}
