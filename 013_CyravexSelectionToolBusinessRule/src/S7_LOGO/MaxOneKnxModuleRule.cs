using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    /// <summary>
    /// Es darf nur ein KNX-Modul mit LOGO! verwendet werden.
    /// </summary>
    /// <remarks>
    /// Typ: Fehler
    /// </remarks>
    public class MaxOneKnxModuleRule : BaseDeviceRuleS7Logo
	{	
		/// <summary>
		/// Initializes a new instance of the <see cref="MaxOneKnxModuleRule"/> class.
		/// </summary>
		public MaxOneKnxModuleRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

            var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);
            // Two or more modules in the LogoKnx group give one error, which is reported on the
            // device itself.
            if (pluggedModules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "LogoKnx")) > 1)
			{
				ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                });
				// Retracting the facts stops later rules in this pass from reporting again on this
				// device.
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
