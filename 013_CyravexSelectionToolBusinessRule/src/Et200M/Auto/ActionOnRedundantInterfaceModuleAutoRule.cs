/*
 * Adds or removes a second interface module on the first rack of each ET200_M device, depending on
 * whether the device's RedundantInterfacemodule property is exactly "True". When runs only once a
 * rack-exists fact is present; OnDeviceSelected queues each device graph, and Then resolves the
 * global solution graph and calls the add or the remove path for each queued graph. Both paths
 * read slot layout through the device graph but change modules and slots in the solution graph.
 * After any change the device subgraph is replaced and ActiveBackplaneBus is brought into line
 * with RedundantInterfacemodule, and a rule-passed fact is inserted at the end of every run.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    /// Diese Regel ist zuständig für das hinzufügen von Redundanten Interface Modulen an der zweiten Stelle des Racks.
    /// Sollte eine InterfaceModule ohne JumperModule verbaut sein wird eine remove Agenda erstellt
    /// Somit ist diese Regel für das Hinzufügen und Entfernen des zweiten InterfaceModule verantwortlich.
    /// </summary>
    public class ActionOnRedundantInterfaceModuleAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Name given to every interface-module slot; the add path counts slots with this name to
        /// decide whether a second slot already exists, and new slots receive the same name.
        /// </summary>
        private const string ImSlotName = "2";

        public ActionOnRedundantInterfaceModuleAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Returns true when it touched the solution graph, which makes Then replace the device
        /// subgraph and adjust ActiveBackplaneBus.
        /// </summary>
        private bool AddRedundantInterfaceModule(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device)
        {
            var addedIm = false;
            // OrderBy is deferred, so each Count or FirstOrDefault below re-runs the slot query;
            // ordering by position makes FirstOrDefault the leftmost named slot.
            var imSlots = RackHelper.GetSlots(deviceGraph, deviceGraph.GetRacks(device).FirstOrDefault(), s => s.Name == ImSlotName).OrderBy(im => im.SlotPositionInRack);
            // A single named slot means there is no second slot yet: a new one is inserted right
            // after it, and it is filled only if the existing slot already holds a module.
            if (imSlots.Count() == 1)
            {
                var im = solutionGraph.GetModule(imSlots.FirstOrDefault());

                if (null == im)
                {
                    // erstelle slot an stelle 3
                    CreateSlot(imSlots.FirstOrDefault(), solutionGraph);
                    addedIm = true;

                }
                else
                {
                    // erstelle slot an stelle 3, falls keins im device existiert
                    var newSlot = CreateSlot(imSlots.FirstOrDefault(), solutionGraph);

                    // The existing module is the template for what goes into the newly inserted
                    // empty slot.
                    CreateRedundantIm(solutionGraph, newSlot, im);
                    addedIm = true;
                }
            }
            // IM in der zweiten Ebene ist für die Redundanz-ExistenzPrüfung
            // alle interface im slot 3 und 4 werden hinzugefügt für Einheitlichkeit in der Ebene 3 und 4 darf nur ein IM vorhanden sein
            else if (imSlots.Count() == 2)
            {
                // With two named slots the decision rests on the interface modules actually
                // plugged in the device's racks, found by article group.
                var im = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string> { "Interfacemodule" }, deviceGraph, ProductService, false);

                if (im != null && im.Any())
                {
                    // A single non-bundle module: if the first named slot is empty, the module
                    // sitting in the slot after it is removed; otherwise it is copied into the
                    // first empty named slot.
                    if (im.Count() == 1 && !Mlfbs.Et200M.InterfaceRedundanzBundles.Contains(im.First().Mlfb))
                    {
                        if (null == solutionGraph.GetModule(imSlots.FirstOrDefault()))
                        {
                            var slot = SlotHelper.GetSuccessorSlot(solutionGraph, imSlots.FirstOrDefault());
                            var module = solutionGraph.GetModule(slot);

                            // entferne module wenn im slot 3 im 4 steckt 
                            if (null != module)
                            {
                                solutionGraph.Remove(module);
                                addedIm = true;
                            }
                        }
                        else
                        {
                            // If no named slot is empty, FirstOrDefault yields null and
                            // CreateRedundantIm returns at once; addedIm is set either way.
                            CreateRedundantIm(solutionGraph, imSlots.FirstOrDefault(imS => null == solutionGraph.GetModule(imS)), im.FirstOrDefault());
                            addedIm = true;
                        }
                    }
                    else if (im.Count() == 1 && Mlfbs.Et200M.InterfaceRedundanzBundles.Contains(im.First().Mlfb))
                    {
                        // A bundle article is plugged into the free slot as the same module object
                        // rather than cloned, as CreateRedundantIm shows.
                        CreateRedundantIm(solutionGraph, imSlots.FirstOrDefault(imS => null == solutionGraph.GetModule(imS)), im.FirstOrDefault());
                        addedIm = true;
                    }
                    else if (im.Count() == 2)
                    {
                        Module setInterfaceModule = null;
                        foreach (var interfaceModule in im)
                        {
                            if (null == setInterfaceModule)
                            {
                                setInterfaceModule = interfaceModule;
                            }
                            else
                            {
                                if (setInterfaceModule.Mlfb != interfaceModule.Mlfb)
                                {
                                    // The slot holding the second module's article number is
                                    // passed with the first module as template, so that slot
                                    // receives an article based on the first module.
                                    CreateRedundantIm(solutionGraph, imSlots.FirstOrDefault(imSlot => null != solutionGraph.GetModule(imSlot) && interfaceModule.Mlfb == solutionGraph.GetModule(imSlot).Mlfb), setInterfaceModule);
                                    addedIm = true;
                                }
                            }
                        }
                    }
                }
            }
            return addedIm;
        }

        /// <summary>
        /// Returns silently for a null slot, which is what the FirstOrDefault lookups above pass
        /// when no slot matches.
        /// </summary>
        private void CreateRedundantIm(ISolutionGraph solutionGraph, Slot newSlot, Module interfaceModule)
        {
            if(null == newSlot)
            {
                return;
            }

            // Bundle articles are plugged as the existing node; all others are cloned from the
            // prototype, added to the slot, and then given network interfaces and ports.
            if (Mlfbs.Et200M.InterfaceRedundanzBundles.Contains(interfaceModule.Mlfb))
            {
                SlotHelper.PlugArticle(solutionGraph, newSlot, interfaceModule);
            }
            else
            {
                var module = new SolutionGraphFactory().CreateNodeFromPrototype(interfaceModule) as Module;
                SlotHelper.AddArticle(solutionGraph, newSlot, module);
                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(module, solutionGraph, ProductService);
            }
        }

        /// <summary>
        /// Inserts an empty slot named ImSlotName directly to the right of imSlot in the same rack;
        /// an interface-module slot at position 3 yields a new slot at position 4. Returns it so
        /// callers can fill it.
        /// </summary>
        private Slot CreateSlot(Slot imSlot, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.GetRack(imSlot);
            var newSlot = new Slot
            {
                Name = ImSlotName
            };

            RackHelper.InsertSlot(solutionGraph, rack, imSlot.SlotPositionInRack + 1, newSlot, false);

            return newSlot;
        }


        /// <summary>
        /// The device graph itself is the when-result; Then reads it back through
        /// GetWhenResultObjects&lt;ISolutionGraph&gt;.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            this.WhenResults.Add(new RuleConstraintViolation { Object = deviceGraph, Rule = this });
        }

        private bool RemoveRedundantInterfaceModule(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device)
        {
            // Unlike the add path, the rack is taken from the solution graph, while its slots are
            // read through the device graph.
            var imSlots = RackHelper.GetSlots(deviceGraph, solutionGraph.GetRacks(device).FirstOrDefault(), s => s.Name == ImSlotName).OrderBy(im => im.SlotPositionInRack);
            // With fewer than two named slots there is nothing to remove and nothing changes.
            if (imSlots.Count() < 2)
            {
                return false;
            }

            // The rightmost named slot is removed: its module first, then the slot by its
            // position. With three named slots only the last goes per run.
            var imSlot = imSlots.LastOrDefault();
            var interfaceModule = solutionGraph.GetModule(imSlot);

            if (null != interfaceModule)
            {
                solutionGraph.Remove(interfaceModule);
            }
            var rack = solutionGraph.GetRack(imSlot);
            RackHelper.RemoveSlot(solutionGraph, rack, imSlot.SlotPositionInRack);

            return true;
        }

        public override void Then()
        {
            base.Then();

            // Changes are made in this global graph; each when-result graph is the per-device view
            // used for reading slots and for the subgraph replacement.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenResult in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(whenResult);

                if (null == device)
                {
                    throw new RuleException(this, "missing device");
                }

                bool changeSolutionGraphByRule;
                // An exact string match against "True", so "true" or a missing value takes the
                // remove path.
                if (device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString)
                {
                    changeSolutionGraphByRule = AddRedundantInterfaceModule(solutionGraph, whenResult, device);
                }
                else
                {
                    changeSolutionGraphByRule = RemoveRedundantInterfaceModule(solutionGraph, whenResult, device);
                }

                if (changeSolutionGraphByRule)
                {
                    RuleHelper.ReplaceDeviceSubGraph(whenResult, device, this, solutionGraph, FactLocator);
                    // Runs only after a change and keeps ActiveBackplaneBus equal to
                    // RedundantInterfacemodule: a redundant setup sets it to "True", a
                    // non-redundant one with an active bus sets it to "False".
                    if (device.Properties.GetKeyValue("ActiveBackplaneBus") as string != bool.TrueString && device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString)
                    {
                        device.Properties.SetKeyValue("ActiveBackplaneBus", bool.TrueString);
                    }
                    else if (device.Properties.GetKeyValue("ActiveBackplaneBus") as string == bool.TrueString && device.Properties.GetKeyValue("RedundantInterfacemodule") as string != bool.TrueString)
                    {
                        device.Properties.SetKeyValue("ActiveBackplaneBus", bool.FalseString);
                    }
                }
            }

            // Inserted on every run, whether or not any device changed.
            FactLocator.Insert(new RulePassedFact<ActionOnRedundantInterfaceModuleAutoRule>() , this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Requires a rack-exists fact, such as the RackExistsFact that NotExistsRackAutoRule
            // inserts after ensuring racks and slots.
            if (!FactLocator.Resolve<IRackExistsFact>(this).Any())
            {
                    return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ET200_M");
        }
    }
}
