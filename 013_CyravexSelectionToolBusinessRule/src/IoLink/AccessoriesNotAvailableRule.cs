/*
 * For each IoLink device the base class selects, records an Info violation when at least one
 * article plugged in its racks has a non-null IoLinkAdditionalPortCount property. No record is
 * made when a device has no plugged articles or when every such value is null, and no conformity
 * is ever added.
 */
using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IoLink
{
    public class AccessoriesNotAvailableRule : BaseDeviceRule, IAcknowledgebalRule
    {
        public AccessoriesNotAvailableRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);

            // ToList materialises the modules once, so Any and the later Select both use the same
            // list.
            var modules = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).ToList();
            if (!modules.Any())
            {
                return;
            }

            var portCounts = modules.Select(module => ProductService.GetPropertyValueById(module.Mlfb, "IoLinkAdditionalPortCount"));
            // All runs over the lazy projection, so ProductService is queried per module and the
            // check stops at the first non-null value.
            var allPortCountsAreNull = portCounts.All(unit => unit.IsNull);

            if (allPortCountsAreNull)
            {
                return;
            }

            var ruleConstraintViolation = new RuleConstraintViolation()
            {
                Object = device,
                Rule = this
            };
            ConstraintViolations.Add(ruleConstraintViolation);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "IoLink" == d.DeviceTypeId);
        }
    }
}
