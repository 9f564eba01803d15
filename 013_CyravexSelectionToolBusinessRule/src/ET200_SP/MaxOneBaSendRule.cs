/*
 * Reports an Error on an ET200_SP device that has more than one BA-Send module plugged in its
 * racks, then retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class MaxOneBaSendRule : BaseDeviceRuleEt200Sp
    {

        public MaxOneBaSendRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var moduleCount = device.GetPluggedModulesInRacksByArticleGroup("BA-Send", deviceGraph, ProductService).Count();

            // Zero or one BA-Send module passes. A count of 2 records one violation for the device
            // without naming the modules.
            if (moduleCount <= 1)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            // ReSharper disable once SuspiciousTypeConversion.Global
            FactLocator.Retract(device);
            // ReSharper disable once SuspiciousTypeConversion.Global
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
