/*
 * Raises an acknowledgeable informational notice when an ET200_SP device carries a module with one
 * fixed article number together with an energy meter outside the "Siplus" group. OnDeviceSelected
 * only records its findings as a when-result array, and Then later turns each stored array into a
 * violation. The two methods must therefore agree on the array layout.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class EnergyMeterAdressSpaceChangedRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        public EnergyMeterAdressSpaceChangedRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);
            var device = GetDevice(deviceGraph);
            if (device == null) return;

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            // The match is an exact string comparison on the article number, and only the first
            // such module is kept.
            var module = modules.FirstOrDefault(m => m.Mlfb == "6ES7155-6AR00-0AN0");
            if (module == null) return;
            var memberOfArticleGroup = modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "EnergyMeter") 
            && !ProductService.IsMemberOfArticleGroup(m.Mlfb, "Siplus"))
            .ToList();
            if (memberOfArticleGroup.Count == 0) return;

            // The array holds the graph, the device, the list of energy meters and the matched
            // module, in that order. Then relies on this order and on the length of four.
            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, memberOfArticleGroup, module }, this));
        }


        public override void Then()
        {
            base.Then();
            // Each entry is checked field by field. A wrong length, a null or a mismatched type
            // skips that entry instead of throwing.
            foreach (var whenResultObjects in GetWhenResultObjects<object[]>())
            {
                if (whenResultObjects.Length != 4)
                    continue;
                var deviceGraph = whenResultObjects[0] as ISolutionGraph;
                var device = whenResultObjects[1] as Device;
                if (deviceGraph == null || null == device)
                    continue;
                var col = whenResultObjects[2] as IEnumerable<Module>;//==enengy meter
                if (col == null)
                    continue;
                var enumerable = col as IList<Module> ?? col.ToList();
                if (!enumerable.Any())
                    continue;
                var module = whenResultObjects[3] as Module;
                if (module == null)
                    continue;

                // Only the first energy meter's article number is reported, together with the
                // matched module.
                var customData = enumerable.FirstOrDefault();
                ConstraintViolations.Add(
                    new RuleConstraintViolation
                    {
                        Object = device,
                        InvolvedObjects = new object[] {module, customData.Mlfb},
                        Rule = this
                    });
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
