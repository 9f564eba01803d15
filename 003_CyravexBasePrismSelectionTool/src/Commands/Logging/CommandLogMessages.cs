namespace Cyravex.Base.Prism.SelectionTool.Commands.Logging
{
	/// <summary>
	/// Messages the commands log or raise.
	/// </summary>
	public static class CommandLogMessages
	{
		/// <summary>
		/// Network interfaces (ports of the logical netview) are removed only in the logical/dc24volt netview.
		/// </summary>
		public const string PortRemoveForLogical = "network interfaces can only be removed in logical/dc24volt netview.";
	}
}
