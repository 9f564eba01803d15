/*
 * Raises an error when an S7-300 device has at least one IM361 in its racks but no IM360, then
 * retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class Im361WithoutIm360Rule : BaseDeviceRuleS7300
    {
        public Im361WithoutIm360Rule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
            // Both counts scan the same materialized list, so the rack query runs once; for
            // example two IM361 and zero IM360 give an error, while one of each gives none.
            int countIm361 = modules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im361"));
            int countIm360 = modules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im360"));

            if (countIm361 > 0 && countIm360 == 0)
            {
                ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation(device, this));

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }


        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
