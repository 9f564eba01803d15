using System;



namespace Cyravex.Business.ProductDefinition.Helper
{

	/// <summary>
	/// Exception indicating a failure when trying to restore a user selection.
	/// </summary>
	public class SelectionRestorationException : Exception
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="Cyravex.Business.ProductDefinition.Helper.SelectionRestorationException"/> class.
		/// </summary>
		public SelectionRestorationException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cyravex.Business.ProductDefinition.Helper.SelectionRestorationException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">Message indicating the failure.</param>
		public SelectionRestorationException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cyravex.Business.ProductDefinition.Helper.SelectionRestorationException"/> class with a specified error message and a reference to the inner exceptino that is the cause of this exception
		/// </summary>
		/// <param name="message">Message indicating the failure.</param>
		/// <param name="inner">Optional other exception that caused this failure.</param>
		public SelectionRestorationException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the SelectionRestorationException class with serialized data.
		/// </summary>
		protected SelectionRestorationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
			base(info, context)
		{
		}
		
	}

}
