/*
 * Reports an ET200_SP device that holds more than one interface module across all its racks and
 * slots. Every article in every slot is counted. At the second interface module, the rule records
 * an Error violation naming that article with the device as parent, retracts the device and graph,
 * and stops.
 */
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>Class MaxOneInterfaceModuleRule
    /// </summary>
    public class MaxOneInterfaceModuleRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>Initializes a new instance of the <see cref="MaxOneInterfaceModuleRule" /> class.
        /// </summary>
        public MaxOneInterfaceModuleRule()
        {
            RuleType = "Error";
        }

        /// <summary>Called when [device selected].
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            int countOfInterfaceModules = 0;

            var device = GetDevice(deviceGraph);

            // Counting spans all racks, so interface modules in different racks add to the same
            // total.
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                foreach (var slot in deviceGraph.GetSlots(rack))
                {
                    var articles = deviceGraph.GetArticles(slot);

                    foreach (var article in articles)
                    {
                        if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule"))
                        {
                            countOfInterfaceModules++;
                        }

                        // The count is tested after each article, so the loops end at the second
                        // interface module; with three plugged, only the second is reported.
                        if (countOfInterfaceModules > 1)
                        {
                            ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = article, Rule = this });

                            FactLocator.Retract(device);
                            FactLocator.Retract(deviceGraph);
                            //// only report it once
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when [before selection update].
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ET200_SP");
        }
    }
}
