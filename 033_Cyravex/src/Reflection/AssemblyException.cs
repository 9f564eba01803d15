/*
 * Serializable exception thrown by AssemblyHelper, with the message, inner-exception and
 * deserialization constructors.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

// ReSharper disable once CheckNamespace
namespace Cyravex.Reflection
{
	[Serializable]
	public class AssemblyException : Exception
	{
		public AssemblyException()
		{
		}

		public AssemblyException( string message )
			: base( message )
		{
		}

		public AssemblyException( string message, Exception inner )
			: base( message, inner )
		{
		}

		protected AssemblyException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}
	}
}
