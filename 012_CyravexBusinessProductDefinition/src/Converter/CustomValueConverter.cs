/*
 * Converts incoming objects into Value instances for serialization, and falls back to the
 * ToString() text for any type it does not handle specially.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Converter
{
    /// <summary>This converter is used for serialization.</summary>
    public class CustomValueConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                return null;
            }

            // The runtime type must match exactly, so a subclass of List<OptionValue> is not
            // caught here and ends up wrapped as text.
            if (value.GetType() == typeof (List<OptionValue>))
            {
                return new Value(value as List<OptionValue>);
            }

            if (value is Value)
            {
                return value;
            }

            return new Value(value.ToString());
        }
    }
}
