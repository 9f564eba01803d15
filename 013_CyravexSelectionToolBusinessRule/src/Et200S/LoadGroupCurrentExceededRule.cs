/*
 * Warns when, in any row of the Limits.LoadGroupCurrent table calculated for an ET200S device, the
 * current in column 2 exceeds the capability in column 3. Rows that do not have four items, or
 * whose two values are not CalculationResult instances, are skipped. Each exceeding row adds its
 * own warning, and no retraction happens, so the device stays available to other rules.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Rule;
using System.Data;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     The total sum current of the load groups is greater than the current capability of the device.
    /// </summary>
    public class LoadGroupCurrentExceededRule : BaseDeviceRuleEt200S
    {
        public LoadGroupCurrentExceededRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            Device device = GetDevice( deviceGraph );

            // Only the exact string "False" turns the check off. A missing value or any other
            // value leaves it on.
            if( device.Properties.GetKeyValue( "CalculateSumCurrent" ) as string == bool.FalseString )
                return;

            DataTable currentTable = CalculationService.CalculateDataTable( "Limits.LoadGroupCurrent", device, deviceGraph );

            if( currentTable == null )
                return;

            foreach( DataRow row in currentTable.Rows )
            {
                object[] values = row.ItemArray;
                if( values.Length != 4 )
                    continue;
                CalculationResult modulePowerCurrent = values[ 2 ] as CalculationResult;
                CalculationResult deviceCurrentCapability = values[ 3 ] as CalculationResult;

                if( modulePowerCurrent == null || deviceCurrentCapability == null )
                    continue;
                double modCurrent = modulePowerCurrent.ValueWithUnit.AsDouble();
                double deviceCurCap = deviceCurrentCapability.ValueWithUnit.AsDouble();

                // Strictly greater: 3.0 against a capability of 3.0 passes, while 3.5 against 3.0
                // warns with involved objects {3.0, 3.5}.
                if( modCurrent > deviceCurCap )
                {
                    var transgression = new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[]
                        {
                            deviceCurCap,
                            modCurrent
                        }
                    };

                    ConstraintViolations.Add( transgression );
                }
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
