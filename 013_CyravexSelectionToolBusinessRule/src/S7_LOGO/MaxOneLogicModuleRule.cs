using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
	/// <summary>
	/// Es darf nur ein Logikmodul verwendet werden.
	/// </summary>
	/// <remarks>
	/// Typ: Fehler
	/// </remarks>
	public class MaxOneLogicModuleRule : BaseDeviceRuleS7Logo
	{
		
		/// <summary>
		/// Initializes a new instance of the <see cref="MaxOneLogicModuleRule"/> class.
		/// </summary>
		public MaxOneLogicModuleRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
            var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);

            // Two or more modules in the Cpu group give one error on the device; having none is
            // handled by NoLogicModuleRule.
            if (pluggedModules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu")) > 1)
			{
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                });
				// Retracting the device and graph stops other rules in this pass from reporting on
				// them.
				FactLocator.Retract(device);
				FactLocator.Retract(deviceGraph);
			}
		}

		public override bool When()
		{
			if (!base.When()) { return false; }

		    return IterateDevices(d => "LOGO" == d.DeviceTypeId);
		}
	}
}
