/*
 * Two Info rules check the 24 V supply of S7-1500 devices. NoPowerModuleRule requires a module of
 * the Powermodule group among the modules plugged in the device's racks, and offers navigation to
 * the Dc24VoltConfigurator. NoPowerSupplyRule requires that every rack has a slot holding a
 * PowerSupply article. Both name the offending rack as the involved object.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class NoPowerModuleRule : BaseDeviceRuleS71500, IAcknowledgebalRule, IRuleWithNavigation
	{
		public NoPowerModuleRule()
		{
			RuleType = "Info";
		}

		public string ModuleName => "Dc24VoltConfigurator";

		public string TextId => "SolutionNavigation.Dc24VConfigurator";

		private bool IsPowerModule(Module module)
		{
			return ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule");
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			var rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault();

			// A device without racks raises no violation.
			if (null == rack)
			{
				return;
			}

			// Modules from all racks are searched, but the violation cites only the first rack.
			if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any(IsPowerModule))
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[]
					{
						rack
					}
				});
			}
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return
				IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}

	public class NoPowerSupplyRule : BaseDeviceRuleS71500, IAcknowledgebalRule
	{
		public NoPowerSupplyRule()
		{
			RuleType = "Info";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device))
			{
				// Passes when any slot of this rack holds any article of the PowerSupply group; a
				// rack without slots fails.
				if (!RackHelper.GetSlots(deviceGraph, rack).Any(slot => SlotHelper.GetArticles(deviceGraph, slot).Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply"))))
				{
					ConstraintViolations.Add(new RuleConstraintViolation
					{
						Object = device,
						Rule = this,
						InvolvedObjects = new object[]
						{
							rack
						}
					});

					// Stops at the first rack without a supply, so a device gets at most one
					// violation.
					return;
				}
			}
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return
				IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}
}
