/*
 * Raises an acknowledgeable warning when an ET200_S device has plugged modules whose article
 * number is in SiwarexModules.GetIncompatibleWithS71500 and the device shares a network with an
 * S7_1500 or S7_1200 device. The module test runs first. Only after it succeeds is the global
 * solution graph resolved and each network of the device expanded to its connected devices. A hit
 * adds a violation but, unlike the error rules here, retracts nothing.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: WARNUNG: Im Gerät sind Siwarex-Module gesteckt, die nicht mit einer S7-1500 kompatibel sind, und
    ///     das Gerät ist über ein Netzwerk mit einer S7-1500 oder S7-1200 verbunden.
    /// </summary>
    public class SiwarexWithS71500Rule : BaseDeviceRuleEt200S, IAcknowledgebalRule
    {
        public SiwarexWithS71500Rule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList().Where(module => SiwarexModules.GetIncompatibleWithS71500.Contains(module.Mlfb)).Any())
            {
                // The networks are looked up in this global graph, not in the per-device graph, so
                // the global graph must be present; a null result throws instead of skipping the
                // device.
                var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
                if (solutionGraph == null)
                    throw new System.NullReferenceException(nameof(solutionGraph));

                if (NetworkHelper.GetNetworks(solutionGraph, device)
                    .SelectMany(network => NetworkHelper.GetConnectedDevices(solutionGraph, network))
                    .Any(d => d.DeviceTypeId == "S7_1500" || d.DeviceTypeId == "S7_1200"))
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
