using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    /// <summary>
    /// Prüft ob eine Lücke zwischen zwei Baugruppen gibt
    /// </summary>
    public class NoGapBetweenModulesRule : BaseDeviceRuleS7300 , IRuleConstraintViolationCorrection
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public NoGapBetweenModulesRule()
            : base()
        {
            this.RuleType = Cyravex.Business.Rules.RuleTypes.Warning;
        }

        /// <summary>
        /// OnDeviceSelected ist verantwortlich für die Prüfung der Regel.
        /// </summary>
        /// <param name="deviceGraph">aktueller Graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = this.GetDevice(deviceGraph);

            foreach (Rack rack in deviceGraph.GetRacks(device))

                {
                // number of gaps for while each rack has to be considered separatly;//
                int gapCount = 0;

                // get all slots for each rack //
                List<Slot> slots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(s => s.SlotPositionInRack).ToList();

                // define local variable for last slot without module which will be used later for gui
                //feedback//
                Slot violatingSlot = null;

                // skip the first three slots because they are not considered

                    // get all modules in one slot //
                    for (int i = 3; i < slots.Count; i++)
                    {
                        int articlesCount = SlotHelper.GetArticles(deviceGraph, slots[i], false, false).Count();

                        // check if a module follows a gap//
                        if (articlesCount > 0 && gapCount > 0)
                        {
                            // add warning for gui feedback
                            this.ConstraintViolations.Add(new RuleConstraintViolation() { Parent = device, Object = violatingSlot, Rule = this });
                            // stop the rule for further checks as soon as there is one violation
                            break;
                        }
                        else if (articlesCount == 0)
                        {
                            // The most recent empty slot is kept, so with several empty slots
                            // before a module, the gap next to that module is the one reported.
                            gapCount++;
                            violatingSlot = slots[i];
                                   }
                                
                  }
                    
            }
        }

        /// <summary>
        /// When-Part
        /// </summary>
        /// <returns>When-Part-Ergebnis</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return base.IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }

        /// <summary>
        /// Versucht die entstandene Lücke zu schließen indem alle Folgemodule entsprechend
        /// zurückgeschoben werden.
        /// </summary>
        /// <param name="violation">Die Violation die den Fehler darstellt.</param>
        /// <returns>Gibt immer true zurück.</returns>
        public bool Correct(RuleConstraintViolation violation)
        {
            // Correction only works for violations raised by this rule, whose object is the empty
            // slot inside a rack.
            if (null == violation)
            {
                throw new Exception("violation is null");
            }
            
            Slot slot = violation.Object as Slot;

            if (null == slot)
            {
                throw new Exception("object in the violation is not from the type of slot.");
            }

            // get graph of solution //
            ISolutionGraph graph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            // get rack from slot //
            Rack rack = slot.Source as Rack;
            if (null == rack)
            {
                throw new Exception("The rack is null.");
            }

            // get position of this slot //
            int slotPosition = slot.SlotPositionInRack;

            // get all slots of rack //
            List<Slot> slots = graph.GetSlots(rack).ToList();

            // Every module after the gap moves one slot to the left. For a gap at position 5 in a
            // rack with 9 slots, the modules in slots 6 to 8 move into slots 5 to 7. The loop
            // stops one slot short because it reads slot i + 1.
            for (int i = slotPosition; i < slots.Count - 1; i++)
            {
                // get slot after (i+1) //
                Slot nextSlot = graph.GetSlot(rack, (i + 1));
                // get module in this slot //
                Module nextModule = graph.GetModule(nextSlot);
                if (null != nextModule)
                {
                    Slot currentSlot = graph.GetSlot(rack, i);
                    // replugg module to current slot //
                    SlotHelper.RePlug(graph, currentSlot, nextModule);
                }
            }
            return true;
        }
    }
}
