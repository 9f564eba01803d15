/*
 * Flags an error for an ET200_M device whose ActiveBackplaneBus property is the string "False"
 * when any of its racks holds an article that belongs to both the PluggableAccessory and BusModule
 * article groups. When() first requires the base gate, then passes IterateDevices a filter on
 * DeviceTypeId "ET200_M". A match records one violation and retracts the device and its graph from
 * the fact store.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class ActiveBackplaneBusAccessoriesPluggedRule : BaseDeviceRuleEt200M
    {
        public ActiveBackplaneBusAccessoriesPluggedRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // A missing key or a non-string value becomes null through the as-cast, and null
            // differs from "False", so such devices are skipped.
            if (device.Properties.GetKeyValue("ActiveBackplaneBus") as string != bool.FalseString)
            {
                return;
            }

            var racks = deviceGraph.GetRacks(device).ToList();
            if (!racks.Any())
            {
                return;
            }
            foreach (Rack rack in racks)
            {
                // Slots without a master article yield null and are filtered out before the group
                // lookups.
                if (deviceGraph.GetSlots(rack).Select(slot => deviceGraph.GetMasterArticle(slot)).Where(article => article != null).Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "PluggableAccessory") && ProductService.IsMemberOfArticleGroup(article.Mlfb, "BusModule")).Any())
                {
                    // The return after the retracts ends the rack loop, so a device gets at most
                    // one violation here.
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this});
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
        }
    }
}
