/*
 * Reports an error for an ET200_S device when a module in PowermodulePmeFpp or PowermodulePmeFpm
 * is followed by a module that is in neither of those groups nor in AvailableForPmeF. For each
 * such module the code resolves its slot, then its successor slot, then the module in that slot. A
 * missing slot or an empty successor skips that module without a violation.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class ModuleNotFittingForPmeFRule : BaseDeviceRuleEt200S
	{
		public ModuleNotFittingForPmeFRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) 
				return;

			#region PMEF
			var pmef = new List<string>()
			{
				"PowermodulePmeFpp",
				"PowermodulePmeFpm"
			};

			// The final argument is false here, while the other rules in this folder that call
			// this helper pass true.
			var pmefModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, pmef, deviceGraph, ProductService, false).ToList();

			if(!pmefModules.Any())
				return;

			foreach (var pmefModule in pmefModules)
			{
				// get corresponding slot from pmefModule
				var pmefSlot = ArticleHelper.GetSlot(deviceGraph, pmefModule);
				if (null == pmefSlot) continue;

				// get successor slot
				var successorSlot = SlotHelper.GetSuccessorSlot(deviceGraph, pmefSlot);
				if (null == successorSlot) continue;

				// get real module
				var successorModule = SlotHelper.GetModule(deviceGraph, successorSlot);
				if (null == successorModule) continue;


				// error if position of module doesnt fit the correct position relative to the pmef-slot
				if(!(ProductService.IsMemberOfArticleGroup(successorModule.Mlfb, "PowermodulePmeFpm") || ProductService.IsMemberOfArticleGroup(successorModule.Mlfb, "PowermodulePmeFpp") || ProductService.IsMemberOfArticleGroup(successorModule.Mlfb, "AvailableForPmeF")))
				{
					// Unlike most errors in this folder, no involved objects are attached, so only
					// the device is reported; the return stops at the first bad successor.
					ConstraintViolations.Add(new RuleConstraintViolation()
					{
						Object = device,
						Rule = this,
					});

					FactLocator.Retract(device);
					FactLocator.Retract(deviceGraph);

					return;
				}
			}
			#endregion
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}
	}
}
