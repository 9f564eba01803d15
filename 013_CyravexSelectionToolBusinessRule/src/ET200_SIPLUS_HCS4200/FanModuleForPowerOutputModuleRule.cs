/*
 * Warns when an Siplus_Hcs4200 device has fewer accessories of the fixed fan article number than
 * its derated power output requires. OnDeviceSelected does the whole check in one pass. It gets
 * the PowerOutputModulesDerating value from the IoSystems calculation service, rounds that value
 * divided by 4 up to get the required count, and compares the result with the matching accessories
 * in SolutionGraph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft, ob für die abgenommene Leistung der Steckbaugruppen genügend Lüftermodule verwendet werden.
    /// </summary>
    public class FanModuleForPowerOutputModuleRule : BaseDeviceRule
    {
        public FanModuleForPowerOutputModuleRule()
        {
            RuleType = RuleTypes.Warning;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var deviceFamily = SolutionFactory.CreateDeviceFamily("IoSystems");
            var deviceType = SolutionFactory.CreateDeviceType(DeviceTypes.IoSystems.Siplus_Hcs4200, deviceFamily);

            var declaratedEnergy =
                CalculationServiceLocator.GetCalculationService(deviceType, ProductService).CalculateValueWithUnit("PowerOutputModulesDerating",
                    device, SolutionGraph);
            var selectedFanModuleCount =
                SolutionGraph.GetAccessories(device).Where(module => module.Mlfb == "6BK1942-4AA00-0AA0").Count();

            var declaratedEnergyInWatt = declaratedEnergy.AsInt();
            // For example, a value of 9 gives 9 / 4.0 = 2.25, which rounds up to 3 required. A
            // value of 0 gives 0.
            var actualNumberOfFanModules = (int)Math.Ceiling((declaratedEnergyInWatt / 4.0));

            // No derated output means no requirement, so nothing is checked.
            if (actualNumberOfFanModules == 0)
            {
                return;
            }

            // A surplus of accessories is not reported here; this rule reports only shortfalls.
            if (selectedFanModuleCount > actualNumberOfFanModules)
            {
                return;
            }

            if (actualNumberOfFanModules != selectedFanModuleCount)
            {
                // For example, 3 required and 1 selected gives 2 missing. The involved objects are
                // the derated value, the required count and the missing count, in that order.
                var missingFanModules = actualNumberOfFanModules - selectedFanModuleCount;

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Parent = device,
                    Object = device,
                    InvolvedObjects = new object[] { declaratedEnergyInWatt, actualNumberOfFanModules, missingFanModules },
                    Rule = this
                });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }
    }
}
