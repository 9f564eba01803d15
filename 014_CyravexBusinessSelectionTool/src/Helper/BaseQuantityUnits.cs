/*
 * String constants holding the base quantity unit codes, plus an Unknown value.
 */
namespace Cyravex.Business.SelectionTool.Helper
{
	public struct BaseQuantityUnits
	{
		public const string Piece = "ST";
		public const string Meter = "M";
		public const string Package = "PK";
		public const string Set = "SZ";
		public const string Unknown = "Unknown";
	}
}
