/*
 * Reports an error when a disconnecting group of an ET200PRO device holds more than one module
 * from the RepairSwitchSaftyLocal and Fswitch article groups. The plugged modules of both groups
 * are gathered first. Each group from CalculationServiceEt200Pro.GetDisconnectionGroups is then
 * checked against that list. At most one violation is added per device, after all groups are
 * scanned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    ///     Check if FSwitches and FRSMs are not in the same Disconnecting Group
    /// </summary>
    public class FswitchFrsmNotInSameGroupRule : BaseDeviceRuleEt200Pro
    {
        public FswitchFrsmNotInSameGroupRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // Both article groups go into one list, so two modules of the same group in one
            // disconnecting group count just like one of each.
            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string>{"RepairSwitchSaftyLocal", "Fswitch"}, deviceGraph, ProductService, false).ToList();
            if (!modules.Any())
            {
                return;
            }
            var disconnectGroups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, deviceGraph, ProductService);
            var containsFswitch = false;
            foreach (var group in disconnectGroups)
            {
                var groupModules = group.Modules.ToList();
                if (!groupModules.Any())
                {
                    continue;
                }
                // Example: a group holding one Fswitch module and one repair-switch module gives a
                // count of 2 and sets the flag, while a single matching module gives 1 and is
                // skipped.
                if (modules.Count(mod => groupModules.Contains(mod)) <= 1)
                {
                    continue;
                }
                containsFswitch = true;
            }
            if (!containsFswitch)
            {
                return;
            }
            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
