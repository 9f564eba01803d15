using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Cyravex.Structures
{
	/// <summary>
	/// Represents structured context serialization errors.
	/// </summary>
	[Serializable()]
	public class StructuredContextSerializeException : Exception
	{
		/// <summary>
		/// Create a new StructuredContextSerializeException exception instance.
		/// </summary>
		public StructuredContextSerializeException()
		{
		}

		/// <summary>
		/// Create a new StructuredContextSerializeException exception instance.
		/// </summary>
		/// <param name="message">Message</param>
		public StructuredContextSerializeException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Create a new StructuredContextSerializeException exception instance.
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="inner">Inner exception</param>
		public StructuredContextSerializeException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Create a new StructuredContextSerializeException exception instance.
		/// </summary>
		/// <param name="info">Serialization data.</param>
		/// <param name="context">StreamingContext</param>
		protected StructuredContextSerializeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
