/*
 * Keeps the Im365 modules of an S7_300 device paired across its central and extension rack. The
 * device must have exactly two racks, one Central and one Extension, and only one of them may
 * carry a module of the Im365 article group. In that case the same module object is plugged into
 * slot "3" of the other rack, and the device subgraph is replaced in the solution. Then records
 * the rule's passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Dieser Rule behandelt den S7-300 im365 Slot-Lock.
    /// </summary>
	public class Im365SecondSlotAutoRule : BaseDeviceAutoRule
	{
        /// <summary>
        /// <see cref="Slot.Name"/> des IM365 Steckplatzes.
        /// </summary>
        private const string Im365Slot = "3";

        public Im365SecondSlotAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            Device device = GetDevice(deviceGraph);
            var rackList = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();
            // Only the two-rack layout is handled; a single rack, or three or more racks, are left
            // as they are.
            if (rackList.Count != 2)
            {
                return;
            }

            Rack centralRack = rackList.FirstOrDefault(ra => ra.RackType == "Central");
            Rack extensionRack = rackList.FirstOrDefault(ra => ra.RackType == "Extension");
            if (null == centralRack || null == extensionRack)
            {
                return;
            }

            Module im365CentralModule = RackHelper.GetPluggedModules(deviceGraph, centralRack).FirstOrDefault(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Im365"));
            Module im365ExtensionModule = RackHelper.GetPluggedModules(deviceGraph, extensionRack).FirstOrDefault(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Im365"));

            // If both racks are already equipped there is nothing to do. If neither rack has the
            // module, both checks below fail too and nothing changes.
            if (null != im365CentralModule && null != im365ExtensionModule)
            {
                return;
            }

            if (null != im365CentralModule)
            {
                // Example: the Im365 module is found only in the central rack, so it is plugged
                // into slot "3" of the extension rack and the changed subgraph is written back.
                AddIm365ToRack(extensionRack, solutionGraph, im365CentralModule);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);

                return;
            }

            if (null != im365ExtensionModule)
            {
                AddIm365ToRack(centralRack, solutionGraph, im365ExtensionModule);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        private static void AddIm365ToRack(Rack rack, ISolutionGraph solutionGraph, Module im365Module)
        {
            // The slot is matched by its Name against Im365Slot, not by its position.
            var slot = RackHelper.GetSlot(solutionGraph, rack, sl => sl.Name == Im365Slot);
            SlotHelper.PlugArticle(solutionGraph, slot, im365Module);
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(
                d => "S7_300" == d.DeviceTypeId
            );
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<Im365SecondSlotAutoRule>(), this);
        }
    }
}
