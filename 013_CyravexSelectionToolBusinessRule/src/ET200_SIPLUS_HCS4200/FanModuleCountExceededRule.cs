/*
 * Warns when an Siplus_Hcs4200 device with at most one rack carries more accessories of the fixed
 * fan article number than its derated power output needs. OnDeviceSelected stores the device
 * graph, the device and the matching accessories as a three-element array in WhenResults. Then
 * reads each array back, computes the required count from the PowerOutputModulesDerating
 * calculation and records the surplus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft bei einem Gerät mit nur einem Rack, ob mehr Lüftermodule gewählt wurden,
    /// als für die abgenommene Leistung der Steckbaugruppen benötigt werden.
    /// </summary>
    public class FanModuleCountExceededRule : BaseDeviceRule
    {

        public FanModuleCountExceededRule()
        {
            // Violations of this rule are reported at Warning severity.
            RuleType = RuleTypes.Warning;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The base When must pass first; after that, only devices whose type id is
            // Siplus_Hcs4200 are handled.
            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // This is a deferred LINQ query, so the accessories are filtered again each time the
            // sequence is enumerated, including in Then.
            var lueftermodule = deviceGraph.GetAccessories(device).Where(module => module.Mlfb == "6BK1942-4AA00-0AA0");

            // A device without any matching accessory adds no WhenResult, so Then never sees it.
            if (!lueftermodule.Any())
            {
                return;
            }

            // Then's index-based casts depend on this order: graph, device, accessories.
            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, lueftermodule }, this));
        }

        public override void Then()
        {
            base.Then();
            foreach (var whenResultObjects in GetWhenResultObjects<object[]>())
            {
                // Entries that do not have the three-element shape built in OnDeviceSelected are
                // skipped.
                if (whenResultObjects.Length != 3)
                {
                    continue;
                }

                var deviceGraph = whenResultObjects[0] as ISolutionGraph;
                var device = whenResultObjects[1] as Device;
                if (deviceGraph == null || null == device)
                {
                    continue;
                }

                var lueftermodule = whenResultObjects[2] as IEnumerable<Accessory>;
                // Devices with more than one rack are left out. The racks are read from
                // SolutionGraph.
                if (!lueftermodule.Any() || DeviceHelper.GetRacks(SolutionGraph, device).Count() > 1)
                {
                    continue;
                }

                var deviceFamily = SolutionFactory.CreateDeviceFamily("IoSystems");
                var deviceType = SolutionFactory.CreateDeviceType(DeviceTypes.IoSystems.Siplus_Hcs4200, deviceFamily);
                // A calculation service for the Siplus_Hcs4200 type in the IoSystems family
                // supplies the derated power value.
                var calcultionService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);

                int declaratedEnergy = calcultionService.CalculateValueWithUnit("PowerOutputModulesDerating", device, SolutionGraph).AsInt();
                int selectedFanModuleCount = lueftermodule.Count(module => module.Mlfb == "6BK1942-4AA00-0AA0");

                // One unit is required per started block of 4. For example, a value of 10 gives 10
                // / 4.0 = 2.5, which rounds up to 3. Dividing by 4.0 rather than 4 avoids integer
                // truncation.
                int actualNumberOfFanModules = (int)Math.Ceiling((declaratedEnergy / 4.0));

                // For example, 5 selected against 3 required gives a violation with 2 as the first
                // involved object. Equal or fewer selected is not reported here.
                if (actualNumberOfFanModules < selectedFanModuleCount)
                {
                    var missingFanModules = selectedFanModuleCount - actualNumberOfFanModules;

                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Parent = device,
                        Object = device,
                        InvolvedObjects = new object[] { missingFanModules, actualNumberOfFanModules },
                        Rule = this
                    });
                }
            }
        }

    }
}
