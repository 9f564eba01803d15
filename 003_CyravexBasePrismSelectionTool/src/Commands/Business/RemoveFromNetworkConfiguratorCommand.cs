/*
 * Removes the devices passed as the command parameter from the solution graph, then reopens the
 * network configurator that was open before. CanExecuteInternal and ExecuteInternal both extract
 * the devices from the parameter into a shared field. ExecuteInternal removes each device still in
 * the graph, collects facts and undo and redo messages, and hands the last returned state message
 * to the business state machine.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class RemoveFromNetworkConfiguratorCommand : ClipboardCommand
    {
        private string _currentConfigurator;
        private IEnumerable<Device> _devices;

        protected override string CommandActionContext
        {
            get
            {
                return "Remove.Identifiable";
            }
        }

        protected override void ActionAfterTransactionContextAction()
        {
            // The message published after the transaction carries an empty device array, not the
            // removed devices.
            Messenger.Publish(new DevicesRemovedMessage(this, new Device[0]));
            new ShowNetworkConfiguratorCommand().Execute(_currentConfigurator);
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            // Checking also sets _devices; ExecuteInternal then sets the field again from its own
            // parameter.
            SetDevices(parameter);
            return _devices != null && _devices.Any();
        }

        protected override bool CheckExecuteParameter()
        {
            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            RememberCurrentConfigurator();
            SetDevices(parameter);

            IdentifiableMessage undoMessage = null;
            IdentifiableMessage redoMessage = null;
            string transactionMessage = string.Empty;
            var identifiableList = new List<IIdentifiable<string>>();
            var removedDevices = new List<Device>();
            IMessage stateEngineMessage = null;

            foreach (var device in _devices)
            {
                // Devices already gone from the graph are skipped. If none remain, the transaction
                // name stays empty and both messages stay null.
                if (!SolutionGraph.ExistsIdentifiable(device)) continue;

                // Each call overwrites the out values, so the transaction name and state message
                // come from the last device removed; the transaction messages are made anew for
                // every device removed so far.
                var identifiable = Remove(SolutionGraph, device, out stateEngineMessage, out transactionMessage, out undoMessage, out redoMessage);
                removedDevices.Add(device);
                undoMessage = new DevicesRemovedMessage(SolutionGraph, removedDevices);
                redoMessage = new DevicesCreatedMessage(SolutionGraph, removedDevices);

                // Each removed device and its returned identifiable are reported as facts.
                identifiableList.Add(identifiable);
                identifiableList.Add(device);
            }

            if (stateEngineMessage != null)
            {
                // Sent before the transaction context is built, and only when the last removal
                // returned a non-null message.
                StateMachineClientBusiness.Process(stateEngineMessage);
            }

            var transactionContext = new TransactionContext(transactionMessage, undoMessage, redoMessage);

            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = identifiableList
            };
        }

        private void RememberCurrentConfigurator()
        {
            var selectedModuleState = StateMachineClientApplication.GetCurrentState() as ModuleInProjectSelectedState;
            _currentConfigurator = selectedModuleState?.AppModule;
        }

        private void SetDevices(object parameter)
        {
            // A null parameter keeps whatever _devices held from an earlier call; any other value
            // starts from an empty list.
            if (parameter == null)
            {
                return;
            }

            _devices = new List<Device>();
            var devs = parameter as IEnumerable<object>;

            if (devs == null)
            {
                return;
            }

            // OfType keeps only Device items and is evaluated lazily over the passed collection;
            // for example, a list of two devices and a port yields the two devices.
            _devices = devs.OfType<Device>();
        }
    }
}
