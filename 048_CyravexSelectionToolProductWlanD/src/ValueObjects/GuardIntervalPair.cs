/*
 * Defines a closed set of guard interval values, 400 and 800, each paired with a text resource id.
 * Callers get these shared instances from the static fields or from GetGuardIntervalList, because
 * the constructor is private. GetGuardIntervalValue goes the other way and turns a selected text
 * id back into the number.
 */
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects
{
    internal class GuardIntervalPair
    {
        private GuardIntervalPair(int interval, string textId)
        {
            Interval = interval;
            TextId = textId;
        }

        #region properties

        public int Interval { get; private set; }

        public string TextId { get; private set; }

        #endregion properties

        #region equality

        /// <summary>
        /// Only Interval decides equality, so two pairs with the same number are equal whatever
        /// their TextId holds.
        /// </summary>
        protected bool Equals(GuardIntervalPair other)
        {
            return Interval == other.Interval;
        }

        #endregion equality

        #region overridden methods

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Types must match exactly, so an instance of a subclass never equals a base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((GuardIntervalPair)obj);
        }

        #endregion overridden methods

        #region static methods

        public static IEnumerable<GuardIntervalPair> GetGuardIntervalList()
        {
            yield return GuardInterval400Nm;
            yield return GuardInterval800Nm;
        }

        /// <summary>
        /// Only the two known text ids map to 800 or 400 by exact string comparison. Any other
        /// string, including null or an empty string, yields null.
        /// </summary>
        public static int? GetGuardIntervalValue(string value)
        {
            if (value == EightHundred)
            {
                return 800;
            }

            if (value == FourHundred)
            {
                return 400;
            }
            return null;
        }

        #endregion static methods

        #region overridden methods

        /// <summary>
        /// The hash is the interval itself, which matches Equals because equal pairs share one
        /// Interval.
        /// </summary>
        public override int GetHashCode()
        {
            return Interval;
        }

        #endregion overridden methods

        #region readonly values

        /// <summary>
        /// These static fields can use the private constants below safely, because const strings
        /// are compile-time values and so never depend on field initialization order.
        /// </summary>
        public static readonly GuardIntervalPair GuardInterval400Nm = new GuardIntervalPair(400, FourHundred);

        public static readonly GuardIntervalPair GuardInterval800Nm = new GuardIntervalPair(800, EightHundred);

        #endregion readonly values

        #region FourHundred

        private const string FourHundred = "WlanDistanceCalculator.Settings.GuardIntervall.400Ns";

        #endregion FourHundred

        #region EightHundred

        private const string EightHundred = "WlanDistanceCalculator.Settings.GuardIntervall.800Ns";

        #endregion EightHundred
    }
}
