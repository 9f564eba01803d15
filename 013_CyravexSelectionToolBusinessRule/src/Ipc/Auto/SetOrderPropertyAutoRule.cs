using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using WhenResult = Cyravex.SelectionTool.Business.Rules.Ipc.Auto.ValueObjects.SetIpcOrderProperty;

namespace Cyravex.SelectionTool.Business.Rules.Ipc.Auto
{
    /// <summary>
    /// Sets the order flag of the IPC module to match the device: it is true only when the device
    /// is an order and the module has no IsInvalidIpcConfiguration property.
    /// </summary>
    public class SetOrderPropertyAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // --> Abbruchkriterium
            if (null == device)
            {
                return;
            }

            // hier steigen wir aus, wenn wir keinen Ipc haben
            // Die Prüfung ist das eigentliche Abbruchkriterium
            var ipc = DeviceHelper.GetModules(deviceGraph, device, false).FirstOrDefault();

            if (null == ipc)
            {
                return;
            }

            //hier befüllen wird die Klasse mit den Daten, die für den in der Regel
            // stattfindenden Austausch des IPC relevant sind.
            var addIpcPowerSupply = new WhenResult()
            {
                IpcArticle = ipc,
                DeviceGraph = deviceGraph,
                IpcDevice = device,
            };

            //  ist das Geräte als Bestellung publiziert
            if (!device.IsOrder)
            {
                addIpcPowerSupply.NewIsOrder = false;
            }
            else
            {
                // ist ein freigegebere IPC verbaut

                var definitelyInvalidFlag = ipc.GetProperty("IsInvalidIpcConfiguration");

                // wenn wir einen ungültigen IPC haben, wird das Gerät nicht als Bestellung publiziert
                addIpcPowerSupply.NewIsOrder = (null == definitelyInvalidFlag); // gibt es die Eigenschaft nicht ist die IPC Konfiguration in Ordnung
            }

            // Equal flags produce no result, so Then replaces only the subgraphs whose flag
            // actually changes.
            if (ipc.IsOrder == addIpcPowerSupply.NewIsOrder)
            {
                // wenn wir es auch schon in der richtigen Art gesetzt haben, müssen wir auch nix anpassen
                return;
            }


            var wr = new RuleConstraint(addIpcPowerSupply, this);

            WhenResults.Add(wr);

            return;
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();


            foreach (var item in GetWhenResultObjects<WhenResult>())
            {
                // wir haben geprüft, ob es gültig ist und müssen nun nur noch die Eigenschaft auf die Graphobjekte setzen
                item.IpcArticle.IsOrder = item.NewIsOrder;

                // After the flag changes, the device subgraph is replaced so the changed module
                // goes back into the solution graph.
                RuleHelper.ReplaceDeviceSubGraph(item.DeviceGraph, item.IpcDevice, this, solutionGraph, FactLocator);
            }

            // Marked done even when no results were produced; AllAutoRulesCompletedRule waits for
            // this.
            this.MarkAsDone<SetOrderPropertyAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.Ipc.GetAll().Contains(d.DeviceTypeId));
        }
    }
}
