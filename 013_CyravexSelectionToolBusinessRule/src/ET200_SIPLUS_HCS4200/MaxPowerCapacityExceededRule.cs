/*
 * Reports an error for an Siplus_Hcs4200 device when any of its plugged PowerOutputModules exceeds
 * the device's maximum power capacity. OnDeviceSelected only queues each device graph in
 * WhenResults. Then takes each graph back, gets the limit from Helper.GetMaxPowerCapacityMidrange,
 * and compares it with the per-module capacities that Helper.GetPowerOutputModulesPowerCapacity
 * returns for the power output modules in the device's racks.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft, ob die maximale Versorgungsleistung einer Steckbaugruppe überschritten wird.
    /// </summary>
    public class MaxPowerCapacityExceededRule : BaseDeviceRule
    {

        public MaxPowerCapacityExceededRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Wird ausgeführt, wenn die When-Methode Daten liefert. Also zusammengefasst wenn es ein Gerät gibt.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // No filtering happens here; every graph passed in is queued and evaluated in Then.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                Device device = GetDevice(deviceGraph);
                double maxPowerCapacity = Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs.Helper.GetMaxPowerCapacityMidrange(device);

                // One module above the limit is enough for a violation. A value exactly equal to
                // the limit passes, because the comparison is strict.
                if (Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs.Helper.GetPowerOutputModulesPowerCapacity(DeviceHelper.GetModulesPluggedInRacks(SolutionGraph, device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleGroups.PowerOutputModule)).ToList()).Any(current => current > maxPowerCapacity))
                {
                    //Regel verletzt
                    ConstraintViolations.Add(new RuleConstraintViolation()
                    {
                        Object = device,
                        Rule = this
                    });

                    // After a violation, the device and then its graph are retracted through
                    // FactLocator.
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
