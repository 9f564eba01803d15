using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    /// <summary>
    /// Prüft ob die CPU die Anzahl der vorhandenen Racks unterstützt
    /// </summary>
    public class CpuNotForMoreRacksRule : BaseDeviceRuleS7300
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public CpuNotForMoreRacksRule()
            : base()
        {
            // A rack count above the CPU limit is reported as an error.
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
            Device device = base.GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device);
            int rackCount = racks.Count();

            // get all cpu modules
            var currentCpuModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

            // perform check if at least one cpu module has been plugged into the device
            if (!currentCpuModules.Any())
            {
                return;
            }

            // perform check if found modules belong to the cpu module subtype
            var applyModules = currentCpuModules.Any(mod => this.ProductService.IsMemberOfArticleGroup(mod.Mlfb, ArticleGroups.Cpu));

            // Racks without any CPU module are not checked, so the rule only applies when at least
            // one plugged module is in the CPU article group.
            if (!applyModules)
            {
                return;
            }

            // no check to perform if only one rack is available
            if (rackCount <= 1)
            {
                // nothing to do
                return;
            }

            // take the first cpu module out of the list
            var currentModule = currentCpuModules.FirstOrDefault(module => this.ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleGroups.Cpu));

            if (null == currentModule)
            {
                return;
            }

            // The first CPU module found decides the limit; if the catalog has no rack count for
            // it, four racks are assumed. A setup with five racks then yields a violation.
            int maxRackCount = this.ProductService.GetArticlePropertyValue(currentModule.Mlfb, ArticleProperties.Keys.MaxRackCount).ReplaceNullValue(4.0).AsInt();

            if (maxRackCount < rackCount)
            {
                // add new conflict for gui feedback
                this.ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this });

                // retract fact to reset this rule for a further pass
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);
            }
        }
    }
}
