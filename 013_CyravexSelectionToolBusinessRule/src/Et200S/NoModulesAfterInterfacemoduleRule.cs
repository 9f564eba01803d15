/*
 * Warns when an ET200S device holds interface modules and nothing else, unless each of them is a
 * compact interface module or a Cpu. OnDeviceSelected first requires at least one interface
 * module, then requires every plugged module to be in the Interfacemodule group. Only after both
 * does it test the compact-or-Cpu condition. No facts are retracted.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for a device which holds nothing but interface modules that are neither compact nor a CPU.
    /// </summary>
    public class NoModulesAfterInterfacemoduleRule : BaseDeviceRuleEt200S
    {
        public NoModulesAfterInterfacemoduleRule()
        {
            RuleType = "Warning";
        }

        private IEnumerable<Module> GetInterfaceModules( ISolutionGraph deviceGraph, Device device )
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup( device, "Interfacemodule", deviceGraph, ProductService );
        }

        private bool HasOnlyIms( ISolutionGraph deviceGraph, Device device )
        {
            // All returns true for an empty module list, which is why the caller first requires at
            // least one interface module.
            return deviceGraph.GetModulesPluggedInRacks( device ).All( mod => ProductService.IsMemberOfArticleGroup( mod.Mlfb, "Interfacemodule" ) );
        }

        private bool IsCompactModuleOrCpu( Module module )
        {
            string mlfb = module.Mlfb;
            bool isCompactInterfacemodule = ProductService.IsMemberOfArticleGroup( mlfb, "InterfacemoduleCompact" );
            bool isCpu = ProductService.IsMemberOfArticleGroup( mlfb, "Cpu" );

            return ( isCompactInterfacemodule || isCpu );
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );
            if( null == device )
                return;

            var interfaceModules = GetInterfaceModules( deviceGraph, device ).ToList();
            if( !interfaceModules.Any() )
                return;

            if( !HasOnlyIms( deviceGraph, device ) )
                return;

            // For example, two plain interface modules, or one compact and one plain, give a
            // warning. A single compact interface module gives none.
            if( interfaceModules.Any( mod => !IsCompactModuleOrCpu( mod ) ) )
            {
                ConstraintViolations.Add( new RuleConstraintViolation
                                          {
                                              Object = device,
                                              Rule = this
                                          } );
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
