/*
 * Warns when an ET200S device has no module from the Interfacemodule article group plugged in its
 * racks. As a warning it retracts nothing.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for a missing interface module.
    /// </summary>
    public class NoInterfaceModuleRule : BaseDeviceRuleEt200S
    {
        public NoInterfaceModuleRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );
            if( null == device )
                return;

            IEnumerable<Module> interfaceModules = device.GetPluggedModulesInRacksByArticleGroup( "Interfacemodule", deviceGraph, ProductService );
            // A null result is handled like an empty one, and either case adds a single warning
            // for the device.
            if( null == interfaceModules || !interfaceModules.Any() )
            {
                ConstraintViolations.Add( new RuleConstraintViolation
                                          {
                                              Object = device,
                                              Rule = this
                                          } );
            }
        }

        /// <summary>
        /// Evaluation proceeds only if the base condition holds and the device filter matches the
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
