/*
 * Adds an Info violation for an ET200_SP device that has digital output modules when every one of
 * them still carries a SumCurrent of exactly half its article's MaxSumCurrent. Unlike the Error
 * rules, it only records the violation and retracts no facts.
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.ServiceLocation;


namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>Class DefaultSumCurrentNotChangedRule
    /// </summary>
    public class DefaultSumCurrentNotChangedRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        /// <summary>Initializes a new instance of the <see cref="DefaultSumCurrentNotChangedRule" /> class.
        /// </summary>
        public DefaultSumCurrentNotChangedRule()
        {
            RuleType = "Info";
        }

        /// <summary>Called when [device selected].
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            bool isDefault = false;
            bool haveDigitalInput = false;
            var service = ServiceLocator.Current.GetInstance<IProductService>();

            var device = GetDevice(deviceGraph);

            var modules = DeviceHelper.GetModules(deviceGraph, device).ToList();
            var digitalOutputModules = modules.Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput")).ToList();
            foreach (var module in digitalOutputModules)
            {
                // Despite its name, this flag only marks that at least one digital output module
                // exists.
                haveDigitalInput = true;
                // This is the article's MaxSumCurrent. A module's value counts as unchanged when
                // it equals half of this, e.g. a maximum of 4.0 and a SumCurrent of "2.0".
                var defaultSum = service.GetArticlePropertyValue(module.Mlfb, "MaxSumCurrent").AsDouble();

                if (Math.Abs(Convert.ToDouble(module.Properties.GetKeyValue("SumCurrent") as string ?? "0.0", CultureInfo.InvariantCulture) - defaultSum / 2) > double.Epsilon)
                {
                    //Not default value
                    isDefault = true;
                }
            }

            // The violation is added only when no module's value was changed and at least one
            // digital output module was found.
            if (!isDefault & haveDigitalInput)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }
        }

        /// <summary>Called when [before selection update].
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
