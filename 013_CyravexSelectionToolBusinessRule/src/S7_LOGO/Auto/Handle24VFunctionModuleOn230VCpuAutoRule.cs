/*
 * Adds or removes a separator module on each LOGO device's rack, depending on the modules plugged
 * there. For every device graph stored by OnDeviceSelected, Then splits the plugged modules into
 * 230V CPU modules and 24V modules. If both kinds are present and no "-0BA1" or "-0BA2" module is
 * plugged yet, AutomaticallyAddAmModules places a separator in an empty or newly inserted slot.
 * Otherwise RemoveAutomaticallyAddedAmModules takes out a marked separator and the empty slots.
 * Both helpers write the changed subgraph back with RuleHelper.ReplaceDeviceSubGraph, and a passed
 * fact is inserted after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto
{
    /// <summary>
    /// Regel Handle24VFunctionModuleOn230VCpuAutoRule
    /// </summary>
    public class Handle24VFunctionModuleOn230VCpuAutoRule : BaseDeviceAutoRule
    {
        #region Constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Handle24VFunctionModuleOn230VCpuAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Trennmodul vor dem ersten 24V-Modul einfügen
        /// </summary>
        private void AutomaticallyAddAmModules(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Rack rack, Device device, IEnumerable<Module> plugged24VModules)
        {
            // Min throws on an empty sequence; Then only calls this method when
            // plugged24VModules.Any() is true. Example: 24V modules in slot positions 4 and 2 give
            // firstSlotPosition 2.
            int firstSlotPosition = plugged24VModules.Min(module => ArticleHelper.GetSlot(solutionGraph, module).SlotPositionInRack);

            // An existing slot with an empty name is reused as it stands. firstSlotPosition is
            // used only when no such slot exists and a new one has to be inserted.
            var slot = RackHelper.GetSlots(solutionGraph, rack).FirstOrDefault(s => string.IsNullOrEmpty(s.Name));
            if (null == slot)
            {
                slot = new Slot();
                RackHelper.InsertSlot(solutionGraph, rack, firstSlotPosition, slot, false);
            }

            // The module group check runs on deviceGraph, while the slot was found or inserted in
            // solutionGraph.
            var separatorModule = GetSeparatorModule(deviceGraph, device);
            SlotHelper.AddArticle(solutionGraph, slot, separatorModule);
            // Copies the edited solutionGraph back into the device subgraph so that the added
            // separator becomes part of the device.
            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
        }

        /// <summary>
        /// Trennmodul passend zur LOGO-Generation anlegen
        /// </summary>
        private Module GetSeparatorModule(ISolutionGraph deviceGraph, Device device)
        {
            var logo8Module = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .FirstOrDefault(mod => ProductService.GetArticleGroupNames(mod.Mlfb).Contains("Logo8"));

            // If any plugged module is in article group "Logo8", the "-0BA2" variant is created;
            // otherwise "-0BA1".
            var separatorModule = new Module(logo8Module != null ? "6ED1055-1MD00-0BA2" : "6ED1055-1MD00-0BA1") { IsOrder = true };
            // RemoveAutomaticallyAddedAmModules only removes separators that carry this marker
            // with the value bool.TrueString, so separators plugged by hand stay in place.
            separatorModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
            return separatorModule;
        }

        /// <summary>
        /// Methode um mehrfach Constraints zu sammeln
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The whole device graph is the constraint object; Then reads it back through
            // GetWhenResultObjects<ISolutionGraph>.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        /// Automatisch eingefügte Trennmodule und leere Steckplätze entfernen
        /// </summary>
        private void RemoveAutomaticallyAddedAmModules(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            // Only "-0BA1" or "-0BA2" separators carrying the marker are found.
            var autoAddedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .Where(mod => (mod.Mlfb == "6ED1055-1MD00-0BA1" || mod.Mlfb == "6ED1055-1MD00-0BA2")
                              && mod.Properties.ContainsKey("CreatedByAutoRule")
                              && (string)mod.Properties["CreatedByAutoRule"] == bool.TrueString)
                .ToList();

            bool changed = false;
            if (autoAddedModules.Any())
            {
                // Only the first marked separator is removed on each call.
                SolutionGraphHelper.Remove(solutionGraph, autoAddedModules.First(), true);
                changed = true;
            }

            // Every slot with an empty name is removed, not only slots that
            // AutomaticallyAddAmModules inserted.
            var emptySlots = RackHelper.GetSlots(solutionGraph, rack).Where(slot => string.IsNullOrEmpty(slot.Name)).ToList();
            if (emptySlots.Any())
            {
                emptySlots.ForEach(emptySlot => RackHelper.RemoveSlot(solutionGraph, rack, emptySlot));
                changed = true;
            }

            // The subgraph is rewritten only when a separator or an empty slot was actually
            // removed.
            if (changed)
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
        }

        /// <summary>
        /// Trennmodule je nach gesteckten Modulen einfügen oder entfernen und Fakt eintragen
        /// </summary>
        public override void Then()
        {
            base.Then();

            // The global solution graph is the one edited by both helper methods.
            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
                throw new NullReferenceException("solutionGraph");

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                if (null == device)
                    return;

                // Only the device's first rack is considered.
                var rack = deviceGraph.GetRacks(device).FirstOrDefault();
                if (null == rack)
                    return;

                // Logic modules are modules in article group "Cpu" that are also in "Module230V".
                // This is a deferred Where, so it is evaluated again on each Any and Contains
                // call.
                var logicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService)
                    .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Module230V"));

                var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

                // 24V modules are the plugged modules left after removing logic modules and
                // members of Module230V, AnalogInputOutput, CommunicationModule and LogoCmr.
                // Example: a 230V CPU plus one module in none of these groups gives one 24V
                // module, so a separator is needed.
                var plugged24VModules = pluggedModules
                    .Where(mod => !logicModules.Contains(mod))
                    .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Module230V"))
                    .Where(mod24V => !ProductService.IsMemberOfArticleGroup(mod24V.Mlfb, "AnalogInputOutput"))
                    .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule"))
                    .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "LogoCmr"))
                    .ToList();

                if (plugged24VModules.Any() && logicModules.Any())
                {
                    // No separator is added while a "-0BA1" or "-0BA2" separator is already plugged, whether
                    // added by hand or automatically.
                    if (pluggedModules.All(module => module.Mlfb != "6ED1055-1MD00-0BA1" && module.Mlfb != "6ED1055-1MD00-0BA2"))
                        AutomaticallyAddAmModules(solutionGraph, deviceGraph, rack, device, plugged24VModules);
                }
                else
                {
                    // Reached when there is no 230V CPU or no 24V module. Even then, empty slots
                    // are cleaned up.
                    RemoveAutomaticallyAddedAmModules(solutionGraph, deviceGraph, device, rack);
                }
            }

            // Inserted once, after all collected device graphs have been handled.
            FactLocator.Insert(new RulePassedFact<Handle24VFunctionModuleOn230VCpuAutoRule>(), this);
        }

        /// <summary>
        /// Regel auslösen wenn im Projekt das Device LOGO existiert
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;
            // Selects devices whose DeviceTypeId equals "LOGO" exactly; the string comparison is
            // ordinal and case-sensitive.
            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
        #endregion
    }
}
