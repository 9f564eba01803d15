/*
 * Reports LOGO8_StarterKits devices whose article is not available. When waits until the
 * StarterKits AllAutoRulesCompletedRule has inserted its passed fact, then selects matching
 * devices. For each one, OnDeviceSelected records a constraint violation with the device name
 * whenever GetDeviceArticleProductAvailability returns false. Then inserts this rule's passed
 * fact.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.StarterKits;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.SelectionTool.Business.Rules.S7_LOGO8_StarterKits.Auto;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8_StarterKits
{
    /// <summary>
    /// Regel ProductAvailabilityInfoRule
    /// </summary>
    public class ProductAvailabilityInfoRule : BaseProductAvailabilityInfoRule
    {
        #region Methods

        /// <summary>
        /// Methode um mehrfach Constraints zu sammeln
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The global solution graph is only checked for null; without it no device is checked.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                return;
            }
            var device = GetDevice(deviceGraph);

            if (null == device)
                return;

            // A false result adds a violation; a true result adds nothing.
            if (!GetDeviceArticleProductAvailability(device))
            {
                // The device name is passed in InvolvedObjects, next to the device itself.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {device.Name}
                });
            }
        }

        /// <summary>
        /// Fakt eintragen wenn die Regel erfolgreich ausgeführt wurde
        /// </summary>
        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<ProductAvailabilityInfoRule>(), this);
        }

        /// <summary>
        /// Regel auslösen
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;

            // This resolves the fact from the StarterKits AllAutoRulesCompletedRule, which has no
            // preconditions of its own besides base.When.
            if(!FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any())
                return false;

            // Selects devices whose DeviceTypeId equals "LOGO8_StarterKits" exactly.
            return IterateDevices(d => "LOGO8_StarterKits" == d.DeviceTypeId);
        }
        #endregion
    }
}
