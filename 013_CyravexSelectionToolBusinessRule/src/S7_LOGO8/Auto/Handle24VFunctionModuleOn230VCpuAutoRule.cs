/*
 * Keeps an automatically added separator module in step with the mix of 230 V logic modules and
 * other modules on each LOGO8 device. OnDeviceSelected stores every device graph as a constraint.
 * Then resolves the global solution graph and, for each stored graph, splits the plugged modules
 * into 230 V CPU modules and the remaining 24V modules. When both kinds are present and no 0BA1 or
 * 0BA2 module is plugged, a flagged separator is inserted. Otherwise, flagged separators and
 * unnamed slots are removed. Any change is followed by ReplaceDeviceSubGraph, and finally a passed
 * fact for this rule is inserted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto
{
    public class Handle24VFunctionModuleOn230VCpuAutoRule : BaseDeviceAutoRule
    {
        public Handle24VFunctionModuleOn230VCpuAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// A slot with an empty name is reused as the target if one exists. Only when none exists
        /// is a new unnamed slot inserted at the lowest slot position held by any 24V module.
        /// plugged24VModules must be non-empty, because Min throws on an empty sequence; Then calls
        /// this only after Any() is true.
        /// </summary>
        private void AutomaticallyAddAmModules(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Rack rack, Device device,
            IEnumerable<Module> plugged24VModules)
        {
            var minSlotPositionInRack = plugged24VModules.Min(module => ArticleHelper.GetSlot(solutionGraph, module).SlotPositionInRack);
            var movedSlot = RackHelper.GetSlots(solutionGraph, rack).FirstOrDefault(slot => string.IsNullOrEmpty(slot.Name));
            if (null == movedSlot)
            {
                movedSlot = new Slot();
                RackHelper.InsertSlot(solutionGraph, rack, minSlotPositionInRack, movedSlot, false);
            }

            var module = GetSeparatorModule(deviceGraph, device);
            SlotHelper.AddArticle(solutionGraph, movedSlot, module);

            // Both graphs and the fact locator are passed after the solution graph is edited, so
            // the device's subgraph is replaced with the changed state.
            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
        }

        /// <summary>
        /// If any plugged module of the device belongs to article group Logo8, the 0BA2 article is
        /// chosen; otherwise 0BA1 is used. The module is marked for ordering and tagged
        /// CreatedByAutoRule = bool.TrueString, which is the exact marker
        /// RemoveAutomaticallyAddedAmModules matches on.
        /// </summary>
        private Module GetSeparatorModule(ISolutionGraph deviceGraph, Device device)
        {
            var logo8SeparatorModule = deviceGraph.GetModulesPluggedInRacks(device)
                .FirstOrDefault(mod => ProductService.GetArticleGroupNames(mod.Mlfb).Contains("Logo8"));
            var separatorMlfb = logo8SeparatorModule != null ? "6ED1055-1MD00-0BA2" : "6ED1055-1MD00-0BA1";
            var module = new Module(separatorMlfb)
            {
                IsOrder = true,
            };
            module.Properties.Add("CreatedByAutoRule", bool.TrueString);

            return module;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The whole device graph is stored; Then resolves the device from it later with
            // GetDevice.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        /// The two removals are independent: besides the separator, every slot with an empty name
        /// in the rack is removed. ReplaceDeviceSubGraph runs only if at least one of the two steps
        /// changed something.
        /// </summary>
        private void RemoveAutomaticallyAddedAmModules(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            // Only flagged 0BA1 or 0BA2 separators are removed, and only the first of them on each pass.
            var amModules = deviceGraph.GetModulesPluggedInRacks(device)
                .Where(mod => (mod.Mlfb == "6ED1055-1MD00-0BA1" || mod.Mlfb == "6ED1055-1MD00-0BA2") && mod.Properties.ContainsKey("CreatedByAutoRule") && (string)mod.Properties["CreatedByAutoRule"] == bool.TrueString).ToList();
            var removedSomething = false;
            if (amModules.Any())
            {
                SolutionGraphHelper.Remove(solutionGraph, amModules.First(), true);
                removedSomething = true;
            }
            var amSlots = RackHelper.GetSlots(solutionGraph, rack).Where(slot => string.IsNullOrEmpty(slot.Name)).ToList();
            if (amSlots.Any())
            {
                amSlots.ToList().ForEach(delSlot => RackHelper.RemoveSlot(solutionGraph, rack, delSlot));
                removedSomething = true;
            }
            if (removedSomething)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();

            // Edits go to the global solution graph, while the per-device graphs come from the
            // stored When results.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph) throw new NullReferenceException("solutionGraph");

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                if (null == device) return;

                var rack = deviceGraph.GetRacks(device).FirstOrDefault();
                if (null == rack) return;

                // Logic modules are CPU-group modules that are also in Module230V. Every other
                // plugged module counts as 24V unless it is in Module230V, AnalogInputOutput,
                // CommunicationModule or LogoCmr. Example: a 230 V CPU plus one module in none of
                // those groups gives one logic module and one 24V module, so a separator is added.
                var logicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService)
                    .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Module230V"));
                var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device).ToList();
                var plugged24VModules = pluggedModules
                    .Where(mod => !logicModules.Contains(mod))
                    .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Module230V"))
                    .Where(mod24V => !ProductService.IsMemberOfArticleGroup(mod24V.Mlfb, "AnalogInputOutput"))
                    .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule"))
                    .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "LogoCmr"))
                    .ToList();

                // If either list is empty, the cleanup branch runs, so taking away the last 24V
                // module or the 230 V CPU undoes an earlier insertion.
                if (plugged24VModules.Any() && logicModules.Any())
                {
                    // Nothing is added when a 0BA1 or 0BA2 separator is already plugged.
                    if (pluggedModules.All((module => module.Mlfb != "6ED1055-1MD00-0BA1" && module.Mlfb != "6ED1055-1MD00-0BA2")))
                    {
                        AutomaticallyAddAmModules(solutionGraph, deviceGraph, rack, device, plugged24VModules);
                    }
                }
                else
                {
                    RemoveAutomaticallyAddedAmModules(solutionGraph, deviceGraph, device, rack);
                }
            }

            FactLocator.Insert(new RulePassedFact<Handle24VFunctionModuleOn230VCpuAutoRule>(), this);
        }

        public override bool When()
        {
            // The predicate limits matching devices to DeviceTypeId LOGO8.
            return base.When() && IterateDevices(d => "LOGO8" == d.DeviceTypeId);
        }
    }
}
