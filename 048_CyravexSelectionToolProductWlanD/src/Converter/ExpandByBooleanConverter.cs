namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Converter
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Konvertiert einen bool Wert wenn das Achtung Items angezeit werden sollen.
    /// Achtung Items = WarningContent aktiv.
    /// </summary>
    [ValueConversion(typeof (object), typeof (bool))]
    public sealed class ExpandByBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for null or non-bool values, so the binding source must always give
            // a bool.
            bool item = (bool) value;
            // Inverts: true yields false; a set warning flag therefore collapses the element.
            return !item;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the value unchanged and does not invert it, so a two-way binding does not
            // round-trip to the original value.
            return (bool)value;
        }
    }
}
