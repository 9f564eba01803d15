using Cyravex.Graph;
using System;
using System.Globalization;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public static class GraphPropertiesHelper
    {
        #region General

        /// <summary>
        /// Gets a string property for the given key.
        /// </summary>
        /// <param name="graphElement">The graph element.</param>
        /// <param name="propertyKey">The property key.</param>
        /// <returns>The string value or null, if the property does not exist.</returns>
        public static string GetStringPropery(this IGraphElement graphElement, string propertyKey)
        {
            // Values of other types also come back as null, not just missing properties.
            return graphElement.GetProperty(propertyKey) as string;
        }

        /// <summary>
        /// Sets a string property to the given value.
        /// </summary>
        /// <param name="graphElement">The graph element.</param>
        /// <param name="propertyKey">The property key.</param>
        /// <param name="value">The value.</param>
        public static void SetStringProperty(IGraphElement graphElement, string propertyKey, string value)
        {
            // Stores the value as-is, passing true as the third argument just as the boolean
            // setter does.
            graphElement.SetProperty(propertyKey, value, true);
        }

        #endregion General

        #region Boolean

        /// <summary>
        /// Gets a boolean property (stored as string) for the given key.
        /// </summary>
        /// <param name="graphElement">The graph element.</param>
        /// <param name="propertyKey">The property key.</param>
        /// <returns>The boolean value. In addition false, if not exists.</returns>
        public static bool GetBooleanPropery(this IGraphElement graphElement, string propertyKey)
        {
            // The value is stored as a string. Reading with the invariant culture matches the
            // writer, so "True" and "False" round-trip.
            object value = graphElement.GetProperty(propertyKey);

            // A present but unparseable string makes Convert throw instead of returning false.
            return null == value ? false : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets a boolean property (stored as string) to the given value.
        /// </summary>
        /// <param name="graphElement">The graph element.</param>
        /// <param name="propertyKey">The property key.</param>
        /// <param name="value">The boolean value.</param>
        public static void SetBooleanProperty(this IGraphElement graphElement, string propertyKey, bool value)
        {
            // The invariant culture gives "True" or "False" regardless of the thread culture.
            graphElement.SetProperty(propertyKey, value.ToString(CultureInfo.InvariantCulture), true);
        }

        #endregion Boolean
    }
}
