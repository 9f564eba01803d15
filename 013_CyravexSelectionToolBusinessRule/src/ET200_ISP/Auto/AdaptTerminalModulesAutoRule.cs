/*
 * Adds or removes terminal modules next to the modules in the first rack of each matching
 * ET200_ISP device. When waits for the two redundancy rules and filters by device type, and
 * OnDeviceSelected records graph and device pairs. Then walks each rack's slots from left to
 * right, comparing every slot's terminal module with its predecessor's. The contact style for new
 * terminal modules comes from UseScrewContacts, and the article number comes from
 * GetTerminalModuleMlfbByModuleMlfb. Changed devices are written back through
 * RuleHelper.ReplaceDeviceSubGraph, and a pass fact is inserted so later rules can run.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Module = Cyravex.Business.SelectionTool.Model.Module;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    public class AdaptTerminalModulesAutoRule : BaseDeviceAutoRule
    {
        public AdaptTerminalModulesAutoRule()
        {
            RuleType = "Auto";
        }

        private string GetTerminalModuleMlfbByModuleMlfb(string mlfb, bool useScrewContacts, IProductService productService)
        {
            // The relay group is tested first, so a module that also belongs to ElectronicModule
            // gets the relay terminal module; a module in neither group throws a RuleException
            // that Then does not catch.
            if (productService.IsMemberOfArticleGroup(mlfb, "DigitalOutputRelay"))
                return "6ES7193-7CB00-0AA0";

            if (productService.IsMemberOfArticleGroup(mlfb, "ElectronicModule"))
            {
                if (!useScrewContacts)
                    return "6ES7193-7CA10-0AA0";
                return "6ES7193-7CA00-0AA0";
            }

            throw new RuleException(this, "Not TerminalModuleMlfb found for " + mlfb);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device) return;

            WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device}, this));
        }


        public override void Then()
        {
            base.Then();

            bool changedSolutionGraph = false;
            // Modules, articles and edits come from this global graph, while the rack and slots
            // come from the per-device graph stored in the When results.
            ISolutionGraph solutionGraph =  FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
                throw new System.NullReferenceException("solutionGraph");
            
            foreach (object[] objects in GetWhenResultObjects<object[]>())
            {
                if (2 != objects.Length) continue;

                ISolutionGraph currentSolutionGraph = objects[0] as ISolutionGraph;
                Device et200ISP = objects[1] as Device;

                if (null == currentSolutionGraph) continue;
                if (null == et200ISP) continue;

                Rack rack = DeviceHelper.GetRacks(currentSolutionGraph, et200ISP, false).FirstOrDefault();
                if (null == rack) continue;

                // Slots are sorted by their position in the rack so the scan runs from left to
                // right.
                var slots = RackHelper.GetSlots(currentSolutionGraph, rack).OrderBy(s => s.SlotPositionInRack);

                bool useScrewContacts = UseScrewContacts(et200ISP, currentSolutionGraph, ProductService);
                foreach (var slot in slots)
                {
                    Module module = SlotHelper.GetModule(solutionGraph, slot);

                    // The scan ends at the first slot without a module, so no later slot is
                    // examined even if it holds one.
                    if (null == module)
                        break;

                    if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply"))
                        continue;

                    Article terminalModule = SlotHelper.GetArticles(solutionGraph, slot, false, false)
                        .FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule"));

                    Slot pS = SlotHelper.GetPredecessorSlot(solutionGraph, slot, true);
                    // A slot without a predecessor, such as the first one, is never given a
                    // terminal module or stripped of one.
                    if (pS == null) continue;

                    Article terminalModuleBefore = SlotHelper.GetArticles(solutionGraph, pS, false, false)
                        .FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule"));

                    if (null == terminalModule)
                    {
                        // Example: a module whose own slot and predecessor slot both lack a
                        // terminal module is pulled, re-added to the same slot and given a newly
                        // created terminal module marked CreatedByAutoRule.
                        if (null == terminalModuleBefore)
                        {
                            //ein TM verschieben
                            SolutionGraphHelper.Remove(solutionGraph, module, true);
                            // Das gezogene Modul kann nun hinten angehängt werden.
                            SlotHelper.AddArticle(solutionGraph, slot, module);

                            // terminalModule mit Mlfb und Eigenschaften neu erstellen
                            var newTerminalModule = SolutionFactory.CreateAccessory(GetTerminalModuleMlfbByModuleMlfb(module.Mlfb, useScrewContacts, ProductService));
                            newTerminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
                            ArticleHelper.AddAccessory(solutionGraph, module, new[] { newTerminalModule });

                            changedSolutionGraph = true;
                        }
                        else
                        {
                            // Hier liegt eine Fehlkonfiguration vor, welche mit den Regeln und GUI-Elementen nicht 
                            // vermeintlich nicht verhindert werden kann. 

                            slot.Name = slot.Name;
                        }
                    }
                    else
                    { // Löschen des verwaisten TM
                        // A terminal module is dropped only when the predecessor slot also has one
                        // and the predecessor's module is not a power supply; a terminal module
                        // after a power supply, or after a slot without one, is kept.
                        if (null != terminalModuleBefore &&
                            !ProductService.IsMemberOfArticleGroup(SlotHelper.GetModule(solutionGraph,SlotHelper.GetPredecessorSlot(solutionGraph,slot,true)).Mlfb, "PowerSupply"))
                        {
                            SolutionGraphHelper.Remove(solutionGraph, terminalModule, true);

                            changedSolutionGraph = true;
                        }
                    }
                }

                if (changedSolutionGraph)
                {
                    RuleHelper.ReplaceDeviceSubGraph(currentSolutionGraph, et200ISP, this, solutionGraph, FactLocator);
                }
            }

            // The pass fact is inserted even when nothing changed, and AllAutoRulesCompletedRule
            // waits for it.
            FactLocator.Insert(new RulePassedFact<AdaptTerminalModulesAutoRule>(), this);
        }

        private bool UseScrewContacts(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            int screwCount = SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "TerminalModuleScrewContacts",
                solutionGraph, productService).Count();
            int springCount = SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "TerminalModuleSpringContacts",
                solutionGraph, productService).Count();
            // Ties, including no terminal modules at all, choose screw contacts; for example, 2
            // screw against 3 spring choose spring.
            return screwCount >= springCount;
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            // Runs only after both redundancy rules have passed, since those may
            // add modules to the rack.
            if (!FactLocator.Resolve<IRulePassedFact<RedundantInterfaceModuleAutoRule>>(this).Any()
                || !FactLocator.Resolve<IRulePassedFact<RedundantPowerSupplyModuleAutoRule>>(this).Any())
                return false;

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
