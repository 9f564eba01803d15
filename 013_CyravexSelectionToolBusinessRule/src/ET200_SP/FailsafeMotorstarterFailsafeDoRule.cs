/*
 * Checks each ET200_SP device for enough fail-safe digital outputs to serve its fail-safe motor
 * starters, and offers a correction that adds one fail-safe output module. The required count is
 * the number of fail-safe motor starters on MS5 or MS6 base units. The available count is the
 * DigitalOutputCount summed over modules that belong to both the DigitalOutput and Failsafe
 * groups. When available falls below required, a violation naming the device is added, and Correct
 * places the module on that device. Unlike the sibling rules, this class does not implement
 * IAcknowledgebalRule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.Rule.Attribute;
using Cyravex.Rule.Fact;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// In the device has to be a fail-safe digital output module for the usage of the fail-safe motor starter
    /// </summary>
    [Rule(
        RuleData.RuleGroup.RuleGroup2,
        ignorableOnce: false,
        ignorableForever: false,
        order: 1100)]
    public class FailsafeMotorstarterFailsafeDoRule : BaseMotorStarterRuleEt200Sp, IRuleConstraintViolationCorrection
    {
        /// <summary>
        /// Init
        /// </summary>
        public FailsafeMotorstarterFailsafeDoRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Places the fixed fail-safe output module first and then hangs its accessory on it.
        /// </summary>
        private void AddFailsafeDigitalOutputModule(ISolutionGraph solutionGraph, Device device)
        {
            const string digitalOutputMlfb = "6ES7136-6DB00-0CA0";
            const string accessoriesMlfb = "6ES7193-6BP00-0DA0";

            var module = SolutionFactory.CreateModule(digitalOutputMlfb);
            var accessory = SolutionFactory.CreateAccessory(accessoriesMlfb);

            // If there's no free slot add module on new slot
            var freeSlot = GetNextFreeSlot(solutionGraph, device);
            // A null free slot sends the module to DeviceHelper.AddArticle on the device instead
            // of SlotHelper on a slot.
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
        /// Will correct the digital output module error by adding a fail-safe digital output module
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

            // Only a Device in the violation's Object is accepted, matching how OnDeviceSelected
            // fills it.
            var device = violation.Object as Device;
            if (null == device)
            {
                throw new Exception("Device is not set.");
            }

            // Uses the globally resolved graph, not the device graph passed to OnDeviceSelected.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // One module per call, independent of how many outputs were missing.
            AddFailsafeDigitalOutputModule(solutionGraph, device);

            return true;
        }

        private IEnumerable<Module> GetFailsafeDigitalOutputModules(IEnumerable<Module> modules)
        {
            // Both group memberships are required; a fail-safe input module is not counted here.
            return modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "DigitalOutput") &&
                                      ProductService.IsMemberOfArticleGroup(m.Mlfb, "Failsafe"));
        }

        private int GetModulesDigitalOutputCount(IEnumerable<Module> modules)
        {
            // The sum starts at zero, so an empty list gives 0 and any qualifying starter causes a
            // violation.
            ValueWithUnit result = ValueWithUnit.Create(0, Unit.Number);
            modules.ForEach(mod => result += ProductService.GetArticlePropertyValue(mod.Mlfb, "DigitalOutputCount"));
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
            // Starters on base units of types other than MS5 or MS6 are left out of the required
            // count.
            int failsafeMotorstartersWithBaseUnitMs5Count = GetFailsafeMotorStartersWithBuTypeMs5(deviceGraph, failsafeMotorStarterModules).Count();
            int failsafeMotorstartersWithBaseUnitMs6Count = GetFailsafeMotorStartersWithBuTypeMs6(deviceGraph, failsafeMotorStarterModules).Count();

            var fdqModules = GetFailsafeDigitalOutputModules(modulesOnDevice);

            // Look if all DQ fit in
            if (GetModulesDigitalOutputCount(fdqModules) < failsafeMotorstartersWithBaseUnitMs5Count + failsafeMotorstartersWithBaseUnitMs6Count)
            {
                // Example: modules with 4 and 8 outputs give 12; with 10 MS5 and 4 MS6 starters,
                // 12 < 14 adds this violation.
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
            // Runs after the base class's Then, inserting a RulePassedFact typed for this rule.
            FactLocator.Insert(new RulePassedFact<FailsafeMotorstarterFailsafeDoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The filter handed to IterateDevices keeps only devices whose DeviceTypeId equals
            // "ET200_SP".
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
