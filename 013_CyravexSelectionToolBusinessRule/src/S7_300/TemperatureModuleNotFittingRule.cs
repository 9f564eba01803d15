using System.Linq;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    /// <summary>
    /// Prüfung, ob eine Baugruppe zur gewählten Geräteteperatur passt.
    /// </summary>
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleS7300
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public TemperatureModuleNotFittingRule()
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
            if (null == device)
            {
                return;
            }

            // Only the first module whose temperature range does not match the device is reported.
            // The break stops after one violation, and the retraction makes a later pass report
            // the next one.
            foreach (Module module in DeviceHelper.GetModules(deviceGraph, device).Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, this.ProductService)))
            {
                double minTemp;
                double maxTemp;

                CalculationHelper.GetArticleTemperature(module.Mlfb, device, this.ProductService, out minTemp, out maxTemp);

                // add new warning for gui feedback
                this.ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { module.Mlfb, maxTemp, minTemp } });

                // retract fact to reset this rule for a further pass
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);

                break;
            }
        }
    }
}
