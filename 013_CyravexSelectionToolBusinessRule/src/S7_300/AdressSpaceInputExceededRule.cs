/*
 * Reports an error when the input address space used by an S7_300 device exceeds the maximum that
 * the calculation service computes for it. OnDeviceSelected first requires at least one module
 * plugged in the device's racks, and at least one of them must be in the Cpu article group. It
 * then computes the current and maximum values under named keys, turns each into text and parses
 * it as an integer. If either parse fails, the check ends with no result. When passes only after
 * the base class's auto-rule gate and the device-type test.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Globalization;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class AdressSpaceInputExceededRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public AdressSpaceInputExceededRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            //get the device
            var device = GetDevice(deviceGraph);
            //get All modules plugged in device Racks
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

            //if no modules planned
            if (!pluggedModules.Any())
                return;

            //if no module is a Member of cpu, return
            if (!pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            //calculate the current used address space
            int current;
            // A result whose text int.TryParse cannot read as an integer, under NumberStyles.Any
            // and the invariant culture, ends the check without a violation.
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out current))
                return;

            //calculate the max available adress space
            int max;
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out max))
                return;

            // The comparison is strict, so a current value of 1024 against a max of 1024 passes. A
            // current value of 1025 adds a violation whose only involved object is max.
            if(current > max)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    InvolvedObjects = new object[] { max },
                    Object = device,
                    Rule = this
                });

                // Once the violation is recorded, both the device and its graph are retracted
                // through FactLocator.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }

        }

        public override bool When()
        {
            if (!base.When())
                return false;
            

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
        #endregion


    }
}
