/*
 * Warns about modules in an ET200_MP device's rack slots that have no front connector among their
 * accessories. The check walks every rack and slot and skips empty slots. It also skips modules in
 * any of the listed electronic article groups, since those are not expected to carry one. For any
 * other module, it searches the accessories for an article in a front-connector group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// Prüft, ob eine elektronische Baugruppe keine aufgesteckte Frontbeschaltung hat.
    /// </summary>
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    public class ElectronicModuleNoFrontConnectRule : BaseDeviceRuleEt200Mp
    {
        public ElectronicModuleNoFrontConnectRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Both group lists are built anew on each call; membership is tested by intersecting
            // them with the article group names from the product service.
            var frontConnectGroup = new List<string>() { "FrontConnector", "FrontConnectorWithCable", "FrontplugModule" };
            var electronicGroup = new List<string>() { "Interfacemodule", "Powermodule", "PowerSupply", "CommunicationModule", "CommunicationProcessor", "FrontConnectorIncluded" };

            var device = GetDevice(deviceGraph);
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                foreach (var slot in deviceGraph.GetSlots(rack))
                {
                    // Init for every slot
                    bool hasFront = false;
                    var module = deviceGraph.GetModule(slot);

                    if (null != module)
                    {
                        // A module in any electronic group skips the accessory search and never
                        // gets a violation.
                        if (!ProductService.GetArticleGroupNames(module.Mlfb).Intersect(electronicGroup).Any())
                        {
                            // The search stops at the first accessory in a front-connector group;
                            // a module with no accessories keeps hasFront false.
                            foreach (Accessory accessory in deviceGraph.GetAccessories(module))
                            {
                                if (ProductService.GetArticleGroupNames(accessory.Mlfb).Intersect(frontConnectGroup).Any())
                                {
                                    hasFront = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }

                        // Each module lacking a front connector gets its own warning, with the
                        // device as parent and the slot as involved object.
                        if (!hasFront)
                        {
                            // Front connect missing
                            ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = module, Rule = this, InvolvedObjects = new object[] { slot } });
                        }
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
