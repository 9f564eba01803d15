/*
 * For S7_400 devices whose HighlyAvailable.Cpu.S7_400H property parses as true, each CPU in the
 * racks that carries exactly one SynchModule accessory gets a second accessory with the same Mlfb.
 * The new accessories go into the globally resolved solution graph, not into deviceGraph. That
 * solution graph replaces the device subgraph only if at least one CPU was extended. Then inserts
 * the passed fact that AllAutoRulesCompletedRule checks before it lets the rule run complete.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    /// <summary>
    /// Regel überprüft, ob es sich um ein hochverfügbares S7-400H/F/FH-System handelt.
    /// Falls dies der Fall ist und die CPU genau ein Synchronisationsmodul besitzt, wird ein zweites hinzugefügt.
    /// </summary>
    /// <remarks>
    /// Damit standardmäßig Synchronisationsmodule verwendet werden, sollten besser die Accessory-Childs zur CPU gehören und mit ApplyToIfChilds=false belegt sein.
    /// </remarks>
    public class HighCpus2SynchModulesAutoRule : BaseDeviceAutoRule
    {
        public HighCpus2SynchModulesAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            ISolutionGraph newGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            var isHighAvailable = false;
            // A missing property, a value that is not a string, or text that is not a boolean all
            // leave isHighAvailable false, and the device is left unchanged.
            bool.TryParse((device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string), out isHighAvailable);
            if (!isHighAvailable)
            {
                return;
            }
            var cpus = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")).ToList();
            var graphWasChanged = false;
            foreach(var cpu in cpus)
            {
                var syncAccessories = ModuleHelper.GetAccessories(deviceGraph, cpu).Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "SynchModule")).ToList();
                // CPUs with no synch accessory, or with two or more, are left alone; a CPU with
                // exactly one gets one copy, so it ends up with two.
                if (syncAccessories.Count() == 1)
                {
                    var synchAccessory = SolutionFactory.CreateAccessory(syncAccessories.First().Mlfb);
                    synchAccessory.Properties.Add("CreatedByAutoRule", bool.TrueString);
                    ArticleHelper.AddAccessory(newGraph, cpu, new[] { synchAccessory });
                    graphWasChanged = true;
                }
            }
            if (graphWasChanged)
            {
                // Because of the flag, the subgraph is swapped at most once per device, after all
                // CPUs have been handled.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, newGraph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();

            // Positiv bewerten.
            FactLocator.Insert(new RulePassedFact<HighCpus2SynchModulesAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
