using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S7_300.Auto;
using System.Linq;
using static Cyravex.SelectionTool.Business.Rules.RuleHelper;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    /// <summary>
    /// Regel stellt sicher, dass breite Module die korrekte Anzahl Slots besitzen.
    /// </summary>
    /// <remarks>
    /// Das sind z. B. 4-Slot-Module oder 2-Slot-Module. Das Attribut 'Slot-Anzahl' muss gesetzt sein. Ist der Wert
    /// 1 für 'Slot-Anzahl', so muss man nichts weiter machen. Eine Anzahl höher als 1 bedeutet, dass die Slots vollgebaut
    /// werden müssen.
    /// </remarks>
    public class SetSlotsForModuleAutoRule : BaseDeviceAutoRule
    {
        public SetSlotsForModuleAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Lade die Lösung (die automatischen Änderungen aus vorherigen Regeln) in den Graph.
            var newGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            // Only modules whose article has a SlotCount value are handled. A value of 1 needs no
            // action.
            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Where(
                mod => !ProductService.GetArticlePropertyValue(mod.Mlfb, "SlotCount").IsNull).ToList();
            if (!modules.Any())
            {
                return;
            }            
            foreach (var module in modules)
            {
                var slotCount = ProductService.GetArticlePropertyValue(module.Mlfb, "SlotCount").AsInt();
                if (slotCount != 1)
                {
                    var slots = ArticleHelper.GetSlots(deviceGraph, module).OrderBy(slot => slot.SlotPositionInRack);
                    var slotPositions = slots.Select(sl => sl.SlotPositionInRack).ToList();
                    // When the module already covers slotCount slots, only the first slot in rack
                    // order stays visible and the rest are hidden.
                    if (slotPositions.Count() == slotCount)
                    {
                        foreach (var slot in slots)
                        {
                            if (slot == slots.First())
                            {
                                if (!slot.Visible)
                                {
                                    slot.Visible = true;
                                }
                            }
                            else
                            {
                                if (slot.Visible)
                                {
                                    slot.Visible = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the module is plugged into further slots. The position looked
                        // up is the first occupied position plus i, for example position 4 gives
                        // 5, 6 and so on.
                        for (var i = 1; i < slotCount; i++)
                        {
                            var rack = deviceGraph.GetParent<Rack>(module);
                            var slot = RackHelper.GetSlot(deviceGraph, rack, sl => sl.SlotPositionInRack == (slotPositions.FirstOrDefault() + i));
                            // A wider module that overhangs the end of the rack simply skips the
                            // missing slot.
                            if (slot == null)
                            {
                                // Der Slot existiert nicht. Das Modul ragt über die Slots hinaus.
                                continue;
                            }
                            var plugArticle = SlotHelper.GetModule(deviceGraph, slot);
                            // Hitting an occupied slot stops filling slots for this module; the
                            // graph swap and later modules are still processed.
                            if (plugArticle != null)
                            {
                                // Es ist bereits ein Modul gesteckt. 
                                break;
                            }
                            SlotHelper.PlugArticle(newGraph, slot, module);
                            slot.Visible = false;
                        }
                    }
                }
            }

            // Bewege die neuen Module in den Hingergrund.
            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, newGraph, FactLocator);
            // This inserts the passed fact of this rule for the device; it is added again in
            // Then.
            FactLocator.Insert(new RulePassedFact<SetSlotsForModuleAutoRule>(), this);
        }
        
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            // Positiv bewerten.
            FactLocator.Insert(new RulePassedFact<SetSlotsForModuleAutoRule>(), this);
        }
    }
}
