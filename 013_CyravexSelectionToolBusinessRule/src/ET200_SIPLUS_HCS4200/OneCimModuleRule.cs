/*
 * Raises an error when an Siplus_Hcs4200 device has more than one module of the Interfacemodule
 * article group plugged in its racks, and then retracts the device and its graph through
 * FactLocator. The check runs entirely in OnDeviceSelected, after the base implementation has been
 * called.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft, ob mehr als ein Interfacemodul gesteckt ist.
    /// </summary>
    public class OneCimModuleRule : PureBaseDeviceRule
    {

        public OneCimModuleRule()
        {
            RuleType = RuleTypes.Error;
        }
        
        /// <summary>
        /// Wird ausgeführt, wenn die When-Methode Daten liefert. Also zusammengefasst wenn es ein Gerät gibt.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }

            var interfaceModulesCount = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, Cyravex.Business.SelectionTool.Model.Helper.ArticleGroups.Interfacemodule, deviceGraph, ProductService).Count();
            // Zero or one interface module is accepted here. A device with no interface module
            // passes this rule.
            if (interfaceModulesCount <= 1)
            {
                return;
            }

            // The violation names only the device; which interface modules are involved is not
            // passed along.
            ConstraintViolations.Add(new RuleConstraintViolation()
            {
                Object = device,
                Rule = this
            });
            
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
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
