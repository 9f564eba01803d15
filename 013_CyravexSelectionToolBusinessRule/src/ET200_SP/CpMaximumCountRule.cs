/*
 * Raises an error when an ET200_SP device has more than two modules of the "Et200SpCp" article
 * group plugged in its racks. The modules are collected by SolutionProductHelper. On violation the
 * device and its graph are retracted from FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    ///     Triggers an error if more than two CPs are plugged-in.
    /// </summary>
    public class CpMaximumCountRule : BaseDeviceRuleEt200Sp
    {
        public CpMaximumCountRule()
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
            var solutionDevice = GetDevice(deviceGraph);
            // Despite its name, this list holds "Et200SpCp" modules, not CPUs.
            var plugedCpus =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(solutionDevice, "Et200SpCp", deviceGraph,
                                                                             ProductService).ToList();
            var maxCpCount = 2;

            // Two CPs pass, and three or more fail; for example, a count of 3 exceeds maxCpCount
            // and adds one violation for the whole device.
            if (plugedCpus.Count() <= maxCpCount)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation {Object = solutionDevice, Rule = this});

            FactLocator.Retract(solutionDevice);
            FactLocator.Retract(deviceGraph);
        }
    }
}
