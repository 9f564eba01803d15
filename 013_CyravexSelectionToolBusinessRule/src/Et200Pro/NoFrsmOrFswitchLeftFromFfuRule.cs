/*
 * Sets up an error rule for graphs containing an ET200_PRO device, with a helper that removes, in
 * place, every module in article group "Standard" from a given module list.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class NoFrsmOrFswitchLeftFromFfuRule : BaseDeviceRuleEt200Pro
    {
        public NoFrsmOrFswitchLeftFromFfuRule() { RuleType = "Error"; }

        private void FilterFrequencyConverterModules(IList<Module> frequencyConverterModules, IProductService productService)
        {
            // Without a product service, the list is left unchanged.
            if (null == productService) return;

            //get all standard modules and remove them from the modules collection
            var listFSwitchModules = new List<Module>();
            // Matches are collected first and removed after the loop, because changing a standard
            // list while foreach walks it breaks the enumeration.
            foreach (var frequencyConverterModule in frequencyConverterModules)
            {
                if (productService.IsMemberOfArticleGroup(frequencyConverterModule.Mlfb, "Standard"))
                    listFSwitchModules.Add(frequencyConverterModule);
            }

            frequencyConverterModules.Remove(listFSwitchModules);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
