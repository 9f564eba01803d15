using System;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Exceptions
{
	/// <summary>
	/// Raised by a command whose properties or state do not allow it to run.
	/// </summary>
	public class CommandException : Exception
	{
		public CommandException(string message) : base(message)
		{
		}

		public CommandException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
