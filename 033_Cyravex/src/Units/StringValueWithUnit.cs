/*
 * Wraps a plain text value under Unit.String. The display and string methods return the text
 * unchanged and ConvertToNiceUnit returns the value itself, while arithmetic, comparison, rounding
 * and numeric conversion throw UnitException. Apart from String, the only conversion allowed is to
 * Bool, and it depends on ParseToBool succeeding.
 */
using System.Globalization;

namespace Cyravex.Units
{
    internal class StringValueWithUnit : ValueWithUnit
    {
        private readonly string _value;

        public StringValueWithUnit(string value)
        {
            _value = value;
            Unit = Unit.String;
        }

        public override Unit Unit { get; }

        protected override ValueWithUnit Add(ValueWithUnit other, double factor)
        {
            throw new UnitException(string.Format("{0} can not be added to {1}", other.Unit.Symbol, Unit.Symbol));
        }

        protected override ValueWithUnit Modulo(ValueWithUnit other)
        {
            // Throws without looking at the operand, so any right-hand value fails.
            throw new UnitException("Not a NumberValueWithUnit");
        }

        public override bool AsBool()
        {
            throw new UnitException("Can not be converted to Boolean");
        }

        public override string AsDisplayValue(CultureInfo culture = null, bool showSymbol = false)
        {
            // culture and showSymbol are ignored and the stored text is returned as it is.
            return _value;
        }

        public override ValueWithUnit ConvertToNiceUnit()
        {
            return this;
        }

        public override string AsLimitsDisplayValue(CultureInfo culture = null)
        {
            return _value;
        }

        public override double AsDouble()
        {
            throw new UnitException("Cannot convert non Number Unit to Double");
        }

        public override int AsInt()
        {
            throw new UnitException("Cannot convert non Number Unit to Int");
        }

        public override string AsString(CultureInfo culture = null, bool showSymbol = false)
        {
            return _value;
        }

        public override ValueWithUnit AsUnit(Unit targetUnit)
        {
            // Converting to String returns this instance; for Bool the text must pass ParseToBool
            // and the parsed flag goes to Create, and any other target, or text that fails to
            // parse, throws.
            if (targetUnit == Unit.String)
            {
                return this;
            }
            bool value;
            if (targetUnit == Unit.Bool && ParseToBool(_value, out value))
            {
                return Create(value);
            }

            throw new UnitException("can not be converted");
        }

        public override ValueWithUnit Ceiling()
        {
            throw new UnitException("Can not use Ceiling for NonNumberUnits");
        }

        protected override ValueWithUnit Divide(ValueWithUnit other)
        {
            throw new UnitException(string.Format("{0} can not be divided by {1}", Unit.Symbol, other.Unit.Symbol));
        }

        protected override bool IsEqual(ValueWithUnit rhs)
        {
            // Comparisons throw even between two strings, so no two string values can be compared
            // through IsEqual, IsGreater or IsSmaller.
            throw new UnitException("String not compareable.");
        }

        protected override bool IsGreater(ValueWithUnit rhs)
        {
            throw new UnitException("String not compareable.");
        }

        protected override bool IsSmaller(ValueWithUnit rhs)
        {
            throw new UnitException("String not compareable.");
        }

        protected override ValueWithUnit Multiply(ValueWithUnit other)
        {
            throw new UnitException(string.Format("{0} can not be multiplied with {1}", other.Unit.Symbol, Unit.Symbol));
        }

        public override bool NumberValueIsEqual(double compareItem)
        {
            // Throws instead of returning false, so callers need to check the unit before calling
            // it.
            throw new UnitException("Can not be used as NonNumberUnits");
        }

        public override ValueWithUnit Round(int precision)
        {
            throw new UnitException("Can not use Round for NonNumberUnits");
        }
    }
}
