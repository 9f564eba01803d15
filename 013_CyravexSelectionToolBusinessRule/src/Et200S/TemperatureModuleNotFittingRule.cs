/*
 * Reports an error when a module of an ET200_S device does not fit the temperature range set on
 * the device. A device with neither TemperatureMin nor TemperatureMax set is not checked. Each
 * module is tested with CalculationHelper.CheckArticleTemperature. The first module that fails is
 * reported together with the temperature limits for the device's installation orientation; the
 * device and its graph are then retracted and checking stops.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleEt200S
    {
        public TemperatureModuleNotFittingRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            // check whether device properties are configured
            var tempMin = device.Properties.GetKeyValue("TemperatureMin");
            var tempMax = device.Properties.GetKeyValue("TemperatureMax");
            if (tempMin == null && tempMax == null)
            {
                return;
            }

            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;
            // Only the exact, case-sensitive text vertical selects the vertical limits; a missing
            // value or any other text falls back to the horizontal limits.
            bool verticalInstallation = !string.IsNullOrEmpty(installationPosition) && installationPosition == "vertical";

            foreach (var module in deviceGraph.GetModules(device))
            {
                if (CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService))
                    continue;

                // find data on module or on device level
                var propNameTempMin = verticalInstallation ? "TemperatureMinVerticalInstallation" : "TemperatureMinHorizontalInstallation";
                var propNameTempMax = verticalInstallation ? "TemperatureMaxVerticalInstallation" : "TemperatureMaxHorizontalInstallation";
                // The limit is read from the module's article first. When that lookup gives a null
                // value, the same property is read for the device type id instead.
                var maxTempMin = ProductService.GetArticlePropertyValue(module.Mlfb, propNameTempMin);
                if (maxTempMin.IsNull)
                    maxTempMin = ProductService.GetArticlePropertyValue(device.DeviceTypeId, propNameTempMin);

                var minTempMax = ProductService.GetArticlePropertyValue(module.Mlfb, propNameTempMax);
                if (minTempMax.IsNull)
                    minTempMax = ProductService.GetArticlePropertyValue(device.DeviceTypeId, propNameTempMax);

                // The violation carries the module and both limits; a limit is still a null value
                // here if neither lookup found it.
                ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { module, maxTempMin, minTempMax } });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;

            }
        }

        /// <summary>
        /// Rule condition
        /// </summary>
        /// <returns>true, if rule condition is fulfilled</returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
