/*
 * Reports an error when an ET200S device has more than one module plugged in its racks from the
 * DpMasterInterface article group. The violation names the first such module, and the device and
 * its graph are then retracted.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for the DP master count of an ET200S. Count should not be higher than 1 DpMaster interface.
    /// </summary>
    public class DpMasterMultiRule : BaseDeviceRuleEt200S
    {
        public DpMasterMultiRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice( deviceGraph );
            var dpMasterModules =
                deviceGraph.GetModulesPluggedInRacks( device )
                    .Where( module => ProductService.IsMemberOfArticleGroup( module.Mlfb, "DpMasterInterface" ) ).ToList();
            // Zero or one DP master module is allowed. For example, two matching modules give a
            // count of 2 and fall through to the violation.
            if( dpMasterModules.Count <= 1 )
            {
                return;
            }
            ConstraintViolations.Add( new RuleConstraintViolation()
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new []
                {
                    dpMasterModules.First()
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
