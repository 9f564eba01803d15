/*
 * Reports an ET200_S device when one of its plugged modules from the "MotorStarter",
 * "DistanceModule" or "BrakeControl" groups is missing from every 400V load group in the device's
 * ILoadGroupsEt200SFact. The plugged modules are gathered by article group from the device graph,
 * while the load groups come from the fact, so Contains has to find the same modules in both. The
 * first module that is not assigned adds one violation, retracts the device and its graph, and
 * stops the check.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: ERROR: Motorstarter, Abstandsmodule und Bremsansteuerungsmodule einer ET200S-Station müssen
    ///     einer 400V-Lastgruppe (Einspeisung) zugeordnet sein.
    ///     Status: OK
    /// </summary>
    public class TerminalmoduleFirstNoInfeedRule : BaseDeviceRuleEt200S
    {
        public TerminalmoduleFirstNoInfeedRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var articleGroups = new List<string>
            {
                "MotorStarter",
                "DistanceModule",
                "BrakeControl"
            };

            var groupsFact = FactLocator
                .Resolve<ILoadGroupsEt200SFact>(this)
                .FirstOrDefault(fact => fact.Device == device);
            if (groupsFact == null) return;

            var pluggedv400Modules = SolutionProductHelper
                .GetPluggedModulesInRacksByArticleGroups(device, articleGroups, deviceGraph, ProductService, false)
                .ToList();
            if (!pluggedv400Modules.Any()) return;


            foreach (Module v400Module in pluggedv400Modules)
            {
                // Example: with load groups {A, B} and {C}, a plugged brake control D is in
                // neither group, so Any returns false and D triggers the error.
                if (!groupsFact.LoadGroups400V.Any(groups => groups.Modules.Contains(v400Module)))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
