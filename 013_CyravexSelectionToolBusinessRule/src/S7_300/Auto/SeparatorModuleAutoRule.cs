/*
 * Maintains the separator module on the racks of an S7_300 device. On each rack, unnamed empty
 * slots are removed first. If the rack holds a Sil3 module of the SeparatorModuleRequired group
 * and no SeparatorModule yet, a new slot is inserted at that module's position and filled with a
 * fixed separator article. Otherwise every SeparatorModule on the rack is removed together with
 * its slot. Any change causes the device subgraph to be replaced once at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Dieser Rule behandelt die Trennbaugruppe für den S7-300 Kunststoffbus.
    /// </summary>
	public class SeparatorModuleAutoRule : BaseDeviceAutoRule
	{
        public SeparatorModuleAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            Device device = GetDevice(deviceGraph);

            bool solutionChanged = false;

            foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device, false).ToList())
            {
                // Only modules that are in the SeparatorModuleRequired group and also have
                // FailsafeType "Sil3" count; either condition alone does not require a separator.
                List<Module> separatorModules = RackHelper.GetPluggedModules(deviceGraph, rack)
                    .Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "SeparatorModuleRequired") &&
                        m.Properties.GetKeyValue("FailsafeType") as string == "Sil3").ToList();

                // ToList takes a snapshot of the matching slots, so removing slots does not
                // disturb the enumeration.
                foreach (Slot slot in RackHelper.GetSlots(solutionGraph, rack)
                    .Where(slot => string.IsNullOrEmpty(slot.Name) && SlotHelper.GetModule(solutionGraph, slot) == null).ToList())
                {
                    RackHelper.RemoveSlot(solutionGraph, rack, slot);
                    solutionChanged = true;
                }

                if (separatorModules.Any())
                {
                    // A separator that is already present satisfies the requirement. The continue
                    // also skips the removal loop below, so that separator stays.
                    if (RackHelper.GetPluggedModules(deviceGraph, rack).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "SeparatorModule")))
                    {
                        continue;
                    }

                    Module separatorModule = separatorModules.First();
                    Slot separatorModulePlugInSlot = ModuleHelper.GetSlotsIncomming(deviceGraph, separatorModule).First();
                    Slot newSlot = new Slot();
                    
                    // The new slot is inserted at the SlotPositionInRack of the first incoming
                    // slot of the first requiring module.
                    RackHelper.InsertSlot(solutionGraph, rack, separatorModulePlugInSlot.SlotPositionInRack, newSlot, false);

                    Module newSepModule = new Module("6ES7195-7KF00-0XA0") { IsOrder = true };
                    SlotHelper.AddArticle(solutionGraph, newSlot, newSepModule);

                    solutionChanged = true;

                    // The break leaves the rack loop, so racks after this one are not visited in
                    // this run.
                    break;
                }

                // This loop is reached only when no Sil3 module requires a separator. Each
                // separator module that has an incoming slot is removed together with that slot.
                foreach (Module module in RackHelper.GetPluggedModules(deviceGraph, rack).Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "SeparatorModule")))
                {
                    var firstSlot = ModuleHelper.GetSlotsIncomming(deviceGraph, module).FirstOrDefault();
                    if (firstSlot != null)
                    {
                        SolutionGraphHelper.Remove(solutionGraph, module, true);
                        RackHelper.RemoveSlot(solutionGraph, rack, firstSlot);
                        solutionChanged = true;
                    }
                }
            }
            if (solutionChanged)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(
                d => "S7_300" == d.DeviceTypeId);
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<SeparatorModuleAutoRule>(), this);
        }
    }
}
