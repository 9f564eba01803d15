/*
 * Error rule that checks each rack of an S7_300 device for a TIM combination that is not allowed.
 * Per rack, it counts the modules in the TimModule article group and finds the first module that
 * refuses to share a rack with TimModule. It reports that module when both conditions hold, then
 * stops at that rack without retracting facts.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class InvalidTimModuleCombinationRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public InvalidTimModuleCombinationRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods

        /// <summary>
        /// True when any of the module's CanNotBePluggedWithArticleGroup values, read as a string,
        /// equals TimModule. A module with no such values gives false.
        /// </summary>
        private bool CanNotBeCombined(Module module)
        {
            return ProductService.GetArticlePropertyValues(module.Mlfb, "CanNotBePluggedWithArticleGroup").Any(articleGroup => articleGroup.AsString() == "TimModule");
        }


        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                // ToList is needed because the modules are enumerated twice below, once for
                // counting and once for the search.
                var pluggedModules = RackHelper.GetPluggedModules(deviceGraph, rack).ToList();
                var timModuleCount = pluggedModules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "TimModule"));

                var invalidTim = pluggedModules.FirstOrDefault(CanNotBeCombined);

                // Worked cases: two TIM modules plus one restricted module in the same rack
                // trigger a violation. One TIM module with a restricted module does not, and
                // neither do three TIM modules with no restricted module.
                if (timModuleCount > 1 && null != invalidTim)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        InvolvedObjects = new[] { invalidTim },
                        Object = device,
                        Rule = this
                    });
                    // Only the first rack that fails is reported; the remaining racks are not
                    // checked.
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
        #endregion
    }
}
