/*
 * Raises an Error when the rack with Mlfb 6GK5408-8GS00-2AM2 on a ScalanceXM400 device carries
 * more than MaxLhModulesXm408_8C plugged modules matched by IsLhModule. Devices without that rack
 * are not checked. On a violation, the rack and the limit are attached, and both the device and
 * its graph are retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
    public class TooManyLhModulesRule:BaseDeviceRuleScalanceXm400
    {
        private const int MaxLhModulesXm408_8C = 4;

        public TooManyLhModulesRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Matching is by exact string equality against five fixed Mlfbs, so any other article
        /// number, even a close variant, is not counted.
        /// </summary>
        private static bool IsLhModule(Module module)
        {
            return module.Mlfb == "6GK5991-1AE30-8AA0" ||
                   module.Mlfb == "6GK5991-1AE00-8AA0" ||
                   module.Mlfb == "6GK5992-1AQ00-8AA0" ||
                   module.Mlfb == "6GK5992-1AN00-8AA0" ||
                   module.Mlfb == "6GK5992-1AP00-8AA0";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null) { return; }

            Device device = GetDevice(deviceGraph);
            if (null == device) { return; }

            Rack xm408Rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault(rack => rack.Mlfb == "6GK5408-8GS00-2AM2");
            if (null == xm408Rack) { return; }

            int lhMoudlesCount = RackHelper.GetPluggedModules(deviceGraph, xm408Rack).Where(IsLhModule).Count();
            // With the limit of 4, four matching modules pass and a fifth triggers the violation.
            if (lhMoudlesCount <= MaxLhModulesXm408_8C) return;
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                                         Object = device,
                                         Rule = this,
                                         InvolvedObjects = new object[]
                                         {
                                             xm408Rack, MaxLhModulesXm408_8C
                                         }
                                     });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => d.DeviceTypeId == "ScalanceXM400");
        }
    }
}
