/*
 * Updates the slot information on every rack of each ComfortPanelPro device through
 * RuleHelper.SetAndChangeSlots. The device subgraph is replaced only when some rack reported a
 * change. Then ends with MarkAsDone, which AllAutoRulesCompletedRule checks before it fires.
 */
using Cyravex.Business.SelectionTool.Model;

using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Runtime;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.Auto {
	public class SetRackInfosAutoRule : BaseDeviceAutoRule {
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		public override void Then() {
			var solutionGraphs = GetWhenResultObjects<ISolutionGraph>();

			foreach (var solutionGraph in solutionGraphs) {
				var device = GetDevice(solutionGraph);

				var racks = solutionGraph.GetRacks(device);

				var mustBeUpdated = false;
				foreach (var rack in racks) {
					bool hasChanged;
					RuleHelper.SetAndChangeSlots(ProductService, SolutionGraph, device, rack, out hasChanged);
					// Once any rack has changed, the flag stays true and later racks are still
					// processed; for example, changes false, true, false give true.
					mustBeUpdated = mustBeUpdated ? true : hasChanged;
				}
				if (mustBeUpdated)
					RuleHelper.ReplaceDeviceSubGraph(solutionGraph, device, this, SolutionGraph, FactLocator);
			}

			// MarkAsDone runs after the loop even when no graph was queued or nothing changed.
			MarkAsDone<SetRackInfosAutoRule>();
		}

		#region Überschreibungen von BaseRuleBase

		public override bool When() {
			if (!base.When()) {
				return (false);
			}

			return IterateDevices(d => ("ComfortPanelPro" == d.DeviceTypeId));
		}

		#endregion Überschreibungen von BaseRuleBase
	}
}
