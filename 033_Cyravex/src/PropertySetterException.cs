using System;
using System.Linq.Expressions;
using Cyravex.Reflection;
using System.Runtime.Serialization;


namespace Cyravex
{
	/// <summary>
	/// wrapper in case a setter for a property fails 
	/// </summary>
	[Serializable]
    public class PropertySetterException : Exception
    {
		/// <summary>
		/// create a new ProeprtySetter exception for the given property expression
		/// </summary>
		public PropertySetterException(Expression<Func<object>> propertyExpression) :
            base(String.Format("error in setter of property {0}", ReflectionHelper.GetPropertyName(propertyExpression)))
        {
        }

		/// <summary>
		/// create a new ProeprtySetter exception for the given property expression and inner exception
		/// </summary>
		public PropertySetterException(Expression<Func<object>> propertyExpression, Exception inner) :
			base(String.Format("error in setter of property {0}", ReflectionHelper.GetPropertyName(propertyExpression)), inner)
		{
		}

		/// <summary>
		/// create a new ProeprtySetter exception for the given property expression and message
		/// </summary>
		public PropertySetterException(Expression<Func<object>> propertyExpression, string message) :
			base(String.Format("error in setter of property {0}: {1}", ReflectionHelper.GetPropertyName(propertyExpression), message))
        {
        }

		/// <summary>
		/// create a new ProeprtySetter exception for the given property expression, message and inner exception
		/// </summary>
		public PropertySetterException( Expression<Func<object>> propertyExpression, string message, Exception inner ) :
            base(String.Format("error in setter of property {0}: {1}", ReflectionHelper.GetPropertyName(propertyExpression), message), inner)
        {
        }

		/// <summary>
		/// serialization constructor
		/// </summary>
		protected PropertySetterException( SerializationInfo info, StreamingContext context ) :
            base( info, context )
        {
        }
    }
}
