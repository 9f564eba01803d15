/*
 * Exception type for the smart filter code. It carries a message and, optionally, the inner
 * exception that caused it, and it can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter
{
    [Serializable]
	public class SmartFilterException : Exception
	{
		public SmartFilterException(string message) : base(message)
		{
		}

		public SmartFilterException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Restores the message and inner exception from SerializationInfo when a serialized
		/// instance is read back.
		/// </summary>
		protected SmartFilterException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
