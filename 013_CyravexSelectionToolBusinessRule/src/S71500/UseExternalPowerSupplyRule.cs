/*
 * Works in two phases for S7-1500 devices once AllAutoRulesCompletedRule is marked done.
 * OnDeviceSelected only records each device graph in WhenResults. Then reads those graphs back and
 * asks the 24 V calculation service whether any recursively plugged module needs a 2L network
 * interface. If one does, it adds an Info violation with navigation to the Dc24VoltConfigurator.
 * The rule then marks itself done.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.S71500.Auto;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class UseExternalPowerSupplyRule : BaseDeviceRuleS71500, IAcknowledgebalRule, IRuleWithNavigation
	{
		public UseExternalPowerSupplyRule()
		{
			RuleType = "Info";
		}

		public string ModuleName => "Dc24VoltConfigurator";

		public string TextId => "SolutionNavigation.Dc24VConfigurator";

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		public override void Then()
		{
			base.Then();

			foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				var device = GetDevice(deviceGraph);
				var modules = DeviceHelper.GetPluggedModulesRecursively(deviceGraph, device);
				var dc24VCalculationService = CalculationServiceLocator.GetDc24VoltCalculationService(ProductService);
				var useExternalPowerSupply = modules.Any(m => dc24VCalculationService.NeedsNetworkInterface2L(deviceGraph, m));

				if (useExternalPowerSupply)
				{
					ConstraintViolations.Add(new RuleConstraintViolation
					{
						Object = device,
						Rule = this
					});
				}
			}

			// Runs after the loop, so completion is recorded even when no device was flagged.
			MarkAsDone<UseExternalPowerSupplyRule>();
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			// Until AllAutoRulesCompletedRule is marked done, this rule does not fire at all.
			if (!IsDone<AllAutoRulesCompletedRule>())
			{
				return false;
			}

			return
				IterateDevices(d => d.DeviceTypeId == "S7_1500");
		}
	}
}
