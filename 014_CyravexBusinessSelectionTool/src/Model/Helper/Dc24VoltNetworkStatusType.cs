/*
 * The three Dc24Volt network status values as strings: Error, Warning and Ok.
 */
namespace Cyravex.Business.SelectionTool.Model.Helper
{
	public struct Dc24VoltNetworkStatusType
	{
		public const string Error = "Error";

		public const string Warning = "Warning";

		public const string Ok = "Ok";
	}
}
