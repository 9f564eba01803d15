/*
 * Flags an ET200_SP device as an error when one of its motor-starter load groups holds more than
 * ten failsafe motor starter modules and the first such module sits on a base unit checked as type
 * "MS1". When gates the rule on the base conditions and on the device-type predicate passed to
 * IterateDevices. OnDeviceSelected then reads the device's load groups from the
 * ILoadGroupsEt200SpFact resolved through FactLocator and walks them in order. Then inserts a
 * RulePassedFact typed on this rule.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class FailsafeMotorstarterMax10SiriusRule : BaseMotorStarterRuleEt200Sp
    {
        /// <summary>
        /// The limit applies per load group and the test is strict: 10 modules pass and 11 fail. It
        /// is also the only involved object of the violation.
        /// </summary>
        private const int MaxLoadGroupFailsafeMotorStarterModulesCount = 10;

        public FailsafeMotorstarterMax10SiriusRule()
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

            // LINQ First throws InvalidOperationException if no resolved fact belongs to this
            // device, so a matching load-groups fact is expected to be present.
            var loadGroups = FactLocator.Resolve<ILoadGroupsEt200SpFact>(this).First(fac => fac.Device == device);
            foreach (var loadGroup in loadGroups.LoadGroupsMotorStarter.ToList())
            {
                var modules = loadGroup.Modules.ToList();
                var failsafeMotorStarterModules = GetFailsafeMotorStarterModules(modules).ToList();
                if (!failsafeMotorStarterModules.Any())
                {
                    continue;
                }

                // Only the first failsafe module's base unit decides the type check for the whole
                // group. A group of 12 whose first module sits on an MS1 base unit is flagged,
                // whatever the other modules sit on.
                var failsafeMotorstarterModule = failsafeMotorStarterModules.First();
                var failsafeMotorstarterBuAccessory = GetModuleBaseUnit(deviceGraph, failsafeMotorstarterModule);
                if (null == failsafeMotorstarterBuAccessory)
                {
                    continue;
                }

                if (!CheckBaseUnitType(failsafeMotorstarterBuAccessory, "MS1"))
                {
                    continue;
                }

                if (failsafeMotorStarterModules.Count <= MaxLoadGroupFailsafeMotorStarterModulesCount)
                {
                    continue;
                }

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { MaxLoadGroupFailsafeMotorStarterModulesCount }
                });
                // Returning here stops after the first offending group, so a device gets at most
                // one violation even when several groups exceed the limit.
                return;
            }
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<FailsafeMotorstarterMax10SiriusRule>(), this);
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
