/*
 * Raises an error when an ET200_SP device has a CP plugged but no supported CPU. A CPU counts as
 * supported only if it is in the "Cpu" group and no "OpenController" module is present. All
 * lookups go through HasPluggedMemberOfArticleGroup over the modules plugged in the device's
 * racks.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    ///     Triggers an error if CP is plugged-in and no supported CPU is there.
    /// </summary>
    public class CpSupportedCpuRule : BaseDeviceRuleEt200Sp
    {
        public CpSupportedCpuRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Returns true as soon as one plugged module of the given article group exists in the
        /// device's racks.
        /// </summary>
        private bool HasPluggedMemberOfArticleGroup(ISolutionGraph deviceGraph, Device device, string articleGroup)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                                                                                device,
                                                                                articleGroup,
                                                                                deviceGraph,
                                                                                ProductService).Any();
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionDevice = GetDevice(deviceGraph);

            // The passed fact is inserted before any check, so it exists even for devices that
            // then get a violation.
            FactLocator.Insert(new RulePassedFact<CpSupportedCpuRule>(), this);

            if (!HasPluggedMemberOfArticleGroup(deviceGraph, solutionDevice, "Et200SpCp"))
            {
                return;
            }

            // The device passes only if it has a "Cpu" and no "OpenController". For example, a CP
            // with a CPU passes; a CP alone, or a CP alongside an open controller, is flagged.
            if (!HasPluggedMemberOfArticleGroup(deviceGraph, solutionDevice, "OpenController")
                && HasPluggedMemberOfArticleGroup(deviceGraph, solutionDevice, "Cpu"))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation {Object = solutionDevice, Rule = this});

            FactLocator.Retract(solutionDevice);
            FactLocator.Retract(deviceGraph);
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
    }
}
