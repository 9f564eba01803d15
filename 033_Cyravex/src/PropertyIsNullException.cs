using System;
using System.Linq.Expressions;
using Cyravex.Reflection;
using System.Runtime.Serialization;


namespace Cyravex
{
	/// <summary>
	/// a property is null where it is not allowed
	/// </summary>
	[Serializable]
	public class PropertyIsNullException : Exception
	{
		/// <summary>
		/// create a new PropertyIsNullException with the given property expression
		/// </summary>
		public PropertyIsNullException( Expression<Func<object>> propertyExpression ) : 
			base( String.Format( "property {0} is null", ReflectionHelper.GetPropertyName( propertyExpression ) ) )
		{
		}

		/// <summary>
		/// create a new PropertyIsNullException with the given property expression and an inner exception
		/// </summary>
		public PropertyIsNullException( Expression<Func<object>> propertyExpression, Exception inner ) : 
			base( String.Format( "property {0} is null", ReflectionHelper.GetPropertyName( propertyExpression ) ), inner )
		{
		}

		/// <summary>
		/// create a new PropertyIsNullException with the given property expression and message
		/// </summary>
		public PropertyIsNullException( Expression<Func<object>> propertyExpression, string message ) : 
			base( String.Format( "property {0} is null: {1}", ReflectionHelper.GetPropertyName( propertyExpression ), message ) )
		{
		}

		/// <summary>
		/// create a new PropertyIsNullException with the given property expression, message and an inner exception
		/// </summary>
		public PropertyIsNullException( Expression<Func<object>> propertyExpression, string message, Exception inner ) : 
			base( String.Format( "property {0} is null: {1}", ReflectionHelper.GetPropertyName( propertyExpression ), message ), inner )
		{
		}

		/// <summary>
		/// serializion constructor
		/// </summary>
		protected PropertyIsNullException( SerializationInfo info, StreamingContext context ) :  
			base( info, context )
		{
		}
	}
}
