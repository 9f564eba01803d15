/*
 * Reports an error when an ET200S device whose Failsafe property is "Standard" still has modules
 * from the Failsafe article group plugged in its racks. The violation lists no modules, and the
 * device and its graph are retracted afterwards.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for failsafe modules plugged into a device which is configured as standard device.
    /// </summary>
    public class FailsafeModulesNoFailsafeDeviceRule : BaseDeviceRuleEt200S
    {
        public FailsafeModulesNoFailsafeDeviceRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );

            // Any Failsafe value other than exactly "Standard", or a missing one, skips the check.
            // The null test comes first, so the property is never read on a null device.
            if( (null == device) || (device.Properties.GetKeyValue( "Failsafe" ) as string != "Standard") )
                return;

            var foundModules = device.GetPluggedModulesInRacksByArticleGroup( "Failsafe", deviceGraph, ProductService );
            if( !foundModules.Any() )
                return;

            ConstraintViolations.Add( new RuleConstraintViolation( device, this ) );
            FactLocator.Retract( device );
            FactLocator.Retract( deviceGraph );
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
