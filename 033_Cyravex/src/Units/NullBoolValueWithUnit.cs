/*
 * Null placeholder for a boolean: it holds false and reports IsNull, while ReplaceNullValue yields
 * a plain, non-null BoolValueWithUnit carrying the supplied value.
 */
namespace Cyravex.Units
{
    internal class NullBoolValueWithUnit : BoolValueWithUnit
    {
        internal NullBoolValueWithUnit()
            : base(false)
        {
        }

        #region ValueWithUnit Members
        public override bool IsNull
        {
            get
            {
                return true;
            }
        }

        public override ValueWithUnit ReplaceNullValue(bool value)
        {
            return new BoolValueWithUnit(value);
        }
        #endregion
    }
}
