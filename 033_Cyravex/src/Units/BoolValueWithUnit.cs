/*
 * Represents a boolean as a ValueWithUnit fixed to Unit.Bool, so it can pass through code written
 * for unit-carrying values. It supports reading the flag back, text output and conversion to
 * Unit.Bool itself. Arithmetic, rounding, comparison and numeric conversion all throw
 * UnitException instead of returning a result, so callers must check Unit before using number
 * operations.
 */
namespace Cyravex.Units
{
    using System.Globalization;

    internal class BoolValueWithUnit : ValueWithUnit
    {
        private readonly bool _value;

        internal BoolValueWithUnit(bool value)
        {
            _value = value;
            // Set once here, because the getter-only override has no setter; every instance,
            // subclasses included, reports Unit.Bool.
            Unit = Unit.Bool;
        }

        #region ValueWithUnit Members

        public override Unit Unit { get; }

        protected override ValueWithUnit Add(ValueWithUnit other, double factor)
        {
            throw new UnitException(string.Format("{0} can not be added to {1}", other.Unit.Symbol, Unit.Symbol));
        }

        protected override ValueWithUnit Modulo(ValueWithUnit other)
        {
            throw new UnitException("Not a NumberValueWithUnit");
        }

        public override bool AsBool()
        {
            return _value;
        }

        public override string AsDisplayValue(CultureInfo culture = null, bool showSymbol = false)
        {
            // Culture and showSymbol are ignored; bool.ToString gives "True" or "False", the same
            // text that AsString returns.
            return _value.ToString();
        }

        public override ValueWithUnit ConvertToNiceUnit()
        {
            // A bool has no smaller or larger unit to switch to, so the same instance is returned.
            return this;
        }

        public override string AsLimitsDisplayValue(CultureInfo culture = null)
        {
            return _value.ToString();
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
            return _value ? bool.TrueString : bool.FalseString;
        }

        public override ValueWithUnit AsUnit(Unit targetUnit)
        {
            // Converting to its own unit returns this unchanged; any other target throws.
            if (targetUnit == Unit.Bool)
            {
                return this;
            }

            throw new UnitException("Cannot convert Bool");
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
            // Equality, ordering and NumberValueIsEqual all throw, even between two Bool values,
            // so two flags cannot be compared through these paths; read AsBool instead.
            throw new UnitException("Bool not compareable.");
        }

        protected override bool IsGreater(ValueWithUnit rhs)
        {
            throw new UnitException("Bool not compareable.");
        }

        protected override bool IsSmaller(ValueWithUnit rhs)
        {
            throw new UnitException("Bool not compareable.");
        }

        protected override ValueWithUnit Multiply(ValueWithUnit other)
        {
            throw new UnitException(string.Format("{0} can not be multiplied with {1}", other.Unit.Symbol, Unit.Symbol));
        }

        public override bool NumberValueIsEqual(double compareItem)
        {
            throw new UnitException("Bool not compareable.");
        }

        public override ValueWithUnit Round(int precision)
        {
            throw new UnitException("Can not use Round for NonNumberUnits");
        }
        #endregion
    }
}
