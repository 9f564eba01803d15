/*
 * Cuts the selected devices. It first copies them to the clipboard with
 * CopyFromNetworkConfiguratorCommand, then removes every device still in the solution graph and
 * returns one transaction context whose messages cover all the removed devices. The app module of
 * the current state is recorded before removal when that state is a ModuleInProjectSelectedState.
 * After the transaction action, an empty DevicesRemovedMessage is published and the network
 * configurator is reopened with that module.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Command for copying or cutting a slot, network, subnetwork to the clipboard
    /// </summary>
    public class CutFromNetworkConfiguratorCommand : ClipboardCommand
    {
        /// <summary>
        /// Holds the recorded app module, which is null when the current state is not a
        /// ModuleInProjectSelectedState.
        /// </summary>
        string _currentConfigurator;
        private IEnumerable<Device> _devices;

       protected override string CommandActionContext
        {
            get { return "CutCommand"; }
        }

       protected override void ActionAfterTransactionContextAction()
        {
            //remove old NC
            Messenger.Publish(new DevicesRemovedMessage(this, new Device[0]));

            //start configurator again
            new ShowNetworkConfiguratorCommand().Execute(_currentConfigurator);
        }

        /// <inheritdoc><cref>BaseCommand.CanExecute</cref></inheritdoc>
        protected override bool CanExecuteInternal(object parameter)
        {
            SetDevices(parameter);
            return _devices != null && _devices.Any();
        }

       protected override bool CheckExecuteParameter()
        {
            return true;
        }

       protected override CommandResult ExecuteInternal(object parameter)
        {
            // The module is recorded here so that ActionAfterTransactionContextAction can reopen
            // the configurator with it.
            RememberCurrentConfigurator();

            SetDevices(parameter);
            //All checks are already done in the cut command => only copy remains
            var copyCommand = new CopyFromNetworkConfiguratorCommand();
            // The copy runs before removal with the same parameter, so the clipboard receives the
            // devices while they are still in the graph.
            copyCommand.Execute(parameter);

            return RemoveIdentifiable();
        }

        private void RememberCurrentConfigurator()
        {
            var currentState = StateMachineClientApplication.GetCurrentState() as ModuleInProjectSelectedState;

            _currentConfigurator = currentState?.AppModule;
        }

        private CommandResult RemoveIdentifiable()
        {
            IdentifiableMessage removeMessage = null;
            IdentifiableMessage addMessage = null;
            string actionContext = string.Empty;

            var facts = new List<IIdentifiable<string>>();
            var removedDevices = new List<Device>();

            foreach (var device in _devices)
            {
                // Devices that are no longer in the graph are skipped and add no facts.
                if (!SolutionGraph.ExistsIdentifiable(device))
                    continue;

                IMessage factoryMessage;
                // The remove and add messages returned here are replaced right after by messages
                // naming every device removed so far.
                var identifiableToSelect = Remove(SolutionGraph, device, out factoryMessage, out actionContext, out removeMessage, out addMessage);
                removedDevices.Add(device);
                removeMessage = new DevicesRemovedMessage(SolutionGraph, removedDevices);
                addMessage = new DevicesCreatedMessage(SolutionGraph, removedDevices);

                facts.Add(identifiableToSelect);
                facts.Add(device);
            }

            // The action context comes from the last removed device and the messages name every
            // removed device; with no devices removed, both messages are null and the context is
            // empty.
            var transactionContext = new TransactionContext(actionContext, removeMessage, addMessage);
            return new CommandResult
                   {
                       TransactionContext = transactionContext,
                       Facts = facts
                   };
        }

        /// <summary>
        /// Uses the same rules as the copy command: a null parameter keeps the previous devices,
        /// and a parameter that is not an enumerable of objects gives an empty list.
        /// </summary>
        private void SetDevices(object parameter)
        {
            if (parameter == null)
                return;

            _devices = new List<Device>();
            var parameters = parameter as IEnumerable<object>;
            if (parameters == null)
                return;

            _devices = parameters.OfType<Device>();
        }
    }
}
