/*
 * Warns when, in any row of the Limits.LoadGroupCurrent400V table calculated for an ET200S device,
 * the module current exceeds the device's current capability. Each row must hold four items, with
 * CalculationResult values at indexes 2 and 3. Rows of another shape, or with other types at those
 * indexes, are skipped. Every exceeding row adds its own warning listing the capability and then
 * the current. Nothing is retracted, so one device can produce several warnings.
 */
using System;
using System.Data;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The total sum current of the 400 V load groups is greater than the current capability of the device.
    /// </summary>
    public class LoadGroup400VCurrentExceededRule : BaseDeviceRuleEt200S
    {
        public LoadGroup400VCurrentExceededRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );

            if( device == null )
                return;

            // Only the exact string "False" turns the sum current check off. A missing property or
            // any other value keeps it on.
            if( device.Properties.GetKeyValue( "CalculateSumCurrent" ) as string == bool.FalseString )
                return;

            DataTable currentTable = CalculationService.CalculateDataTable( "Limits.LoadGroupCurrent400V", device, deviceGraph );

            if( currentTable == null )
                return;

            foreach( DataRow row in currentTable.Rows )
            {
                object[] values = row.ItemArray;

                // For example, a row of three or five items is skipped rather than read at the
                // wrong index.
                if( values.Length != 4 )
                    continue;

                CalculationResult modulePowerCurrent = values[ 2 ] as CalculationResult;
                CalculationResult deviceCurrentCapability = values[ 3 ] as CalculationResult;

                if( modulePowerCurrent == null || deviceCurrentCapability == null )
                    continue;               

                double modCurrent = modulePowerCurrent.ValueWithUnit.AsDouble();
                double deviceCurCap = deviceCurrentCapability.ValueWithUnit.AsDouble();
                // Equal values pass: a current of 2.0 against a capability of 2.0 adds nothing,
                // while 2.1 adds a warning with involved objects {2.0, 2.1}.
                if( modCurrent > deviceCurCap )
                {
                    ConstraintViolations.Add( new RuleConstraintViolation
                                              {
                                                  Object = device,
                                                  Rule = this,
                                                  InvolvedObjects = new object[]
                                                                    {
                                                                        deviceCurCap,
                                                                        modCurrent
                                                                    }
                                              } );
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
