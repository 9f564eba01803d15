/*
 * An internal exception type for AutomationMl errors; each constructor only passes its arguments
 * on to Exception and adds no state.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.AutomationMl
{
	internal class AutomationMlException : Exception
	{
		public AutomationMlException()
		{
		}

		public AutomationMlException(string message) : base(message)
		{
		}

		public AutomationMlException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// The base class rebuilds the exception from serialized data through this constructor.
		/// </summary>
		protected AutomationMlException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
