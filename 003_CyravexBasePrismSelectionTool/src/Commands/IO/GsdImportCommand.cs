/*
 * Replaces an article's network interfaces with the given NetworkInterface inside a
 * "SGA.GsdImport" transaction. It removes the article's strictly connected interfaces, adds the
 * new interface with its ports and records the port count. It returns the removed interfaces, the
 * device, the article and the new interface as facts.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.IO
{
	public class GsdImportCommand : BusinessCommand
	{
		private const string GsdImport = "SGA.GsdImport";
		public Article Article { get; set; }
		protected override string CommandActionContext => GsdImport;
		public NetworkInterface NetworkInterface { get; set; }
		public int PortsCount { get; set; }

		#region ---BusinessCommand implementation---

		protected override void ActionAfterTransactionContextAction()
		{
		}

		protected override bool CanExecuteInternal(object parameter)
		{
			return true;
		}

		protected override bool CheckExecuteParameter()
		{
			return true;
		}

		protected override CommandResult ExecuteInternal(object parameter)
		{
			// The device is looked up before the old interfaces are removed; if none is found, the
			// lookup is retried after the new interface is added.
			var device = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, NetworkInterface);
			var networkInterfaces =
				NetworkHelper.GetNetworkInterfaces(SolutionGraph, Article, NetworkHelper.ConnectionMode.Strict).ToList();

			#region remove old network-Interfaces

			foreach (var networkInterface in networkInterfaces)
			{
				SolutionGraph.Remove(networkInterface);
			}

			#endregion

			ArticleHelper.AddNetworkInterfaceAndPorts(SolutionGraph, Article, NetworkInterface, null);
			device = device ?? NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, NetworkInterface);
			NetworkInterface.SetProperty("UndefinedPortsCount", PortsCount, true);

			// The device is still null here if neither lookup found one.
			var facts = new List<object>(networkInterfaces) { device, Article, NetworkInterface };

			return new CommandResult
				   {
						   Facts = facts,
						   TransactionContext = new TransactionContext(GsdImport, null, null)
				   };
		}

		#endregion
	}
}
