/*
 * For each ET200_PRO device, OnDeviceSelected takes the plugged modules of the
 * ElectronicMotorStarter article group and finds the first whose predecessor slot holds a module
 * from the Fswitch or RepairSwitchSaftyLocal group. The helper walks from the module to its slot,
 * then to the predecessor slot, then to the module in it. It returns false as soon as any step
 * yields null. A violation names that motor starter and its slot, after which the device and its
 * graph are retracted from the FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Reports an error for an electronic motor starter plugged right next to an F-switch or a
    /// repair switch with local safety, which the catalog does not offer there.
    /// </summary>
    public class ElectronicMsRightFromFsSlRsRule : BaseDeviceRuleEt200Pro
    {
        public ElectronicMsRightFromFsSlRsRule()
        {
            RuleType = "Error";
        }

        private bool FollowsFswitchOrSafetyLocalRepairSwitch(ISolutionGraph deviceGraph, Module motorStarter)
        {
            var slot = ArticleHelper.GetSlot(deviceGraph, motorStarter);
            // The false argument is passed to GetPredecessorSlot as given. A starter without a
            // slot, or in a slot without a predecessor, counts as not following a switch.
            var preSlot = null == slot ? null : SlotHelper.GetPredecessorSlot(deviceGraph, slot, false);
            var preModule = null == preSlot ? null : SlotHelper.GetModule(deviceGraph, preSlot);
            // Either article group is enough to count as a match.
            return null != preModule
                   && (ProductService.IsMemberOfArticleGroup(preModule.Mlfb, "Fswitch") || ProductService.IsMemberOfArticleGroup(preModule.Mlfb, "RepairSwitchSaftyLocal"));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // FirstOrDefault stops at the first offender, so other motor starters on the same
            // device are not reported.
            var motorStarter = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ElectronicMotorStarter", deviceGraph, ProductService)
                .FirstOrDefault(module => FollowsFswitchOrSafetyLocalRepairSwitch(deviceGraph, module));
            if (null == motorStarter)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { motorStarter, deviceGraph.GetSlot(motorStarter) }
            });
            // Retraction happens only after a violation was added; devices that pass stay in the
            // FactLocator.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            // The && operator skips the device iteration when the base check fails.
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
