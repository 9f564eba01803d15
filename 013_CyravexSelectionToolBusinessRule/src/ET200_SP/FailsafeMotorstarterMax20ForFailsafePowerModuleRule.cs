/*
 * Flags an ET200_SP device as an error when a motor-starter load group holds more than twenty
 * failsafe motor starter modules and the first such module's base unit is checked as type "MS2".
 * OnDeviceSelected stores the device in a field, resolves its ILoadGroupsEt200SpFact through
 * FactLocator and scans the groups in order. It hands off to TriggerViolation for the first group
 * over the limit, then stops. When requires the base conditions and an ET200_SP device, and Then
 * inserts a RulePassedFact for this rule.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class FailsafeMotorstarterMax20ForFailsafePowerModuleRule : BaseMotorStarterRuleEt200Sp
    {
        private const int MaxLoadGroupFailsafeMotorStarterModulesCount = 20;

        /// <summary>
        /// Overwritten at the start of every OnDeviceSelected call, including with null.
        /// TriggerViolation reads it, so it must only run after that assignment in the same pass.
        /// </summary>
        private Device _device;

        public FailsafeMotorstarterMax20ForFailsafePowerModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            _device = GetDevice(deviceGraph);
            if (null == _device)
            {
                return;
            }

            // First throws if no load-groups fact matches the stored device.
            var loadGroups = FactLocator.Resolve<ILoadGroupsEt200SpFact>(this).First(fac => fac.Device == _device);
            foreach (var loadGroup in loadGroups.LoadGroupsMotorStarter.ToList())
            {
                var modules = loadGroup.Modules.ToList();
                var failsafeMotorStarterModules = GetFailsafeMotorStarterModules(modules).ToList();
                if (!failsafeMotorStarterModules.Any())
                {
                    continue;
                }

                // The base-unit type of the group's first failsafe module stands for the whole
                // group. Later modules are not inspected.
                var failsafeMotorstarterModule = failsafeMotorStarterModules.First();
                var failsafeMotorstarterBuAccessory = GetModuleBaseUnit(deviceGraph, failsafeMotorstarterModule);
                if (null == failsafeMotorstarterBuAccessory)
                {
                    continue;
                }

                if (!CheckBaseUnitType(failsafeMotorstarterBuAccessory, "MS2"))
                {
                    continue;
                }

                // The test is strict: a group of 20 passes, while 21 modules on an MS2 base unit
                // trigger the violation.
                if (failsafeMotorStarterModules.Count <= MaxLoadGroupFailsafeMotorStarterModulesCount)
                {
                    continue;
                }

                TriggerViolation();
                return;
            }
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<FailsafeMotorstarterMax20ForFailsafePowerModuleRule>(), this);
        }
        
        /// <summary>
        /// Records one violation against the device kept in _device, carrying the limit of 20 as
        /// its only involved object.
        /// </summary>
        private void TriggerViolation()
        {
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = _device,
                Rule = this,
                InvolvedObjects = new object[] { MaxLoadGroupFailsafeMotorStarterModulesCount }
            });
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
