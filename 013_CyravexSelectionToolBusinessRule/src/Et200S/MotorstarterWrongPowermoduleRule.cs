/*
 * Reports an error on an ET200_S device for each motor starter whose preceding module belongs to a
 * forbidden article group. For every motor starter in the racks it finds the starter's slot, then
 * the predecessor slot through SlotHelper.GetPredecessorSlot with true as the third argument, then
 * the module plugged there. Any null along that chain skips only that starter. The predecessor's
 * article group names are intersected with the forbidden list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class MotorstarterWrongPowermoduleRule : BaseDeviceRuleEt200S
    {
        public MotorstarterWrongPowermoduleRule()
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

            // A match on any one of these four group names is enough for a violation.
            var forbiddenModuleGroups = new List<string>
            {
                "ElectronicModule",
                "FunctionModule",
                "IoLinkMaster",
                "PowermoduleElectronic"
            };

            var motorstarters = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "MotorStarter", deviceGraph, ProductService);

            if (!motorstarters.Any())
            {
                return;
            }

            foreach (var motorstarter in motorstarters)
            {
                var motorstarterSlot = ArticleHelper.GetSlot(deviceGraph, motorstarter);

                if (null == motorstarterSlot)
                {
                    continue;
                }

                // The module found here is the one treated as the motor starter's power module in
                // the checks below.
                var powermoduleSlot = SlotHelper.GetPredecessorSlot(deviceGraph, motorstarterSlot, true);

                if (null == powermoduleSlot)
                {
                    continue;
                }

                var powermodule = SlotHelper.GetModule(deviceGraph, powermoduleSlot);

                if (null == powermodule)
                {
                    continue;
                }

                var pmArticleGroups = ProductService.GetArticleGroupNames(powermodule.Mlfb).ToList();

                // No return follows the violation, so each offending motor starter adds its own
                // entry naming it, and the device and graph are retracted again for each one.
                if (pmArticleGroups.Intersect(forbiddenModuleGroups).Any())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this, InvolvedObjects = new object[] { motorstarter } });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
