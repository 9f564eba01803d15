using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    /// <summary>
    /// Info rule that can be acknowledged: it flags screw-contact and spring-contact front
    /// connectors mixed on one device.
    /// </summary>
    public class FrontConnectorDifferentTechRule : BaseDeviceRuleS7400, IAcknowledgebalRule
    {
        public FrontConnectorDifferentTechRule()
        {
            RuleType = RuleTypes.Info;
        }

        /// <summary>
        ///     When a front connector of different type is selected, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Unlike the other rules, this one tolerates a missing device.
            if (null == device)
                return;
            // Accessories are collected once and reused for both connector-group lookups.
            var accessoriesInSelectedModules = DeviceHelper.GetAccessoriesInModules(deviceGraph, device);
            var frontconnectorScrewedContacts = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new[] {"FrontConnectorScrewContacts"}, deviceGraph,
                ProductService, accessoriesInSelectedModules).ToList();
            var frontconnectorSpringContacts = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new[] {"FrontConnectorSpringContacts"},
                deviceGraph, ProductService, accessoriesInSelectedModules).ToList();
            // Either kind alone passes; only a mix raises the notice.
            if (frontconnectorScrewedContacts.Any() && frontconnectorSpringContacts.Any())
                ConstraintViolations.Add(new RuleConstraintViolation(device, this));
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
