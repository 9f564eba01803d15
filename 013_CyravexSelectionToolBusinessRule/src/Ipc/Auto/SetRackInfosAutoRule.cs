using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc.Auto
{
    /// <summary>
    /// Updates the rack slots of each IPC and replaces the device subgraph when a slot change
    /// forces a different IPC.
    /// </summary>
    public class SetRackInfosAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.WhenResults.Add(new RuleConstraint(deviceGraph, this));
            return;
        }

        public override void Then()
        {
            foreach (var deviceGraph in base.GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);

                var racks = DeviceHelper.GetRacks(deviceGraph, device, false);
                var ipcChanged = false;

                foreach (Rack rack in racks)
                {
                    bool changed;

                    // da es hierbei beim konsistenzcheck zu problemen kommt, nutzen wir das SetAndChangeSlots
                    // im bool changed bekommen wir geliefert, ob der IPC dadurch zwangsläufig getauscht werden muss.
                    RuleHelper.SetAndChangeSlots(ProductService, SolutionGraph, device, rack, out changed);
                  
                    // The flags are combined with OR, so one changed rack is enough to replace the
                    // whole IPC once, after all racks are done.
                    ipcChanged = ipcChanged || changed;
                }

                // wenn wir etwas am IPC geändert haben, müssen wir ihn komplett ersetzen
                if (ipcChanged)
                {
                  RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
                }
            }

            // Marked done after all graphs, even an empty list, so the completion rule can go on.
            MarkAsDone<SetRackInfosAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.Ipc.GetAll().Any(ipc => ipc == d.DeviceTypeId));
        }
    }
}
