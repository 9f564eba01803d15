/*
 * Wraps a calculation result that is either a DataTable or a ValueWithUnit, together with a
 * status. Value holds whichever argument was passed to the constructor. IsCompleted maps the
 * status to a yes/no answer.
 */
using System;
using System.Data;
using System.Globalization;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
	public class CalculationResult
	{
		private readonly bool _isDataTable;
		private readonly DataTable _dataTable;
		private ValueWithUnit _valueWithUnit;

		#region Constructors

		/// <summary>
		/// Chains with status Complete and then lowers it to Incomplete when the table is null.
		/// </summary>
		public CalculationResult(DataTable value)
			: this(value, CalculationStatus.Complete)
		{
			if (value == null)
			{
				Status = CalculationStatus.Incomplete;
			}
		}

		/// <summary>
		/// Always starts with status Complete; this form does not check for null.
		/// </summary>
		public CalculationResult(ValueWithUnit value)
			: this(value, CalculationStatus.Complete)
		{
		}

		/// <summary>
		/// ValueWithUnit is not set on this path and keeps its field default.
		/// </summary>
		public CalculationResult(DataTable value, CalculationStatus status)
		{
			_dataTable = value;
			Value = value;
			Status = status;
			_isDataTable = true;
		}

		public CalculationResult(ValueWithUnit value, CalculationStatus status)
		{
			_valueWithUnit = value;
			Value = value;
			Status = status;
		}

		#endregion

		/// <summary>
		/// True for exactly the ten statuses listed; any other status, such as Incomplete, gives
		/// false.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				return Status == CalculationStatus.Complete || Status == CalculationStatus.Ok || Status == CalculationStatus.Valid
					|| Status == CalculationStatus.Accepted || Status == CalculationStatus.Success || Status == CalculationStatus.Finished
					|| Status == CalculationStatus.FinishedSuccessfully || Status == CalculationStatus.CalculationSuccess
					|| Status == CalculationStatus.Result || Status == CalculationStatus.Limit;
			}
		}

		/// <summary>
		/// The setter changes only the backing field, not Value, so after a set the two can differ.
		/// </summary>
		public ValueWithUnit ValueWithUnit
		{
			get { return _valueWithUnit; }
			set { _valueWithUnit = value; }
		}

		public DataTable DataTable
		{
			get { return _dataTable; }
		}

		public bool IsSummary { get; set; }

		public bool IsTextId { get; set; }

		public CalculationStatus Status { get; set; }

		public object Value { get; set; }

		/// <summary>
		/// Returns an empty string when Value is null. Otherwise it formats ValueWithUnit with the
		/// invariant culture.
		/// </summary>
		public override string ToString()
		{
			return Value != null ? Convert.ToString(ValueWithUnit, CultureInfo.InvariantCulture) : string.Empty;
		}
	}
}
