/*
 * Auto rule that adds or removes an accessory with article number 6ES7193-6SC00-1AM0 on the
 * modules of each matching device, following the device's TerminalElement property. Then() reads
 * modules from the global solution graph. When the property's string form equals bool.TrueString,
 * it adds the accessory where the module qualifies; otherwise it removes the ones it created.
 * Created accessories carry CreatedByAutoRule set to bool.TrueString, which limits what removal
 * may delete. The device subgraph is replaced only when at least one accessory was added or
 * removed.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Attributes;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

#endregion

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    [RuleEntry(Scope = RuleScope.Local, OrderInScope = 110)]
    public class TerminalElementAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Returns true if any accessory was added. A module is skipped when it already has a
        /// marked accessory with this article number, when none of its accessories is in the
        /// BaseUnit article group, or when the module itself is in any group of
        /// ArticleGroup.DigitalModules. For example, a module with a BaseUnit accessory and outside
        /// those groups gets one accessory.
        /// </summary>
        private bool AddTerminalElements(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph,
            IEnumerable<Module> modules)
        {
            var itemsAdded = false;
            foreach (var module in modules)
            {
                // The accessories are materialized into a list because the condition below scans
                // them twice.
                var accessories = ModuleHelper.GetAccessories(deviceGraph, module).ToList();
                if (accessories.Any(
                        accessory =>
                            accessory.Mlfb == "6ES7193-6SC00-1AM0" &&
                            accessory.Properties.GetKeyValue("CreatedByAutoRule") as string == bool.TrueString) ||
                    !accessories.Any(accessory =>
                        ProductService.IsMemberOfArticleGroup(accessory.Mlfb,
                            "BaseUnit")) ||
                    ArticleGroup.DigitalModules.Any(item => ProductService.IsMemberOfArticleGroup(module.Mlfb, item)))
                {
                    continue;
                }
                // The accessory is built by SolutionFactory and then attached with AddAccessory,
                // whereas the reference-label rule creates it directly on the module.
                var terminalElement = SolutionFactory.CreateAccessory("6ES7193-6SC00-1AM0");
                terminalElement.Properties.Add("CreatedByAutoRule", bool.TrueString);
                solutionGraph.AddAccessory(module, terminalElement);
                itemsAdded = true;
            }
            return itemsAdded;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint
            {
                Object = deviceGraph,
                Rule = this
            });
        }

        /// <summary>
        /// Removes every marked accessory with this article number from the solution graph,
        /// returning true if any was removed; unmarked ones are kept. Removal does not check the
        /// BaseUnit or digital-module conditions.
        /// </summary>
        private bool RemoveTerminalElements(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph,
            IEnumerable<Module> modules)
        {
            var itemsRemoved = false;
            foreach (var module in modules)
            {
                foreach (var accessory in deviceGraph.GetAccessories(module)
                    .Where(accessory => "6ES7193-6SC00-1AM0" == accessory.Mlfb &&
                                        accessory.Properties.GetKeyValue("CreatedByAutoRule") as string ==
                                        bool.TrueString))
                {
                    solutionGraph.Remove(accessory);
                    itemsRemoved = true;
                }
            }
            return itemsRemoved;
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                if (null == device)
                {
                    throw new ArgumentException("missing device");
                }
                // Modules come from the global solution graph, not from deviceGraph.
                var modules = solutionGraph.GetModules(device, false);
                bool replaceDeviceSubGraph;
                var terminalElementValue = device.GetProperty("TerminalElement");
                // A missing property, or any value other than bool.TrueString, leads to removal of
                // the rule's accessories.
                if (terminalElementValue != null && terminalElementValue.ToString() == bool.TrueString)
                {
                    replaceDeviceSubGraph = AddTerminalElements(solutionGraph, deviceGraph, modules);
                }
                else
                {
                    replaceDeviceSubGraph = RemoveTerminalElements(solutionGraph, deviceGraph, modules);
                }
                if (replaceDeviceSubGraph)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }
            // The passed fact is inserted once, after all queued device graphs are handled.
            FactLocator.Insert(new RulePassedFact<TerminalElementAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
