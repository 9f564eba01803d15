/*
 * Represents a number tied to a NumberUnit and gives it arithmetic, comparison, conversion and
 * formatting. An operation on two values first checks that they share a DefaultUnit, or that the
 * unit tables allow the pair. It then converts both operands to their default units through
 * AsUnitInternal, computes there and builds a new value. Multiplication and division take the
 * result unit from the static tables through GetMultiplicationData and GetDivisionData, and
 * ConvertToNiceUnit uses NiceUnitGroups to pick a scaled unit for display. Add, Divide and
 * Multiply swap a NullNumberValueWithUnit on the right for its neutral value before computing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cyravex.Units
{
    internal class NumberValueWithUnit : ValueWithUnit
    {
        /// <summary>
        /// Keyed by the default units of both operands; GetMultiplicationData also tries the
        /// reversed pair, so Ampere times Volt finds Watt too.
        /// </summary>
        private static readonly Dictionary<Tuple<Unit, Unit>, NumberUnit> MultiplicationTable =
            new Dictionary<Tuple<Unit, Unit>, NumberUnit>
            {
                { Tuple.Create(Unit.Number, Unit.Meter), BaseNumberUnits.Meter },
                { Tuple.Create(Unit.Meter, Unit.Meter), BaseNumberUnits.SquareMeter },
                { Tuple.Create(Unit.Volt, Unit.Ampere), (NumberUnit)Unit.Watt }
            };

        /// <summary>
        /// Keyed by (dividend default unit, divisor default unit); unlike multiplication, the order
        /// matters and no reversed pair is tried.
        /// </summary>
        private static readonly Dictionary<Tuple<Unit, Unit>, NumberUnit> DivisionTable =
            new Dictionary<Tuple<Unit, Unit>, NumberUnit>
            {
                { Tuple.Create(Unit.SquareMeter, Unit.Meter), BaseNumberUnits.Meter },
                { Tuple.Create(Unit.Bit, Unit.BitPerSecond), BaseNumberUnits.Second },
                { Tuple.Create(Unit.Kelvin, Unit.KelvinPerSecond), BaseNumberUnits.Second },
                { Tuple.Create(Unit.Meter, Unit.MeterPerSecond), BaseNumberUnits.Second },
                { Tuple.Create(Unit.Watt, Unit.Volt), BaseNumberUnits.Ampere }
            };

        /// <summary>
        /// Per unit, the units that ConvertToNiceUnit may switch to, listed from the bottom end to
        /// the top end; each entry's Min and Max bound the values for which its unit is chosen.
        /// </summary>
        private static readonly Dictionary<Unit, IList<NiceUnitData>> NiceUnitGroups =
            new Dictionary<Unit, IList<NiceUnitData>>
            {
                {
                    Unit.Ampere, new List<NiceUnitData>
                    {
                        NiceUnitData.CreateBottomEnd(Unit.MicroAmpere),
                        NiceUnitData.CreateMiddleSegment(Unit.MilliAmpere),
                        NiceUnitData.CreateMiddleSegment(Unit.Ampere),
                        NiceUnitData.CreateTopEnd(Unit.KiloAmpere),
                    }
                },
                {
                    Unit.Watt, new List<NiceUnitData>
                    {
                        NiceUnitData.CreateBottomEnd(Unit.MilliWatt),
                        NiceUnitData.CreateMiddleSegment(Unit.Watt),
                        NiceUnitData.CreateTopEnd(Unit.KiloWatt),
                    }
                },
                {
                    Unit.Meter, new List<NiceUnitData>
                    {
                        NiceUnitData.CreateBottomEnd(Unit.NanoMeter),
                        NiceUnitData.CreateMiddleSegment(Unit.MicroMeter),
                        NiceUnitData.CreateMiddleSegment(Unit.MilliMeter),
                        NiceUnitData.CreateMiddleSegment(Unit.Meter),
                        NiceUnitData.CreateTopEnd(Unit.KiloMeter),
                    }
                }
            };

        private readonly double _value;

        /// <summary>
        /// The display unit is looked up by the default unit in Unit.DefaultDisplayUnit and falls
        /// back to the unit itself.
        /// </summary>
        internal NumberValueWithUnit(double value, NumberUnit unit)
        {
            _value = value;

            NumberUnit = unit;
            DisplayUnit = GetDefaultDisplayUnit();
        }

        /// <summary>
        /// Takes the display unit as given; AsUnitInternal uses this to make the target unit the
        /// display unit as well.
        /// </summary>
        internal NumberValueWithUnit(double value, NumberUnit unit, NumberUnit displayUnit)
        {
            _value = value;

            NumberUnit = unit;
            DisplayUnit = displayUnit;
        }

        internal NumberUnit NumberUnit { get; }

        public override Unit Unit { get { return NumberUnit; } }

        protected override ValueWithUnit Add(ValueWithUnit other, double factor)
        {
            var rhsNumberValueWithUnit = other as NumberValueWithUnit;
            // The object cast forces a reference null check; both operands must share a
            // DefaultUnit, so units of different kinds cannot be added.
            if ((object)rhsNumberValueWithUnit == null || NumberUnit.DefaultUnit != rhsNumberValueWithUnit.NumberUnit.DefaultUnit)
            {
                throw new UnitException(string.Format("{0} can not be added to {1}", other.Unit.Symbol, Unit.Symbol));
            }
            // A null right-hand value counts as zero in its own unit.
            if (rhsNumberValueWithUnit is NullNumberValueWithUnit)
            {
                rhsNumberValueWithUnit = ((NullNumberValueWithUnit)rhsNumberValueWithUnit).NeutralAddition;
            }

            // With the same unit no conversion is needed; for example 2 and 3 with factor 1 give 5
            // in that unit.
            if (NumberUnit == rhsNumberValueWithUnit.NumberUnit)
            {
                return new NumberValueWithUnit(_value + rhsNumberValueWithUnit._value * factor, NumberUnit);
            }

            // For different units of one kind, both are converted to the default unit, and the
            // result stays in the default unit rather than in either operand's unit.
            return new NumberValueWithUnit(AsUnitInternal(NumberUnit.DefaultUnit)._value + rhsNumberValueWithUnit.AsUnitInternal(NumberUnit.DefaultUnit)._value * factor, NumberUnit.DefaultUnit);
        }

        protected override ValueWithUnit Modulo(ValueWithUnit other)
        {
            var rhsNumberValueWithUnit = other as NumberValueWithUnit;
            // Besides the kind check, a null divisor is rejected here instead of being replaced as
            // Add does.
            if (rhsNumberValueWithUnit == null ||
                NumberUnit.DefaultUnit != rhsNumberValueWithUnit.NumberUnit.DefaultUnit ||
                rhsNumberValueWithUnit.IsNull)
            {
                throw new UnitException(string.Format("{0} can not be modulod by {1}", other.Unit.Symbol, Unit.Symbol));
            }

            // The same rule as Add applies: one unit computes directly, mixed units compute and
            // return in the default unit.
            if (NumberUnit == rhsNumberValueWithUnit.NumberUnit)
            {
                return new NumberValueWithUnit(_value % rhsNumberValueWithUnit._value, NumberUnit);
            }

            return new NumberValueWithUnit(AsUnitInternal(NumberUnit.DefaultUnit)._value % rhsNumberValueWithUnit.AsUnitInternal(NumberUnit.DefaultUnit)._value, NumberUnit.DefaultUnit);
        }

        public override bool AsBool()
        {
            throw new UnitException("Can not be converted to Boolean");
        }

        /// <summary>
        /// Plain numbers never show a symbol, even when showSymbol is set.
        /// </summary>
        public override string AsDisplayValue(CultureInfo culture = null, bool showSymbol = false)
        {
            if (Unit == Unit.Number)
            {
                return AsString(culture);
            }
            return AsString(culture, showSymbol);
        }

        /// <summary>
        /// Returns the raw number in its own unit, with no conversion to the default unit.
        /// </summary>
        public override double AsDouble()
        {
            return _value;
        }

        /// <summary>
        /// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public override int AsInt()
        {
            return (int)_value;
        }

        public override string AsLimitsDisplayValue(CultureInfo culture = null)
        {
            // Trims excess decimals before converting to DisplayUnit; a result that formats as "0"
            // is shown as an empty string.
            var displayValue = CorrectDoublePrecision().AsUnit(DisplayUnit);

            return displayValue.AsString(culture) == "0" ? string.Empty : displayValue.AsDisplayValue(culture);
        }

        /// <summary>
        /// Rounds to four decimal places, but only when the value has more than four.
        /// </summary>
        private ValueWithUnit CorrectDoublePrecision()
        {
            var tempValue = _value;
            int pow = 0;
            // Each pass multiplies by 10 until the value is whole or five passes have run; 1.23456
            // is still fractional after four passes, so pow reaches 5.
            for (; Math.Abs(tempValue - (int)tempValue) > Double.Epsilon && pow <= 4; tempValue *= 10, pow++)
            {
            }
            // Continuing the example, 1.23456 * 10000 rounds to 12346 and dividing gives 1.2346;
            // the invariant "G29" text round trip rebuilds the double, which is passed to As with
            // this value's Unit.
            if (pow > 4)
            {
                tempValue = Math.Round(_value * 10000, 0);
                tempValue /= 10000;
                return double.Parse(tempValue.ToString("G29", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).As(Unit);
            }
            // A value with four or fewer decimals is returned as it is.
            return this;
        }

        public override string AsString(CultureInfo culture = null, bool showSymbol = false)
        {
            if (!showSymbol)
            {
                // Without a culture the invariant culture is used, so 1.5 becomes "1.5".
                return _value.ToString(culture ?? CultureInfo.InvariantCulture);
            }
            // The number and the unit symbol are joined by a single space.
            return string.Format("{0} {1}", _value.ToString(culture ?? CultureInfo.InvariantCulture), NumberUnit.Symbol);
        }

        /// <summary>
        /// Delegates to AsUnitInternal, which also sets the target as the display unit.
        /// </summary>
        public override ValueWithUnit AsUnit(Unit targetUnit)
        {
            return AsUnitInternal(targetUnit);
        }

        internal NumberValueWithUnit AsUnitInternal(Unit targetUnit)
        {
            // Only NumberUnit targets can be converted; any other unit throws.
            var number = targetUnit as NumberUnit;
            if (number == null)
            {
                throw new UnitException(string.Format("{0} can not be converted to {1}", Unit.Symbol,
                    targetUnit.Symbol));
            }

            // Adds the source offset, scales by the source factor into the default unit, divides
            // by the target factor and subtracts the target offset; 2500 in a unit with Factor
            // 0.001 and Offset 0 becomes 2.5 in a unit with Factor 1.
            return new NumberValueWithUnit((_value + NumberUnit.Offset) * NumberUnit.Factor / number.Factor - number.Offset,
                number, number);
        }

        /// <summary>
        /// Rounds up in the value's own unit, not in the default unit, and keeps that unit.
        /// </summary>
        public override ValueWithUnit Ceiling()
        {
            return new NumberValueWithUnit(Math.Ceiling(_value), NumberUnit);
        }

        public override ValueWithUnit ConvertToNiceUnit()
        {
            // The first group whose range holds the absolute value wins, so a negative value is
            // placed by its size, while the conversion keeps the sign; with no group or no fitting
            // range, the value is returned unchanged.
            foreach (var unitGroup in GetNiceUnitGroups())
            {
                var absValue = new NumberValueWithUnit(Math.Abs(_value), NumberUnit);
                if ((ValueWithUnit)absValue >= unitGroup.Min && (ValueWithUnit)absValue < unitGroup.Max)
                {
                    return AsUnit(unitGroup.Unit);
                }
            }

            return this;
        }

        protected override ValueWithUnit Divide(ValueWithUnit other)
        {
            var rhsNumberValueWithUnit = other as NumberValueWithUnit;
            if (rhsNumberValueWithUnit == null)
            {
                throw new UnitException(string.Format("{0} can not be divided by {1}", other.Unit.Symbol, Unit.Symbol));
            }

            // Same default units give Number, a Number divisor keeps the dividend's default unit,
            // and other pairs need a DivisionTable entry; without one, the division throws.
            var divisionData = GetDivisionData(NumberUnit.DefaultUnit, rhsNumberValueWithUnit.NumberUnit.DefaultUnit);

            if (divisionData == null)
            {
                throw new UnitException(string.Format("{0} can not be divided by {1}", Unit.Symbol, other.Unit.Symbol));
            }

            // A null divisor acts as 1 in its own unit.
            if (rhsNumberValueWithUnit is NullNumberValueWithUnit)
            {
                rhsNumberValueWithUnit = ((NullNumberValueWithUnit)rhsNumberValueWithUnit).NeutralMultiplication;
            }

            // Both operands are taken in their default units, and the quotient is tagged with
            // divisionData without converting back to either operand's unit.
            return new NumberValueWithUnit(
                AsUnitInternal(NumberUnit.DefaultUnit)._value / rhsNumberValueWithUnit.AsUnitInternal(rhsNumberValueWithUnit.NumberUnit.DefaultUnit)._value, divisionData);
        }

        private Unit GetDefaultDisplayUnit()
        {
            return Unit.DefaultDisplayUnit.ContainsKey(NumberUnit.DefaultUnit) ? Unit.DefaultDisplayUnit[NumberUnit.DefaultUnit] : NumberUnit;
        }

        internal static NumberUnit GetDivisionData(Unit lhs, Unit rhs)
        {
            // Dividing a kind by itself, such as meters by meters, gives a plain number.
            if (lhs == rhs)
            {
                return (NumberUnit)Unit.Number;
            }
            if (rhs == Unit.Number)
            {
                return (NumberUnit)lhs;
            }
            // Returns null for a pair that is not in the table, and Divide throws on that.
            var tupleKey = Tuple.Create(lhs, rhs);
            return !DivisionTable.ContainsKey(tupleKey) ? null : DivisionTable[tupleKey];
        }

        public override int GetHashCode()
        {
            // Equal numbers in convertible units must share a hash, so all numbers share one;
            // a null number keeps the base hash of null values.
            return IsNull ? base.GetHashCode() : 1;
        }

        internal static NumberUnit GetMultiplicationData(Unit lhs, Unit rhs)
        {
            // Compares by symbol; when either side is a plain number, the other side's unit is
            // returned, or null if it is not a NumberUnit.
            if (lhs.Symbol == Unit.Number.Symbol)
            {
                return rhs as NumberUnit;
            }
            if (rhs.Symbol == Unit.Number.Symbol)
            {
                return lhs as NumberUnit;
            }
            var lhsTupleKey = Tuple.Create(lhs, rhs);
            if (MultiplicationTable.ContainsKey(lhsTupleKey))
            {
                return MultiplicationTable[lhsTupleKey];
            }
            // The reversed pair is tried second, so each table entry covers both operand orders.
            var rhsTupleKey = Tuple.Create(rhs, lhs);
            return MultiplicationTable.ContainsKey(rhsTupleKey) ? MultiplicationTable[rhsTupleKey] : null;
        }

        private IEnumerable<NiceUnitData> GetNiceUnitGroups()
        {
            // Looks up the exact unit first, then its default unit; otherwise it returns an empty
            // list, so ConvertToNiceUnit leaves the value as it is.
            if (NiceUnitGroups.ContainsKey(Unit))
            {
                return NiceUnitGroups[Unit];
            }
            if (NiceUnitGroups.ContainsKey(NumberUnit.DefaultUnit))
            {
                return NiceUnitGroups[NumberUnit.DefaultUnit];
            }
            return Enumerable.Empty<NiceUnitData>();
        }

        protected override bool IsEqual(ValueWithUnit other)
        {
            var rhsNumberValueWithUnit = other as NumberValueWithUnit;
            if (null == rhsNumberValueWithUnit || NumberUnit.DefaultUnit != rhsNumberValueWithUnit.NumberUnit.DefaultUnit)
            {
                throw new UnitException("Can not be compared");
            }

            // Values of one kind count as equal when their difference in the default unit is below
            // Double.Epsilon; values of different kinds throw instead of returning false.
            return Math.Abs(AsUnitInternal(NumberUnit.DefaultUnit)._value - rhsNumberValueWithUnit.AsUnitInternal(rhsNumberValueWithUnit.NumberUnit.DefaultUnit)._value) < Double.Epsilon;
        }

        protected override bool IsGreater(ValueWithUnit other)
        {
            var rhsNumberValueWithUnit = other as NumberValueWithUnit;
            if (rhsNumberValueWithUnit == null || NumberUnit.DefaultUnit != rhsNumberValueWithUnit.NumberUnit.DefaultUnit)
            {
                throw new UnitException("Can not be compared");
            }

            // Converting both sides to the default unit lets mixed units of one kind compare by
            // size.
            return AsUnitInternal(NumberUnit.DefaultUnit)._value > rhsNumberValueWithUnit.AsUnitInternal(rhsNumberValueWithUnit.NumberUnit.DefaultUnit)._value;
        }

        protected override bool IsSmaller(ValueWithUnit other)
        {
            var rhsNumberValueWithUnit = other as NumberValueWithUnit;
            if (rhsNumberValueWithUnit == null || NumberUnit.DefaultUnit != rhsNumberValueWithUnit.NumberUnit.DefaultUnit)
            {
                throw new UnitException("Can not be compared");
            }

            // Mirrors IsGreater: same kind check, comparison in the default unit.
            return AsUnitInternal(NumberUnit.DefaultUnit)._value < rhsNumberValueWithUnit.AsUnitInternal(rhsNumberValueWithUnit.NumberUnit.DefaultUnit)._value;
        }

        protected override ValueWithUnit Multiply(ValueWithUnit other)
        {
            var rhsNumberValueWithUnit = other as NumberValueWithUnit;
            if (rhsNumberValueWithUnit == null)
            {
                throw new UnitException(string.Format("{0} can not be multiplied with {1}", other.Unit.Symbol, Unit.Symbol));
            }

            // The result unit comes from the operands' default units, and the multiplication
            // throws when the pair is not known.
            var resultUnit = GetMultiplicationData(NumberUnit.DefaultUnit, rhsNumberValueWithUnit.NumberUnit.DefaultUnit);
            var targetNumberUnit = GetTargetUnit(resultUnit, rhsNumberValueWithUnit);

            if (resultUnit == null)
            {
                throw new UnitException(string.Format("{0} can not be multiplied with {1}", other.Unit.Symbol, Unit.Symbol));
            }

            // A null right-hand value acts as 1 in its own unit.
            if (rhsNumberValueWithUnit is NullNumberValueWithUnit)
            {
                rhsNumberValueWithUnit = ((NullNumberValueWithUnit)rhsNumberValueWithUnit).NeutralMultiplication;
            }

            // For 2 in a unit with Factor 0.001 times the plain number 3: 0.002 in the default
            // unit times 3 gives 0.006, which converts back to 6 in the original unit, the target
            // that GetTargetUnit picks.
            return new NumberValueWithUnit(AsUnitInternal(NumberUnit.DefaultUnit)._value * rhsNumberValueWithUnit.AsUnitInternal(rhsNumberValueWithUnit.NumberUnit.DefaultUnit)._value, resultUnit).AsUnit(targetNumberUnit);
        }

        private NumberUnit GetTargetUnit(NumberUnit resultUnit, NumberValueWithUnit rhs)
        {
            // A plain-number operand keeps the other operand's own unit rather than its default
            // unit; otherwise the table's result unit is used.
            if (rhs.NumberUnit == Unit.Number)
            {
                return NumberUnit;
            }

            if (NumberUnit == Unit.Number)
            {
                return rhs.NumberUnit;
            }
            return resultUnit;
        }

        public override bool NumberValueIsEqual(double compareItem)
        {
            // Compares the raw number in its own unit, with no conversion to the default unit.
            return Math.Abs(_value - compareItem) < Double.Epsilon;
        }

        public override ValueWithUnit ReplaceNullValue(double value)
        {
            // Only a null value is replaced; any other value is returned itself.
            return IsNull ? new NumberValueWithUnit(value, NumberUnit) : this;
        }

        public override ValueWithUnit Round(int precision)
        {
            // Math.Round rounds midpoints to even by default, so 2.5 at precision 0 gives 2; the
            // unit is kept.
            return new NumberValueWithUnit(Math.Round(_value, precision), NumberUnit);
        }
    }
}
