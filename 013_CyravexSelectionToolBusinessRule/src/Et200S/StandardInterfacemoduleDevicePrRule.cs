/*
 * Reports a failsafe ET200_S device that has a plugged module from the "InterfacemoduleNoFailsafe"
 * group. A device whose "Failsafe" property is "Standard", or whose "FailsafeType" is
 * "SolutionLocal", is exempt. One violation is added per device, naming only the first such
 * module, and the device and its graph are retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: ERROR: Eine fehlersichere ET200S (nicht Standard, nicht SolutionLocal) darf kein Interfacemodul
    ///     ohne Fehlersicherheit enthalten.
    ///     Status: OK
    /// </summary>
    public class StandardInterfacemoduleDevicePrRule : BaseDeviceRuleEt200S
    {
        public StandardInterfacemoduleDevicePrRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device) return;

            // Both exemptions compare strings. A property value that is not a string fails the
            // as-cast and yields null, so the device is not exempt and the check goes on.
            if (device.Properties.GetKeyValue("Failsafe") as string == "Standard") return;
            if (device.Properties.GetKeyValue("FailsafeType") as string == "SolutionLocal") return;

            var pluggedInterfacemodules = SolutionProductHelper
                .GetPluggedModulesInRacksByArticleGroup(device, "InterfacemoduleNoFailsafe", deviceGraph, ProductService)
                .ToList();

            if (!pluggedInterfacemodules.Any()) return;

            ConstraintViolations.Add(new RuleConstraintViolation(device, this)
            {
                InvolvedObjects = new object[] { pluggedInterfacemodules.First() }
            });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
