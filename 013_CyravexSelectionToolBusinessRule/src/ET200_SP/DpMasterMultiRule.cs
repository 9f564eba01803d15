/*
 * Reports an Error on an ET200_SP device when more than one module in its racks belongs to the
 * DpMasterInterface article group, then retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class DpMasterMultiRule : BaseDeviceRuleEt200Sp
    {

        public DpMasterMultiRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // ToList materializes the filtered modules, so Count and First work on the same set
            // without repeating the article-group lookups.
            var modules = deviceGraph.GetModulesPluggedInRacks(device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb,"DpMasterInterface")).ToList();

            // One DpMasterInterface module is allowed. With two or more, only the first is named:
            // three matches give one violation pointing at the first module.
            if (modules.Count > 1)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { modules.First() }
                });

                // ReSharper disable once SuspiciousTypeConversion.Global
                FactLocator.Retract(device);
                // ReSharper disable once SuspiciousTypeConversion.Global
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
