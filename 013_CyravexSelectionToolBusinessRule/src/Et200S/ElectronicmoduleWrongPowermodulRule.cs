/*
 * Reports an error for an ET200_S device when an electronic module sits directly after a module in
 * the MotorStarter or PowermoduleMotorstarter article group. For each plugged electronic module
 * the code goes from its slot to the predecessor slot and then to the module plugged there. If any
 * of these links is missing, that module is skipped without a violation.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class ElectronicmoduleWrongPowermodulRule : BaseDeviceRuleEt200S
	{
		public ElectronicmoduleWrongPowermodulRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) 
				return;

			var powerModuleGroupId = new List<string> { "MotorStarter", "PowermoduleMotorstarter" };
			var electronicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ElectronicModule", deviceGraph, ProductService);

			if(!electronicModules.Any())
				return;

			// The loop does not stop at the first hit, so several electronic modules can each add
			// a violation, and the device and graph are retracted once per hit.
			foreach (var electronicModule in electronicModules)
			{
				// get corresponding slot from ElectronicModule
				var electronicModuleSlot = ArticleHelper.GetSlot(deviceGraph, electronicModule);
				if (null == electronicModuleSlot) continue;

				// get predecessor slot
				var powerModuleSlot = SlotHelper.GetPredecessorSlot(deviceGraph, electronicModuleSlot, true);
				if (null == powerModuleSlot) continue;

				// get real module
				var powerModule = SlotHelper.GetModule(deviceGraph, powerModuleSlot);
				if (null == powerModule) continue;


				// error if position of powermodule doesnt fit the correct position relative to the e-slot
				if(ProductService.GetArticleGroupNames(powerModule.Mlfb).ToList().Intersect(powerModuleGroupId).Any())
				{
					ConstraintViolations.Add(new RuleConstraintViolation()
					{
						Object = device,
						Rule = this,
						InvolvedObjects = new object[] { electronicModule },
					});

					FactLocator.Retract(device);
					FactLocator.Retract(deviceGraph);
				}
			}
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}
	}
}
