/*
 * Maps the NullableBoolValues members Null, True and False to the bool? values null, true and
 * false, and back again.
 */
using System;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Model;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// This class converts between nullable bool values and their enumeration values.
    /// </summary>
    public static class OptionBoolHelper
    {
        public static bool? Convert(NullableBoolValues value)
        {
            switch (value)
            {
                case NullableBoolValues.Null:
                    return null;
                case NullableBoolValues.True:
                    return true;
                case NullableBoolValues.False:
                    return false;
                default:
                    // Any other value, such as an integer cast to the enumeration, throws an
                    // ArgumentException instead of falling back to a default.
                    throw new ArgumentException("Unsupported NullableBoolValues value.");
            }
        }

        public static NullableBoolValues Convert(bool? value)
        {
            if (value == null)
                return NullableBoolValues.Null;
            // The null check must run first, because casting a null bool? to bool throws
            // InvalidOperationException.
            if ((bool) value)
                return NullableBoolValues.True;
            return NullableBoolValues.False;
        }
    }
}
