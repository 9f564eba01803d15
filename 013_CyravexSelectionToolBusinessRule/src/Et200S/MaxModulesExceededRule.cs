/*
 * Reports an error when the calculated current module count of an ET200S device exceeds its
 * calculated maximum. The maximum is attached to the violation, and the device and its graph are
 * retracted.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for the maximum module count on an ET200S device.
    /// </summary>
    public class MaxModulesExceededRule : BaseDeviceRuleEt200S
    {
        public MaxModulesExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );
            if( null == device )
                return;

            int moduleCount = CalculationService.CalculateValueWithUnit( "Limits.ModuleCount.Current", device, deviceGraph ).AsInt();
            int maxModuleCount = CalculationService.CalculateValueWithUnit( "Limits.ModuleCount.Max", device, deviceGraph ).AsInt();

            // A maximum of 0 skips the comparison, which would otherwise flag every device holding
            // at least one module.
            if( maxModuleCount == 0 )
                return;

            // Strictly greater: 8 modules against a maximum of 8 pass, while 9 report an error
            // with 8 as the involved object.
            if( moduleCount > maxModuleCount )
            {
                ConstraintViolations.Add( new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                        {
                            maxModuleCount
                        } 
                } );
                FactLocator.Retract( device );
                FactLocator.Retract( deviceGraph );
            }
        }

        public override bool When()
        {
            if( !base.When() )
            {
                return false;
            }

            return
                IterateDevices( d => "ET200_S" == d.DeviceTypeId );
        }
    }
}
