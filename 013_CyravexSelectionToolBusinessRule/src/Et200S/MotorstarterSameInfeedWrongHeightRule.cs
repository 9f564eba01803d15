/*
 * Reports an ET200_S device when a 400V load group contains a module whose "Height" property
 * differs from that of the group's supplying module. The load groups are not built here; they are
 * read from the ILoadGroupsEt200SFact that is resolved for this rule and matched to the device.
 * Without that fact, nothing is checked. Modules of the "DistanceModule" and "BrakeControl" groups
 * are left out of the comparison. The first group that fails adds a single violation, retracts the
 * device and its graph, and ends the check.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: ERROR: Alle Module einer 400V-Lastgruppe (außer Abstandsmodulen und Bremsansteuerungen) müssen
    ///     dieselbe Höhe aufweisen wie das einspeisende Modul.
    ///     Status: OK
    /// </summary>
    public class MotorstarterSameInfeedWrongHeightRule : BaseDeviceRuleEt200S
    {
        public MotorstarterSameInfeedWrongHeightRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var groupsFact = FactLocator
                .Resolve<ILoadGroupsEt200SFact>(this)
                .FirstOrDefault(fact => fact.Device == device);
            if (groupsFact == null) return;

            if (!groupsFact.LoadGroups400V.Any()) return;

            // Groups that have no supplying module are skipped, so a group without an infeed is
            // never reported by this rule.
            foreach (LoadGroupModule group in groupsFact.LoadGroups400V)
            {
                ValueWithUnit height;
                if (null != group.ModuleWithSupply)
                {
                    height = ProductService.GetArticlePropertyValue(group.ModuleWithSupply.Mlfb, "Height");

                    // Example: the infeed height is 200 and the group holds modules of height 200
                    // and 230 plus a spacer of 150. The spacer is filtered out, 230 differs from
                    // 200, so Any returns true.
                    var containsMotorstarterWithWrongHeight = group
                        .Modules
                        .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "DistanceModule") && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "BrakeControl"))
                        .Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Height"))
                        .Any(moduleHeight => height != moduleHeight);

                    if (containsMotorstarterWithWrongHeight)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation()
                        {
                            Object = device,
                            Rule = this,
                        });

                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                        return;
                    }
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
