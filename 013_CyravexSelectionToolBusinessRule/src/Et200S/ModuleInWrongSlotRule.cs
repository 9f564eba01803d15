/*
 * Reports an error for the first module in an ET200S device's racks that sits in a reserved slot
 * without belonging to the group that slot requires. The interface module slot is "0" and the
 * power module slot is "1"; both shift to "2" and "4" when a Cpu-group module is plugged. On
 * failure the module and slot name are recorded and the device and its graph are retracted.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The validation logic for a module which is plugged in a wrong slot.
    /// </summary>
    public class ModuleInWrongSlotRule : BaseDeviceRuleEt200S
    {
        /// <summary>
        /// These are compared with Slot.Name as strings, not as numeric positions.
        /// </summary>
        private const string ImSlot = "0";
        private const string ImSlotWithCpu = "2";
        private const string PmSlot = "1";
        private const string PmSlotWithCpu = "4";

        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Returns true for every slot other than the two reserved ones. The out slot is assigned
        /// before any check, so the caller can always report its name.
        /// </summary>
        private bool HasModuleRightSlotPosition( Device device, Module module, out Slot slot, ISolutionGraph deviceGraph )
        {
            if( null == module )
                throw new RuleException( this, "module is null." );

            if( null == deviceGraph )
                throw new RuleException( this, "solution graph is null." );

            var moduleArticleGroups = ProductService.GetArticleGroupNames( module.Mlfb ).ToList();

            slot = ArticleHelper.GetSlot( deviceGraph, module );

            string imSlot = ImSlot;
            string pmSlot = PmSlot;
            // The Cpu lookup runs on every call. With a Cpu plugged, a module in slot "0" is no
            // longer checked, and one in slot "2" must be an interface module.
            if( device.GetPluggedModulesInRacksByArticleGroup( "Cpu", deviceGraph, ProductService ).Any() )
            {
                imSlot = ImSlotWithCpu;
                pmSlot = PmSlotWithCpu;
            }

            if( slot.Name == imSlot )
            {
                //ims have to be in this slot
                return moduleArticleGroups.Contains( "Interfacemodule" );
            }

            if( slot.Name == pmSlot )
            {
                //pms of type normal just have to be in that slot
                if ( device.GetPluggedModulesInRacksByArticleGroup( "InterfacemoduleCompact", deviceGraph, ProductService ).Any() )
                    return true;

                return moduleArticleGroups.Contains( "Powermodule" );
            }

            return true;
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );
            if( null == device )
                return;

            foreach( var module in deviceGraph.GetModulesPluggedInRacks( device ) )
            {
                Slot info;
                if( !HasModuleRightSlotPosition( device, module, out info, deviceGraph ) )
                {
                    ConstraintViolations.Add( new RuleConstraintViolation
                                              {
                                                  Object = device,
                                                  Rule = this,
                                                  InvolvedObjects = new object[]
                                                                    {
                                                                        module,
                                                                        info.Name
                                                                    }
                                              } );
                    FactLocator.Retract( device );
                    FactLocator.Retract( deviceGraph );
                    // Returning here gives at most one violation per device and stops iterating
                    // after the retraction.
                    return;
                }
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
