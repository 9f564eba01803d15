/*
 * Reports an error for an ET200S device whose ExZone property is "True" when any module plugged in
 * its racks has an ExZone article property that converts to false. The first such module is
 * attached to the violation, and the device and its graph are then retracted.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for a valid combination of modules in the explosion zone. For an explosion zone device every plugged module
    /// has to be suitable for the explosion zone.
    /// </summary>
    public class ExZoneNoExModuleRule : BaseDeviceRuleEt200S
    {
        public ExZoneNoExModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            Device device = GetDevice( deviceGraph );

            if( null == device )
                return;

            // The comparison is against bool.TrueString exactly, so only "True" in that casing
            // enables the check. "true", an empty value or a missing value all skip it.
            if( device.Properties.GetKeyValue( "ExZone" ) as string != bool.TrueString)
                return;

            var module = deviceGraph.GetModulesPluggedInRacks( device )
                .Where( mod => ProductService.GetArticlePropertyValue( mod.Mlfb, "ExZone" ).AsBool() == false ).ToList();

            if( !module.Any() )
                return;

            // Only the first offending module is listed, even when several fail.
            ConstraintViolations.Add( new RuleConstraintViolation( device, this )
                                      {
                                          InvolvedObjects = new []
                                                            {
                                                                module.First()
                                                            }
                                      } );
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
