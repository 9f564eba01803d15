/*
 * A serializable exception type with the standard constructors, so code can raise it bare, with a
 * message, or wrapping an inner exception.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern
{
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	public class CatalogPresenterException : Exception
	{
		#region Constructors
		public CatalogPresenterException()
		{
		}

		public CatalogPresenterException(string message)
		: base(message)
		{
		}

		public CatalogPresenterException(string message, Exception inner)
		: base(message, inner)
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data when it is deserialized.
		/// </summary>
		protected CatalogPresenterException(SerializationInfo info, StreamingContext context)
		: base(info, context)
		{
		}
		#endregion Constructors
	}
}
