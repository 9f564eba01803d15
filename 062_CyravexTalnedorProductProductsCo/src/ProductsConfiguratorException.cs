/*
 * Declares a serializable exception type whose constructors each pass their arguments straight to
 * the matching Exception constructor, adding no state of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Talnedor.Product.ProductsConfigurator
{
	[Serializable]
	public class ProductsConfiguratorException : Exception
	{
		public ProductsConfiguratorException()
		{
		}

		public ProductsConfiguratorException(string message)
			: base(message)
		{
		}

		public ProductsConfiguratorException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Rebuilds an instance from serialized data during deserialization.
		/// </summary>
		protected ProductsConfiguratorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
