using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Units;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    /// <summary>
    /// Prüft, ob die Breite des Gerätes die Maximale überschreitet.
    /// </summary>
    public class WidthExceededRule : BaseDeviceRuleS7300
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public WidthExceededRule()
            : base()
        {
            this.RuleType = Cyravex.Business.Rules.RuleTypes.Error;
        }

        /// <summary>
        /// When-Part
        /// </summary>
        /// <returns>When-Part-Ergebnis</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }

        /// <summary>
        /// OnDeviceSelected ist verantwortlich für die Prüfung der Regel.
        /// </summary>
        /// <param name="deviceGraph">aktueller Graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = this.GetDevice(deviceGraph);

            // Calculate Device width
            ValueWithUnit width = this.CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph);

            // fetch property from device as string
            string maxWidth = device.Properties.GetKeyValue(DeviceProperties.Keys.MaxDeviceWidth) as string;

            // If the device has no maximum width, the width check is skipped.
            if (string.IsNullOrEmpty(maxWidth))
            {
                return;
            }

            // Parse from string to double
            double maxWidthFromDevice = Convert.ToDouble(maxWidth, System.Globalization.CultureInfo.InvariantCulture);

            // set limit
            if (maxWidthFromDevice > 0 && width.AsDouble() > maxWidthFromDevice)
            {
                // InvolvedObjects holds the limit first and the measured width second.
                this.ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this, InvolvedObjects = new object[] { maxWidthFromDevice, width.AsDouble() } });
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);
            }
        }
    }
}
