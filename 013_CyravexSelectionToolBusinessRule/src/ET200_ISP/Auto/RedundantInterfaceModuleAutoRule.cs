/*
 * Keeps the interface module slots of ET200_ISP devices in line with each device's
 * "RedundantInterfacemodule" property. When() runs only once an IRackExistsFact exists and selects
 * matching devices. Then() calls AddRedundantInterfaceModule when the property's string is "True",
 * and RemoveRedundantInterfaceModule otherwise. Both helpers work on the slots named ImSlotName in
 * the device's first rack, edit the global solution graph, then adapt the terminal module
 * accessory on the first slot's module. The device subgraph is replaced only when a helper reports
 * a change, and a RulePassedFact is inserted at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    public class RedundantInterfaceModuleAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Both the primary and the redundant interface module slot carry this name, which is how
        /// the rule finds them.
        /// </summary>
        private const string ImSlotName = "02";
        public RedundantInterfaceModuleAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        private bool AddRedundantInterfaceModule(ISolutionGraph solutionGraph,
            ISolutionGraph deviceGraph, Device device)
        {
            var added = false;
            // The rack comes from the global graph, but the slots are filtered from the device
            // graph. They are ordered by position so that FirstOrDefault is the primary slot and
            // LastOrDefault the redundant one. The query is deferred, so each Count or
            // FirstOrDefault enumerates it again.
            var slots = deviceGraph.GetSlots(solutionGraph.GetRacks(device).FirstOrDefault(), s => s.Name == ImSlotName)
                .OrderBy(im => im.SlotPositionInRack);
            
            var imCount = slots.Count();

            // With a single IM slot, a second slot is inserted right after it. If the first slot
            // holds a module, a copy of that module goes into the new slot. For example, with slot
            // "02" at position 1, the new slot goes to position 2.
            if (imCount == 1)
            {
                var module = solutionGraph.GetModule(slots.FirstOrDefault());

                if (null == module)
                {
                    CreateSlot(slots.FirstOrDefault(), solutionGraph);
                    added = true;
                }
                else
                {
                    CreateRedundantIm(solutionGraph, CreateSlot(slots.FirstOrDefault(), solutionGraph), module);
                    added = true;
                }
            }
            else if (imCount == 2)
            {
                // With two IM slots, the plugged modules of the "Interfacemodule" article group
                // across the device's racks decide what happens.
                var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string> { "Interfacemodule" }, deviceGraph, ProductService, false);

                if (interfaceModules != null)
                {
                    if (interfaceModules.Count() == 1)
                    {
                        // If the first slot is empty, the module in the slot that follows it is
                        // removed. Otherwise the IM slot that has no module receives a copy of the
                        // single interface module.
                        if (null == solutionGraph.GetModule(slots.FirstOrDefault()))
                        {
                            var moveIm = solutionGraph.GetSuccessorSlot(slots.FirstOrDefault());
                            solutionGraph.Remove(solutionGraph.GetModule(moveIm));
                            added = true;
                        }
                        else
                        {
                            var slotWithMissingField = slots.FirstOrDefault(imSlot => null == solutionGraph.GetModule(imSlot));
                            CreateRedundantIm(solutionGraph, slotWithMissingField, interfaceModules.FirstOrDefault());
                            added = true;
                        }
                    }
                    else if (interfaceModules.Count() == 2)
                    {
                        // With two plugged modules, their Mlfb values are compared in order. If
                        // they differ, for example A and B, the slot whose module has B's Mlfb
                        // receives a copy of A.
                        Module lastModule = null;
                        foreach (var interfaceModule in interfaceModules)
                        {
                            if (null == lastModule)
                            {
                                lastModule = interfaceModule;
                            }
                            else if (lastModule.Mlfb != interfaceModule.Mlfb)
                            {
                                CreateRedundantIm(solutionGraph, slots.FirstOrDefault(imSlot => null != solutionGraph.GetModule(imSlot) && interfaceModule.Mlfb == solutionGraph.GetModule(imSlot).Mlfb), lastModule);
                                added = true;
                            }
                        }
                    }
                }
            }

            // This runs whether or not anything was added, with redundant set to true, so the
            // first IM's terminal module is always brought to the redundant type.
            AdaptTerminalModuleForInterfaceModule(solutionGraph, device, solutionGraph.GetModule(slots.FirstOrDefault()), slots.FirstOrDefault(), true);

            return added;
        }

        private void CreateRedundantIm(ISolutionGraph solutionGraph, Slot newSlot,
            Module interfaceModule)
        {
            // A null slot makes this a no-op, for example when the search for an empty IM slot
            // finds none.
            if (null == newSlot)
            {
                return;
            }

            // The copy is built from the existing module as prototype, and its network interfaces
            // and ports are set only after it is added to the graph.
            var newInterfaceModule =
                new SolutionGraphFactory().CreateNodeFromPrototype(interfaceModule) as Module;
            solutionGraph.AddArticle(newSlot, newInterfaceModule);
            newInterfaceModule.SetNetworkInterfacesAndPortsToArticle(solutionGraph, ProductService);
        }

        /// <summary>
        /// Looks for an article in the "Terminalmodule" group on the first IM slot. With
        /// redundantInterfaceModule true, it ensures that article has the redundant part number,
        /// adding one if missing or replacing any other. Otherwise it keeps either of the two
        /// non-redundant part numbers, or replaces the module by counting screw-contact and
        /// spring-contact terminal accessories in the device. Ties go to the screw variant: 3 screw
        /// and 3 spring picks the first number, while 2 screw and 5 spring picks the second.
        /// </summary>
        private void AdaptTerminalModuleForInterfaceModule(ISolutionGraph solutionGraph, Device device, Module firstInterfaceModule, Slot slotFirstInterfaceModule, bool redundantInterfaceModule)
        {
            if (null == firstInterfaceModule)
            {
                return;
            }

            var terminalModule = solutionGraph.GetArticles(slotFirstInterfaceModule).FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule"));

            if (redundantInterfaceModule)
            {
                if (null == terminalModule)
                {
                    var newTerminalModule = SolutionFactory.CreateAccessory("6ES7193-7AB00-0AA0");
                    // Accessories created here are tagged with CreatedByAutoRule set to "True".
                    newTerminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
                    solutionGraph.AddAccessory(firstInterfaceModule, new[] { newTerminalModule });
                }
                else if ("6ES7193-7AB00-0AA0" != terminalModule.Mlfb)
                {
                    solutionGraph.Remove(terminalModule, true);
                    var newTerminalModule = SolutionFactory.CreateAccessory("6ES7193-7AB00-0AA0");
                    newTerminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
                    solutionGraph.AddAccessory(firstInterfaceModule, new[] { newTerminalModule });
                }
            }
            else
            {
                var cuList = SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "TerminalModuleScrewContacts", solutionGraph, ProductService);
                var cuCount = cuList.Count();
                var clList = SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "TerminalModuleSpringContacts", solutionGraph, ProductService);
                var clCount = clList.Count();

                var mlfb = cuCount >= clCount ? "6ES7193-7AA00-0AA0" : "6ES7193-7AA10-0AA0";

                if (null == terminalModule)
                {
                    var newTerminalModule = SolutionFactory.CreateAccessory(mlfb);
                    newTerminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
                    solutionGraph.AddAccessory(firstInterfaceModule, new[] { newTerminalModule });
                }
                else if ("6ES7193-7AA00-0AA0" != terminalModule.Mlfb && "6ES7193-7AA10-0AA0" != terminalModule.Mlfb)
                {
                    solutionGraph.Remove(terminalModule, true);

                    mlfb = cuCount >= clCount ? "6ES7193-7AA00-0AA0" : "6ES7193-7AA10-0AA0";

                    var newTerminalModule = SolutionFactory.CreateAccessory(mlfb);
                    newTerminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
                    solutionGraph.AddAccessory(firstInterfaceModule, new[] { newTerminalModule });
                }
            }
        }

        /// <summary>
        /// The new slot takes ImSlotName and is inserted into the same rack one position after the
        /// given IM slot.
        /// </summary>
        private Slot CreateSlot(Slot imSlot, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.GetRack(imSlot);
            var newImSlot = new Slot
            {
                Name = ImSlotName
            };
            solutionGraph.InsertSlot(rack, imSlot.SlotPositionInRack + 1,
                newImSlot, false);
            return newImSlot;
        }

        /// <summary>
        /// Each selected device graph becomes the Object of a violation, which Then() reads back
        /// through GetWhenResultObjects.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraintViolation { Object = deviceGraph, Rule = this });
        }

        private bool RemoveRedundantInterfaceModule(ISolutionGraph solutionGraph,
            ISolutionGraph deviceGraph, Device device)
        {
            var slots = deviceGraph.GetSlots(solutionGraph.GetRacks(device).FirstOrDefault(), s => s.Name == ImSlotName)
                .OrderBy(im => im.SlotPositionInRack);
            
            var imCount = slots.Count();

            // Fewer than two IM slots means there is no redundant slot to remove, so nothing
            // changes.
            if (imCount < 2)
            {
                return false;
            }

            // The IM slot with the highest position is treated as the redundant one. Its module is
            // removed first, then the slot itself; with slots at positions 1 and 2, position 2
            // goes.
            var redundantSlot = slots.LastOrDefault();
            var imModule = solutionGraph.GetModule(redundantSlot);

            if (null != imModule)
            {
                solutionGraph.Remove(imModule);
            }

            solutionGraph.RemoveSlot(solutionGraph.GetRack(redundantSlot), redundantSlot.SlotPositionInRack);

            // Called with false so the primary module's terminal module is switched back to a
            // non-redundant type.
            AdaptTerminalModuleForInterfaceModule(solutionGraph, device, solutionGraph.GetModule(slots.FirstOrDefault()), slots.FirstOrDefault(), false);

            return true;
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);

                // A device graph without a device stops the whole rule with a RuleException
                // instead of being skipped.
                if (null == device)
                {
                    throw new RuleException(this, "missing device");
                }
                bool changed;
                var redundantInterfaceModule = device.GetProperty("RedundantInterfacemodule");
                // Only a property whose string form equals "True" adds redundancy. A null or any
                // other value leads to removal.
                if (redundantInterfaceModule != null && redundantInterfaceModule.ToString() == bool.TrueString)
                {
                    changed = AddRedundantInterfaceModule(solutionGraph, deviceGraph, device);
                }
                else
                {
                    changed = RemoveRedundantInterfaceModule(solutionGraph, deviceGraph, device);
                }

                if (changed)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RulePassedFact<RedundantInterfaceModuleAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Without an IRackExistsFact the rule does not fire, so it waits until rack creation
            // has inserted that fact.
            if (!FactLocator.Resolve<IRackExistsFact>(this).Any())
            {
                return false;
            }

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
