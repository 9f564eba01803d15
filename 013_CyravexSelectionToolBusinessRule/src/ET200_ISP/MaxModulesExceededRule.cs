/*
 * Reports an error when the computed module count of an ET200_ISP device exceeds its computed
 * maximum. Unlike the sibling rules, it does not use the inherited CalculationService. It builds
 * an "IoSystems" family and an "ET200_ISP" device type, asks CalculationServiceLocator for the
 * matching calculation service, and evaluates the "Limits.ModuleCount" current and max keys with
 * it.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     MaxModulesExceededRule.
    /// </summary>
    public class MaxModulesExceededRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public MaxModulesExceededRule()
        {
            RuleType = "Error";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            var deviceFamily = SolutionFactory.CreateDeviceFamily("IoSystems");
            var deviceType = SolutionFactory.CreateDeviceType("ET200_ISP", deviceFamily);
            var calculationService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);
            // A missing service or a missing maximum is treated as a rule failure and thrown as
            // RuleException rather than skipped.
            if (null == calculationService)
            {
                throw new RuleException(this, "calculation service is null.");
            }
            var count = calculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph);
            var maxCount = calculationService.CalculateValueWithUnit("Limits.ModuleCount.Max", device, deviceGraph);
            if (null == maxCount)
            {
                throw new RuleException(this, "maxCount is null");
            }
            // A maximum of 0 disables the check, so such a device never yields a violation here.
            if (maxCount.NumberValueIsEqual(0))
            {
                return;
            }
            if (count > maxCount)
            {
                // Only the maximum is passed on. For example, 13 modules against a maximum of 12
                // gives a violation carrying 12, after which the device and its graph are
                // retracted.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                    {
                        maxCount.AsInt()
                    }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
