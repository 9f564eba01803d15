using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    /// <summary>
    /// Es darf nur ein AS-Interface-Modul mit LOGO! verwendet werden.
    /// </summary>
    /// <remarks>
    /// Typ: Fehler
    /// </remarks>
    public class MaxOneAsiModuleRule : BaseDeviceRuleS7Logo
	{	
		/// <summary>
		/// Initializes a new instance of the <see cref="MaxOneAsiModuleRule"/> class.
		/// </summary>
		public MaxOneAsiModuleRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

            var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);
            // Two or more modules in the AsInterface group on the device's racks give one error,
            // which is attached to the device and not to a module.
            if (pluggedModules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "AsInterface")) > 1)
			{
				ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                });
				// Retracting the facts keeps other rules from reporting on this device again in
				// this pass.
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
