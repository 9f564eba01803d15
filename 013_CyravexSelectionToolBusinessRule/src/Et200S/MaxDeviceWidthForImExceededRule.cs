/*
 * Compares the total rack width of an ET200_S device with the "MaxDeviceWidth" property of its
 * interface module and reports an error when the rack is wider. Only the first plugged module of
 * the "Interfacemodule" group and the first rack returned for the device are used. If either is
 * missing, the device is not checked. The width sum comes from
 * CalculationHelper.CalculateRackWidth. A violation carries both values and retracts the device
 * and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: ERROR: Die Breite des Baugruppenträgers überschreitet die vom Interfacemodul maximal zulässige
    ///     Breite.
    ///     Status: OK
    /// </summary>
    public class MaxDeviceWidthForImExceededRule : BaseDeviceRuleEt200S
    {
        public MaxDeviceWidthForImExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {

            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var interfaceModule = SolutionProductHelper
                .GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService)
                .FirstOrDefault();
            if (null == interfaceModule) return;

            var maxDeviceWidth =
                ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxDeviceWidth");

            var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
            if (null == rack) return;

            var sumWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);

            // The comparison is strict: with a maximum of 1000, a summed width of 1000 passes and
            // a sum of 1005 is reported.
            if (maxDeviceWidth < sumWidth)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxDeviceWidth, sumWidth }
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
