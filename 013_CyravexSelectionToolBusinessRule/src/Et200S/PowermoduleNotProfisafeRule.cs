/*
 * Applies only to ET200_S devices whose FailsafeType property is the string ProfiSafe, and checks
 * every plugged Powermodule against a list of allowed article groups. The first power module
 * outside the list adds an error naming it and retracts the device and graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class  PowermoduleNotProfisafeRule : BaseDeviceRuleEt200S
	{
		public PowermoduleNotProfisafeRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) 
				return;

			var failsafeType = device.Properties.GetKeyValue("FailsafeType") as string;

			if (failsafeType != "ProfiSafe")
			{
				return;
			}

			var pluggedPowermodules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Powermodule", deviceGraph, ProductService).ToList();

			// no powermodules exists, break
			if(!pluggedPowermodules.Any())
				return;

			foreach (var powerModule in pluggedPowermodules)
			{
				var groupNames = ProductService.GetArticleGroupNames(powerModule.Mlfb).ToList();
				// A module passes if it is in PowermoduleElectronic, PowermodulePmdFprofisafe,
				// ContactMultiplier or PowermodulePmdF2, or in both PowermoduleMotorstarter and
				// Standard. For example, a module in PowermoduleMotorstarter without Standard is
				// rejected.
				if(!groupNames.Contains("PowermoduleElectronic")
				   && !groupNames.Contains("PowermodulePmdFprofisafe")
				   && !groupNames.Contains("ContactMultiplier")
				   && !groupNames.Contains("PowermodulePmdF2")
				   && (!groupNames.Contains("PowermoduleMotorstarter") || !groupNames.Contains("Standard")) )
				{
					ConstraintViolations.Add(new RuleConstraintViolation
					{
						Object = device,
						Rule = this,
						InvolvedObjects = new object[] { powerModule }
					});

					FactLocator.Retract(device);
					FactLocator.Retract(deviceGraph);

					return;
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
