/*
 * Error rule for ET200_MP devices that are not "Standard" failsafe. It flags a device that has
 * modules plugged in its racks and at least one module from article group "Interfacemodule", but
 * none from "ImStandard" or "HighFeature". OnDeviceSelected checks these conditions in order and
 * returns at the first one that clears the device. On a hit it adds a constraint violation and
 * retracts both the device and its graph from the fact locator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    ///     ET200MP|8091
    /// </summary>
    public class FailsafeDeviceWithBasicImRule : BaseDeviceRuleEt200Mp
    {
        public FailsafeDeviceWithBasicImRule()
        {
            RuleType = "Error";
        }

        private static bool HasDeviceModulesPlugged(ISolutionGraph deviceGraph, Device device)
        {
            return deviceGraph.GetModulesPluggedInRacks(device).Any();
        }

        private bool HasPluggedMemberOfArticleGroup(ISolutionGraph deviceGraph, Device device,string articleGroup)
        {
            // The lookup is by article group through the product service, over modules plugged in
            // the device's racks.
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, articleGroup, deviceGraph, ProductService).Any();
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // Any other Failsafe value, including a missing or non-string one, continues to the
            // module checks.
            if (device.Properties.GetKeyValue("Failsafe") as string == "Standard")
            {
                return;
            }
            if (!HasDeviceModulesPlugged(deviceGraph, device))
            {
                return;
            }
            if (!HasPluggedMemberOfArticleGroup(deviceGraph, device, "Interfacemodule"))
            {
                return;
            }
            // An interface module from ImStandard or HighFeature clears the device, so only other
            // interface modules lead to the violation.
            if (HasPluggedMemberOfArticleGroup(deviceGraph, device, "ImStandard"))
            {
                return;
            }
            if (HasPluggedMemberOfArticleGroup(deviceGraph, device, "HighFeature"))
            {
                return;
            }
            // The violation is recorded before the device and its graph are retracted from the
            // fact locator.
            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => ("ET200_MP" == d.DeviceTypeId)));
        }
    }
}
