/*
 * Reports an error when a row of the "Limits.BackplaneBusCurrent" table from CalculationService
 * shows a current consumption above that row's supply limit. Columns 0, 1 and 2 are read as
 * CalculationResult values, and a row missing any of them, or with an empty first value, is
 * skipped. The first row over its limit adds a violation carrying the limit and the consumption in
 * amperes, retracts the device and graph, and ends the check.
 */
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Units;
using Cyravex.Collections.Generic;
using System.Data;
using System;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class PowerSupplyNotEnoughRule : BaseDeviceRuleS7400
	{
		public PowerSupplyNotEnoughRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);

			if (device == null)
				return;
			
			DataTable dataTable = CalculationService.CalculateDataTable("Limits.BackplaneBusCurrent", device, deviceGraph);
			
			if (dataTable == null)
				return;
			
			foreach (DataRow row in dataTable.Rows)
			{
				double currentConsumptionUSum = 0;
				double maxSupplyCurrent = 0;

				object[] items = row.ItemArray;
				CalculationResult driveData = items[0] as CalculationResult;
				
				if (driveData == null || string.IsNullOrEmpty(driveData.Value.ToString()))
					continue;
				
				CalculationResult cons = items[1] as CalculationResult;
				
				if (cons == null)
					continue;
				
				double curConsumptionU = cons.ValueWithUnit.AsDouble();
				currentConsumptionUSum += curConsumptionU;

				CalculationResult maxSupplyCurrentResult = items[2] as CalculationResult;

				if (maxSupplyCurrentResult == null)
					continue;

				// A limit of zero counts as no limit, because the comparisons below need a nonzero
				// maxSupplyCurrent, so a row reporting 0 A never fails. Example: a consumption of
				// 1.2 against a limit of 1.0 adds a violation.
				if (Math.Abs(maxSupplyCurrent) < double.Epsilon)
				{
					maxSupplyCurrent = maxSupplyCurrentResult.ValueWithUnit.AsDouble();
				}

				if ((curConsumptionU > maxSupplyCurrent && Math.Abs(maxSupplyCurrent) > double.Epsilon) || (currentConsumptionUSum > maxSupplyCurrent && Math.Abs(maxSupplyCurrent) > double.Epsilon))
				{
					ConstraintViolations.Add(new RuleConstraintViolation()
						{
							Object = device,
							Rule = this,
							InvolvedObjects = new object[] { maxSupplyCurrent.As(Unit.Ampere), currentConsumptionUSum.As(Unit.Ampere) }
						});

					FactLocator.Retract(device);
					FactLocator.Retract(deviceGraph);
					return;
				}
			}
		}

		public override bool When()
		{
			return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
		}

	}
}
