/*
 * Builds ValueWithUnit values from numbers and strings. The string overload without a unit splits
 * the text into a numeric part and a unit symbol, then picks the unit from what it finds. Any
 * failure falls back to a plain string value.
 */
using System;

namespace Cyravex.Units
{
   public static class ValueWithUnitExtensions
   {
      public static ValueWithUnit As(this double source, Unit unit)
      {
         return ValueWithUnit.Create(source, unit);
      }

      public static ValueWithUnit As(this int source, Unit unit)
      {
         return ValueWithUnit.Create(Convert.ToDouble(source), unit);
      }

      public static ValueWithUnit As(this string source, Unit unit, System.Globalization.CultureInfo cultureInfo = null)
      {
         return ValueWithUnit.Create(source, unit, cultureInfo);
      }

      public static ValueWithUnit As(this string source, System.Globalization.CultureInfo cultureInfo = null)
      {
         // Spaces are removed first, so "12.5 kg" is read as "12.5kg". A null source throws here,
         // outside the try block.
         var withoutSpaces = source.Replace(" ", string.Empty);
         var endIndex = -1;

         // The loop scans from the end for the last digit, which splits the text into number and
         // symbol. Example: "12.5kg" gives endIndex 3, number "12.5" and symbol "kg". "true" has
         // no digit, so endIndex stays -1, the number is "" and the symbol is "true".
         for (int i = withoutSpaces.Length - 1; i >= 0; i--)
         {
            if (char.IsDigit(withoutSpaces[i]))
            {
               endIndex = i;
               break;
            }
         }

         try
         {
            var number = withoutSpaces.Substring(0, endIndex + 1);
            var symbol = withoutSpaces.Substring(endIndex + 1);

            if (string.IsNullOrEmpty(number) && string.IsNullOrEmpty(symbol))
            {
               return string.Empty.As(Units.Unit.String, cultureInfo);
            }

            if (!string.IsNullOrEmpty(number) && string.IsNullOrEmpty(symbol))
            {
               return number.As(Unit.Number, cultureInfo);
            }

            if (string.IsNullOrEmpty(number) && !string.IsNullOrEmpty(symbol))
            {
               bool boolValue;

               // A symbol with no number that parses as a bool becomes a boolean value. Otherwise
               // the original text, spaces included, is kept as a string.
               if (ValueWithUnit.ParseToBool(symbol, out boolValue))
               {
                  return ValueWithUnit.Create(boolValue);
               }

               return source.As(Units.Unit.String, cultureInfo);
            }

            return number.As(Unit.ParseSymbol(symbol), cultureInfo);
         }
         catch (Exception)
         {
            // Any exception from the parsing or from Create returns the untouched source as a
            // string value.
            return source.As(Units.Unit.String, cultureInfo);
         }
      }
   }
}
