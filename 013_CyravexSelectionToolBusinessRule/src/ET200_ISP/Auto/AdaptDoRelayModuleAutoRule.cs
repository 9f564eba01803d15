/*
 * Rule for ET200_ISP devices that checks that every digital output relay module has a terminal
 * module, and makes room with a reserve module where needed. OnDeviceSelected stores each device
 * graph and its device as a two-element constraint, and Then walks the slots of each device's
 * first rack in position order. For each relay module, Then compares the terminal modules in its
 * own slot and in the preceding slot. It then adds a terminal module, inserts a new slot holding a
 * reserve module, or removes the slot's terminal module. When anything was exchanged, the device
 * subgraph is replaced, and a passed fact is inserted for rules that run later.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    /// <summary>
    /// Prüft, ob nach einem DO-Relaismodul Terminalmodule stecken. Wenn nicht, wird ein Reservemodul gegen das Relaismodul getauscht.
    /// </summary>
    public class AdaptDoRelayModuleAutoRule : BaseDeviceAutoRule
    {
        public AdaptDoRelayModuleAutoRule()
        {
            RuleType = "Auto";
        }

        #region Private methods

        #region Private methods

        /// <summary>
        /// Renumbers duplicate slot names after an insertion, walking slots in position order. If a
        /// slot and its successor have the same name and that name parses to 4 or more, the
        /// successor gets the next number with two digits. For example, "05" followed by "05" turns
        /// the second into "06", which can then cascade to a following "06". Names that are not
        /// numeric parse to 0 and are left alone, and the walk stops at the first slot without a
        /// successor.
        /// </summary>
        private void AdaptSlotNames(Rack rack, ISolutionGraph solutionGraph)
        {
            foreach (var slot in solutionGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack))
            {
                var successorSlot = solutionGraph.GetSuccessorSlot(slot);
                if (default(Slot) == successorSlot)
                {
                    return;
                }

                if (slot.Name == successorSlot.Name)
                {
                    int currentSlotNumber;
                    int.TryParse(slot.Name, out currentSlotNumber);
                    if (currentSlotNumber >= 4)
                    {
                        successorSlot.Name = $"{currentSlotNumber + 1:d2}";
                    }
                }
            }
        }

        private void CreateReserveModuleInNewSlot(Slot slotRelayModule, Rack rack, bool createTerminalmodule, ISolutionGraph solutionGraph)
        {
            // The new slot copies the given slot's name on purpose, so AdaptSlotNames finds the
            // duplicate and renumbers the slots after it.
            var slot = new Slot
            {
                Name = slotRelayModule.Name,
            };
            solutionGraph.InsertSlot(rack, slotRelayModule.SlotPositionInRack, slot);
            // Removes the slot at the last index after the insertion, which keeps the rack's slot
            // count unchanged.
            solutionGraph.RemoveSlot(rack, solutionGraph.GetSlots(rack).Count() - 1);
            AdaptSlotNames(rack, solutionGraph);

            // The reserve module goes into the new slot, not into the slot passed in.
            var reserveModule = SolutionFactory.CreateModule("6ES7138-7AA00-0AA0");
            solutionGraph.AddArticle(slot, reserveModule);
            //wenn lt. Rule UI soll ein Terminalmodul(per Slave) erzeugt werden.
            if (!createTerminalmodule)
            {
                return;
            }

            var terminalModule = SolutionFactory.CreateAccessory("6ES7193-7CB00-0AA0");
            terminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
            solutionGraph.AddAccessory(reserveModule, new[] { terminalModule });
        }

        #endregion


        #endregion

        #region Overrides of BaseDeviceAutoRule

        #region Overrides of BaseDeviceAutoRule

        /// <summary>
        ///  The rule checks if they are hooked after a DO-Relay module has terminalmodules otherwise exchange reserve-module against the relay-module.
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Devices that can't be resolved add no constraint, so Then never sees them.
            if (default(Device) == device)
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device}, this));
        }
        #endregion

        

        #region Overrides of BaseDeviceAutoRule

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            // Declared once for all constraints, so after one device sets it, every later device
            // in the loop also has its subgraph replaced.
            var exchangedDoRelayModule = false;
            // Slots and modules are read from and changed in this global graph, while the rack
            // itself comes from the per-device graph sg.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                throw new System.NullReferenceException("solutionGraph");
            }

            foreach (var arguments in GetWhenResultObjects<object[]>())
            {
                // Only arrays shaped like the ones built in OnDeviceSelected, graph then device,
                // are processed.
                if (2 != arguments.Length)
                {
                    continue;
                }

                var sg = arguments[0] as ISolutionGraph;
                var device = arguments[1] as Device;
                if(null == sg || default(Device) == device)
                {
                    continue;
                }
                
                // Only the first rack of the device is examined.
                var rack = sg.GetRacks(device).FirstOrDefault();
                if (null == rack)
                {
                    continue;
                }

                //evaluate all slots in rack
                foreach (var activeSlot in solutionGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack))
                {
                    var module = solutionGraph.GetModule(activeSlot);
                    if (null == module)
                    {
                        // The first empty slot ends the walk, so modules in later slots are not
                        // checked.
                        break;
                    }

                    //DO RelayModule are analyzed
                    if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutputRelay"))
                    {
                        continue;
                    }
                    
                    //get terminalmodule in slot and in predecessor slot
                    var accessory = solutionGraph.GetArticles(
                        activeSlot, false, false).FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule"));
                    // Looks for a terminal module in the preceding slot, because a terminal module
                    // there can serve the relay module too.
                    var accessoryInPredecessor = solutionGraph.GetArticles(
                        solutionGraph.GetPredecessorSlot(activeSlot, true), false, false).FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule"));


                    //if no terminalmodule in slot
                    if (null == accessory)
                    {
                        // With no terminal module in either slot, one is attached to the relay
                        // module itself. This branch leaves exchangedDoRelayModule unchanged, so
                        // the subgraph is not replaced for this case alone.
                        if (null == accessoryInPredecessor)
                        {
                            //add terminalmodule to relay module
                            var terminalModule = SolutionFactory.CreateAccessory("6ES7193-7CB00-0AA0");
                            terminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
                            solutionGraph.AddAccessory(module, new[] { terminalModule });
                        }
                        else if (!ProductService.IsMemberOfArticleGroup(accessoryInPredecessor.Mlfb, "TerminalModuleRelay"))
                        {
                            //exchange reserve-module in predecessor-slot for relay-module in activeslot and add terminalmodule.
                            CreateReserveModuleInNewSlot(activeSlot, rack, false, solutionGraph);
                            var terminalModule = SolutionFactory.CreateAccessory("6ES7193-7CB00-0AA0");
                            terminalModule.Properties.Add("CreatedByAutoRule", bool.TrueString);
                            solutionGraph.AddAccessory(module, new[] { terminalModule });
                            exchangedDoRelayModule = true;
                        }
                    }
                    else
                    {
                        //remove terminalmodule in relay-module-slot
                        if (null != accessoryInPredecessor)
                        {
                            // The relay slot and the preceding slot both have a terminal module,
                            // so the one in the relay slot is removed.
                            solutionGraph.Remove(accessory, true);
                            exchangedDoRelayModule = true;
                        }
                        else
                        {
                            var successorSlot = solutionGraph.GetSuccessorSlot(activeSlot);
                            var successorModule = solutionGraph.GetModule(successorSlot);
                            if (null != successorModule)
                            {
                                // A reserve slot is inserted at the successor's position only when
                                // the next module is neither another relay module nor already a
                                // reserve module.
                                if (!ProductService.IsMemberOfArticleGroup(successorModule.Mlfb, "DigitalOutputRelay") && !ProductService.IsMemberOfArticleGroup(successorModule.Mlfb, "Reservemodule"))
                                {
                                    //exchange reserve-module in successor-slot for relay-module in activeslot.
                                    CreateReserveModuleInNewSlot(successorSlot, rack, false, solutionGraph);
                                    exchangedDoRelayModule = true;
                                }
                            }
                        }
                    }
                }

                if (!exchangedDoRelayModule)
                    continue;

                // Runs only once a slot was inserted or a terminal module removed.
                RuleHelper.ReplaceDeviceSubGraph(sg, device, this, solutionGraph, FactLocator);
            }
            // The fact is inserted even when no constraint was processed;
            // MustChangedRackLengthAutoRule.When checks for it.
            FactLocator.Insert(new RulePassedFact<AdaptDoRelayModuleAutoRule>(), this);
        }

        #endregion

        #region Overrides of BaseDeviceAutoRule

        /// <summary>
        /// The rule will be executed when the rule AdaptTerminalModulesAutoRule has passed.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            
            // Requires a passed fact from AdaptTerminalModulesAutoRule, so this rule runs after
            // it.
            var terminalModulesRuleFacts = FactLocator.Resolve<IRulePassedFact<AdaptTerminalModulesAutoRule>>(this);
            if (!terminalModulesRuleFacts.Any())
            {
                return false;
            }

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
        #endregion
        #endregion
    }
}
