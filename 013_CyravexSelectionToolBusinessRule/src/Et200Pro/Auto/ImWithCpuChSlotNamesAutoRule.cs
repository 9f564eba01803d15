using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using ProHelper = Cyravex.Business.SelectionTool.Specific.IoSystems.Pro.Helper;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    /// <summary>
    /// Renames the slots of the ET200_PRO rack depending on whether an interface module with CPU
    /// is plugged: "PS", "02", "03"... with it (the module sits in slot "02"), the standard names
    /// "PS", "00", "02"... without it.
    /// </summary>
    public class ImWithCpuChSlotNamesAutoRule : BaseDeviceAutoRule
    {
        public ImWithCpuChSlotNamesAutoRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var rack = deviceGraph.GetRacks(device).FirstOrDefault();
                if (null == rack)
                {
                    continue;
                }
                var isImWithCpu = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.ImWithCpu, deviceGraph, ProductService).Any();
                var slots = deviceGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList();
                var names = isImWithCpu ? GetSlotNamesWithCpu(slots.Count) : ProHelper.CreateSlotNames(slots.Count);
                // Only slots whose name differs are renamed, so a correctly named rack stays as it is.
                foreach (var pair in slots.Zip(names, (slot, name) => new { slot, name }).Where(p => p.slot.Name != p.name))
                {
                    pair.slot.Name = pair.name;
                }
            }
            FactLocator.Insert(new RulePassedFact<ImWithCpuChSlotNamesAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        private static IEnumerable<string> GetSlotNamesWithCpu(int quantity)
        {
            yield return "PS";
            for (var i = 2; i <= quantity; i++)
            {
                yield return String.Format("{0:d2}", i);
            }
        }
    }
}
