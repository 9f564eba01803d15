using System;

namespace Cyravex.Business.Model.Helper
{
    /// <summary>
    /// Provides helper methods for business objects used in the data access tier.
    /// </summary>
    public static class BusinessObjectHelper
    {
        /// <summary>
        /// Retrieves the property value from business object
        /// </summary>
        /// <typeparam name="T">data type of the property</typeparam>
        /// <param name="businessObject">the business object</param>
        /// <param name="propertyKey">the property key</param>
        /// <returns>the property value</returns>
        /// <exception cref="System.ArgumentNullException">when
        /// the business object or property key is null or empty</exception>
        public static T GetPropertyValue<T>(this IBusinessObject businessObject, string propertyKey)
        {
            // Both arguments are checked before the lookup, so a bad call fails with the
            // argument's name and not inside GetProperty.
            if (businessObject == null)
            {
                throw new ArgumentNullException(nameof(businessObject));
            }
            if (string.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException(nameof(propertyKey));
            }
            // A missing property and a stored null both come back as null here and are treated the
            // same way.
            object value = businessObject.GetProperty(propertyKey);
            if (value == null)
            {
                // For value types this yields the type's default, for example 0 for int, so
                // callers cannot tell a missing value from a real zero.
                return default(T);
            }
            else
            {
                // This is a plain cast: a stored value of another type throws
                // InvalidCastException, and a boxed int cannot be read as long.
                return (T)value;
            }
        }
    }
}
