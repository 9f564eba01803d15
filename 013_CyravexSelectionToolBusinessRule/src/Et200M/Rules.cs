/*
 * Checks ET200_M device configurations and reports problems as RuleConstraintViolation entries.
 * Each rule's When narrows selection to devices with DeviceTypeId "ET200_M", and OnDeviceSelected
 * inspects that device's graph. The checks cover front connector mixing, module count, separator
 * modules, slot gaps, interface modules, backplane current, temperature fit and width. Each Error
 * rule here that reports a violation also retracts the device and its graph from the fact locator,
 * which keeps them out of later matching. NoGapBetweenModulesRule additionally offers a correction
 * that shifts modules toward the gap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class FrontConnectorDifferentTechRule : BaseDeviceRuleEt200M, IAcknowledgebalRule
    {
        public FrontConnectorDifferentTechRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Accessories are collected once and reused for both article group queries.
            var accessories = DeviceHelper.GetAccessoriesInModules(deviceGraph, device);
            var ssvs = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string>
            {
                "FrontConnectorScrewContacts"
            }, deviceGraph, ProductService, accessories, false);
            var fseks = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string>
            {
                "FrontConnectorSpringContacts"
            }, deviceGraph, ProductService, accessories, false);

            // An info entry is raised only when screw-contact and spring-contact front connectors
            // are both present on the device.
            if (ssvs.Any() && fseks.Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }

    public class MaxModulesExceededRule : BaseDeviceRuleEt200M
    {
        public MaxModulesExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var currentNumberOfModules = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph);
            var maxNumberOfModules = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Max", device, deviceGraph);

            // A maximum of zero or no value means no limit applies, so nothing is checked.
            if (maxNumberOfModules.NumberValueIsEqual(0) || maxNumberOfModules.IsNull)
            {
                return;
            }

            // Exceeding is strict: a current count equal to the maximum passes. The maximum is
            // passed along as an int for the message.
            if (!(currentNumberOfModules > maxNumberOfModules))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { maxNumberOfModules.AsInt() }
            });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }

    public class MaxOneSeparatorModulePerRackRule : BaseDeviceRuleEt200M
    {
        public MaxOneSeparatorModulePerRackRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();
            foreach (var rack in racks)
            {
                // The counter restarts for each rack, so the limit is one separator module per
                // rack, not per device.
                var separatorModulesInRack = 0;

                var slots = RackHelper.GetSlots(deviceGraph, rack);
                foreach (var slot in slots)
                {
                    var module = SlotHelper.GetModule(deviceGraph, slot);
                    if (null == module)
                    {
                        continue;
                    }

                    if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "SeparatorModule"))
                    {
                        continue;
                    }

                    separatorModulesInRack++;
                    // The first separator in a rack is allowed; the second one raises the error
                    // and ends the check for the whole device.
                    if (separatorModulesInRack <= 1)
                    {
                        continue;
                    }

                    ConstraintViolations.Add(new RuleConstraintViolation{Object = device, Rule = this});
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }

    public class NoGapBetweenModulesRule : BaseDeviceRuleEt200M, IRuleConstraintViolationCorrection
    {
        public NoGapBetweenModulesRule()
        {
            this.RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var activeBackplaneBus = device.Properties.GetKeyValue("ActiveBackplaneBus") as string;
            // Devices with an active backplane bus skip the gap check entirely.
            if (activeBackplaneBus == bool.TrueString)
            {
                return;
            }

            foreach (var rack in deviceGraph.GetRacks(device))
            {
                var gaps = 0;
                var slots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(s => s.SlotPositionInRack).ToList();
                var lastGapSlot = (Slot) null;
                // Slots are sorted by position and the scan starts at index 3, so the first three
                // slots are never treated as gaps. Example: positions 3 used, 4 and 5 empty, 6
                // used gives gaps 2 and lastGapSlot at position 5, and a warning at position 6.
                for (var i = 3; i < slots.Count; i++)
                {
                    var multiModulesCount = SlotHelper.GetArticles(deviceGraph, slots[i], false, false).Count();
                    if (multiModulesCount > 0 && gaps > 0)
                    {
                        this.ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = lastGapSlot, Rule = this });
                        // Only the first gap per rack is reported; the violation's Object is the
                        // last empty slot before the next used one.
                        break;
                    }

                    if (multiModulesCount == 0)
                    {
                        gaps++;
                        lastGapSlot = slots[i];
                    }
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }

        /// <summary>
        /// Moves every module after the reported slot down by one position, working upward from the
        /// gap. Example: gap at 5 with modules at 6 and 7 moves 6 into 5, then 7 into 6. Each call
        /// closes one slot of a gap, and it throws when the violation, its slot or the slot's rack
        /// is missing.
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            var lastSlot = violation.Object as Slot;
            if (null ==  lastSlot)
            {
                throw new Exception("object in the violation is not from the type of slot.");
            }

            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var rack = lastSlot.Source as Rack;
            if (null == rack)
            {
                throw new Exception("The rack is null.");
            }

            var lastGapSlotPosition = lastSlot.SlotPositionInRack;
            var slots = graph.GetSlots(rack).ToList();

            // The slot position is used as an index up to the slot count minus one, since each
            // step reads the slot at i + 1.
            for (var i = lastGapSlotPosition; i < slots.Count - 1; i++)
            {
                var nextSlot = graph.GetSlot(rack, i + 1);

                var module = graph.GetModule(nextSlot);
                if (null != module)
                {
                    var previousSlot = graph.GetSlot(rack, i);
                    SlotHelper.RePlug(graph, previousSlot, module);
                }
            }

            return true;
        }
    }

    public class NoInterfaceModuleRule : BaseDeviceRuleEt200M
    {
        public NoInterfaceModuleRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService);

            // A null result is treated the same as an empty list of plugged interface modules.
            if ((interfaceModules == null) || (!interfaceModules.Any()))
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }

        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }

    public class PowerSupplyNotEnoughRule : BaseDeviceRuleEt200M
    {
        public PowerSupplyNotEnoughRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            // The current check only runs when an interface module is plugged in a rack.
            var hasInterfaceModule = modules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule"));
            if (!hasInterfaceModule)
            {
                return;
            }

            var maxAmount = CalculationService.CalculateValueWithUnit("Limits.BackplaneBusCurrent.Max", device, deviceGraph);
            var curAmount = CalculationService.CalculateValueWithUnit("Limits.BackplaneBusCurrent.Current", device, deviceGraph);

            // An equal current already counts as too much; the maximum is reported as a double.
            if (maxAmount <= curAmount)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxAmount.AsDouble() }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }

        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }

    public class TemperatureModuleNotFittingRule : BaseDeviceRuleEt200M
    {
        public TemperatureModuleNotFittingRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Only the first module that fails the temperature check is reported, after which the
            // method returns.
            foreach (var module in DeviceHelper.GetModules(deviceGraph, device, false).Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService)))
            {
                ConstraintViolations.Add(new RuleConstraintViolation(
                    device, 
                    this)
                    {
                        InvolvedObjects = new object[] { module }
                    });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
    
    /// <summary>
    /// The unplugged-module check itself comes from the base rule; this class only sets the Warning
    /// type and limits it to ET200_M devices.
    /// </summary>
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }

    public class WidthExceededRule : BaseDeviceRuleEt200M
    {
        public WidthExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Get producer specific information.
            var widthValue = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph);
            // The width limit comes from a device property string and not from the calculation
            // service; a missing or empty value disables the check.
            var maxWidthStr = device.Properties.GetKeyValue("MaxDeviceWidth") as string;

            if (string.IsNullOrEmpty(maxWidthStr))
            {
                return;
            }

            // Parsing with the invariant culture means "482.6" reads as 482.6 whatever the user's
            // locale is, and a non-numeric string throws a FormatException.
            var maxWidth = Convert.ToDouble(maxWidthStr, CultureInfo.InvariantCulture);
            var curWidth = widthValue.AsDouble();
            // Non-positive limits are ignored. Example: a limit of 482.6 and a width of 500 raises
            // the error, with both values passed along for the message.
            if (!(maxWidth > 0 && curWidth > maxWidth))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { maxWidth, curWidth }
            });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
