/*
 * Reports an error when more than one module plugged in an ET200S device's racks belongs to the
 * Interfacemodule article group, then retracts the device and its graph.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The maximum amount of interfacemodule allowed on an ET200S device.
    /// </summary>
    public class MaxOneInterfaceModuleRule : BaseDeviceRuleEt200S
    {
        public MaxOneInterfaceModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            Device device = GetDevice( deviceGraph );

            // Matches are counted instead of collected, so the violation names no specific module.
            // One interface module, or none, passes.
            var imsCount = deviceGraph.GetModulesPluggedInRacks( device ).Count( module => ProductService.IsMemberOfArticleGroup( module.Mlfb, "Interfacemodule" ) );
            if( imsCount > 1 )
            {
                ConstraintViolations.Add( new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                } );

                FactLocator.Retract( device );
                FactLocator.Retract( deviceGraph );
            }
        }

        /// <summary>
        /// The rule only proceeds when the base condition holds and the device filter matches the
        /// type id ET200_S exactly.
        /// </summary>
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
