/*
 * Raises an error for the first module of an ET200_SP device that fails
 * CalculationHelper.CheckArticleTemperature against the device, and names that module's article
 * number.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleEt200Sp
    {
        #region Constructor 

        public TemperatureModuleNotFittingRule()
        {
            RuleType = "Error";
        }

        #endregion //* Constructor 

        #region Override BaseDeviceRuleEt200Sp

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Get the Device
            Device device = GetDevice(deviceGraph);
            if (null == device)
                return;

            // The filter is evaluated lazily, so the loop stops at the first failing module
            // without checking the rest.
            foreach (var module in deviceGraph.GetModules(device, false).Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService)))
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { module.Mlfb }
                });

                // Retracts both the device and its graph before leaving; only one violation is
                // added per run.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;
            }
        }

        public override bool When()
        {
            // Only the shared ET200_SP gate and the device type filter apply here; no load group
            // fact is needed.
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion //* Override BaseDeviceRuleEt200Sp
    }
}
