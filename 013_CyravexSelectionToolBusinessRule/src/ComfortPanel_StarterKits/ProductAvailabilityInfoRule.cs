/*
 * Reports ComfortPanel_StarterKits devices for which GetDeviceArticleProductAvailability returns
 * false, with the device name as the involved object. The rule runs only after the StarterKits
 * AllAutoRulesCompletedRule fact exists. It checks each selected device directly in
 * OnDeviceSelected instead of queuing it, and its Then inserts its own RulePassedFact.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.ComfortPanel_StarterKits.Auto;
using Cyravex.SelectionTool.Business.Rules.StarterKits;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanel_StarterKits {
	public class ProductAvailabilityInfoRule : BaseProductAvailabilityInfoRule {
		#region Implementation of RuleBase

		#region Overrides of BaseDeviceRule

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			// Without a global solution graph, the device is not checked.
			ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
			if (solutionGraph == null)
				return;

			Device device = GetDevice(deviceGraph);
			if (null == device)
				return;

			// The violation is added here, during device selection, and not in Then.
			if (!GetDeviceArticleProductAvailability(device))
				ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name } });
		}

		#endregion Overrides of BaseDeviceRule

		#endregion Implementation of RuleBase

		#region Overrides of AbstractSelectionRuleBase

		public override void Then() {
			base.Then();

			FactLocator.Insert(new RulePassedFact<ProductAvailabilityInfoRule>(), this);
		}

		#endregion Overrides of AbstractSelectionRuleBase

		#region Overrides of BaseSelectionRuleBase

		public override bool When() {
			if (!base.When())
				return false;

			IEnumerable<IRulePassedFact<AllAutoRulesCompletedRule>> allAutoRulesCompleted = FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
			// An empty result means the auto rules have not completed yet, so this rule waits.
			if (!allAutoRulesCompleted.Any())
				return false;

			return IterateDevices(d => "ComfortPanel_StarterKits" == d.DeviceTypeId);
		}

		#endregion Overrides of BaseSelectionRuleBase
	}
}
