namespace Cyravex.IO.Excel
{
	/// <summary>
	/// DataTable is 0 and TwoDimensionArray is 1, by declaration order.
	/// </summary>
	public enum Formats
	{
		/// <summary>
		/// <see cref="System.Data.DataTable"/> without rows of type <see cref="ExcelInCell"/>.
		/// </summary>
		DataTable,
		/// <summary>
		/// Two dimensional array of type <see cref="ExcelInCell"/>.
		/// </summary>
		TwoDimensionArray,
		/// <summary>
		/// The names the excel readers use for the two result shapes.
		/// </summary>
		Table = DataTable,
		ArrayData = TwoDimensionArray,
		/// <summary>
		/// Comma separated text, read as a table.
		/// </summary>
		Csv,
	}
}
