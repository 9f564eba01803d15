/*
 * Internal serializable exception for grid items. It offers the usual constructors for no
 * arguments, a message, and a message with an inner exception, plus the protected deserialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.PropertyGrid
{
	[Serializable]
	internal class PropertyGridItemException : Exception
	{
		public PropertyGridItemException()
		{
		}

		public PropertyGridItemException( string message ) : base( message )
		{
		}

		public PropertyGridItemException( string message, Exception inner ) : base( message, inner )
		{
		}

		protected PropertyGridItemException( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
		}
	}
}
