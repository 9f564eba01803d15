/*
 * Flags any ScalanceXM400 device whose racks together expose more than 24 ports, adding a
 * violation on the device under RuleType Info. The class also implements IAcknowledgebalRule.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
    public class Max24PortsSupportedRule : BaseDeviceRuleScalanceXm400, IAcknowledgebalRule
    {
        public const int MaxSupportedPortsCount = 24;

        public Max24PortsSupportedRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null) { return; }

            var device = GetDevice(deviceGraph);
            if (null == device) { return; }

            // Sums the port counts over all racks of the device. For example, racks with 8, 8 and
            // 10 ports give 26, which exceeds 24 and adds a violation; a total of exactly 24
            // passes.
            int portCount = DeviceHelper.GetRacks(deviceGraph, device).Select(rack => ArticleHelper.GetPorts(deviceGraph, rack)).Select(ports => ports.Count()).Sum();
            if (portCount <= MaxSupportedPortsCount) { return; }

            this.ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => d.DeviceTypeId == "ScalanceXM400");            
        }
    }
}
