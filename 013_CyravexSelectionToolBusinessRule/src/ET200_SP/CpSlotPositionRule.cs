/*
 * Raises an error for each CP ("Et200SpCp") module whose directly preceding slot on the same rack
 * is empty or holds something other than a CPU, another CP or a DP master interface. Because a CP
 * is an allowed predecessor, a run of CPs directly behind a CPU passes. Each misplaced CP adds its
 * own violation and retracts the device and graph again. A RulePassedFact is inserted at the end
 * in every case.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    ///     Triggers an error if CP is not positioned after CPU or after another CP.
    /// </summary>
    public class CpSlotPositionRule : BaseDeviceRuleEt200Sp
    {
        public CpSlotPositionRule()
        {
            RuleType = "Error";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d =>
                                  {
                                      return "ET200_SP" == d.DeviceTypeId;
                                  });
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            foreach (var solutionRack in deviceGraph.GetRacks(device))
            {
                foreach (var slot in deviceGraph.GetSlots(solutionRack))
                {
                    var module = deviceGraph.GetModule(slot);

                    if (null == module)
                    {
                        continue;
                    }

                    if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "Et200SpCp"))
                    {
                        continue;
                    }

                    // The predecessor is found by position minus one; for example, a CP in slot
                    // position 3 is checked against position 2.
                    var previousSlot = deviceGraph.GetSlot(solutionRack, slot.SlotPositionInRack - 1);
                    var previousSlotModule = deviceGraph.GetModule(previousSlot);

                    // An empty predecessor slot fails the check, so a gap between the CPU and the
                    // CP is reported.
                    if (previousSlotModule != null && IsAllowedPredecessor(previousSlotModule))
                    {
                        continue;
                    }

                    // The device is the violation object and the offending CP is listed as
                    // involved, so several CPs on one device give separate violations.
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[]
                        {
                            module
                        }
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }

            // This fact is inserted even when violations were added above.
            FactLocator.Insert(new RulePassedFact<CpSlotPositionRule>(), this);
        }

        /// <summary>
        /// Three groups qualify: "Cpu", "Et200SpCp" (which allows CP chains) and
        /// "DpMasterInterface".
        /// </summary>
        private bool IsAllowedPredecessor(Module previousSlotModule)
        {
            return ProductService.IsMemberOfArticleGroup(previousSlotModule.Mlfb, "Cpu")
                   || ProductService.IsMemberOfArticleGroup(previousSlotModule.Mlfb, "Et200SpCp")
                   || ProductService.IsMemberOfArticleGroup(previousSlotModule.Mlfb, "DpMasterInterface");
        }
    }
}
