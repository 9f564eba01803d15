/*
 * Severity names for log entries, each string equal to its field name.
 */
namespace Cyravex.Logging
{
	public struct LogTypes
	{
		#region Fields

		public const string Information = "Information";

		public const string Warning = "Warning";

		public const string Error = "Error";
		
		public const string Fatal = "Fatal";

		public const string Security = "Security";

		#endregion
	}
}
