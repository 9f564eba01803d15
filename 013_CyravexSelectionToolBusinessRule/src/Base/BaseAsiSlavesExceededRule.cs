using System;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Base {
	/// <summary>
	///   Prueft ob die max. Anzahl von 31 Slaves bei AS-Interface verwendet wurden.
	/// </summary>
	/// <remarks>
	///   31 ist bei einem größeren Netzwerk das Limit für AS-Interface Anzahl an Teilnehmern. 
	/// </remarks>
	public class BaseAsiSlavesExceededRule : PureBaseDeviceRule, IAcknowledgebalRule {
		/// <summary>
		/// Info rule, acknowledgeable, for an AS-Interface network with more than 31 slave
		/// articles.
		/// </summary>
		public BaseAsiSlavesExceededRule() {
			RuleType = "Info";
		}

		/// <summary>
		///   Diese Methode ist ausschlaggebend ob diese Regel in einem SolutionGraph angewendet wird.
		/// </summary>
		/// <param name="deviceGraph">SolutionGraph eines Geraetes</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			if (deviceGraph == null)
				return;

			var device = GetDevice(deviceGraph);

			if (null == device)
				return;

			// Graph and device are stored together, so Then does not need to look the device up
			// again.
			WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device}, this));
		}


		public override void Then() {
			base.Then();

			var objectList = GetWhenResultObjects<object[]>();

			foreach (object[] ruleGroup in objectList) {
				var whenSolutionGraph = ruleGroup[0] as ISolutionGraph;
				var whenDevice = ruleGroup[1] as Device;

				if (whenSolutionGraph == null || (whenDevice == null))
					continue;

				var racks = whenSolutionGraph.GetRacks(whenDevice).ToList();

				if (!racks.Any())
					continue;

				foreach (var rack in racks) {
					// Only modules whose type is AsInterfaceMaster can open an AS-Interface
					// network.
					var modules = whenSolutionGraph.GetPluggedModules(rack).Where
						(module => this.ProductService.IsMemberOfDeviceType(module.Mlfb, "AsInterfaceMaster"));

					foreach (var module in modules) {
						// Only the first AS-Interface network found for a module is counted.
						var network = SolutionGraph.GetNetworks(module).FirstOrDefault(candidate => candidate.NetworkType == "AsInterface");

						if (network == null)
							continue;

						var articles = SolutionGraph.GetSlaveNetworkInterfaces(network).Select(
									   nInterface => SolutionGraph.GetArticleForNetworkInterface(nInterface)).Distinct().ToList();

						if (articles.Count <= 31)
							continue;

						ConstraintViolations.Add(new RuleConstraintViolation {
							Object = whenDevice,
							InvolvedObjects = new object[] {whenDevice.DeviceTypeId},
							Rule = this
						});

						// After the first network over the limit, the whole pass ends, so there is
						// at most one violation per run and later devices are not checked.
						return;
					}
				}
			}
		}
	}
}
