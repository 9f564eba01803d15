using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
	/// <summary>
	/// Es duerfen maximal 2 der digitalen 230V-Module vom Typ 6ED1055-1FB10-0BA0 angereiht werden (erwartet, hat keine Datengrundlage)
	/// </summary>
	public class MaxTwoDigitalModulesWith230RCRule : BaseDeviceRuleS7Logo
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="MaxTwoDigitalModulesWith230RCRule"/> class.
		/// </summary>
		public MaxTwoDigitalModulesWith230RCRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
			if (null == device) return;
			var rackOfDevice = deviceGraph.GetRacks(device).FirstOrDefault();  
			if (null == rackOfDevice) return;

			var plugedModules = deviceGraph.GetModulesPluggedInRacks(device);

            // For all modules plugged on the rack, ensure compatibility to the device.
            if (plugedModules.Any(module => module.Mlfb == "6ED1052-1FB00-0BA6" || module.Mlfb == "6ED1052-2FB00-0BA6"))
            {
                // More than 2 gives the error, so for example 3 modules of this order number are
                // rejected while 2 pass.
                if (plugedModules.Count(module => module.Mlfb =="6ED1055-1FB10-0BA0") > 2)
                {
                    // The first module of that order number is shown next to the device in the UI.
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Parent = device,
                        Object = plugedModules.First(module => module.Mlfb == "6ED1055-1FB10-0BA0"),
                        Rule = this,
                    });
                    // Retracting the facts keeps other rules from reporting on this device again
                    // in this pass.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) { return false; }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
	}
}
