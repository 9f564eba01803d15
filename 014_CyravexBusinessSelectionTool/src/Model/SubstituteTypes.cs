/*
 * Compare against these constants, not the member names. SubstituteAvailable is "replace",
 * NoSubstitute is "removed", and only CalculatedReplace starts with an uppercase letter.
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public struct SubstituteTypes
	{
		public const string Delete = "delete";
		public const string Active = "active";
		public const string SubstituteAvailable = "replace";
		public const string NoSubstitute = "removed";
		public const string LimitedReplace = "limitedReplace";
		public const string Unknown = "unknown";
		public const string CalculatedReplace = "CalculatedReplace";
	}
}
