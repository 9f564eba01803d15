/*
 * Stands for a missing number in a given unit. It holds 0, reports IsNull, and hands its
 * arithmetic to neutral values, so it returns 0 + other, 1 * other or 1 / other. ReplaceNullValue
 * turns it into a real number in the same unit.
 */
namespace Cyravex.Units
{
    internal class NullNumberValueWithUnit : NumberValueWithUnit
    {
        private readonly NumberUnit _unit;

        internal NullNumberValueWithUnit(NumberUnit unit)
            : base(0, unit)
        {
            _unit = unit;
            // Both neutral values use the same unit, so the Add, Multiply and Divide methods of
            // NumberValueWithUnit can swap a null operand for them.
            NeutralMultiplication = new NumberValueWithUnit(1, NumberUnit);
            NeutralAddition = new NumberValueWithUnit(0, NumberUnit);
        }

        public override bool IsNull { get { return true; } }

        public NumberValueWithUnit NeutralAddition { get; }
        public NumberValueWithUnit NeutralMultiplication { get; }

        public override Unit Unit { get { return _unit; } }

        protected override ValueWithUnit Add(ValueWithUnit other, double factor)
        {
            return NeutralAddition + other;
        }

        protected override ValueWithUnit Divide(ValueWithUnit other)
        {
            return NeutralMultiplication / other;
        }

        protected override ValueWithUnit Multiply(ValueWithUnit other)
        {
            return NeutralMultiplication * other;
        }

        public override bool NumberValueIsEqual(double compareItem)
        {
            // A null value is never equal to any number, 0 included.
            return false;
        }

        public override ValueWithUnit ReplaceNullValue(double value)
        {
            return new NumberValueWithUnit(value, NumberUnit);
        }
    }
}
