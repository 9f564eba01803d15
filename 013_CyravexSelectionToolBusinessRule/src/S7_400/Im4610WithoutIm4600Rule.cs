using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    /// <summary>
    /// Warning when an Im4610 module is in a rack but no Im4600 module is.
    /// </summary>
    public class Im4610WithoutIm4600Rule : BaseDeviceRuleS7400
    {
        public Im4610WithoutIm4600Rule()
        {
            RuleType = RuleTypes.Warning;
        }

        /// <summary>
        ///     If a IM-4610 module without a IM-4600 module is used, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var modulesInRack = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
            var modules4610 =
                modulesInRack.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im4610"));
            var modules4600 =
                modulesInRack.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im4600"));
            // Only presence matters; counts are not matched, so one Im4600 covers any number of
            // Im4610 modules.
            if (modules4610 > 0 && modules4600 == 0)
                ConstraintViolations.Add(
                    new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });
        }

        /// <summary>
        ///     Defines whether this rule is checked or not
        /// </summary>
        /// <returns>True if enabled, False if not</returns>
        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
