/*
 * Evaluates one comparison between a ValueWithUnit and another value once, in the constructor, and
 * exposes the outcome as Result. ParseArguments first turns both sides into invariant-culture
 * strings and stores them as doubles when both parse as numbers, otherwise as strings.
 * CompareObjects then applies the operator to the stored pair.
 */
namespace Cyravex.Business.ProductDefinition.Helper
{
    using System;
    using System.Globalization;

    using Cyravex.Business.ProductDefinition.Model;
    using Cyravex.Units;

    public class ProductDefinitionValueComparer
    {
        /// <summary>
        /// True only when both sides parsed as doubles; the ordering operators depend on it.
        /// </summary>
        private bool _bothDoubles;
        private IComparable _lhs;
        private IComparable _rhs;

        public ProductDefinitionValueComparer(ValueWithUnit lhs, CompareOperators comp, object rhs)
        {
            this.ParseArguments(lhs, rhs);
            this.Result = this.CompareObjects(comp);
        }

        #region Public properties

        public bool Result { get; }

        #endregion

        #region Private methods

        private bool CompareObjects(CompareOperators comp)
        {
            switch (comp)
            {
                case CompareOperators.GreaterThan:
                    // Ordering operators are false unless both sides are numeric, so "abc" > "abb"
                    // evaluates to false.
                    return this._bothDoubles && this._lhs.CompareTo(this._rhs) > 0;
                case CompareOperators.GreaterThanOrEqual:
                    return this._bothDoubles && this._lhs.CompareTo(this._rhs) >= 0;
                case CompareOperators.LessThanOrEqual:
                    return this._bothDoubles && this._lhs.CompareTo(this._rhs) <= 0;
                case CompareOperators.LessThan:
                    return this._bothDoubles && this._lhs.CompareTo(this._rhs) < 0;
                case CompareOperators.IsNull:
                    // IsNull and IsNotNull ignore rhs; a null ValueWithUnit is stored as an empty
                    // string, which counts as null.
                    return this._lhs == null || ((this._lhs is string) && string.IsNullOrEmpty((string)this._lhs));
                case CompareOperators.IsNotNull:
                    return this._lhs != null && !((this._lhs is string) && string.IsNullOrEmpty((string)this._lhs));
                case CompareOperators.Equal:
                    // When both sides are numeric, "5" equals "5.0", since both become 5;
                    // otherwise the raw strings are compared with string.CompareTo.
                    return this._lhs.CompareTo(this._rhs) == 0;
                case CompareOperators.NotEqual:
                    return this._lhs.CompareTo(this._rhs) != 0;
                default:
                    return false;
            }
        }

        private void ParseArguments(ValueWithUnit lhs, object rhs)
        {
            // Convert the objects to double if possible
            var lhsAsString = Convert.ToString(lhs.IsNull ? string.Empty : lhs.AsString(null, false), CultureInfo.InvariantCulture);
            double leftDouble;
            // NumberStyles.Any with the invariant culture accepts group separators and signs, so
            // "1,000" parses as 1000.
            var lTest = double.TryParse(lhsAsString, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out leftDouble);

            var rhsAsString = Convert.ToString(rhs, CultureInfo.InvariantCulture);
            double rightDouble;
            var rTest = double.TryParse(rhsAsString, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out rightDouble);

            // Determine if the arguments are both doubles
            this._bothDoubles = lTest && rTest;

            if (lTest && rTest)
            {
                this._lhs = leftDouble;
                this._rhs = rightDouble;
            }
            else
            {
                this._lhs = lhsAsString;
                this._rhs = rhsAsString;
            }
        }

        #endregion
    }
}
