/*
 * Sets the PowerSupplyCurrent property on the power supplies plugged into the racks of each
 * matching ET200_ISP device. When filters devices by type, OnDeviceSelected records each graph and
 * device as a two-element pair, and Then reads those pairs back, collects the plugged power supply
 * modules and hands them to two setters. Supplies outside the PowerSupply230V article group get a
 * fixed 5. Supplies inside it get a value looked up from the device's installation position, its
 * maximum temperature and the supply's Voltage property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    public class AdaptPowerSupplyCurrentAutoRule : BaseDeviceAutoRule
    {
        private const string Voltage120 = "120";
        private const string Voltage230 = "230";

        public AdaptPowerSupplyCurrentAutoRule()
        {
            RuleType = "Auto";
        }

        private static Tuple<double, double> GetDeviceTemperatures(IGraphElement device)
        {
            // Convert.ToInt32 turns a null property into 0 and throws for a string that is not a
            // whole number, so a missing TemperatureMax reads as 0 and selects the highest
            // current.
            object tempMinProperty = device.GetProperty("TemperatureMin");
            object tempMaxProperty = device.GetProperty("TemperatureMax");

            int min = Convert.ToInt32(tempMinProperty);
            int max = Convert.ToInt32(tempMaxProperty);

            return new Tuple<double, double>(min, max);
        }

        /// <summary>
        /// Only Item2, the maximum temperature, is used. Horizontal: up to 50 gives 5, 51 to 60
        /// gives 4, above 60 gives 3. Vertical: up to 50 gives 5, otherwise 3. Any other position
        /// gives 5.
        /// </summary>
        private static double GetMaxCurrent120Ps(string installationPostion, Tuple<double, double> minMaxTemperature)
        {
            int max = Convert.ToInt32(minMaxTemperature.Item2);

            // The switch compares ordinally and case-sensitively, so a value such as Horizontal,
            // or a null position, falls through to the final return.
            switch (installationPostion)
            {
                case "horizontal":
                    if (max <= 50)
                        return 5;
                    if (max > 50 && max <= 60)
                        return 4;
                    if (max > 60)
                        return 3;
                    break;
                case "vertical":
                    if (max <= 50)
                        return 5;
                    return 3;
            }

            return 5;
        }

        /// <summary>
        /// Same selection as for 120 V supplies but with one threshold: horizontal up to 60 gives 5
        /// and above 60 gives 4, while vertical and any other position give 5; for example,
        /// horizontal at 70 gives 4.
        /// </summary>
        private static double GetMaxCurrent230Ps(string installationPostion, Tuple<double, double> minMaxTemperature)
        {
            int max = Convert.ToInt32(minMaxTemperature.Item2);

            switch (installationPostion)
            {
                case "horizontal":
                    if (max <= 60)
                        return 5;
                    if (max > 60)
                        return 4;
                    break;
                case "vertical":
                    return 5;
            }

            return 5;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (null == deviceGraph) return;

            Device device = GetDevice(deviceGraph);
            if (null == device) return;

            // Then relies on this pair order, graph first and device second, when it checks for
            // two elements and casts each one.
            WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device}, this));
        }

        private void SetMaxCurrentForAcPowerSupplies(IEnumerable<Module> powerSupplyModules, IGraphElement device)
        {
            // The Where query is deferred, so the membership test runs again for both the Any
            // check and the loop.
            IEnumerable<Module> acPowerSupplies = powerSupplyModules.Where(powerSupply => ProductService
                .IsMemberOfArticleGroup(powerSupply.Mlfb, "PowerSupply230V"));

            if (!acPowerSupplies.Any()) return;

            string installationPosition = device.GetProperty("InstallationPosition") as string;
            Tuple<double, double> minMaxTemperature = GetDeviceTemperatures(device);

            foreach (Module powerSupply in acPowerSupplies)
            {
                // A Voltage other than the two constants, or a non-string value, matches no case,
                // and the supply is written with 0.
                double maxCurrent = 0;

                switch (powerSupply.GetProperty("Voltage") as string)
                {
                    case Voltage120:
                        maxCurrent = GetMaxCurrent120Ps(installationPosition, minMaxTemperature);
                        break;
                    case Voltage230:
                        maxCurrent = GetMaxCurrent230Ps(installationPosition, minMaxTemperature);
                        break;
                }

                // Example: horizontal mounting with TemperatureMax 55 writes 4 for a 120 supply
                // and 5 for a 230 supply.
                powerSupply.SetProperty("PowerSupplyCurrent", maxCurrent, true);
            }
        }

        private void SetMaxCurrentForDcPowerSupplies(IEnumerable<Module> powerSupplyModules)
        {
            IEnumerable<Module> dcPowerSupplies = powerSupplyModules
                .Where(powerSupply => !ProductService
                    .IsMemberOfArticleGroup(powerSupply.Mlfb, "PowerSupply230V"));

            if (!dcPowerSupplies.Any()) return;

            foreach (Module powerSupply in dcPowerSupplies)
            {
                powerSupply.SetProperty("PowerSupplyCurrent", 5d, true);
            }
        }

        public override void Then()
        {
            foreach (object[] objects in GetWhenResultObjects<object[]>())
            {
                if (2 != objects.Length) continue;

                ISolutionGraph solutionGraph = objects[0] as ISolutionGraph;
                Device et200ISP = objects[1] as Device;

                if (null == solutionGraph) continue;
                if (null == et200ISP) continue;

                IEnumerable<Module> powerSupplyModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(et200ISP, "PowerSupply", solutionGraph, ProductService);
                if (!powerSupplyModules.Any())
                    continue;

                // The two setters test the same article group with opposite results, so each
                // supply is written by only one of them and their order does not change the
                // outcome.
                SetMaxCurrentForDcPowerSupplies(powerSupplyModules);
                SetMaxCurrentForAcPowerSupplies(powerSupplyModules, et200ISP);
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
