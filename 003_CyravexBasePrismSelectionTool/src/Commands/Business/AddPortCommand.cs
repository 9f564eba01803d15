/*
 * Adds one port to a network interface in the solution graph. When the port takes the place of an
 * undefined one, it also lowers the interface's "UndefinedPortsCount" property, never below zero.
 * Callers set NetworkInterface and Port before running. The result reports the owning device, the
 * interface and the port as facts.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class AddPortCommand : BusinessCommand
    {
        private const string AddPort = "SGA.AddPort";

        protected override string CommandActionContext
        {
            get
            {
                return AddPort;
            }
        }

        /// <summary>
        /// True when the added port replaces an undefined port, which makes ExecuteInternal lower
        /// the count.
        /// </summary>
        public bool FromUndefinedPort { get; set; }

        public NetworkInterface NetworkInterface { get; set; }
        public Port Port { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            return NetworkInterface != null && Port != null;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            NetworkHelper.AddPorts(SolutionGraph, NetworkInterface, new List<Port>
                                                                    {
                                                                        Port
                                                                    });

            Device device = NetworkHelper.GetDeviceForPort(SolutionGraph, Port);

            if (FromUndefinedPort)
            {
                int? val = NetworkInterface.Properties.GetKeyValueAsInt32("UndefinedPortsCount");
                // Lifted nullable arithmetic: a stored 3 becomes 2, and a stored 0 becomes -1 and
                // is clamped back to 0. A missing value stays null, fails the comparison below and
                // is written back as null.
                val = val - 1;

                if (val < 0)
                {
                    val = 0;
                }

                NetworkInterface.SetProperty("UndefinedPortsCount", val, true);
            }

            return new CommandResult { Facts = new List<object> { device, NetworkInterface, Port }, TransactionContext = new TransactionContext(AddPort, null, null) };
        }
    }
}
