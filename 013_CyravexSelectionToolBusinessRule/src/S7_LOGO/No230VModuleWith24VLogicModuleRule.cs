using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
	/// <summary>
	/// Bei vorhandenem 24V-Gerät dürfen keine 230V-Module gesteckt werden.
	/// </summary>
	public class No230VModuleWith24VLogicModuleRule : BaseDeviceRuleS7Logo
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="No230VModuleWith24VLogicModuleRule"/> class.
		/// </summary>
		public No230VModuleWith24VLogicModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
			if (null == device) return;
			var rackOfDevice = deviceGraph.GetRacks(device).FirstOrDefault();  
			if (null == rackOfDevice) return;

			var logicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService);

			// is a device with AC power source use and a 230V module plugged
            if (!logicModules.Any() || logicModules.All(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Module230V"))) return;

            // Logic modules themselves are excluded, as are 230V communication and LogoCmr
            // modules, which may sit next to a 24V logic module.
            var pluggedModules = deviceGraph
                .GetModulesPluggedInRacks(device)
                .Where(mod => !logicModules.Contains(mod))
                .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Module230V"))
                .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule"))
                .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "LogoCmr"));

            // Only the first offending module is reported, even when several are plugged.
            if (pluggedModules.Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation()
                {
                    Parent = device, // recommended for a better user experience, so the UI has a high-lighted device next to the module
                    Object = pluggedModules.First(), 
                    Rule = this,
                });
                // Retracting the device and graph stops further rules from reporting on them in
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
