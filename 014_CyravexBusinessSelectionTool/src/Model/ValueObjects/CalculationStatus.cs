namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
	public enum CalculationStatus
	{
		/// <summary>
		/// Complete is 0, the default value of the enum.
		/// </summary>
		Complete,

		Incomplete,

		/// <summary>
		/// The calculation ended with a value; IsCompleted holds for these as for Complete.
		/// </summary>
		Ok,

		Valid,

		Accepted,

		Success,

		Finished,

		FinishedSuccessfully,

		CalculationSuccess,

		Result,

		Limit,

		/// <summary>
		/// The calculation lacks data or failed; these count as incomplete, as Incomplete does.
		/// </summary>
		Warning,

		Error,

		MissingRule,

		Undefined,

		InvalidData,

		NoValueButRequested,

		CalculationPartlyFailed
	}
}
