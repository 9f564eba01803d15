/*
 * Exception type for edition failures, with the parameterless, message and message-plus-inner
 * constructors passing their arguments straight to Exception.
 */
using System;

namespace Cyravex.Business.SelectionTool.Services.Editions
{
	[Serializable]
	public class EditionException : Exception
	{
		public EditionException()
		{
		}

		public EditionException(string message)
			: base(message)
		{
		}

		public EditionException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
