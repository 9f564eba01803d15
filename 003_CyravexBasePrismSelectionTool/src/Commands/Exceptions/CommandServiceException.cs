using System;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Exceptions
{
	/// <summary>
	/// Raised by the command service when it cannot create a command.
	/// </summary>
	public class CommandServiceException : Exception
	{
		public CommandServiceException(string message) : base(message)
		{
		}

		public CommandServiceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
