/*
 * Holds a value together with its unit and forwards nearly all work on it to concrete subclasses.
 * The static Create methods pick the subclass from the unit: a NumberUnit gives a number value,
 * Unit.Bool a bool value, any other unit a string value, and empty input gives the matching null
 * variant. The arithmetic and comparison operators only forward to the protected abstract members,
 * so each subclass decides how units combine and order. Equality is decided here from the kinds of
 * both sides, with null variants handled before any type-specific comparison.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cyravex.Units
{
    [System.Diagnostics.DebuggerDisplay("Value: {AsString(null)} Unit: {Unit.Symbol} IsNull: {IsNull} DisplayString: {AsDisplayValue(null)}{Unit.Symbol}")]
    public abstract class ValueWithUnit : IEquatable<ValueWithUnit>, IComparable<ValueWithUnit>
    {
        #region Properties und Felder

        public abstract Unit Unit { get; }
        internal Unit DisplayUnit { get; set; }

        #endregion

        #region Virtuals

        protected abstract ValueWithUnit Add(ValueWithUnit other, double factor);
        protected abstract ValueWithUnit Modulo(ValueWithUnit other);
        public abstract bool AsBool();
        public abstract string AsDisplayValue(CultureInfo culture = null, bool showSymbol = false);
        public abstract ValueWithUnit ConvertToNiceUnit();
        public abstract double AsDouble();
        public abstract int AsInt();
        public abstract string AsLimitsDisplayValue(CultureInfo culture = null);
        public abstract string AsString(CultureInfo culture = null, bool showSymbol = false);
        public abstract ValueWithUnit AsUnit(Unit targetUnit);
        public abstract ValueWithUnit Ceiling();
        protected abstract ValueWithUnit Divide(ValueWithUnit rhs);
        protected abstract bool IsEqual(ValueWithUnit rhs);
        protected abstract bool IsGreater(ValueWithUnit rhs);
        protected abstract bool IsSmaller(ValueWithUnit rhs);
        protected abstract ValueWithUnit Multiply(ValueWithUnit rhs);
        public abstract bool NumberValueIsEqual(double compareItem);
        public abstract ValueWithUnit Round(int precision);

        /// <summary>
        /// Equals and GetHashCode rely on this flag to treat null variants alike, so a null
        /// subclass has to report true here.
        /// </summary>
        public virtual bool IsNull { get { return false; } }
        #endregion

        #region construction

        /// <summary>
        /// Null or empty text is never parsed and always gives a null value of the unit's kind. For
        /// a number unit the text is parsed with the given culture, or the invariant culture when
        /// none is given: "1.5" with the invariant culture gives 1.5, and "1,5" with de-DE gives
        /// 1.5 as well.
        /// </summary>
        public static ValueWithUnit Create(string value, Unit unit, CultureInfo cultureInfo = null)
        {
            if (unit == null) throw new UnitException("Unit can not be null");
            if (string.IsNullOrEmpty(value))
                return CreateNull(unit);

            var u = unit as NumberUnit;

            if (u == null)
            {
                // if String unit is boolean special BoolValueWithUnit 
                bool boolValue;
                // Under Unit.Bool only the fixed words in ParseToBool are accepted, so "Ja"
                // becomes true. Any other text under Unit.Bool reaches the exception below, while
                // any unit that is neither Bool nor a number keeps the text unchanged as a string
                // value.
                if (unit == Unit.Bool && ParseToBool(value, out boolValue))
                    return new BoolValueWithUnit(boolValue);

                if (unit != Unit.Bool)
                    return new StringValueWithUnit(value);
                throw new UnitException("Could not create Unit");
            }
            double parsed;
            try
            {
                parsed = Convert.ToDouble(value, cultureInfo ?? CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // Format and overflow failures are both wrapped in UnitException with the original
                // as inner exception, so callers only need to catch one type.
                throw new UnitException(string.Format(@"Invalid Cast of value '{0}'.", value), e);
            }
            return new NumberValueWithUnit(parsed, u);
        }

        /// <summary>
        /// Unlike the string overload, a unit that is not a NumberUnit is rejected here rather than
        /// turned into a string or bool value.
        /// </summary>
        public static ValueWithUnit Create(double value, Unit unit)
        {
            if (unit == null) throw new UnitException("Unit and Value can not be null");
            var u = unit as NumberUnit;

            if (u == null) throw new UnitException("Unit not a NumberUnit");
            return new NumberValueWithUnit(value, u);
        }

        public static ValueWithUnit Create(bool value)
        {
            return new BoolValueWithUnit(value);
        }

        /// <summary>
        /// Follows the same order as Create: a number unit first, then any unit other than Bool as
        /// a null string, and Bool last.
        /// </summary>
        public static ValueWithUnit CreateNull(Unit unit)
        {
            if (unit == null) throw new UnitException("Unit can not be null");
           
            var u = unit as NumberUnit;
            if (u != null)
                return new NullNumberValueWithUnit(u);

            if (unit != Unit.Bool)
                return new NullStringValueWithUnit();
 
            return new NullBoolValueWithUnit();
        }
        #endregion


        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            var rhs = obj as ValueWithUnit;

            return (rhs != null) && Equals(rhs);
        }
        /// <summary>
        /// Null variants are checked first on both sides, so a null never reaches the type-specific
        /// comparisons. A C# null argument equals only a null variant, because all the kind checks
        /// below fail for it.
        /// </summary>
        public bool Equals(ValueWithUnit other)
        {
            var rhs = other;
            var lhs = this;
            if (rhs is NullNumberValueWithUnit || rhs is NullBoolValueWithUnit || rhs is NullStringValueWithUnit)
                return lhs.IsNull;

            if (lhs is NullNumberValueWithUnit || lhs is NullBoolValueWithUnit || lhs is NullStringValueWithUnit)
                return (object)rhs == null || rhs.IsNull;

            if (lhs is BoolValueWithUnit && rhs is BoolValueWithUnit)
                return lhs.AsBool() == rhs.AsBool();
            if (lhs is StringValueWithUnit && rhs is StringValueWithUnit)
                return lhs.AsString() == rhs.AsString();

            if ((lhs is NumberValueWithUnit) && (rhs is NumberValueWithUnit))
            {
                try
                {
                    // Numbers in different units are compared by converting the left value into
                    // the right value's unit and comparing both string forms, so equality follows
                    // the text formatting rather than the raw doubles. If the conversion throws
                    // for any reason, the pair counts as unequal.
                    return lhs.AsUnit(rhs.Unit).AsString() == rhs.AsString();
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // Mixed kinds, such as a bool against a number, are never equal.
            return false;
        }
        public override int GetHashCode()
        {
            unchecked
            {
                // Null values of any kind share one hash. Other values hash the display text and
                // the unit symbol; numbers override this.
                if (IsNull)
                    return 0;
                return (AsDisplayValue().GetHashCode() * 397) ^ Unit.Symbol.GetHashCode();
            }
        }
        public static ValueWithUnit operator +(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.Add(rhs, 1.0);
        }
        /// <summary>
        /// The double overloads wrap the number as a value with Unit.Number and then call the same
        /// protected member as the value-to-value operator.
        /// </summary>
        public static ValueWithUnit operator +(ValueWithUnit lhs, double rhs)
        {
            return lhs.Add(rhs.As(Unit.Number), 1.0);
        }
        public static ValueWithUnit operator /(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.Divide(rhs);
        }
        public static ValueWithUnit operator /(ValueWithUnit lhs, double rhs)
        {
            return lhs.Divide(rhs.As(Unit.Number));
        }
        /// <summary>
        /// Casting to object avoids recursing into this operator. Two C# nulls are equal, a C# null
        /// on the left is never equal to anything else, and a non-null left side defers to Equals.
        /// </summary>
        public static bool operator ==(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            if ((object)lhs == null && (object)rhs == null)
                return true;
            return (object)lhs != null && lhs.Equals(rhs);
        }
        public static bool operator >(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.IsGreater(rhs);
        }
        /// <summary>
        /// &gt;= and &lt;= are each built from two separate calls, so a subclass must keep
        /// IsGreater, IsSmaller and IsEqual consistent with one another.
        /// </summary>
        public static bool operator >=(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.IsGreater(rhs) || lhs.IsEqual(rhs);
        }
        public static bool operator !=(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return !(lhs == rhs);
        }
        public static bool operator <(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.IsSmaller(rhs);
        }
        public static bool operator <=(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.IsSmaller(rhs) || lhs.IsEqual(rhs);
        }
        public static ValueWithUnit operator *(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.Multiply(rhs);
        }
        public static ValueWithUnit operator *(ValueWithUnit lhs, double rhs)
        {
            return lhs.Multiply(rhs.As(Unit.Number));
        }
        public static ValueWithUnit operator -(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            // Subtraction reuses Add with the factor -1.0, so subclasses only implement one
            // additive method.
            return lhs.Add(rhs, -1.0);
        }
        public static ValueWithUnit operator -(ValueWithUnit lhs, double rhs)
        {
            return lhs.Add(rhs.As(Unit.Number), -1.0);
        }
        public static ValueWithUnit operator -(ValueWithUnit lhs)
        {
            // Negation multiplies by the double -1.0 and therefore goes through the double
            // overload of *.
            return lhs * -1.0;
        }
        public static ValueWithUnit operator %(ValueWithUnit lhs, ValueWithUnit rhs)
        {
            return lhs.Modulo(rhs);
        }
        
        #region IComparable<ValueWithUnit> Members

        /// <summary>
        /// Equality is tested first, then smaller, then greater. If none of the three holds, the
        /// pair is reported as incomparable by an exception instead of receiving a sort order.
        /// </summary>
        public int CompareTo(ValueWithUnit other)
        {
            if (IsEqual(other))
                return 0;
            if (IsSmaller(other))
                return -1;
            if (IsGreater(other))
                return 1;
            throw new UnitException(string.Format("{0} can not be compared to {1}.", Unit, other.Unit));
        }
        #endregion

        #region Default Bool Values
        /// <summary>
        /// The lowercased text is matched against the positive list first and then the negative
        /// list. The value must not be null because ToLower is called on it; Create only calls this
        /// after ruling out empty text. "WAHR" gives true, "f" gives false, and "yes" returns false
        /// with boolValue set to false.
        /// </summary>
        internal static bool ParseToBool(string value, out bool boolValue)
        {
            if (PositiveBoolValues.Contains(value.ToLower()))
            {
                boolValue = true;
                return true;
            }
            if(NegativeBoolValues.Contains(value.ToLower()))
            {
                boolValue = false;
                return true;
            }
            boolValue = false;
            return false;
        }

        /// <summary>
        /// The iterator builds the sequence anew on each access. Both lists mix German and English
        /// words with single-letter forms.
        /// </summary>
        private static IEnumerable<string> NegativeBoolValues
        {
            get
            {
                yield return "nein";
                yield return "false";
                yield return "n";
                yield return "falsch";
                yield return "f";
            }
        }

        private static IEnumerable<string> PositiveBoolValues
        {
            get
            {
                yield return "ja";
                yield return "true";
                yield return "wahr";
                yield return "w";
                yield return "t";
                yield return "j";
            }
        }

        #endregion

        protected ValueWithUnit()
        {
        }

        /// <summary>
        /// Non-null values ignore the replacement and return themselves. The method is virtual, so
        /// a subclass can return a value built from the argument instead.
        /// </summary>
        public virtual ValueWithUnit ReplaceNullValue(string value)
        {
            return this;
        }
        public virtual ValueWithUnit ReplaceNullValue(double value)
        {
            return this;
        }

        public virtual ValueWithUnit ReplaceNullValue(bool value)
        {
            return this;
        }

        /// <summary>
        /// A null culture takes the parameterless AsString path, which passes no culture on to the
        /// subclass.
        /// </summary>
        public string ToString(CultureInfo culture)
        {
            if (culture != null)
                return AsString(culture);
            return AsString();
        }

        public override string ToString()
        {
            return AsString();
        }
    }
}
