/*
 * Removes a set of ports from a network interface through RemovePortCommandHelper. It reports the
 * devices that held them, together with the ports, as facts. CheckExecuteParameter requires at
 * least one port, while NetworkInterface is passed on as set.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class RemovePortCommand : BusinessCommand
    {
        private const string RemovePort = "SGA.RemovePort";

        protected override string CommandActionContext
        {
            get
            {
                return RemovePort;
            }
        }

        public NetworkInterface NetworkInterface { get; set; }
        public IEnumerable<Port> Ports { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            return Ports != null && Ports.Any();
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The device lookup runs here, before the ports are removed, so it
            // sees the graph with them.
            IEnumerable<Device> devices = Ports.Where(port => port != null).Select(port => NetworkHelper.GetDeviceForPort(SolutionGraph, port)).ToList();
            RemovePortCommandHelper.RemovePorts(SolutionGraph, NetworkInterface, Ports);

            var facts = devices.Cast<object>().ToList();

            if (Ports != null)
            {
                // The ports follow the devices in the facts list, including any null entries.
                facts.AddRange(Ports);
            }

            return new CommandResult {Facts = facts, TransactionContext = new TransactionContext(RemovePort, null, null) };
        }
    }
}
