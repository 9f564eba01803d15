/*
 * Null placeholder for text: it wraps an empty string and reports IsNull, and ReplaceNullValue
 * returns an ordinary StringValueWithUnit with the given value.
 */
namespace Cyravex.Units
{
    internal class NullStringValueWithUnit : StringValueWithUnit
    {
        internal NullStringValueWithUnit()
            : base(string.Empty)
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

        public override ValueWithUnit ReplaceNullValue(string value)
        {
            return new StringValueWithUnit(value);
        }
        #endregion
    }
}
