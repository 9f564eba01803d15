/*
 * Flags an ET200S device as an error when it is marked for a 19 inch cabinet and its calculated
 * module width exceeds the value stored under a fixed rack key among the racks possible for its
 * device type. On a violation it retracts the device and its graph.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for the ET200S width when it is inserted into the 19 inch cabinet.
    /// </summary>
    public class DeviceWidthFitsFor19InchCabinetRule : BaseDeviceRuleEt200S
    {
        public DeviceWidthFitsFor19InchCabinetRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );
            var insertProp = device.Properties.GetKeyValue( "InsertInto19InchCabinet" ) as string;
            // Defaults to false, so a missing or empty property, or one TryParse cannot read,
            // skips the whole check.
            var insertDeviceInCabinet = false;

            if ( !string.IsNullOrEmpty( insertProp ) )
            {
                bool.TryParse( insertProp, out insertDeviceInCabinet );
            }

            if ( !insertDeviceInCabinet )
            {
                return;
            }

            var compareValue =
                RuleHelper.GetPossibleRacksForDeviceType( ProductService, new DeviceType( device.DeviceTypeId, new DeviceFamily( "IoSystems" ) ), false, true )
                                    .GetKeyValue( "6ES5710-8MA11" );
                                    
            var rawValue = CalculationService.CalculateValueWithUnit( "Limits.DeviceDimensionModules.Width", device, deviceGraph ).ToString();
            double value;

            // Parsing uses NumberStyles.Any and the invariant culture, so "482.6" reads as 482.6
            // whatever the current culture is. An unparsable width ends the rule with no
            // violation.
            if ( !double.TryParse ( rawValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value  ) )
            {
                return;
            }

            // Strictly greater: a width equal to the compare value passes.
            if ( value > compareValue )
            {
                ConstraintViolations.Add( new RuleConstraintViolation() { Object = device, Rule = this } );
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

            return IterateDevices( d => "ET200_S" == d.DeviceTypeId );
        }
    }
}
