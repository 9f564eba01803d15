using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    /// <summary>
    /// Error rule: with either listed logic module present, at most two modules with the named
    /// order number may be plugged.
    /// </summary>
    public class MaxTwoDigitalModulesWith230RCRule : BaseDeviceRuleS7Logo8
    {
        public MaxTwoDigitalModulesWith230RCRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (ReferenceEquals(null, device))
                return;

            Rack rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (ReferenceEquals(null, rack))
                return;

            IEnumerable<Module> modules = deviceGraph.GetModulesPluggedInRacks(device);

            if (modules.Any(module => module.Mlfb == "6ED1052-1FB00-0BA6" || module.Mlfb == "6ED1052-2FB00-0BA6"))        // Module 6ED1052-1FB00-0BA6 and 6ED1052-2FB00-0BA6 only can only built in with up to 2 24DI AC 24 / 230V 6ED1055-1FB10-0BA0 modules into complete device
            {
                // Exactly two is still allowed; the third one triggers the error.
                if (modules.Count(module => module.Mlfb == "6ED1055-1FB10-0BA0") > 2)   // 6ED1055-1FB10-0BA0 are 24DI AC 24 / 230V modules
                {
                    // Zu viele digitale Eingangsmodule an LOGO8++/LOGO8.3 Logikmodul
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Parent = device,
                        Object = modules.First(module => module.Mlfb == "6ED1055-1FB10-0BA0"),
                        Rule = this,
                    });
                    // Retracting device and graph stops further rules from evaluating this device.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}
