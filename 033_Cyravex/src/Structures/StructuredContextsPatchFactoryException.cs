using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Cyravex.Structures
{
	/// <summary>
	/// Represents structured context patch exceptions.
	/// </summary>
	[Serializable()]
	public class StructuredContextsPatchFactoryException : Exception
	{
		/// <summary>
		/// Create a new StructuredContextsPatchFactoryException exception instance.
		/// </summary>
		public StructuredContextsPatchFactoryException()
		{
		}

		/// <summary>
		/// Create a new StructuredContextsPatchFactoryException exception instance.
		/// </summary>
		/// <param name="message">Message</param>
		public StructuredContextsPatchFactoryException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Create a new StructuredContextsPatchFactoryException exception instance.
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="inner">Inner exception</param>
		public StructuredContextsPatchFactoryException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Create a new StructuredContextsPatchFactoryException exception instance.
		/// </summary>
		/// <param name="info">Serialization data.</param>
		/// <param name="context">StreamingContext</param>
		protected StructuredContextsPatchFactoryException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
