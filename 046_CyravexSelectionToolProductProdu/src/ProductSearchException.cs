using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Product.ProductSearch {
	/// <summary>
	/// Exception class for the ProductSearch module
	/// </summary>
	[Serializable]
	public class ProductSearchException : Exception {

		/// <summary>
		/// Base constructor
		/// </summary>
		public ProductSearchException() : base() { }

		/// <summary>
		/// Constructor that accepts exception message
		/// </summary>
		/// <param name="message">Exception message</param>
		public ProductSearchException(string message) : base(message) { }

		/// <summary>
		/// Constructor that accepts exception message and a inner exception
		/// </summary>
		/// <param name="message">Exception message</param>
		/// <param name="inner">Inner exception</param>
		public ProductSearchException(string message, Exception inner) : base(message, inner) { }

		/// <summary>
		/// Constructor that accepts serialization and context info
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		protected ProductSearchException(SerializationInfo info, StreamingContext context) : base(info, context) { }

	}

}
