/*
 * Checks each ET200_SP device for enough fail-safe digital inputs to serve its fail-safe motor
 * starters, and offers a correction that adds one fail-safe input module. OnDeviceSelected counts
 * the fail-safe motor starters whose base unit is of type MS5 or MS6. It compares that count with
 * the summed DigitalInputCount of modules that are in both the DigitalInput and Failsafe groups. A
 * shortfall adds a violation whose Object is the device, and Correct reads that device back to
 * place the new module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.Rule.Attribute;
using Cyravex.Rule.Fact;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// In the device has to be a fail-safe digital input module for the usage of the fail-safe motor starter
    /// </summary>
    [Rule(
        RuleData.RuleGroup.RuleGroup2,
        ignorableOnce: false,
        ignorableForever: false,
        order: 1090)]
    public class FailsafeMotorstarterFailsafeDiRule : BaseMotorStarterRuleEt200Sp, IRuleConstraintViolationCorrection, IAcknowledgebalRule
    {
        /// <summary>
        /// Init
        /// </summary>
        public FailsafeMotorstarterFailsafeDiRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Creates the fixed fail-safe input module and its accessory, places the module, and only
        /// then attaches the accessory to the placed module.
        /// </summary>
        private void AddFailsafeDigitalInputModule(ISolutionGraph solutionGraph, Device device)
        {
            const string digitalInputMlfb = "6ES7136-6BA00-0CA0";
            const string accessoriesMlfb = "6ES7193-6BP00-0DA0";

            var module = SolutionFactory.CreateModule(digitalInputMlfb);
            var accessory = SolutionFactory.CreateAccessory(accessoriesMlfb);

            // If there's no free slot add module on new slot
            var freeSlot = GetNextFreeSlot(solutionGraph, device);
            // When GetNextFreeSlot finds no slot, the module is added to the device itself rather
            // than to a slot.
            if (null == freeSlot)
            {
                DeviceHelper.AddArticle(solutionGraph, device, module);
            }
            else
            {
                SlotHelper.AddArticle(solutionGraph, freeSlot, module);
            }

            solutionGraph.AddAccessory(module, accessory);
        }

        /// <summary>
        /// Will correct the digital input module error by adding a fail-safe digital input module
        /// to the device.
        /// </summary>
        /// <param name="violation"></param>
        /// <returns></returns>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            // OnDeviceSelected stores the device as the violation's Object, so any other object
            // here throws.
            var device = violation.Object as Device;
            if (null == device)
            {
                throw new Exception("Device is not set.");
            }

            // The graph comes from the global fact store, not from the per-device graph that
            // OnDeviceSelected received.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Each call adds exactly one module, whatever the size of the shortfall that raised
            // the violation.
            AddFailsafeDigitalInputModule(solutionGraph, device);

            return true;
        }

        private IEnumerable<Module> GetFailsafeDigitalInputModules(IEnumerable<Module> modules)
        {
            // A fail-safe module outside the DigitalInput group adds nothing to the input total.
            return modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "DigitalInput") &&
                                      ProductService.IsMemberOfArticleGroup(m.Mlfb, "Failsafe"));
        }

        private int GetModulesDigitalInputCount(IEnumerable<Module> modules)
        {
            // Starts at zero in Unit.Number, so with no such modules the total is 0 and any
            // counted starter raises a violation.
            ValueWithUnit result = ValueWithUnit.Create(0, Unit.Number);
            modules.ForEach(mod => result += ProductService.GetArticlePropertyValue(mod.Mlfb, "DigitalInputCount"));
            return result.AsInt();
        }
        
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var modulesOnDevice = DeviceHelper.GetModules(deviceGraph, device, false).ToList();
            var failsafeMotorStarterModules = GetFailsafeMotorStarterModules(modulesOnDevice).ToList();
            // Only starters whose base unit is classed as MS5 or MS6 add to the required count.
            int failsafeMotorstartersWithBaseUnitMs5Count = GetFailsafeMotorStartersWithBuTypeMs5(deviceGraph, failsafeMotorStarterModules).Count();
            int failsafeMotorstartersWithBaseUnitMs6Count = GetFailsafeMotorStartersWithBuTypeMs6(deviceGraph, failsafeMotorStarterModules).Count();

            var fdiModules = GetFailsafeDigitalInputModules(modulesOnDevice);

            // Look if all DI fit in
            if (GetModulesDigitalInputCount(fdiModules) < failsafeMotorstartersWithBaseUnitMs5Count + failsafeMotorstartersWithBaseUnitMs6Count)
            {
                // Example: one module with 8 inputs against 6 MS5 and 3 MS6 starters gives 8 < 9,
                // so this is added; 9 inputs would pass.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                    {
                        device
                    }
                });
            }
        }

        public override void Then()
        {
            base.Then();
            // Runs after the base Then and records a RulePassedFact typed for this rule.
            FactLocator.Insert(new RulePassedFact<FailsafeMotorstarterFailsafeDiRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The filter accepts only devices whose DeviceTypeId is exactly "ET200_SP"; a failing
            // base condition returns false first.
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
