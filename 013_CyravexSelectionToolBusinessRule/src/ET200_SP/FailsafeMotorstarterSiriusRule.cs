/*
 * Warns when an ET200_SP device has more failsafe motor starter modules on MS1 base units than it
 * has articles with number "3SK1122-2AB40", and offers an automatic correction. OnDeviceSelected
 * takes all the device's modules at once rather than per load group, filters them to failsafe
 * motor starters and counts those whose base-unit accessory is of type MS1. It then compares that
 * count with the matching articles in the solution graph. Correct takes a violation produced here
 * and adds one such accessory to the device in the globally resolved graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class FailsafeMotorstarterSiriusRule : BaseMotorStarterRuleEt200Sp, IRuleConstraintViolationCorrection
    {
        public FailsafeMotorstarterSiriusRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        ///     We add a sirius-enabling circuit to the device
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            // A null violation throws. A violation whose Object is not a Device returns false and
            // leaves the graph unchanged.
            if (null == violation)
            {
                throw new Exception("violation is null");
            }

            var deviceGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = violation.Object as Device;
            if (null == device)
            {
                return false;
            }

            // Exactly one accessory is added per call, whatever the shortfall. With 3 MS1 starters
            // and 1 circuit, the count is 2 after one correction, which is still below 3.
            var enablingCircuit = SolutionFactory.CreateAccessory("3SK1122-2AB40");
            deviceGraph.AddAccessory(device, enablingCircuit);

            return true;
        }

        /// <summary>
        /// The Where is deferred, so the base-unit lookup runs per module each time the result is
        /// enumerated. Here it is enumerated once, by Count.
        /// </summary>
        private IEnumerable<Module> GetFailsafeMotorStartersWithBuTypeMs1(ISolutionGraph deviceGraph,
            IEnumerable<Module> failsafeMotorStarterModules)
        {
            return failsafeMotorStarterModules.Where(
                failsafeMotorStarterModule =>
                    HasMotorStarterBaseUnitTypeMs1(deviceGraph, failsafeMotorStarterModule));
        }

        private static IEnumerable<Article> GetSiriusEnablingCurcuits(ISolutionGraph deviceGraph, Device device)
        {
            // Matching uses exact string equality on Mlfb. It counts every article of the device
            // with that number, not only the ones tied to a particular starter.
            return deviceGraph.GetArticles(device).Where(acc => acc.Mlfb == "3SK1122-2AB40");
        }

        private bool HasMotorStarterBaseUnitTypeMs1(ISolutionGraph deviceGraph, Article failsafeMotorstarter)
        {
            // Takes the module's first accessory that belongs to article group "BaseUnit". A
            // module without one counts as not MS1.
            var baseUnit =
                ModuleHelper.GetAccessories(deviceGraph, failsafeMotorstarter).ToList().FirstOrDefault(
                    acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "BaseUnit"));
            if (null == baseUnit)
            {
                return false;
            }

            return CheckBaseUnitType(baseUnit, "MS1");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var  modules = DeviceHelper.GetModules(deviceGraph, device, false);
            var failsafeMotorStarterModules = GetFailsafeMotorStarterModules(modules).ToList();
            if (!failsafeMotorStarterModules.Any())
            {
                return;
            }

            // The example rule: 4 MS1 starters with 3 circuits fail the test below and raise a
            // warning. With 4 or more circuits, equal counts included, the device passes.
            var nbrMs1 =
                GetFailsafeMotorStartersWithBuTypeMs1(deviceGraph, failsafeMotorStarterModules).Count();

            // There might be more enabling curcuits than neccessary due to the sirius connector
            var nbrEnablingCircuits = GetSiriusEnablingCurcuits(deviceGraph, device).Count();
            if (nbrEnablingCircuits >= nbrMs1)
            {
                return;
            }

            // Object must stay the Device, because Correct casts violation.Object back to Device.
            // The name is only the involved object for display.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name }
            });
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<FailsafeMotorstarterSiriusRule>(), this);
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
