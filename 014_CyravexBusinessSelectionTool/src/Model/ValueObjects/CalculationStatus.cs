namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
	public enum CalculationStatus
	{
		/// <summary>
		/// Complete is 0, the default value of the enum.
		/// </summary>
		Complete,

		Incomplete
	}
}
