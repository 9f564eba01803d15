/*
 * Checks that the accessories placed directly in a Contactor device carry at most 4 contacts in
 * total. It sums the closers and openers of each accessory, read from product properties. A total
 * above 4 adds a violation with the limit as its involved object and retracts the device and its
 * graph. Any other total adds a conformity.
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
    public class MaxAccessoryPolesExceededRule : BaseDeviceRule
    {
        #region Constructors
        public MaxAccessoryPolesExceededRule()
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
            MarkAsDone<MaxAccessoryPolesExceededRule>();
            return result;
        }
        #endregion

        #region Protected Methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Each accessory adds its closers plus its openers. With no accessories,
            // DefaultIfEmpty gives a null Number, so Sum still has an element. For example, two
            // accessories with 1 closer and 1 opener each give 4.
            var pS = DeviceHelper.GetArticlesDirectlyInDevice<Accessory>(deviceGraph, device, true).Select(a => GetClosers(a.Mlfb) + GetOpeners(a.Mlfb)).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Number)).Sum();
            // The limit is exclusive. A total of 4 conforms, and adding one more closer makes 5,
            // which is a violation.
            if (pS > ValueWithUnit.Create(4d, Unit.Number))
            {
                RuleConstraintViolation ruleConstraintViolation = new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { 4 }
                };
                ConstraintViolations.Add(ruleConstraintViolation);

                // After a violation the device and its graph are retracted from the fact locator.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
            else
            {
                Conformities.Add(new RuleConformity { Object = device, Rule = this });
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the value from its string form with Unit.Number, so the product property values
        /// can be summed and compared as plain numbers.
        /// </summary>
        private static ValueWithUnit ConvertToNumber(ValueWithUnit valueWithUnit) =>
            ValueWithUnit.Create(valueWithUnit.AsString(null, false), Unit.Number);

        private ValueWithUnit GetClosers(string mlfb) =>
            ConvertToNumber(ProductService.GetPropertyValueById(mlfb, "PMD_ABP095_001_000", true));

        private ValueWithUnit GetOpeners(string mlfb) =>
            ConvertToNumber(ProductService.GetPropertyValueById(mlfb, "PMD_ABP094_001_000", true));
        #endregion
    }
}
