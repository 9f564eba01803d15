/*
 * Raises an error when an Siplus_Hcs4200 device has a supply voltage other than the 230V value and
 * carries a module that belongs to both the PowerOutputModule and PowerOutputModuleLowend article
 * groups. OnDeviceSelected queues each device graph. Then reads the SupplyVoltage230V277Vac
 * property and filters the rack modules. On a match it records the violation and retracts the
 * device and its graph.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.DeviceProperties.Values;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Steckbaugruppen der Lowend-Ausführung dürfen nicht bei einer Versorgungsspannung von 277V verwendet werden.
    /// </summary>
    public class PowerOutputModuleNotForPowerSupplyRule : BaseDeviceRule
    {
        
        /// <summary>
        /// This constant is passed as the involved object of every violation, so the message always
        /// names 277V.
        /// </summary>
        private const string Ac277V = "277V";
        
        public PowerOutputModuleNotForPowerSupplyRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Wird ausgeführt, wenn die When-Methode Daten liefert. Also zusammengefasst wenn es ein Gerät gibt.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                Device device = GetDevice(deviceGraph);
                var supplyVoltage = device.GetStringPropery("SupplyVoltage230V277Vac");
                // An unset or empty voltage passes, and so does the 230V value. Every other
                // non-empty value is treated as the 277V case.
                if (string.IsNullOrEmpty(supplyVoltage) || SupplyVoltage230V277Vac.Ac230 == supplyVoltage)
                {
                    continue;
                }

                var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList().Where(module=> ProductService.IsMemberOfArticleGroup(module.Mlfb,ArticleGroups.PowerOutputModule)).ToList();
                // A lowend module counts only if it is also in the PowerOutputModule group,
                // because the lowend check runs on that filtered list.
                if (modules.Any() && modules.Where(module=> ProductService.IsMemberOfArticleGroup(module.Mlfb,ArticleGroups.PowerOutputModuleLowend)).Any())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { Ac277V }
                    });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }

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
