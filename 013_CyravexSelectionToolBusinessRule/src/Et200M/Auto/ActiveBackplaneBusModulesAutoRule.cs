/*
 * Adds or removes bus-module accessories on the modules of ET200_M devices, depending on the
 * device property "ActiveBackplaneBus". When waits for passed facts from three other auto rules,
 * and OnDeviceSelected stores each selected device with its graph as a rule constraint. Then
 * unpacks those pairs: if the property is the string "True", the slots of the first rack are
 * walked in position order and bus modules are created or dropped; otherwise every bus module not
 * plugged by the user is removed. Changed devices get their subgraph replaced, and a passed fact
 * is always inserted at the end, which AllAutoRulesCompletedRule waits for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto {
    public class ActiveBackplaneBusModulesAutoRule: BaseDeviceAutoRule {
        public ActiveBackplaneBusModulesAutoRule() {
            RuleType = "Auto";
        }

        /// <summary>
        /// Returns true if any slot's handling changed the global solution graph. Only the first
        /// rack of the device is examined. Slots come from deviceGraph, while master articles and
        /// bus modules are read from solutionGraph. Ordering by SlotPositionInRack keeps each
        /// slot's predecessor lookup in rack order.
        /// </summary>
        private bool AddActiveBackplaneBusModule(ISolutionGraph deviceGraph, 
                                                 Device device, 
                                                 ISolutionGraph solutionGraph) {
            var modified = false;

            var rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault();
            if(null == rack) {
                // A device without a rack produces no change and reports false.
                return false; // Everything else is wrong. Ignore
            }

            // Get bus modules plugged in the rack. They are defined by position of module / slot
            foreach(var slot in RackHelper.GetSlots(deviceGraph, rack).OrderBy(s => s.SlotPositionInRack)) {
                var module = SlotHelper.GetMasterArticle(solutionGraph, slot);
                // Empty slots have no master article and get no bus-module handling.
                if(null == module) {
                    continue;
                }
                var moduleArticleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

                // A module with no article groups cannot be classified further, so it is skipped
                // just like the InterfaceRedundanzBundles articles.
                if(!moduleArticleGroups.Any() ||
                   Mlfbs.Et200M.InterfaceRedundanzBundles.Contains(module.Mlfb)) {
                    continue; // InterfaceRedundanceBundle is also a special module ignore it
                }

                // Check if a RedundantInterfaceModule is plugged
                var redundantInterfacemoduleIsPlugged = device.Properties.GetKeyValue("RedundantInterfacemodule") as string == Boolean.TrueString;
                // Both flags count only when the stored property string is exactly "True"
                // (Boolean.TrueString). A missing key or any other value counts as false.
                var powerSupplyModuleRedundancyIsPlugged = device.Properties.GetKeyValue("RedundantPowerSupply") as string == Boolean.TrueString;

                // When either redundancy property is set, power supply modules are left out of
                // bus-module handling entirely.
                if((redundantInterfacemoduleIsPlugged || powerSupplyModuleRedundancyIsPlugged)
                    && moduleArticleGroups.Contains("PowerSupply")) {
                    continue;
                }

                if(moduleArticleGroups.Contains("SeparatorModule")) {
                    continue;
                }
                // The first article on this slot that belongs to the "BusModule" group, or null.
                // The two false flags are passed to GetArticles as they stand.
                var currentSlotBusModule = SlotHelper.GetArticles(solutionGraph, slot, false, false).
                                                FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "BusModule"));

                var predecessorBusModule = GetPredecessorBusModule(solutionGraph, slot);

                if(null != predecessorBusModule 
                       && null != currentSlotBusModule 
                       && predecessorBusModule.Id == currentSlotBusModule.Id) {
                    continue; // ok, only one bus module was plugged for this module
                }

                // With no bus module on this slot, one may be created. With a bus module on both
                // this slot and the previous one, the current one may be removed. A bus module
                // here with none before it is left as is.
                if(null == currentSlotBusModule) {
                    modified |= HandleNoBusModuleOnCurrentSlot(device, solutionGraph, predecessorBusModule, module, moduleArticleGroups);
                } else if(null != predecessorBusModule) {
                    modified |= HandleBusModuleOnCurrentSlot(solutionGraph, 
                                                             slot, 
                                                             predecessorBusModule, 
                                                             currentSlotBusModule);
                }
            }
            return modified;
        }

        /// <summary>
        /// True only when the catalog "Width" property equals 80 mm as a ValueWithUnit. A missing
        /// or different width selects the narrow bus-module branches in
        /// GetBusModuleMlfbByModuleMlfb.
        /// </summary>
        private bool CheckArticleWidthFor80Mm(string mlfb) {
            var articleAttributeValue = ProductService.GetArticlePropertyValue(mlfb, "Width");
            return articleAttributeValue == ModuleWidth80Mm;
        }

        /// <summary>
        /// Always returns true, so any call marks the solution as modified. The new accessory is
        /// tagged "CreatedByAutoRule" = "True" and is attached to the module (the slot's master
        /// article), not to the slot.
        /// </summary>
        private bool CreateAndInsertBusModule(Device device, 
                                              ISolutionGraph solutionGraph, 
                                              Article module) {
            var busModuleMlfb = this.GetBusModuleMlfbByModuleMlfb(device, module, ProductService);
            var busModuleAccessory = SolutionFactory.CreateAccessory(busModuleMlfb);
            busModuleAccessory.Properties.Add("CreatedByAutoRule", Boolean.TrueString);

            ArticleHelper.AddAccessory(solutionGraph, module, new[] { busModuleAccessory });
            return true;
        }

        /// <summary>
        /// Checks are ordered. First comes device redundancy with a redundant interface module,
        /// then power supply or interface module, then 80 mm width, then Siplus, then separator
        /// module, and finally the default. Each branch picks its Siplus or standard number.
        /// Example: a standard module that is neither power supply nor interface module, not 80 mm
        /// wide and not a separator module yields "6ES7195-7HB00-0XA0".
        /// </summary>
        private string GetBusModuleMlfbByModuleMlfb(Device device, Article module, IProductService productService) {
            List<string> articleGroupNames = productService.GetArticleGroupNames(module.Mlfb).ToList();

            bool isSiplus = articleGroupNames.Contains("Siplus");
            // Only the "RedundantInterfacemodule" property counts here; "RedundantPowerSupply"
            // does not affect the chosen number.
            bool deviceRedundancyActive = IsDeviceRedundancyConfigured(device);
            
            bool isRedundantInterfaceModule = IsRedundanyInterfaceModule(articleGroupNames);
            if (deviceRedundancyActive && isRedundantInterfaceModule) {
                if (!isSiplus) {
                    return "6ES7195-7HD10-0XA0";
                }
                else {
                    return "6AG1195-7HD10-2XA0";
                }
            }

            bool isInterfaceModule = IsInterfaceModule(articleGroupNames);
            if (IsPowerSupplyModule(articleGroupNames) || isInterfaceModule) {
                if (!isSiplus) {
                    return "6ES7195-7HA00-0XA0";
                }
                else {
                    return "6AG1195-7HA00-2XA0";
                }
            }
            else {
                if (CheckArticleWidthFor80Mm(module.Mlfb)) {
                    if (!isSiplus) {
                        return "6ES7195-7HC00-0XA0";
                    }
                    else {
                        return "6AG1195-7HC00-2XA0";
                    }
                }
                else {
                    // For narrow modules, the Siplus check comes before the separator check, so a
                    // Siplus separator module gets the Siplus narrow number.
                    if (isSiplus) {
                        return "6AG1195-7HB00-7XA0";
                    }
                    else {
                        if (productService.IsMemberOfArticleGroup(module.Mlfb,"SeparatorModule")) {
                            return "6ES7195-7HG00-0XA0";
                        }
                        else {
                            return "6ES7195-7HB00-0XA0";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the slot is at position 0 or below, has no predecessor slot, or that
        /// slot holds no "BusModule" article. It also returns null when the found bus module is
        /// linked to exactly two slots, so the caller treats the current slot as having no
        /// predecessor bus module.
        /// </summary>
        private Article GetPredecessorBusModule(ISolutionGraph solutionGraph, Slot slot) {
            if(slot.SlotPositionInRack <= 0) {
                return null; // No predeccessor slot / Module exist
            }
            var predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, slot, true);
            if(null == predecessorSlot) {
               return null;
            }
            var predecessorBusModule = SlotHelper.GetArticles(solutionGraph, predecessorSlot, false, false).
                                            FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "BusModule"));
            if(predecessorBusModule == null) {
                return null;
            }
            var slotCount = ArticleHelper.GetSlots(solutionGraph, predecessorBusModule).Count();
            if(slotCount == 2) {
                return null; // double bus modules are special 
            }
            return predecessorBusModule;
        }


        private static bool IsDeviceRedundancyConfigured(Device device) {
            return device.Properties.GetKeyValue("RedundantInterfacemodule") as string == Boolean.TrueString;
        }

        private static bool IsInterfaceModule(IEnumerable<string> articleGroups) {
            return articleGroups.Contains("Interfacemodule");
        }

        private static bool IsPowerSupplyModule(IEnumerable<string> articleGroups) {
            return articleGroups.Contains("PowerSupply");
        }

        private static bool IsRedundanyInterfaceModule(IEnumerable<string> articleGroups) {
            // Reuses the sequence when it is already a list, so the two Contains checks do not
            // enumerate it twice.
            var ieArticleGroups = articleGroups as IList<string> ?? articleGroups.ToList();
            return IsInterfaceModule(ieArticleGroups) && ieArticleGroups.Contains("Redundant");
        }

        #region BaseDeviceAutoRule Members

        /// <summary>
        /// Devices for which GetDevice returns null are not recorded. The pair is stored in the
        /// order graph, then device, which Then relies on when it unpacks a two-element array.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            var device = GetDevice(deviceGraph);

            if (null == device) {
                return;
            }
            this.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        /// <summary>
        /// Removes only bus modules for which RuleHelper.IsPluggedByUser is false. The query is
        /// copied into a list first, so the graph is not changed while the lazy query over it is
        /// still being enumerated. Returns false when there was nothing to remove.
        /// </summary>
        private bool RemoveActiveBackplanebusModule(ISolutionGraph solutionGraph, Device device) {
            var busModules = new List<Article>(
                DeviceHelper.GetArticlesPluggedInRacks(solutionGraph, device).
                    Where(art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "BusModule")).
                    Where(art => !RuleHelper.IsPluggedByUser(art)));
            if (!busModules.Any()) {
                return false;
            }
            foreach (var busModule in busModules) {
                solutionGraph.Remove(busModule);
            }
            return true;
        }

        private static readonly ValueWithUnit ModuleWidth80Mm = ValueWithUnit.Create(80d, Unit.MilliMeter);

        #endregion

        #region BaseRule Members

        public override void Then() {
            base.Then();
            var modified = false;
            // Then cannot work without the global solution graph and throws when it is missing.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph) {
                throw new NullReferenceException("solutionGraph");
            }
            var results = this.GetWhenResultObjects<object[]>();
            foreach (var result in results) {

                // Anything other than a two-element array holding a graph and a device is skipped.
                if (result.Length == 2) {
                    var deviceGraph = result[0] as ISolutionGraph;
                    var device = result[1] as Device;
                    if (null == deviceGraph || null == device) {
                        continue;
                    }
                    // Only the exact string "True" enables bus modules; a missing key or "False"
                    // leads to removal of auto-created bus modules.
                    if (device.Properties.GetKeyValue("ActiveBackplaneBus") as string == Boolean.TrueString) {
                        modified |= AddActiveBackplaneBusModule(deviceGraph, device, solutionGraph);
                    } else {
                        modified |= this.RemoveActiveBackplanebusModule(solutionGraph, device);
                    }
                    
                    if (modified) {
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            // The fact is inserted whether or not anything changed, so the rules waiting for it
            // can proceed.
            FactLocator.Insert(new RulePassedFact<ActiveBackplaneBusModulesAutoRule>(), this);
        }

        public override bool When() {
            if (!base.When()) {
                return false;
            }
            var userPluggedActiveBusModuleOnSecondSlotAutoFacts = FactLocator.Resolve<IRulePassedFact<UserPluggedActiveBusModuleOnSecondSlotAutoRule>>(this).ToList();
            var redundantPowerSupplyModuleAutoFacts = FactLocator.Resolve<IRulePassedFact<RedundantPowerSupplyModuleAutoRule>>(this).ToList();
            var separatorModuleAutoFacts = FactLocator.Resolve<IRulePassedFact<SeparatorModuleAutoRule>>(this).ToList();
            // All three prerequisite rules must have inserted their passed facts before this rule
            // is evaluated against any device.
            var whenOk = userPluggedActiveBusModuleOnSecondSlotAutoFacts.Any()
                         && redundantPowerSupplyModuleAutoFacts.Any()
                         && separatorModuleAutoFacts.Any();
            if (!whenOk) {
                return false;
            }
            return this.IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }

        #endregion

        #region ActiveBusModules

        /// <summary>
        /// Keeps the current bus module (returns false) if the user plugged it, if the previous
        /// slot has no master article, if that article is an interface module, or if the
        /// predecessor bus module is in the GetBusUnitForSingle80MmModule list. Otherwise the
        /// current auto-placed bus module is removed and true is returned.
        /// </summary>
        private bool HandleBusModuleOnCurrentSlot(ISolutionGraph solutionGraph, 
                                                  Slot slot, 
                                                  IArticle predecessorBusModule, 
                                                  Article currentBusModule) {
            if (RuleHelper.IsPluggedByUser(currentBusModule)) {
                return false; // no rules to break in this case
            }
            var predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, slot, true);
            var articleInPredecessorSlot = SlotHelper.GetMasterArticle(solutionGraph, predecessorSlot);
            if (null == articleInPredecessorSlot) {
                return false;
            }

            var predecessorSlotModuleArticleGroups = ProductService.GetArticleGroupNames(articleInPredecessorSlot.Mlfb);
            if (predecessorSlotModuleArticleGroups.Contains("Interfacemodule") ||
                Mlfbs.Et200M.ActivBusModules.GetBusUnitForSingle80MmModule.Contains(predecessorBusModule.Mlfb)) {
                return false; // interface modules only break 
            }

            // remove of the current bus module not the predecessor bus module. The predecessorModule will be removed
            // in the upper call, because width is > 80mm
            solutionGraph.Remove(currentBusModule);
            return true;
        }

        /// <summary>
        /// Creates a bus module for the current module when there is no usable predecessor bus
        /// module, or when the predecessor is a single-80 mm bus unit. It also creates one when the
        /// predecessor is in the GetBusModulesForIm list and the module is neither an interface
        /// module nor a power supply. Example: a GetBusModulesForIm predecessor followed by a
        /// PowerSupply module creates nothing and returns false.
        /// </summary>
        private bool HandleNoBusModuleOnCurrentSlot(Device device,
                                                    ISolutionGraph solutionGraph, 
                                                    Article predecessorBusModule, 
                                                    Article module,
                                                    ICollection<string> moduleArticleGroups) {
            bool modified = false;
            if (null == predecessorBusModule
                || Mlfbs.Et200M.ActivBusModules.GetBusUnitForSingle80MmModule.Contains(predecessorBusModule.Mlfb)) {
                modified |= CreateAndInsertBusModule(device, solutionGraph, module);
            } else if (Mlfbs.Et200M.ActivBusModules.GetBusModulesForIm.Contains(predecessorBusModule.Mlfb)
                       && !moduleArticleGroups.Contains("Interfacemodule")
                        && !moduleArticleGroups.Contains("PowerSupply")) {
                modified |= this.CreateAndInsertBusModule(device, solutionGraph, module);
            }
            return modified;
        }

        #endregion
    }
}
