/*
 * Checks a Contactor device's openers against the "MaxAllowedOpeners" value of its first module
 * that is not an AS-Interface type. The openers of all articles placed directly in the device are
 * summed from a product property. A sum above the limit adds a violation naming the module and the
 * limit as an int, retracts the device and its graph, and returns. Every other path, including no
 * such module and no stored limit, adds a conformity.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Contactor
{
    public class MaxOpenersExceededRule : BaseDeviceRule
    {
        #region Constructors
        public MaxOpenersExceededRule()
        {
            RuleType = "Error";
        }
        #endregion

        #region Public Methods
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var result = IterateDevices(d => "Contactor" == d.DeviceTypeId);
            MarkAsDone<MaxOpenersExceededRule>();
            return result;
        }
        #endregion

        #region Protected Methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Modules that are members of the "AsInterface" device type are skipped. Only the
            // first remaining module supplies the limit.
            var module = DeviceHelper.GetModules(deviceGraph, device, false).FirstOrDefault(IsNotAsi);
            if (null != module)
            {
                var maxAllowedOpeners = ProductService.GetPropertyValueById(module.Mlfb, "MaxAllowedOpeners", false);
                // If the module has no "MaxAllowedOpeners" value, the check is skipped and the
                // device conforms.
                if (!maxAllowedOpeners.IsNull)
                {
                    // All articles placed directly in the device are summed, not only accessories.
                    // For example, with a limit of 2, three articles with one opener each give 3,
                    // which is a violation.
                    var openers = DeviceHelper.GetArticlesDirectlyInDevice<Article>(deviceGraph, device, true).Select(a => GetOpeners(a.Mlfb)).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Number)).Sum();
                    if (openers > maxAllowedOpeners)
                    {
                        RuleConstraintViolation ruleConstraintViolation = new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[] { module, maxAllowedOpeners.AsInt() }
                        };
                        ConstraintViolations.Add(ruleConstraintViolation);

                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);

                        // The early return keeps a device in violation from also getting the
                        // conformity below.
                        return;
                    }
                }
            }

            Conformities.Add(new RuleConformity { Object = device, Rule = this });
        }
        #endregion

        #region Private Methods
        private static ValueWithUnit ConvertToNumber(ValueWithUnit valueWithUnit) =>
            ValueWithUnit.Create(valueWithUnit.AsString(null, false), Unit.Number);

        private ValueWithUnit GetOpeners(string mlfb) =>
            ConvertToNumber(ProductService.GetPropertyValueById(mlfb, "PMD_ABP094_001_000", true));

        private bool IsNotAsi(Module module) =>
            !ProductService.IsMemberOfDeviceType(module.Mlfb, "AsInterface");
        #endregion
    }
}
