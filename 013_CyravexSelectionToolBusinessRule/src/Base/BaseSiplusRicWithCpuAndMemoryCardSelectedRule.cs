/*
 * Warning rule, marked acknowledgeable, for devices that carry a SIPLUS RIC software accessory. It
 * flags the device when a CPU or interface module in any rack has a memory card among its
 * accessories.
 */
using System.Linq;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public class BaseSiplusRicWithCpuAndMemoryCardSelectedRule : PureBaseDeviceRule, IAcknowledgebalRule
    {
        public BaseSiplusRicWithCpuAndMemoryCardSelectedRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var affectedDevice = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, affectedDevice, false);

            var accessories = DeviceHelper.GetArticles<Accessory>(deviceGraph, affectedDevice, false);

            // Devices without a SIPLUS RIC accessory are left alone before any rack is scanned.
            if (!accessories.Any(accessory => ProductService.IsMemberOfDeviceType(accessory.Mlfb, DeviceTypes.Software.SiplusRic)))
            {
                return;
            }

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(deviceGraph, rack);
                foreach (var module in pluggedModules)
                {
                    // Only CPU and interface modules are checked for memory cards.
                    if (ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.CPU) ||
                        ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.Interfacemodule))
                    {
                        var moduleAccessories = ModuleHelper.GetAccessories(deviceGraph, module);

                        if (ContainsMemoryCard(moduleAccessories))
                        {
                            ConstraintViolations.Add(new RuleConstraintViolation(affectedDevice, this));
                            // The break leaves only the module loop. A device can therefore get
                            // one violation for each rack that holds such a module.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when any accessory belongs to the MemoryCard article group. An empty list gives
        /// false.
        /// </summary>
        private bool ContainsMemoryCard(IEnumerable<Accessory> accessories)
        {
            return accessories.Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, ArticleProperties.Values.ArticleGroup.MemoryCard));
        }
    }
}
